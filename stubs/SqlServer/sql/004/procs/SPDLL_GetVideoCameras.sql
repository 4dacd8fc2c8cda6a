-- SQL Server stand-in: the SMS stored procedure SPDLL_GetVideoCameras (SQLite; conventions at the top of stubs/SqlServer/Program.cs).
-- the cameras of a server or device, or those that show a transaction code (@TranCodeHi/@TranCodeLo, or @TranCodeID)
SELECT c.ControlID, c.Caption AS ControlCaption, c.Description AS ControlDescription, c.CameraNumber, c.TransactionCodeHi,
  g.Caption AS TransactionGroup, c.SelectedTransactionsSum, c.SelectedTransactions, c.TimezoneID, z.Caption AS TimeZone,
  c.HolidaySetID, s.Caption AS HolidaySet, c.DeviceID, v.NetworkAddress, v.ModelID AS VideoServerModelID, c.VideoPreEvent,
  c.VideoPostEvent, c.CameraPosition
FROM VideoCameras c JOIN VideoServers v ON v.VideoServerID = c.VideoServerID
JOIN TransactionGroups g ON g.TransactionCodeHi = c.TransactionCodeHi JOIN Timezones z ON z.TimezoneID = c.TimezoneID
JOIN HolidaySets s ON s.HolidaySetID = c.HolidaySetID
WHERE (@VideoServerID IS NULL OR c.VideoServerID = @VideoServerID) AND (@DeviceID IS NULL OR c.DeviceID = @DeviceID)
  AND (@TranCodeHi IS NULL OR c.TransactionCodeHi = @TranCodeHi)
  AND (@TranCodeLo IS NULL OR ',' || c.SelectedTransactions || ',' LIKE '%,' || @TranCodeLo || ',%')
  AND (@TranCodeID IS NULL OR EXISTS (SELECT 1 FROM TransactionCodes t WHERE t.TransactionCodeID = @TranCodeID
    AND t.TransactionCodeHi = c.TransactionCodeHi AND ',' || c.SelectedTransactions || ',' LIKE '%,' || t.TransactionCodeLo || ',%'))
ORDER BY c.ControlID;
