/*
 * Turns an SMS door row into DSR configuration XML and converts values into the forms that XML
 * needs. Each Add method appends configitem elements to a wrapper supplied by the caller, and
 * takes the parameter names from AssaPublicSymbols. The symbol cache must therefore be loaded
 * first, and any symbol it lacks makes the call throw. SchedulerHM packs a time into the 16-bit
 * value used by the scheduler items. ToXmlDocument hands LINQ to XML output to APIs that take an
 * XmlDocument.
 */
using System;
using System.Data;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using DSRBridge.ManagementWS;

namespace DSRBridge
{
    internal static class DsrTools
    {
        public static void AddDoorDescription(DataRow smsDoor, XElement wrapper)
        {
            // Example: Caption "Front" and DeviceID 12 give "Front (DeviceID 12)". The (int) cast
            // requires DeviceID to be stored as an int.
            var lockDescription = String.Format("{0} (DeviceID {1})",
                                                smsDoor["Caption"].ToString(),
                                                (int)smsDoor["DeviceID"]);

            wrapper.Add(
                new XElement("configitem",
                             new XComment("Lock Description"),
                             new XElement("paramname", AssaPublicSymbols.Value("CONFIGITEM_LOCKDESCRIPTION")),
                             new XElement("paramvalue", lockDescription, new XAttribute("paramtype", "STRING"))));
        }


        public static void AddDoorTimerThresholds(DataRow smsDoor, XElement wrapper)
        {
            // Each delay is sent as a U8 value, and Convert.ToByte throws for values outside 0 to
            // 255. One bad column stops the whole group from being added.
            wrapper.Add(
                new XElement("configitem",
                             new XComment("Normal unlock duration  in seconds"),
                             new XElement("paramname", AssaPublicSymbols.Value("CONFIGITEM_UNLOCK_TIME")),
                             new XElement("paramvalue", Convert.ToByte(smsDoor["RelockDelaySeconds"]),
                                          new XAttribute("paramtype", "U8"))),
                new XElement("configitem",
                             new XComment("Extended unlock duration, in seconds"),
                             new XElement("paramname", AssaPublicSymbols.Value("CONFIGITEM_EXT_UNLOCK_TIME")),
                             new XElement("paramvalue", Convert.ToByte(smsDoor["ExtendedRelockDelaySeconds"]),
                                          new XAttribute("paramtype", "U8"))),
                new XElement("configitem",
                             new XComment("Time before door considered stuck open, in seconds"),
                             new XElement("paramname", AssaPublicSymbols.Value("CONFIGITEM_DOOR_AJAR_TIME")),
                             new XElement("paramvalue", Convert.ToByte(smsDoor["HeldOpenTimeSeconds"]),
                                          new XAttribute("paramtype", "U8"))),
                new XElement("configitem",
                             new XComment("If RX held longer than this, sent RX held alarm"),
                             new XElement("paramname", AssaPublicSymbols.Value("CONFIGITEM_RX_HELD_TIME")),
                             new XElement("paramvalue", Convert.ToByte(smsDoor["RXOpenTimeSeconds"]),
                                          new XAttribute("paramtype", "U8")))
                );
        }

