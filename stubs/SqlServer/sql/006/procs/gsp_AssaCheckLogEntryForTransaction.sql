-- gsp_AssaCheckLogEntryForTransaction(@logEntryID, @bridgeTime, out @trnHisID, @informSystemProcessor, @transactionCodeID, @systemTime,
-- @systemID, @areaID, @controllerID, @deviceID, @cardholderID, @encodedID, @issueCode, @cardReadData, @keyboardData, @floorNumber,
-- @workstationID, @errorMessage): an access event of a lock (ACCESS_GRANTED → code 1, ACCESS_DENIED → 2; other codes make none) becomes
-- a TrnHis row of the lock's SMS device (the last device its access point was claimed for), at the event's time, with the cardholder
-- and badge of the DSR user named by the detail USER_ID (a stringValue); @informSystemProcessor: the SP is to be told.
-- Returns 1 with @errorMessage when the access point was never claimed for an SMS lock.
SELECT 0 AS [@trnHisID], 0 AS [@informSystemProcessor], 0 AS [@transactionCodeID], 1 AS [@systemID], 0 AS [@issueCode], 0 AS [@cardReadData],
    0 AS [@keyboardData], 0 AS [@floorNumber], 0 AS [@workstationID], '' AS [@errorMessage], 0 AS [@RETURN_VALUE];
SELECT 1 AS [@RETURN_VALUE], 'AccessPoint ' || lower(OriginID) || ' (' || CodeStr || ') is not an SMS lock' AS [@errorMessage] FROM AssaLogEntry e
    WHERE AssaLogEntryID = @logEntryID AND NOT EXISTS (SELECT 1 FROM Assa_Sync_AssaIPLock WHERE AccessPointID = e.OriginID);
SELECT CASE e.CodeStr WHEN 'ACCESS_GRANTED' THEN 1 WHEN 'ACCESS_DENIED' THEN 2 ELSE 0 END AS [@transactionCodeID], e.TimeStamp AS [@systemTime],
    d.AreaID AS [@areaID], d.ParentID AS [@controllerID], d.DeviceID AS [@deviceID]
    FROM AssaLogEntry e JOIN Assa_Sync_AssaIPLock s ON s.AccessPointID = e.OriginID JOIN Devices d ON d.DeviceID = s.DeviceID
    WHERE e.AssaLogEntryID = @logEntryID ORDER BY s.Retired IS NOT NULL, s.rowid DESC LIMIT 1;
SELECT b.CardholderID AS [@cardholderID], CAST(b.EncodedID AS INTEGER) AS [@encodedID] FROM AssaLogDetail u
    JOIN Assa_Sync_Badge s ON s.UserID = u.StringValue JOIN Badges b ON b.BadgeID = s.BadgeID
    WHERE u.AssaLogEntryID = @logEntryID AND u.Name = 'USER_ID' LIMIT 1;
INSERT INTO TrnHis (TransactionCodeID, SystemID, AreaID, ControllerID, DeviceID, CardholderID, OriginalCardholderName, EncodedID, TransactionDateTime)
    SELECT @transactionCodeID, @systemID, @areaID, @controllerID, @deviceID, @cardholderID,
    COALESCE((SELECT FirstName || ' ' || LastName FROM Cardholders WHERE CardholderID = @cardholderID), ''), COALESCE(@encodedID, ''), @systemTime
    WHERE @transactionCodeID > 0;
SELECT last_insert_rowid() AS [@trnHisID], 1 AS [@informSystemProcessor] WHERE @transactionCodeID > 0;
UPDATE AssaLogEntry SET TrnHisID = NULLIF(@trnHisID, 0) WHERE AssaLogEntryID = @logEntryID;
