-- gsp_mDriverDefinition(@computerName): registers the computer as an mCIM host (a new one stays not Installed until SMS installs it)
-- and returns its driver definition: Channels, SCPs, DeviceID, Installed.
INSERT OR IGNORE INTO mCIM (DeviceID, ComputerName, Channels, SCPs, Installed)
    SELECT COALESCE(MAX(DeviceID), 0) + 1, @computerName, 1, 32, 0 FROM (SELECT DeviceID FROM Devices UNION ALL SELECT DeviceID FROM mCIM);
UPDATE mCIM SET LastRegistered = GETDATE() WHERE ComputerName = @computerName;
SELECT Channels, SCPs, DeviceID, Installed FROM mCIM WHERE ComputerName = @computerName;