        public static void AddWiFiCommunicationsScheduling(DataRow smsDoor, XElement wrapper)
        {
            // Builds a day-of-week bitmask, with Sunday in bit 0 through Saturday in bit 6, from
            // flags of 0 or 1. Example: Monday and Friday only gives 2 + 32 = 34.
            byte dow = 0;

            dow += Convert.ToByte(smsDoor["Schedule_Sunday"]);
            dow += (byte)(Convert.ToByte(smsDoor["Schedule_Monday"]) << 1);
            dow += (byte)(Convert.ToByte(smsDoor["Schedule_Tuesday"]) << 2);
            dow += (byte)(Convert.ToByte(smsDoor["Schedule_Wedsday"]) << 3);
            dow += (byte)(Convert.ToByte(smsDoor["Schedule_Thursday"]) << 4);
            dow += (byte)(Convert.ToByte(smsDoor["Schedule_Friday"]) << 5);
            dow += (byte)(Convert.ToByte(smsDoor["Schedule_Saturday"]) << 6);

            // A time string that fails to parse becomes 0 through SchedulerHM, but the raw string
            // still appears in the XML comment below.
            var hm0 = DsrTools.SchedulerHM(smsDoor["Schedule_TimeOfDay0"].ToString());
            var hm1 = DsrTools.SchedulerHM(smsDoor["Schedule_TimeOfDay1"].ToString());
            var hm2 = DsrTools.SchedulerHM(smsDoor["Schedule_TimeOfDay2"].ToString());
            var hm3 = DsrTools.SchedulerHM(smsDoor["Schedule_TimeOfDay3"].ToString());

            wrapper.Add(
                new XElement("configitem",
                             new XComment("Use Days of Week (DOW) scheduler type"),
                             new XElement("paramname", AssaPublicSymbols.Value("CONFIGITEM_SCHEDULER_TYPE")),
                             new XElement("paramvalue", AssaPublicSymbols.Value("SCHEDULERTYPE_DOW"),
                                          new XAttribute("paramtype", "U8"))),
                new XElement("configitem",
                             new XComment("Which Days of week to communicate"),
                             new XElement("paramname", AssaPublicSymbols.Value("CONFIGITEM_SCHEDULER_DOW")),
                             new XElement("paramvalue", dow, new XAttribute("paramtype", "U8"))),
                new XElement("configitem",
                             new XComment("1st communication time: " + smsDoor["Schedule_TimeOfDay0"].ToString()),
                             new XElement("paramname", AssaPublicSymbols.Value("CONFIGITEM_SCHEDULER_HM1")),
                             new XElement("paramvalue", hm0, new XAttribute("paramtype", "U16"))),
                new XElement("configitem",
                             new XComment("2nd communication time: " + smsDoor["Schedule_TimeOfDay1"].ToString()),
                             new XElement("paramname", AssaPublicSymbols.Value("CONFIGITEM_SCHEDULER_HM2")),
                             new XElement("paramvalue", hm1, new XAttribute("paramtype", "U16"))),
                new XElement("configitem",
                             new XComment("3rd communication time: " + smsDoor["Schedule_TimeOfDay2"].ToString()),
                             new XElement("paramname", AssaPublicSymbols.Value("CONFIGITEM_SCHEDULER_HM3")),
                             new XElement("paramvalue", hm2, new XAttribute("paramtype", "U16"))),
                new XElement("configitem",
                             new XComment("4th communication time: " + smsDoor["Schedule_TimeOfDay3"].ToString()),
                             new XElement("paramname", AssaPublicSymbols.Value("CONFIGITEM_SCHEDULER_HM4")),
                             new XElement("paramvalue", hm3, new XAttribute("paramtype", "U16")))
                );
        }

        // Convert an XDocument into an XmlDocument, keeping its declaration
        public static XmlDocument ToXmlDocument(XDocument xDocument)
        {
            // Loading through the XDocument's reader copies the node tree but not the XML
            // declaration, so the declaration is added again below.
            var xmlDocument = new XmlDocument();

            using (var xmlReader = xDocument.CreateReader())
            {
                xmlDocument.Load(xmlReader);
            }

            var declaration = xDocument.Declaration;

            if (declaration != null)
            {
                var xmlDeclaration = xmlDocument.CreateXmlDeclaration(declaration.Version, declaration.Encoding,
                                                                      declaration.Standalone);
                // Inserted before the first child so the declaration becomes the document's first
                // node.
                xmlDocument.InsertBefore(xmlDeclaration, xmlDocument.FirstChild);
            }

            return xmlDocument;
        }

        /// <summary>
        /// Packs the hour into the high byte and the minute into the low byte. Example: "14:30"
        /// gives 14 * 256 + 30 = 3614. Any string that Convert.ToDateTime rejects yields 0.
        /// </summary>
        public static ushort SchedulerHM(string strScheduled)
        {
            ushort hm;
            try
            {
                var aTime = System.Convert.ToDateTime(strScheduled);
                byte h = (byte)aTime.Hour;
                byte m = (byte)aTime.Minute;
                hm = (ushort)(h * 256 + m);
                // This keeps a valid midnight apart from the 0 that the catch below returns for
                // input that fails to parse.
                if (hm == 0) hm = 1;// a schedule of 12:00 am becomes 00:01

            } catch
            {
                hm = 0;
            }

            return hm;
        }
    }

}
