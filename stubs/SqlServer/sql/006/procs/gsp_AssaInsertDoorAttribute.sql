-- gsp_AssaInsertDoorAttribute(@AssaDoorUpdateID, @Name, @Value): one attribute (battery status, firmware version) of a stored door update.
INSERT INTO AssaDoorAttribute (AssaDoorUpdateID, Name, Value) VALUES (@AssaDoorUpdateID, @Name, @Value);
