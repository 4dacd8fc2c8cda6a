-- SQL Server stand-in: the SMS stored procedure SPDLL_GetDevices (SQLite; conventions at the top of stubs/SqlServer/Program.cs).
-- @aDeviceTypeIDs: a comma-separated list of device type IDs
SELECT d.DeviceID, d.Caption, d.AreaID, d.DeviceTypeID, t.Caption AS DeviceTypeCaption, d.ParentID, d.ContactTypeID,
  COALESCE(k.Caption, '') AS ContactTypeCaption, d.ModifiedDateTime
FROM Devices d JOIN DeviceTypes t ON t.DeviceTypeID = d.DeviceTypeID LEFT JOIN ContactTypes k ON k.ContactTypeID = d.ContactTypeID
WHERE d.DeleteFlag = 0 AND (@aDeviceID IS NULL OR d.DeviceID = @aDeviceID)
  AND (@aCaptionPrefix IS NULL OR d.Caption LIKE @aCaptionPrefix || '%') AND (@aAreaID IS NULL OR d.AreaID = @aAreaID)
  AND (@aDeviceTypeID IS NULL OR d.DeviceTypeID = @aDeviceTypeID)
  AND (@aModifiedDateTime IS NULL OR julianday(d.ModifiedDateTime) >= julianday(@aModifiedDateTime))
  AND (@aDeviceTypeIDs IS NULL OR ',' || replace(@aDeviceTypeIDs, ' ', '') || ',' LIKE '%,' || d.DeviceTypeID || ',%')
ORDER BY d.DeviceID;
