-- gsp_mInsertStatusTran(@HostDeviceID, @TransactionDateTime, @TransactionCodeHi, @TransactionCodeLo): writes an mCIM status
-- transaction (start, shutdown, heartbeat) of the host to TrnHis in the host's area; out @TrnHisID (0 when the code is unknown),
-- @TransactionCodeID, @AssignedAreaID.
INSERT INTO TrnHis (TransactionCodeID, AreaID, ControllerID, DeviceID, TransactionDateTime)
    SELECT tc.TransactionCodeID, d.AreaID, d.DeviceID, d.DeviceID, @TransactionDateTime FROM TransactionCodes tc, Devices d
    WHERE tc.TransactionCodeHi = @TransactionCodeHi AND tc.TransactionCodeLo = @TransactionCodeLo AND d.DeviceID = @HostDeviceID;
SELECT CASE WHEN changes() > 0 THEN last_insert_rowid() ELSE 0 END AS [@TrnHisID],
    COALESCE((SELECT TransactionCodeID FROM TrnHis WHERE TrnHisID = last_insert_rowid() AND changes() > 0), 0) AS [@TransactionCodeID],
    COALESCE((SELECT AreaID FROM Devices WHERE DeviceID = @HostDeviceID), 0) AS [@AssignedAreaID];
