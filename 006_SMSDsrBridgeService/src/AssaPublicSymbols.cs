/*
 * Caches the AssaPublicSymbol table in a static DataSet and resolves symbol IDs to byte values.
 * Load must run before Count or Value, because both read the "AssaPublicSymbols" table that only
 * Load's Fill creates. Each Load clears and refills the cache.
 */
using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Linq;

namespace DSRBridge
{
    static class AssaPublicSymbols
    {
        private static readonly DataSet dsSMSAssaPublicSymbols = new DataSet();

        /// <summary>
        /// Load AssaPublicSymbols into DataSet via SQL query.
        /// </summary>
        public static void Load(SqlConnection conn)
        {
            try
            {
                // Clearing the rows first stops a reload from appending a second copy of every
                // row, which would make Value's exactly-one-match check fail.
                dsSMSAssaPublicSymbols.Clear();

                // The cast to TinyInt makes the Value column arrive as a .NET byte, which the
                // (byte) unboxing in Value depends on.
                var queryString = "select ID, Cast(Value as TinyInt /*Byte*/) [Value] from [AssaPublicSymbol] WITH (NOLOCK)";
                var adapter = new SqlDataAdapter();
                var cmd = new SqlCommand(queryString, conn) { CommandType = CommandType.Text };
                adapter.SelectCommand = cmd;
                adapter.Fill(dsSMSAssaPublicSymbols, "AssaPublicSymbols");
            }
            catch (Exception ex)
            {
                throw new Exception("AssaPublicSymbols Load Failed", ex);
            }
        }

        public static int Count()
        {
           return dsSMSAssaPublicSymbols.Tables["AssaPublicSymbols"].Rows.Count;
        }

        /// <summary>
        /// Look up the byte value of a symbol ID; throws unless exactly one match is found.
        /// </summary>
        public static byte Value(string IDstring)
        {
            try
            {
                // Single quotes are doubled so the ID is read as a literal inside the DataTable
                // filter expression. A match count other than one is rethrown inside the "Lookup
                // Failed" wrapper.
                var foundRows = dsSMSAssaPublicSymbols.Tables["AssaPublicSymbols"].Select("ID = '" + (IDstring ?? string.Empty).Replace("'", "''") + "'");
                if(foundRows.Count()==1)
                    return (byte)foundRows[0]["Value"];
                else
                    throw new Exception(string.Format("{0} matches found for ID '{1}'",foundRows.Count(), IDstring));
            }
            catch(Exception e)
            {
                throw new Exception("AssaPublicSymbols Lookup Failed", e);
            }
        }
    }
}
