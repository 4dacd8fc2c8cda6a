using System.Data.SqlClient;

namespace SMS
{
    /// <summary>
    /// Base of the objects read from the SMS database: built from a row of an SMS_DB query, or loaded by its unique id.
    /// </summary>
    public abstract class DBObject
    {
        protected DBObject(SMS_API api, SqlDataReader sqlDataReader)
        {
            API = api;
            if (sqlDataReader != null)
                Initialize(sqlDataReader);
        }

        protected SMS_API API { get; private set; }

        public virtual string debugString
        {
            get
            {
                return GetType().Name + ": " + GetUniqueID();
            }
        }

        internal abstract string GetDefaultLoadSQL();

        internal abstract int GetUniqueID();

        internal abstract void Initialize(SqlDataReader sqlDataReader);

        internal abstract void SetUniqueID(int uniqueID);

        /// <summary>
        /// Loads the object with this unique id through GetDefaultLoadSQL, on a connection of its own (live events
        /// arrive on the server's thread). Returns false when the database has no such row.
        /// </summary>
        internal bool Load(int uniqueID)
        {
            SetUniqueID(uniqueID);
            using (SqlConnection connection = new SqlConnection(API.DB.ConnectionString))
            using (SqlCommand command = new SqlCommand(string.Format(GetDefaultLoadSQL(), GetUniqueID()), connection))
            {
                command.CommandTimeout = API.DB.commandTimeoutInSeconds;
                connection.Open();
                using (SqlDataReader dr = command.ExecuteReader())
                {
                    if (!dr.Read())
                        return false;
                    Initialize(dr);
                    return true;
                }
            }
        }
    }
}
