/*
 * Represents a badge credential from SPDLL_GetCredentials, keyed by badgeID and tied to its owner
 * through cardholderID. The encoded ID is kept as a string while the stamped and keypad IDs are
 * integers, and the badge technology arrives as both an ID and a caption.
 */
using System.Data.SqlClient;
using System.Data;

namespace SMS {
    /// <summary>
    /// Credential.
    /// </summary>
    public class Credential : DBObject {
        
        public Credential(SMS_API api, SqlDataReader sqlDataReader = null)
            : base(api, sqlDataReader)
        {
        }

       public int badgeID { get; set; }
       public string badgeTechnologyCaption { get; set; } 
       public int badgeTechnologyID { get; set; }
       public int cardholderID { get; set; }
       public string encodedID { get; set; }
       public int keypadID { get; set; }
       public int stampedID { get; set; }

		internal override string GetDefaultLoadSQL()
		{
			return "exec SPDLL_GetCredentials @aBadgeID = {0}";
 		}

		internal override int GetUniqueID()
		{
			return badgeID;
		}

		internal override void Initialize(SqlDataReader sqlDataReader)
		{
            // All seven columns must be present and non-null; a row with a NULL CardholderID would
            // throw at the last read.
            badgeID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("BadgeID"));
            encodedID = sqlDataReader.GetString(sqlDataReader.GetOrdinal("EncodedID"));
            stampedID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("StampedID"));
            keypadID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("KeypadID")); 
            badgeTechnologyID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("BadgeTechnologyID")); 
            badgeTechnologyCaption = sqlDataReader.GetString(sqlDataReader.GetOrdinal("BadgeTechnologyCaption"));
            cardholderID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("CardholderID"));
		}
	
		internal override void SetUniqueID(int uniqueID)
		{
			badgeID = uniqueID;
		}
	}
}
