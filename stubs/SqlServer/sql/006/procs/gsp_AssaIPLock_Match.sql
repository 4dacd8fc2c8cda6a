-- gsp_AssaIPLock_Match(@AccessPointID, @SerialNumber, @DsrHostName, in/out @DeviceID, @Inserted, @Claimed, @Confirm, @Retire, @ErrorMessage):
-- matches an access point of the DSR of @DsrHostName with the SMS lock of its serial number (the newest device of that serial):
-- none: the lock is added to SMS as a device under the DSR's device, not installed (@Inserted); deleted in SMS: the access point is
-- retired (@Retire) with its claim; installed: the access point is claimed for it, once (@Claimed, any other claim of the lock is
-- retired), and confirmed (@Confirm). A lock not yet installed is left unconfirmed.
SELECT COALESCE((SELECT MAX(DeviceID) FROM AssaIPLock WHERE SerialNumber = trim(@SerialNumber)), 0) AS [@DeviceID], 0 AS [@Inserted],
    0 AS [@Claimed], 0 AS [@Confirm], 0 AS [@Retire], '' AS [@ErrorMessage], 0 AS [@RETURN_VALUE];
SELECT 'no DSR device (type Assa DSR) in SMS for SerialNo. ' || trim(@SerialNumber) AS [@ErrorMessage], 1 AS [@RETURN_VALUE]
    WHERE @DeviceID = 0 AND NOT EXISTS (SELECT 1 FROM Devices WHERE DeviceTypeID = 3001 AND DeleteFlag = 0);
INSERT INTO Devices (Caption, AreaID, DeviceTypeID, ParentID, ModifiedDateTime)
    SELECT 'Assa IP Lock ' || trim(@SerialNumber), AreaID, 3000, DeviceID, GETDATE() FROM Devices
    WHERE @DeviceID = 0 AND DeviceTypeID = 3001 AND DeleteFlag = 0 ORDER BY DeviceID LIMIT 1;
INSERT INTO AssaIPLock (DeviceID, SerialNumber) SELECT last_insert_rowid(), trim(@SerialNumber) WHERE @DeviceID = 0 AND changes() > 0;
SELECT DeviceID AS [@DeviceID], 1 AS [@Inserted] FROM AssaIPLock WHERE @DeviceID = 0 AND SerialNumber = trim(@SerialNumber);

SELECT 1 AS [@Retire] FROM vw_AssaIPLock WHERE DeviceID = @DeviceID AND DeleteFlag = 1;
UPDATE Assa_Sync_AssaIPLock SET Retired = GETDATE() WHERE Retired IS NULL AND (AccessPointID = @AccessPointID AND @Retire = 1
    OR DeviceID = @DeviceID AND AccessPointID <> @AccessPointID AND EXISTS (SELECT 1 FROM vw_AssaIPLock WHERE DeviceID = @DeviceID AND DeleteFlag = 0 AND Installed = 1));
INSERT INTO Assa_Sync_AssaIPLock (AccessPointID, SerialNumber, DeviceID, DsrHostName, Added)
    SELECT @AccessPointID, trim(@SerialNumber), @DeviceID, @DsrHostName, GETDATE() FROM vw_AssaIPLock WHERE DeviceID = @DeviceID AND DeleteFlag = 0 AND Installed = 1
    AND NOT EXISTS (SELECT 1 FROM Assa_Sync_AssaIPLock WHERE AccessPointID = @AccessPointID AND DeviceID = @DeviceID AND Retired IS NULL);
SELECT changes() > 0 AS [@Claimed];
SELECT 1 AS [@Confirm] FROM Assa_Sync_AssaIPLock WHERE AccessPointID = @AccessPointID AND DeviceID = @DeviceID AND DsrHostName = @DsrHostName AND Retired IS NULL;
