/*
 * Maps an area set row to a DBObject: Initialize reads AreaSetID and Caption as SPDLL_GetAreaSets
 * returns them, and areaSetID is the id that DBObject.Load sets and formats into the exec
 * statement.
 */
using System.Data.SqlClient;

namespace SMS
{
    /// <summary>
    /// A set of areas (SPDLL_GetAreaSets: AreaSetID, Caption).
    /// </summary>
    public class AreaSet : DBObject
    {
        public AreaSet(SMS_API api, SqlDataReader sqlDataReader = null)
            : base(api, sqlDataReader) { }

        public int areaSetID { get; set; }
        public string caption { get; set; }

        internal override string GetDefaultLoadSQL()
        {
            // string.Format fills {0} with the integer id; for example, 7 gives "exec
            // SPDLL_GetAreaSets @aAreaSetID = 7".
            return "exec SPDLL_GetAreaSets @aAreaSetID = {0}";
        }

        internal override int GetUniqueID()
        {
            return areaSetID;
        }

        internal override void Initialize(SqlDataReader sqlDataReader)
        {
            areaSetID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("AreaSetID"));
            caption = sqlDataReader.GetString(sqlDataReader.GetOrdinal("Caption"));
        }

        internal override void SetUniqueID(int uniqueID)
        {
            areaSetID = uniqueID;
        }
    }
}
