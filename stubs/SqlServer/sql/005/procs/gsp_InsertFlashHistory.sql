-- gsp_InsertFlashHistory(@id, @fn, @ar): records a firmware load (file @fn) of device @id and its result @ar.
INSERT INTO FlashHistory (DeviceID, FileName, Result, FlashDateTime) VALUES (@id, @fn, @ar, GETDATE());
