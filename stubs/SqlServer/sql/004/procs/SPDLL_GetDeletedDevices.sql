-- SQL Server stand-in: the SMS stored procedure SPDLL_GetDeletedDevices (SQLite; conventions at the top of stubs/SqlServer/Program.cs).
SELECT d.DeviceID, d.Caption, d.AreaID, d.DeviceTypeID, t.Caption AS DeviceTypeCaption, d.ParentID, d.ContactTypeID,
  COALESCE(k.Caption, '') AS ContactTypeCaption, d.ModifiedDateTime
FROM Devices d JOIN DeviceTypes t ON t.DeviceTypeID = d.DeviceTypeID LEFT JOIN ContactTypes k ON k.ContactTypeID = d.ContactTypeID
WHERE d.DeleteFlag = 1 AND (@aDeviceID IS NULL OR d.DeviceID = @aDeviceID)
  AND (@aCaptionPrefix IS NULL OR d.Caption LIKE @aCaptionPrefix || '%') AND (@aAreaID IS NULL OR d.AreaID = @aAreaID)
  AND (@aDeviceTypeID IS NULL OR d.DeviceTypeID = @aDeviceTypeID)
  AND (@aDeleteStart IS NULL OR julianday(d.DeletedDateTime) >= julianday(@aDeleteStart))
  AND (@aDeleteEnd IS NULL OR julianday(d.DeletedDateTime) <= julianday(@aDeleteEnd))
ORDER BY d.DeviceID;
