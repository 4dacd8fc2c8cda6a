// Seeds the SMS registry values that SmsRegistry.SMSRegistryUtils reads, as a site's SMS installer would: HKLM
// SOFTWARE\WOW6432Node\Velvofen\AccessControl\V5\Database (HostName, Database, UserName, Password, TrustedSvcDBConnection) and
// \System (SPname, DataPath: the SMS data folder, whose firmware/<model>/ holds controller firmware). Here they go to Mono's registry
// (/etc/mono/registry/LocalMachine, or $MONO_REGISTRY_PATH/LocalMachine).
// Run: csharp -s stubs/seed-sms-registry.csx [sqlHost,port] [database] [user] [password] [spName] [dataPath]
// The password is stored the way SmsPasswordUtils.DecryptPassword reads it back: base64 of the text base64(IV + AES-CBC(password)),
// under the placeholder key that file holds (the UtilLib stand-in hands the text on unchanged).
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

Func<int, string, string> arg = (i, otherwise) => Args.Length > i ? Args[i] : otherwise;
byte[] cipher;
using (var aes = Aes.Create())
{
    aes.Key = new byte[16];
    byte[] plain = Encoding.UTF8.GetBytes(arg(3, "x"));
    cipher = aes.IV.Concat(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length)).ToArray();
}
string key = @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Velvofen\AccessControl\V5\";
Registry.SetValue(key + "Database", "HostName", arg(0, "127.0.0.1,14330"));
Registry.SetValue(key + "Database", "Database", arg(1, "SMS"));
Registry.SetValue(key + "Database", "UserName", arg(2, "sa"));
Registry.SetValue(key + "Database", "Password", Convert.ToBase64String(Encoding.UTF8.GetBytes(Convert.ToBase64String(cipher))));
Registry.SetValue(key + "Database", "TrustedSvcDBConnection", "0");
Registry.SetValue(key + "System", "SPname", arg(4, "127.0.0.1"));
Registry.SetValue(key + "System", "DataPath", arg(5, System.IO.Path.Combine(System.IO.Path.GetTempPath(), "SMSData") + System.IO.Path.DirectorySeparatorChar));
