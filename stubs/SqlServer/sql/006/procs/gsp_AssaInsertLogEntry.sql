-- gsp_AssaInsertLogEntry(out @AssaLogEntryID, @OriginType, @OriginID, @Family, @CodeStr, @TimeStamp): stores a log entry received from the DSR.
INSERT INTO AssaLogEntry (OriginType, OriginID, Family, CodeStr, TimeStamp, ReceivedDateTime) VALUES (@OriginType, @OriginID, @Family, @CodeStr, @TimeStamp, GETDATE());
SELECT last_insert_rowid() AS [@AssaLogEntryID];
