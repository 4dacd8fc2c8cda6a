-- gsp_mDigestPreviouslyStoredReplyMessage(@ReplyMessageID, @negative_unix_time): digests a stored (deferred) reply message as
-- gsp_mStoreAndDigestReplyMessage digests a new one: its TrnHis row is returned and the message deleted. Out: @ignoreAtCim, @ignored, @errorMessage.
SELECT 0 AS [@ignoreAtCim], 0 AS [@ignored], '' AS [@errorMessage];
SELECT 1 AS [@RETURN_VALUE], 'No stored reply message ' || @ReplyMessageID AS [@errorMessage]
    WHERE NOT EXISTS (SELECT 1 FROM ReplyMessage WHERE ReplyMessageID = @ReplyMessageID);
SELECT IgnoreAtCim AS [@ignoreAtCim], CASE WHEN TransactionCodeID IS NULL OR IgnoreAtCim = 1 THEN 1 ELSE 0 END AS [@ignored]
    FROM vw_mReplyMessageTran WHERE ReplyMessageID = @ReplyMessageID;
INSERT INTO mSMSEntityMap (ContDeviceID, emSourceType, emSourceNumber, DeviceID)
    SELECT ContDeviceID, source_type, source_number, DeviceID FROM vw_mReplyMessageTran v
    WHERE ReplyMessageID = @ReplyMessageID AND NOT EXISTS (SELECT 1 FROM mSMSEntityMap e
        WHERE e.ContDeviceID = v.ContDeviceID AND e.emSourceType = v.source_type AND e.emSourceNumber = v.source_number AND e.Retired = 0);
INSERT INTO TrnHis (TransactionCodeID, AreaID, ControllerID, DeviceID, CardholderID, EncodedID, TransactionDateTime)
    SELECT TransactionCodeID, AreaID, ContDeviceID, DeviceID, CardholderID, CASE WHEN tran_type = 6 THEN card ELSE '' END, TranTimeScpLocal
    FROM vw_mReplyMessageTran WHERE ReplyMessageID = @ReplyMessageID AND @ignored = 0;
SELECT CASE WHEN changes() > 0 THEN last_insert_rowid() END AS [@TrnHisID];
SELECT TrnHisID, TransactionCodeID AS transactionCodeID, TransactionDateTime AS systemTime, SystemID AS systemID, AreaID AS areaID,
    ControllerID AS contDeviceID, DeviceID AS deviceID, COALESCE(CardholderID, 0) AS [cardholderID:int],
    CAST(EncodedID AS INTEGER) AS [encodedID:bigint], IssueCode AS issueCode, CardReadData AS cardReadData, KeyboardData AS keyboardData,
    FloorNumber AS floorNumber, COALESCE(WorkstationID, 0) AS [workstationID:int] FROM TrnHis WHERE TrnHisID = @TrnHisID;
DELETE FROM ReplyMessage WHERE ReplyMessageID = @ReplyMessageID;
