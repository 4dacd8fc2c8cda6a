using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace MercuryCim
{
    /// <summary>
    /// A transaction bound for the SMS System Processor (the arguments of SMS_API.SendTransaction).
    /// </summary>
    public class SMSTransaction
    {
        public int trnHisID, transactionCodeID, systemID, areaID, controllerID, deviceID, cardholderID, issueCode, cardReadData, keyboardData, floorNumber, workstationID;
        public uint encodedID;
        public DateTime systemTime;

        public SMSTransaction(int trnHisID, int transactionCodeID, int systemID, int areaID, int controllerID, int deviceID, int cardholderID,
                              int issueCode, int cardReadData, int keyboardData, int floorNumber, int workstationID, uint encodedID, DateTime systemTime)
        {
            this.trnHisID = trnHisID; this.transactionCodeID = transactionCodeID; this.systemID = systemID; this.areaID = areaID;
            this.controllerID = controllerID; this.deviceID = deviceID; this.cardholderID = cardholderID; this.issueCode = issueCode;
            this.cardReadData = cardReadData; this.keyboardData = keyboardData; this.floorNumber = floorNumber; this.workstationID = workstationID;
            this.encodedID = encodedID; this.systemTime = systemTime;
        }
    }

    /// <summary>
    /// (tran_type, tran_code) pairs the SMS database said to ignore at the mCIM.
    /// </summary>
    public class TransactionTupleList
    {
        private readonly ConcurrentDictionary<Tuple<int, int>, bool> tuples = new ConcurrentDictionary<Tuple<int, int>, bool>();
        public bool Found(int tranType, int tranCode) => tuples.ContainsKey(Tuple.Create(tranType, tranCode));
        public void Add(int tranType, int tranCode) => tuples.TryAdd(Tuple.Create(tranType, tranCode), true);
    }

    public class SCPResetTimer : System.Timers.Timer
    {
        public short ScpId { get; }
        public SCPResetTimer(short scpId, int milliseconds) : base(milliseconds) { ScpId = scpId; }
    }

    /// <summary>
    /// The IP address that the ARP table of this host gives for a MAC address ("00-0F-E5-01-02-03").
    /// </summary>
    public class IPInfo
    {
        public string MacAddress { get; private set; }
        public string IPAddress { get; private set; }

        public static IPInfo GetIPInfo(string macAddress)
        {
            string mac = macAddress.Replace(':', '-').ToLowerInvariant();
            foreach (string line in ArpLines())
            {
                string[] fields = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                string found = fields.FirstOrDefault(f => f.Replace(':', '-').ToLowerInvariant() == mac);
                if (found != null)
                    return new IPInfo { MacAddress = macAddress, IPAddress = fields[0] };
            }
            return null;
        }

        private static string[] ArpLines()
        {
            if (File.Exists("/proc/net/arp"))
                return File.ReadAllLines("/proc/net/arp");
            try
            {
                var psi = new ProcessStartInfo("arp", "-a") { RedirectStandardOutput = true, UseShellExecute = false, CreateNoWindow = true };
                using (var process = Process.Start(psi))
                    return process.StandardOutput.ReadToEnd().Split('\n');
            }
            catch (Exception)
            {
                return new string[0];
            }
        }
    }

    /// <summary>
    /// The daylight saving start and end of a year for the CC_SET_DAYLIGHT_TABLE command.
    /// </summary>
    public class DaylightSavingCalendar
    {
        public class DateTimePair
        {
            public DateTime Start;
            public DateTime End;
        }

        /// <returns>null when the zone has no daylight saving time in that year</returns>
        public DateTimePair GetTransitionTimes(TimeZoneInfo timeZone, int year, bool localTime)
        {
            var rule = timeZone.GetAdjustmentRules().FirstOrDefault(r => r.DateStart.Year <= year && r.DateEnd.Year >= year && r.DaylightDelta != TimeSpan.Zero);
            if (rule == null)
                return null;
            var pair = new DateTimePair { Start = TransitionDate(rule.DaylightTransitionStart, year), End = TransitionDate(rule.DaylightTransitionEnd, year) };
            if (!localTime)
            {
                pair.Start -= timeZone.BaseUtcOffset;   // the change to daylight time happens in standard time
                pair.End -= timeZone.BaseUtcOffset + rule.DaylightDelta;
            }
            return pair;
        }

        private static DateTime TransitionDate(TimeZoneInfo.TransitionTime t, int year)
        {
            if (t.IsFixedDateRule)
                return new DateTime(year, t.Month, t.Day) + t.TimeOfDay.TimeOfDay;
            var first = new DateTime(year, t.Month, 1);
            int day = 1 + ((int)t.DayOfWeek - (int)first.DayOfWeek + 7) % 7 + (t.Week - 1) * 7;
            if (day > DateTime.DaysInMonth(year, t.Month))
                day -= 7;   // week 5 = the last such day of the month
            return new DateTime(year, t.Month, day) + t.TimeOfDay.TimeOfDay;
        }
    }

    public static class Utils
    {
        public static string ByteArrayToBinaryString(byte[] bytes) => string.Join(":", bytes.Select(b => Convert.ToString(b, 2).PadLeft(8, '0')));
    }
}

namespace XmlCleanUp
{
    /// <summary>
    /// Tidies the XML made from a reply message's JSON before it is stored: drops the empty elements of the reply parts that the
    /// message does not carry, and for a manual login/logout joins the key characters of the user command into one text.
    /// </summary>
    public static class XmlCleanup
    {
        public static void Cleanup(XDocument document, bool isManLoginOrLogout)
        {
            if (isManLoginOrLogout)
            {
                foreach (var usrcmd in document.Descendants("usrcmd").ToList())
                {
                    var keys = usrcmd.Elements("keys").ToList();
                    if (keys.Count == 0) continue;
                    keys.Skip(1).Remove();
                    keys[0].Value = string.Concat(keys.Select(k => k.Value)).TrimEnd('\0', ' ');
                }
            }
            foreach (var empty in document.Descendants().Where(e => !e.HasElements && e.Value.Length == 0 && !e.HasAttributes).ToList())
                empty.Remove();
        }
    }
}
