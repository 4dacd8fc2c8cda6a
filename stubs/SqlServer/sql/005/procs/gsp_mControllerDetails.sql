-- gsp_mControllerDetails(@hostDeviceID, @scpDeviceId, @scpDeviceVersion, @scpSerialNo, @ipAddress, @firmwareVer): the SCP configuration
-- (CC_CONFIG_DEVICE 1107) of a controller assigned to this mCIM host, one row; records the controller's IP address and firmware.
UPDATE Controller SET IPAddress = @ipAddress, FirmwareVer = @firmwareVer
    WHERE scpDeviceId = @scpDeviceId AND scpDeviceVer = @scpDeviceVersion AND scpSerialNo = @scpSerialNo;
SELECT 1 AS [@RETURN_VALUE], 'Controller ' || @scpDeviceId || '/' || @scpDeviceVersion || '/' || @scpSerialNo || ' is not assigned to mCIM '
    || @hostDeviceID AS [@ErrorMessage] WHERE NOT EXISTS (SELECT 1 FROM Controller c JOIN mCIMPort p ON p.DeviceID = c.PortDeviceID
    WHERE p.ParentDeviceID = @hostDeviceID AND c.scpDeviceId = @scpDeviceId AND c.scpDeviceVer = @scpDeviceVersion AND c.scpSerialNo = @scpSerialNo);
SELECT c.DeviceID AS contDeviceID, d.Caption AS deviceCapacityCaption, 0 AS [lastModified:int], c.scpSerialNo & 65535 AS [ser_num_low:int],
    c.scpSerialNo >> 16 AS [ser_num_high:int], 0 AS [rev_major:int], 0 AS [rev_minor:int], d.nSioPort, d.nTransactions, d.nSio, d.nMp, d.nCp,
    d.nAcr, d.nAlvl, d.nTrgr, d.nProc, c.TimeZoneIdentifier, d.nDstID, d.nTz, d.nHol, d.nMpg, d.nTranLimit, d.nAuthModType, d.nOperModes,
    d.oper_type, d.nLanguages
FROM Controller c JOIN mCIMPort p ON p.DeviceID = c.PortDeviceID JOIN DeviceCapacity d ON d.DeviceCapacityID = c.DeviceCapacityID
WHERE p.ParentDeviceID = @hostDeviceID AND c.scpDeviceId = @scpDeviceId AND c.scpDeviceVer = @scpDeviceVersion AND c.scpSerialNo = @scpSerialNo;
