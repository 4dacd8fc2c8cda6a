-- gsp_mSchlageClutchRelaxedFollowingScpReset(@ReaderDeviceID): out @ShouldReturnToUnlocked: the lock's clutch relaxed (it was unlocked)
-- when its controller last reset, i.e. the reader's latest recorded transaction is a 'Clutch Relaxed' one.
SELECT COALESCE((SELECT c.Caption = 'Clutch Relaxed' FROM TrnHis t JOIN TransactionCodes c ON c.TransactionCodeID = t.TransactionCodeID
    WHERE t.DeviceID = @ReaderDeviceID ORDER BY t.TrnHisID DESC LIMIT 1), 0) AS [@ShouldReturnToUnlocked];
