-- gsp_AssaInsertLogDetail(@AssaLogEntryID, @Seq, @Name, @IntValueSpecified, @IntValue, @StringValue): one detail (logData) of a stored log entry.
INSERT INTO AssaLogDetail (AssaLogEntryID, Seq, Name, IntValueSpecified, IntValue, StringValue) VALUES (@AssaLogEntryID, @Seq, @Name, @IntValueSpecified, @IntValue, @StringValue);
