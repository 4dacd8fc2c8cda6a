-- gsp_InsertException(@Category, @ErrorMessage, @ExtendedInfo, @DaysToPurge): records an exception; out @ExceptionTableID.
INSERT INTO ExceptionTable (Category, ErrorMessage, ExtendedInfo, ExceptionDateTime, PurgeDateTime)
    VALUES (@Category, @ErrorMessage, @ExtendedInfo, GETDATE(), datetime(GETDATE(), '+' || COALESCE(@DaysToPurge, 366) || ' days'));
SELECT last_insert_rowid() AS [@ExceptionTableID];
