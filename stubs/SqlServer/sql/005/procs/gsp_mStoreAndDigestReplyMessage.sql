-- gsp_mStoreAndDigestReplyMessage(@hostDeviceID, @contDeviceID, @tranTimeScpLocal, @content, @justStoreIt): stores a controller's reply
-- message (its XML); unless @justStoreIt (deferred: gsp_mDigestPreviouslyStoredReplyMessage digests it later) digests it at once:
-- a transaction with an SMS code becomes a TrnHis row, returned as the row to post to the System Processor, and the message is deleted.
-- Out: @replyMessageID, @ignoreAtCim (the code is not wanted: the mCIM may drop it), @ignored (no SMS transaction made), @errorMessage.
INSERT INTO ReplyMessage (HostDeviceID, ContDeviceID, negative_unix_time, TranTimeScpLocal, Content)
    VALUES (@hostDeviceID, @contDeviceID, -CAST(strftime('%s', @tranTimeScpLocal) AS INTEGER), @tranTimeScpLocal, @content);
SELECT last_insert_rowid() AS [@replyMessageID], 0 AS [@ignoreAtCim], 0 AS [@ignored], '' AS [@errorMessage];
SELECT IgnoreAtCim AS [@ignoreAtCim], CASE WHEN TransactionCodeID IS NULL OR IgnoreAtCim = 1 THEN 1 ELSE 0 END AS [@ignored]
    FROM vw_mReplyMessageTran WHERE ReplyMessageID = @replyMessageID AND COALESCE(@justStoreIt, 0) = 0;
INSERT INTO mSMSEntityMap (ContDeviceID, emSourceType, emSourceNumber, DeviceID)
    SELECT ContDeviceID, source_type, source_number, DeviceID FROM vw_mReplyMessageTran v
    WHERE ReplyMessageID = @replyMessageID AND COALESCE(@justStoreIt, 0) = 0 AND NOT EXISTS (SELECT 1 FROM mSMSEntityMap e
        WHERE e.ContDeviceID = v.ContDeviceID AND e.emSourceType = v.source_type AND e.emSourceNumber = v.source_number AND e.Retired = 0);
INSERT INTO TrnHis (TransactionCodeID, AreaID, ControllerID, DeviceID, CardholderID, EncodedID, TransactionDateTime)
    SELECT TransactionCodeID, AreaID, ContDeviceID, DeviceID, CardholderID, CASE WHEN tran_type = 6 THEN card ELSE '' END, TranTimeScpLocal
    FROM vw_mReplyMessageTran WHERE ReplyMessageID = @replyMessageID AND COALESCE(@justStoreIt, 0) = 0 AND @ignored = 0;
SELECT CASE WHEN changes() > 0 THEN last_insert_rowid() END AS [@TrnHisID];
SELECT TrnHisID, TransactionCodeID AS transactionCodeID, TransactionDateTime AS systemTime, SystemID AS systemID, AreaID AS areaID,
    ControllerID AS contDeviceID, DeviceID AS deviceID, COALESCE(CardholderID, 0) AS [cardholderID:int],
    CAST(EncodedID AS INTEGER) AS [encodedID:bigint], IssueCode AS issueCode, CardReadData AS cardReadData, KeyboardData AS keyboardData,
    FloorNumber AS floorNumber, COALESCE(WorkstationID, 0) AS [workstationID:int] FROM TrnHis WHERE TrnHisID = @TrnHisID;
DELETE FROM ReplyMessage WHERE ReplyMessageID = @replyMessageID AND COALESCE(@justStoreIt, 0) = 0;
