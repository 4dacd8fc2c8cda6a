-- udf_AutoSyncTimerSeconds(@p1 = LMSettings section): the section's AutoSyncTimerSeconds, 0 when not set.
SELECT COALESCE((SELECT CAST(Value AS INTEGER) FROM LMSettings WHERE Section = @p1 AND Ident = 'AutoSyncTimerSeconds'), 0) AS [Seconds:int];
