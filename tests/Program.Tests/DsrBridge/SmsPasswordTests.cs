using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using SmsPassword;
using Xunit;

namespace Program.Tests.DsrBridge
{
    // SmsPasswordUtils.DecryptPassword, as SMSRegistryUtils.DbPassword calls it: UtilLib Convert (native stand-in), base64, AES with the IV in front.
    public class SmsPasswordTests
    {
        [Fact]
        public void DecryptPasswordReadsThePasswordAsTheInstallerStoredIt()
        {
            byte[] cipher;
            using (var aes = Aes.Create())
            {
                aes.Key = new byte[16];
                byte[] plain = Encoding.UTF8.GetBytes("Sécret 42");
                cipher = aes.IV.Concat(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length)).ToArray();
            }
            string stored = Convert.ToBase64String(Encoding.UTF8.GetBytes(Convert.ToBase64String(cipher)));

            Assert.True(SmsPasswordUtils.DecryptPassword(stored, out string password, out string error));
            Assert.Equal("Sécret 42", password);
            Assert.Equal("", error);
        }

        [Fact]
        public void DecryptPasswordRefusesBadInput()
        {
            Assert.False(SmsPasswordUtils.DecryptPassword("not base64!", out _, out string error));
            Assert.Contains("Base-64", error);
            Assert.False(SmsPasswordUtils.DecryptPassword("", out _, out error));
            Assert.Equal("", error);
        }
    }
}
