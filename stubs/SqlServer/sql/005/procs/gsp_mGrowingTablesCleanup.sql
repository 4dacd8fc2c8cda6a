-- gsp_mGrowingTablesCleanup: daily purge of the tables that only grow: retired entity maps, exceptions past their purge date,
-- flash history and undigested reply messages older than a year.
DELETE FROM mSMSEntityMap WHERE Retired = 1;
DELETE FROM ExceptionTable WHERE PurgeDateTime < GETDATE();
DELETE FROM FlashHistory WHERE FlashDateTime < datetime(GETDATE(), '-1 year');
DELETE FROM ReplyMessage WHERE TranTimeScpLocal < datetime(GETDATE(), '-1 year');
