-- gsp_AssaCheckDoorUpdateForTransaction(@doorUpdateID, @bridgeTime, out @trnHisID, @informSystemProcessor, @transactionCodeID, @systemTime,
-- @systemID, @areaID, @controllerID, @deviceID, @cardholderID, @encodedID, @issueCode, @cardReadData, @keyboardData, @floorNumber,
-- @workstationID, @errorMessage): a lock that went online or offline (its first update, or Online unlike its previous update) makes a
-- TrnHis row of its SMS device (the last device its access point was claimed for) at @bridgeTime: code 5 Device Online / 6 Device Offline.
-- Returns 1 with @errorMessage when the access point was never claimed for an SMS lock (e.g. a lock the DSR has just found).
SELECT 0 AS [@trnHisID], 0 AS [@informSystemProcessor], 0 AS [@transactionCodeID], 1 AS [@systemID], 0 AS [@cardholderID], 0 AS [@encodedID],
    0 AS [@issueCode], 0 AS [@cardReadData], 0 AS [@keyboardData], 0 AS [@floorNumber], 0 AS [@workstationID], @bridgeTime AS [@systemTime],
    '' AS [@errorMessage], 0 AS [@RETURN_VALUE];
SELECT 1 AS [@RETURN_VALUE], 'SerialNo. ' || SerialNumber || ' (AccessPoint ' || lower(AccessPointID) || ') is not an SMS lock' AS [@errorMessage]
    FROM AssaDoorUpdate u WHERE AssaDoorUpdateID = @doorUpdateID AND NOT EXISTS (SELECT 1 FROM Assa_Sync_AssaIPLock WHERE AccessPointID = u.AccessPointID);
SELECT CASE u.Online WHEN 1 THEN 5 ELSE 6 END AS [@transactionCodeID], d.AreaID AS [@areaID], d.ParentID AS [@controllerID], d.DeviceID AS [@deviceID]
    FROM AssaDoorUpdate u JOIN Assa_Sync_AssaIPLock s ON s.AccessPointID = u.AccessPointID JOIN Devices d ON d.DeviceID = s.DeviceID
    WHERE u.AssaDoorUpdateID = @doorUpdateID AND u.Online IS NOT (SELECT p.Online FROM AssaDoorUpdate p WHERE p.AccessPointID = u.AccessPointID
        AND p.AssaDoorUpdateID < u.AssaDoorUpdateID ORDER BY p.AssaDoorUpdateID DESC LIMIT 1)
    ORDER BY s.Retired IS NOT NULL, s.rowid DESC LIMIT 1;
INSERT INTO TrnHis (TransactionCodeID, SystemID, AreaID, ControllerID, DeviceID, TransactionDateTime)
    SELECT @transactionCodeID, @systemID, @areaID, @controllerID, @deviceID, @systemTime WHERE @transactionCodeID > 0;
SELECT last_insert_rowid() AS [@trnHisID], 1 AS [@informSystemProcessor] WHERE @transactionCodeID > 0;
UPDATE AssaDoorUpdate SET TrnHisID = NULLIF(@trnHisID, 0) WHERE AssaDoorUpdateID = @doorUpdateID;
