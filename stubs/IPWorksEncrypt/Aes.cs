// Stand-in for nsoftware.IPWorksEncrypt.Aes (the commercial IPWorks Encrypt component): only the members SmsPasswordUtils
// calls, over .NET's own AES (CBC, PKCS7 padding). InputMessage is the cipher text as base64; with IncludeIV=True its
// first 16 bytes are the IV. OutputMessage is the plain text (UTF-8).
using System;
using System.Linq;
using System.Text;

namespace nsoftware.IPWorksEncrypt
{
    public class Aes
    {
        bool includeIV;

        public string InputMessage { get; set; }
        public byte[] KeyB { get; set; }
        public string OutputMessage { get; private set; }

        public string Config(string configurationString)
        {
            string[] setting = configurationString.Split('=');
            if (setting[0] == "IncludeIV")
                includeIV = bool.Parse(setting[1]);
            return "";
        }

        public void Decrypt()
        {
            byte[] input = Convert.FromBase64String(InputMessage);
            using (var aes = System.Security.Cryptography.Aes.Create())
            {
                aes.Key = KeyB;
                aes.IV = includeIV ? input.Take(16).ToArray() : new byte[16];
                int start = includeIV ? 16 : 0;
                byte[] plain = aes.CreateDecryptor().TransformFinalBlock(input, start, input.Length - start);
                OutputMessage = Encoding.UTF8.GetString(plain);
            }
        }
    }
}
