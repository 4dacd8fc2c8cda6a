-- SQL Server stand-in: the SMS stored procedure SPDLL_GetAreaSets (SQLite; conventions at the top of stubs/SqlServer/Program.cs).
SELECT AreaSetID, Caption FROM AreaSets
WHERE (@aAreaSetID IS NULL OR AreaSetID = @aAreaSetID) AND (@aCaptionPrefix IS NULL OR Caption LIKE @aCaptionPrefix || '%')
ORDER BY Caption;
