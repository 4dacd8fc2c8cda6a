/*
 * Holds conversion limits and a log of conversion details, and stores them as an XML file
 * encrypted with AES128 through Xmlencrypt. The parameterless constructor builds fresh defaults;
 * the filename constructor decrypts a saved file, deserializes it into a temporary instance and
 * copies its fields onto this one; Save runs the same path in reverse. SerializeObject and
 * DeSerializeObject do the XmlSerializer work and return null or default on any failure instead of
 * throwing.
 */
using System;
using System.Data;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using nsoftware.IPWorksEncrypt;



namespace MercuryOemCodeConversion
{
    public class OemCodeConversionRules : IDisposable
    {
        /// <summary>
        /// Chooses between the encrypted path and plain XML for both reading and writing, so a file
        /// written in one mode cannot be read in the other.
        /// </summary>
        private static readonly bool useEncryption = true;
        private static readonly string encryptingAlgorithm = "AES128";
        private static readonly string symmetricKey = "YOUR_16_CHAR_KEY";

        public DateTime FileGeneratedOn;
        public int DaysFileValid;
        public int Permitted;
        public int Converted;
        public DataTable Details;

        public OemCodeConversionRules()
        {
            FileGeneratedOn = DateTime.Today;
            // Defaults: 21 days of validity, 50 permitted conversions and none done yet.
            DaysFileValid = 21;         // number of days Conversion file is good for
            Permitted = 50;
            Converted = 0;
            Details = new DataTable("Details");
            Details.Columns.Add("DateStamp", typeof(DateTime));
            Details.Columns.Add("ProductID", typeof(short));
            Details.Columns.Add("SerialNumber", typeof(uint));
            Details.Columns.Add("PriorOemCode", typeof(short));
            Details.Columns.Add("ArgType", typeof(short));
            Details.Columns.Add("ArgValue", typeof(long));
            Details.Columns.Add("CmndAuthCode", typeof(uint));
            Details.Columns.Add("AuthCodeUINT", typeof(uint));
            Details.Columns.Add("AuthCodeSent", typeof(long));
        }

        public void Dispose()
        {
            if (Details != null)
                Details.Dispose();
        }
 
        /// <summary>
        /// This constructor builds no table of its own, so Details stays null when the loaded file
        /// has none.
        /// </summary>
        public OemCodeConversionRules(string filename)
        {
            // A null XmlResolver keeps the document from fetching external resources while it
            // loads.
            var xmlDoc = new XmlDocument { XmlResolver = null };

            if (useEncryption == true)
            {
                var encrypter = new Xmlencrypt();
                encrypter.InputFile = filename;
                encrypter.EncryptingAlgorithm = encryptingAlgorithm;
                encrypter.SymmetricKey = symmetricKey;
                encrypter.Decrypt();
                xmlDoc.LoadXml(encrypter.OutputXML);
            }
            else
                xmlDoc.Load(filename);

            // Rules is null when the XML does not fit the class, and the field copies below then
            // throw.
            var Rules = DeSerializeObject<OemCodeConversionRules>(xmlDoc);
            FileGeneratedOn = Rules.FileGeneratedOn;
            DaysFileValid = Rules.DaysFileValid;
            Permitted = Rules.Permitted;
            Converted = Rules.Converted;
            if (Rules.Details != null)
                Details = Rules.Details;
        }

        public void Save(string filename)
        {
            var xmlDoc = SerializeObject<OemCodeConversionRules>(this);

            if (useEncryption == true)
            {
                var encrypter = new Xmlencrypt();
                encrypter.InputXML = xmlDoc.InnerXml;
                encrypter.EncryptingAlgorithm = encryptingAlgorithm;
                encrypter.SymmetricKey = symmetricKey;
                encrypter.OutputFile = filename;
                // Overwrite lets Save replace an existing file at the same path.
                encrypter.Overwrite = true;
                encrypter.Encrypt();
            }
            else
                xmlDoc.Save(filename);
        }

        /// <summary>
        /// Serializes by the object's runtime type into memory and loads the result as a document;
        /// a null input or any serializer error returns null.
        /// </summary>
        public XmlDocument SerializeObject<T>(T serializableObject)
        {
            if (serializableObject == null)
            { 
                return null;
            }
            try
            {
                var xmlDocument = new XmlDocument();
                var serializer = new XmlSerializer(serializableObject.GetType());
                using (MemoryStream stream = new MemoryStream())
                {
                    serializer.Serialize(stream, serializableObject);
                    // Rewinds the stream so Load reads from the start of what was just written.
                    stream.Position = 0;
                    xmlDocument.Load(stream);
                    return xmlDocument;
                }
            }
            catch 
            {
                return null;
            }
        }

        /// <summary>
        /// Passes the document through its OuterXml text so the reader can run with a null
        /// XmlResolver; any failure returns default(T), which is null for classes.
        /// </summary>
        public T DeSerializeObject<T>(XmlDocument xmlDocument) 
        {
            T objectOut = default(T);

            try
            {
                string xmlString = xmlDocument.OuterXml;

                // Read xml fragment
                using (var reader = new StringReader(xmlString))
                {
                    var type = typeof(T);
                    var serializer = new XmlSerializer(type);
                    using (XmlReader xmlReader = new XmlTextReader(reader) { XmlResolver = null })
                    {
                        objectOut = (T)serializer.Deserialize(xmlReader);
                        xmlReader.Close();
                    }
                
                    reader.Close();
                }
            }
            catch
            {
            }
            return objectOut;
        }

    }
}
