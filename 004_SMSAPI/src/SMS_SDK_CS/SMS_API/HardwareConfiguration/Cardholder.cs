/*
 * Represents a cardholder loaded from SPDLL_GetCardholders, with name, blocked and APControlled
 * flags, and activation and expiration dates. It also derives a portrait file location under the
 * API's data directory and forwards credential and user-defined-field lookups to API.DB using
 * cardholderID, so that ID must be set before those calls.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Collections.Generic;
using System.IO;

namespace SMS
{
    public class Cardholder : DBObject
    {
        public Cardholder(SMS_API api, SqlDataReader sqlDataReader = null)
			: base(api, sqlDataReader)
		{
		}
		 public DateTime activation { get; set; } 
         public bool APControlled { get; set; }
         public bool blocked { get; set; } 
         public int cardholderID { get; set; }
         public DateTime expiration { get; set; } 
         public string firstname { get; set; }
         /// <summary>
         /// Checks the data directory first because portraitPath passes it to Path.Combine, which
         /// throws on null; File.Exists then returns false for a missing file.
         /// </summary>
         public bool hasPortrait { 
            get
            {
                //Return false if the Data Directory path is not setup
                if ((API.DataDirectoryPath == null) || (API.DataDirectoryPath == ""))
                    return false;
                //Return true if the picture file exists
               return (File.Exists(this.portraitPath)); 
            } 
         }
         
         public string lastname { get; set; }
         public string portraitPath 
         { 
             get
             {
                // Portraits are spread over subfolders by cardholderID % 64. For example, ID 130
                // gives 130 % 64 = 2, so the path is DataDirectoryPath/Portraits/2/130.jpg.
                return Path.Combine(API.DataDirectoryPath, "Portraits", System.Convert.ToString(cardholderID % 64), System.Convert.ToString(cardholderID) + (@".jpg"));
             }
         } 
        
        internal override string GetDefaultLoadSQL()
		{
			return "exec SPDLL_GetCardholders @aCardholderID = {0}";
 		}

        public List<Credential> GetCredentials()
        {
            // Each call queries through API.DB again, and the result is not stored on this object.
            return (API.DB.GetCredentials( null, null, null, cardholderID));
        }

		internal override int GetUniqueID()
		{
			return cardholderID;
		}

        public System.Collections.Hashtable GetUserDefinedFields()
        {
            return (API.DB.GetUserDefinedFields(cardholderID));
        }

        internal override void Initialize(SqlDataReader sqlDataReader)
		{
            cardholderID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("CardholderID"));
            firstname = sqlDataReader.GetString(sqlDataReader.GetOrdinal("FirstName"));
            lastname = sqlDataReader.GetString(sqlDataReader.GetOrdinal("LastName"));
            blocked = sqlDataReader.GetBoolean(sqlDataReader.GetOrdinal("Blocked"));
            APControlled = sqlDataReader.GetBoolean(sqlDataReader.GetOrdinal("APControlled"));
            activation = sqlDataReader.GetDateTime(sqlDataReader.GetOrdinal("Activation"));
            expiration = sqlDataReader.GetDateTime(sqlDataReader.GetOrdinal("Expiration"));
		}
	
		internal override void SetUniqueID(int uniqueID)
		{
			cardholderID = uniqueID;
		}
	}
}
