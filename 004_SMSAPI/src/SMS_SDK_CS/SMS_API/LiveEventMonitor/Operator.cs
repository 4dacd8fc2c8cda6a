/*
 * Represents a system operator with an ID, first and last name and initials, and formats these
 * into a display name. It loads through SPDLL_GetOperator keyed on a cardholder ID, while Alarm
 * uses InitializeFromAlarm to fill an acknowledger from an alarm row; both initializers read the
 * same four columns.
 */
using System;
using System.Data.SqlClient;

namespace SMS
{
    /// <summary>
    /// An operator of the system.
    /// </summary>
    public class Operator : DBObject
    {
        public Operator(SMS_API api, SqlDataReader sqlDataReader = null)
            : base(api, sqlDataReader) { }

        public string firstname { get; set; }
        public string initials { get; set; }
        public string lastname { get; set; }
        /// <summary>
        /// Builds "last, first initials.": lastname Ng, firstname Al and initials J give "Ng, Al
        /// J.", and a blank last name gives "Al J.". Initials never appear without a first name,
        /// and all blank gives an empty string. All three names must be non-null, because Trim is
        /// called on them.
        /// </summary>
        public string FullName
        {
            get
            {
                string fullName = "";
                if (lastname.Trim() != "")
                {
                    fullName = lastname;
                    if (firstname.Trim() != "")
                    {
                        fullName = fullName + ", " + firstname;
                        if (initials.Trim() != "")
                            fullName = fullName + " " + initials + ".";
                    }
                }
                else if (firstname.Trim() != "")
                {
                    fullName = firstname;
                    if (initials.Trim() != "")
                        fullName = fullName + " " + initials + ".";
                }
                return fullName;
            }
        }
        public int operatorID { get; set; }

        internal override string GetDefaultLoadSQL()
        {
            // The query filters by @aCardholderID, matching the cardholderID column that
            // Initialize stores as operatorID.
            return "exec SPDLL_GetOperator @aCardholderID = {0}";
        }

        internal override int GetUniqueID()
        {
            return operatorID;
        }

        internal override void Initialize(SqlDataReader sqlDataReader)
        {
            operatorID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("cardholderID"));
            initials = sqlDataReader.GetString(sqlDataReader.GetOrdinal("initials"));
            firstname = sqlDataReader.GetString(sqlDataReader.GetOrdinal("firstname"));
            lastname = sqlDataReader.GetString(sqlDataReader.GetOrdinal("lastname"));
        }

        internal void InitializeFromAlarm(SqlDataReader sqlDataReader)
        {
            operatorID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("cardholderID"));
            initials = sqlDataReader.GetString(sqlDataReader.GetOrdinal("initials"));
            firstname = sqlDataReader.GetString(sqlDataReader.GetOrdinal("firstname"));
            lastname = sqlDataReader.GetString(sqlDataReader.GetOrdinal("lastname"));
        }

        internal override void SetUniqueID(int uniqueID)
        {
            operatorID = uniqueID;
        }
    }
}
