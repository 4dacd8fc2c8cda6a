/*
 * Maps an area row to a DBObject. Initialize reads the AreaID and Caption columns of
 * SPDLL_GetAreas, InitializeFromTransaction reads AreaID and AreaCaption from a transaction row,
 * and areaID is the id that Load formats into GetDefaultLoadSQL's {0}.
 */
using System.Data.SqlClient;

namespace SMS
{
    /// <summary>
    /// An area (SPDLL_GetAreas: AreaID, Caption; in a transaction row: AreaID, AreaCaption).
    /// </summary>
    public class Area : DBObject
    {
        public Area(SMS_API api, SqlDataReader sqlDataReader = null)
            : base(api, sqlDataReader) { }

        public int areaID { get; set; }
        public string caption { get; set; }

        internal override string GetDefaultLoadSQL()
        {
            return "exec SPDLL_GetAreas @aAreaID = {0}";
        }

        internal override int GetUniqueID()
        {
            return areaID;
        }

        internal override void Initialize(SqlDataReader sqlDataReader)
        {
            // GetString and GetInt32 throw if these columns hold NULL.
            areaID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("AreaID"));
            caption = sqlDataReader.GetString(sqlDataReader.GetOrdinal("Caption"));
        }

        internal void InitializeFromTransaction(SqlDataReader sqlDataReader)
        {
            areaID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("AreaID"));
            caption = sqlDataReader.GetString(sqlDataReader.GetOrdinal("AreaCaption"));
        }

        internal override void SetUniqueID(int uniqueID)
        {
            areaID = uniqueID;
        }
    }
}
