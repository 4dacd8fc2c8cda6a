-- gsp_mRetireEntityMap(@contDeviceID): retires the entity map of a controller (before its memory reset); the row count says how many.
UPDATE mSMSEntityMap SET Retired = 1 WHERE ContDeviceID = @contDeviceID AND Retired = 0;
