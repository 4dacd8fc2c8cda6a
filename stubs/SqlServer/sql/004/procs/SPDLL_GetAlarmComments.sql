-- SQL Server stand-in: the SMS stored procedure SPDLL_GetAlarmComments (SQLite; conventions at the top of stubs/SqlServer/Program.cs).
SELECT AlarmCommentID, TrnHisID, Description, OperatorName, CommentDateTime FROM AlarmComments WHERE TrnHisID = @TrnHisID
ORDER BY CommentDateTime, AlarmCommentID;
