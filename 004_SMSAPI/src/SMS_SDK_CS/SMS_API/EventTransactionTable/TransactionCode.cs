/*
 * Maps a transaction code row to a DBObject keyed by transactionCodeID. Two readers fill the same
 * four fields: Initialize takes the caption from the Caption column of SPDLL_GetTransactionCodes,
 * and InitializeFromTransaction takes it from TransactionCodeCaption in a transaction row.
 * transactionCodeHi is the value that TransactionGroup uses as its key.
 */
using System.Data.SqlClient;

namespace SMS
{
    /// <summary>
    /// A transaction code, hi (its TransactionGroup) and lo part
    /// (SPDLL_GetTransactionCodes: TransactionCodeID, TransactionCodeHi, TransactionCodeLo, Caption;
    /// in a transaction row: TransactionCodeID, TransactionCodeHi, TransactionCodeLo, TransactionCodeCaption).
    /// </summary>
    public class TransactionCode : DBObject
    {
        /// <summary>
        /// Given a reader, the base constructor calls Initialize on the current row, so Read must
        /// already have positioned it; without one, the fields stay 0 and null until Load.
        /// </summary>
        public TransactionCode(SMS_API api, SqlDataReader sqlDataReader = null)
            : base(api, sqlDataReader) { }

        public string caption { get; set; }
        public int transactionCodeHi { get; set; }
        public int transactionCodeID { get; set; }
        public int transactionCodeLo { get; set; }

        internal override string GetDefaultLoadSQL()
        {
            return "exec SPDLL_GetTransactionCodes @aTransactionCodeID = {0}";
        }

        internal override int GetUniqueID()
        {
            return transactionCodeID;
        }

        internal override void Initialize(SqlDataReader sqlDataReader)
        {
            transactionCodeID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("TransactionCodeID"));
            transactionCodeHi = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("TransactionCodeHi"));
            transactionCodeLo = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("TransactionCodeLo"));
            caption = sqlDataReader.GetString(sqlDataReader.GetOrdinal("Caption"));
        }

        /// <summary>
        /// Same columns as Initialize except the caption, which a transaction row names
        /// TransactionCodeCaption.
        /// </summary>
        internal void InitializeFromTransaction(SqlDataReader sqlDataReader)
        {
            transactionCodeID = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("TransactionCodeID"));
            transactionCodeHi = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("TransactionCodeHi"));
            transactionCodeLo = sqlDataReader.GetInt32(sqlDataReader.GetOrdinal("TransactionCodeLo"));
            caption = sqlDataReader.GetString(sqlDataReader.GetOrdinal("TransactionCodeCaption"));
        }

        internal override void SetUniqueID(int uniqueID)
        {
            transactionCodeID = uniqueID;
        }
    }
}
