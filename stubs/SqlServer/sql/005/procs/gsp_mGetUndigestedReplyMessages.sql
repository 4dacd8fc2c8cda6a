-- gsp_mGetUndigestedReplyMessages(@hostDeviceID, @maxItemsToReturn): the host's stored reply messages not yet digested, oldest first.
SELECT ReplyMessageID, negative_unix_time FROM ReplyMessage WHERE HostDeviceID = @hostDeviceID
    ORDER BY negative_unix_time DESC, ReplyMessageID LIMIT @maxItemsToReturn;
