/*
 * Reads the installation's database and system settings from fixed HKLM keys and builds a SQL
 * Server connection string from them. Each property reads the registry again on every access.
 * Required values that are missing throw. The SQL login password is stored encrypted and is
 * decrypted through SmsPasswordUtils.
 */
using System;
using Microsoft.Win32;
using System.Data.SqlClient;
using SmsPassword;

namespace SmsRegistry
{
    public static class SMSRegistryUtils
    {
        const string V5Reg_lmRoot = @"HKEY_LOCAL_MACHINE";
        /// <summary>
        /// The path names WOW6432Node, the 32-bit view of SOFTWARE on 64-bit Windows.
        /// </summary>
        const string V5Reg_vandkey = @"\SOFTWARE\WOW6432Node\Velvofen\AccessControl\V5\";
        const string V5Reg_keyNameDB = V5Reg_lmRoot + V5Reg_vandkey + @"Database";
        const string V5Reg_keyNameSys = V5Reg_lmRoot + V5Reg_vandkey + @"System";

        public static string DataPath
        {
            get => RequiredRegistryValue(V5Reg_keyNameSys, @"DataPath");
        }

        public static string SpHostName
        {
            get => RequiredRegistryValue(V5Reg_keyNameSys, @"SPname");
        }

        public static string SqlServerHostName
        {
            get => RequiredRegistryValue(V5Reg_keyNameDB, @"HostName");
        }

        public static string DbName
        {
            get => RequiredRegistryValue(V5Reg_keyNameDB, @"Database");
        }

        public static bool UseADServiceAccount
        {
            get => GetUseADServiceAccount();
        }

        public static string DbUserName
        {
            get => RequiredRegistryValue(V5Reg_keyNameDB, @"UserName");
        }

        public static string DbPassword
        {
            get => GetDbPassword();
        }

        /// <summary>
        /// Timeout and MARS are set only when given; otherwise the builder defaults stand. If
        /// TrustedSvcDBConnection is "1", the string gets Integrated Security=True and no user or
        /// password is read. Otherwise UserName and Password are read, and either read can throw.
        /// </summary>
        public static string SmsDbConnectionString(string applicationName, int? connectTimeout = null, bool? multipleActiveResultSets = null)
        {
            var connBuilder = new SqlConnectionStringBuilder()
            {
                ApplicationName = applicationName,
                DataSource = SqlServerHostName,
                InitialCatalog = DbName
            };
            if (connectTimeout.HasValue)
            {
                connBuilder.ConnectTimeout = connectTimeout.Value;
            }

            if (multipleActiveResultSets.HasValue)
            {
                connBuilder.MultipleActiveResultSets = multipleActiveResultSets.Value;
            }

            if (UseADServiceAccount)
            {
                connBuilder.IntegratedSecurity = true;
            }
            else
            {
                connBuilder.UserID = DbUserName;
                connBuilder.Password = DbPassword;
            }

            return connBuilder.ConnectionString;
        }

        /// <summary>
        /// With a null default, Registry.GetValue returns null whether the key or the value is
        /// absent. The cast to string throws for values that are not strings, such as a DWORD.
        /// </summary>
        private static string RequiredRegistryValue(string regKey, string regValue)
        {
            object rv_raw = Registry.GetValue(regKey, regValue, null);
            if (rv_raw is null)
            {
                throw new Exception($"Required registry value '{regValue}' missing from {regKey}");
            }
            return (string)rv_raw;
        }

        /// <summary>
        /// An absent Password value leaves password null with an empty error message, so it is not
        /// treated as an error.
        /// </summary>
        static void FetchSmsPasswordFromRegistry(out string password, out string errorMessage)
        {
            errorMessage = "";
            password = null;

            object sp_raw = Registry.GetValue(V5Reg_keyNameDB, @"Password", null);
            if (sp_raw is null)
            {
                return;
            }
            string storedEncryptedPwd = (string)sp_raw;
            SmsPasswordUtils.DecryptPassword(storedEncryptedPwd, out password, out errorMessage);
        }

        /// <summary>
        /// Any failure, including a missing value, means false, so SQL login is the default. Only
        /// the exact string "1" enables integrated security.
        /// </summary>
        private static bool GetUseADServiceAccount()
        {
            try
            {
                return (RequiredRegistryValue(V5Reg_keyNameDB, @"TrustedSvcDBConnection") == "1");
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// With no stored password this returns null rather than throwing; only a non-empty
        /// decryption error becomes an exception.
        /// </summary>
        private static string GetDbPassword()
        {
            FetchSmsPasswordFromRegistry(out string password, out string errorMessage);
            if (errorMessage != "")
            {
                throw new Exception($"UtilLib.dll errorMessage: {errorMessage}");
            }
            return password;
        }
    }
}
