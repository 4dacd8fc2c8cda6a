/*
 * Recovers a stored SMS password in three steps. The native UtilLib Convert routine runs first,
 * then Base64 decoding to a UTF-8 string, then AES decryption. DecryptPassword reports failure
 * through its return value and errorMessage rather than by throwing.
 */
using System;
using nsoftware.IPWorksEncrypt;
using System.Text;

namespace SmsPassword
{
    public static class SmsPasswordUtils
    {
        #region Native Methods

        //true if successful conversion, false if input string was invalid
        [System.Runtime.InteropServices.DllImport("UtilLib.dll",
            CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        static extern bool Convert(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string source,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] out string dest);

        #endregion

        public static string DecodeBase64(string source)
        {
            // Throws FormatException on input that is not valid Base64, which DecryptPassword
            // catches.
            var base64Bytes = System.Convert.FromBase64String(source);
            
            return Encoding.UTF8.GetString(base64Bytes);
        }

        public static bool DecryptPassword(string source, out string dest, out string errorMessage)
        {
            var success = false;

            dest = "";
            errorMessage = "";

            try
            {
                // If the native conversion rejects the input, nothing is thrown, so the method
                // returns false with an empty errorMessage.
                if (Convert(source, out dest))
                {
                    // - Decoding base64
                    dest = DecodeBase64(dest);

                    var encoding = new nsoftware.IPWorksEncrypt.Aes();
                    // With IncludeIV=True, the component takes the IV from the input message
                    // itself instead of from a separate setting.
                    encoding.Config("IncludeIV=True");

                    encoding.InputMessage = dest;
                    encoding.KeyB = new byte[]
                                        {
                                            /* AES key placeholder */
                                            0x00, 0x00, 0x00, 0x00,
                                            0x00, 0x00, 0x00, 0x00,
                                            0x00, 0x00, 0x00, 0x00,
                                            0x00, 0x00, 0x00, 0x00};

                    encoding.Decrypt();
                    dest = encoding.OutputMessage;

                    success = true;
                }
            }
            catch(Exception e)
            {
                errorMessage = e.Message;
            }

            return success;
        }
    }
}
