// Stand-in for nsoftware.IPWorksEncrypt.Xmlencrypt (W3C XML encryption), over .NET's own EncryptedXml: only the members OemCodeConversionRules uses.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

namespace nsoftware.IPWorksEncrypt
{
    /// <summary>
    /// Only names starting with AES are accepted here, where the component also takes other ciphers
    /// such as 3DES. The AES key size follows the length of SymmetricKey (16, 24 or 32 characters),
    /// not the number in the name, so AES128 with a 32-character key encrypts with AES-256.
    /// </summary>
    public class Xmlencrypt
    {
        public string InputFile { get; set; }
        public string InputXML { get; set; }
        public string OutputFile { get; set; }
        public string OutputXML { get; private set; }
        public bool Overwrite { get; set; }
        public string EncryptingAlgorithm { get; set; } = "AES128";
        public string SymmetricKey { get; set; }

        /// <summary>Replaces the document element of the input with an EncryptedData element.</summary>
        public void Encrypt()
        {
            var doc = Load();
            using (var key = CreateKey())
            {
                var data = new EncryptedData { Type = EncryptedXml.XmlEncElementUrl, EncryptionMethod = new EncryptionMethod(AlgorithmUrl(key)) };
                data.CipherData.CipherValue = new EncryptedXml().EncryptData(doc.DocumentElement, key, false);
                EncryptedXml.ReplaceElement(doc.DocumentElement, data, false);
            }
            Store(doc);
        }

        /// <summary>Replaces the EncryptedData element of the input with the element it holds; a wrong key or a damaged input throws.</summary>
        public void Decrypt()
        {
            var doc = Load();
            var element = doc.GetElementsByTagName("EncryptedData", EncryptedXml.XmlEncNamespaceUrl)[0] as XmlElement;
            if (element == null)
                throw new CryptographicException("No EncryptedData element in the input");
            var data = new EncryptedData();
            data.LoadXml(element);
            using (var key = CreateKey())
            {
                var exml = new EncryptedXml();
                exml.ReplaceData(element, exml.DecryptData(data, key));
            }
            Store(doc);
        }

        private SymmetricAlgorithm CreateKey()
        {
            if (EncryptingAlgorithm == null || !EncryptingAlgorithm.StartsWith("AES", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("Encrypting algorithm " + EncryptingAlgorithm);
            var key = System.Security.Cryptography.Aes.Create();
            key.Key = Encoding.ASCII.GetBytes(SymmetricKey ?? "");
            return key;
        }

        private static string AlgorithmUrl(SymmetricAlgorithm key)
        {
            return key.KeySize == 256 ? EncryptedXml.XmlEncAES256Url : key.KeySize == 192 ? EncryptedXml.XmlEncAES192Url : EncryptedXml.XmlEncAES128Url;
        }

        private XmlDocument Load()
        {
            var doc = new XmlDocument { XmlResolver = null, PreserveWhitespace = true };
            if (!string.IsNullOrEmpty(InputFile))
                doc.Load(InputFile);
            else
                doc.LoadXml(InputXML);
            return doc;
        }

        private void Store(XmlDocument doc)
        {
            OutputXML = doc.OuterXml;
            if (string.IsNullOrEmpty(OutputFile))
                return;
            if (File.Exists(OutputFile) && !Overwrite)
                throw new IOException("Output file exists: " + OutputFile);
            doc.Save(OutputFile);
        }
    }
}
