/*
 * Keeps an in-memory registry of controller identity records, each keyed by device version plus
 * serial number. Each record can also carry an SCP id, an SMS device id, a time zone, status
 * flags, two checksums and cached DataSets, and the current DataSet is saved as an XML backup file
 * under DataPath. Add creates a record and reloads its saved DataSet when a backup file exists;
 * lookups by SCP id find it only after RecordScpId has set that id. Every method serializes on
 * ThisLock, and when Dumpy is on, each change prints the whole table through OnListText. The class
 * also turns model codes into display names and picks OEM command authorization codes from
 * OemCodeToUse.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Data;

namespace MercuryCim
{
    /// <summary>
    /// Provides a "database" of scp identity records
    /// </summary>
    public class ScpIdList
    {
        public static readonly short oemScpTypeCode = 13;
        public static readonly short oemSioTypeCode = 33;
        public static readonly string oemCodeConversionLicenseFilename = "OEMCodeConvert.lic";
        public string OemCodeConversionLicenseFilename { get; internal set; }
        /// <summary>
        /// Chooses which pair of values OemScpCmdAuthCode and OemSioCmdAuthCode return: 338 and 339
        /// each pick their own pair, and any other value, including the default 0, picks the
        /// default pair.
        /// </summary>
        public short OemCodeToUse;

        /// <summary>SerialNo & Scp Device Types (Model Names)</summary>
        public static string ScpModelName(int deviceVer)
        {
            // The int is cast to DeviceModel without a range check, so any number reaches the
            // switch; only the listed models get a fixed name.
            switch ((DeviceModel)deviceVer)
            {
                case DeviceModel.SCP:
                    return "SCP";
                case DeviceModel.SCP_C:
                    return "SCP - C";
                case DeviceModel.SCP_E:
                    return "SCP - E";
                case DeviceModel.SCP_AES:
                    return "SCP w/AES";
                case DeviceModel.SCP_C_AES:
                    return "SCP - C w/AES";
                case DeviceModel.SCP_E_AES:
                    return "SCP - E w/AES";
                case DeviceModel.EP2500:
                    return "EP2500";
                case DeviceModel.VMRC_2:
                    return "VMRC-2";
                case DeviceModel.VMRC_1:
                    return "VMRC-1";
                case DeviceModel.EP1502_PIM:
                    return "EP1502 - PIM";
                case DeviceModel.M5_IC:
                    return "M5 - IC";
                case DeviceModel.EP4502:
                    return "EP4502";
                case DeviceModel.VMRC_5A:
                    return "VMRC-5A";
                default:
                    // A value with no matching case still gets a readable name, for example
                    // "(unknown 99)", so Dump never fails on an unexpected model code.
                    return string.Format("(unknown {0})", deviceVer);
            }
        }

        // **********************************************************************
        /// <summary>Scp Identity List</summary>
        private List<ScpIdentity> ScpIdentityList;

        /// <summary>Read-only List</summary>
        public ReadOnlyCollection<ScpIdentity> List
        {
            // AsReadOnly gives a wrapper over the live list, not a copy, so later additions and
            // the reordering done by Dump show through it.
            get { return ScpIdentityList.AsReadOnly(); }
        }

        /// <summary>SMS List Text Handler</summary>
        public delegate void ListTextHandler(string text);
        /// <summary>
        /// Receives every diagnostic line: backup-file notices, Dump tables and the not-found
        /// messages from FlagSerNumReset and SetCheckSums.
        /// </summary>
        public ListTextHandler OnListText { get; set; }
        /// <summary>
        /// Folder that holds the per-device XML backups; the file names are built by joining it to
        /// the file part with a backslash.
        /// </summary>
        public string DataPath { get; set; }

        /// <summary>
        /// The one lock that guards the list. Monitor locks are reentrant, so methods that take it
        /// and then call Locate, which takes it again, do not deadlock.
        /// </summary>
        public object ThisLock = new object();
        /// <summary>
        /// When true, each successful change calls Dump, which sorts the list and writes the full
        /// table to OnListText.
        /// </summary>
        public bool Dumpy = true;
        /// <summary>
        /// When false, SetDset overwrites a single backup per device and deletes it when the
        /// DataSet is cleared; when true, it renames the old file to a numbered archive first and
        /// never deletes.
        /// </summary>
        private static bool versioningDataSetBackups = false;
        /// <summary>
        /// Format templates for not-found errors; slot 0 takes the calling method name and the
        /// other slots take the key that was searched.
        /// </summary>
        private readonly string emSerDev = "scpIdList.{0}: DeviceVer {1} & SerialNo {2} not found";
        private readonly string emScpId = "scpIdList.{0}: SCPID {1} not found";

        /// <summary>
        /// One controller record. Its identity is only DeviceVersion plus SerialNo, used both for
        /// equality and for sort order; ScpId and SmsDeviceID are optional ids attached later and
        /// can be cleared without removing the record.
        /// </summary>
        public class ScpIdentity : IEquatable<ScpIdentity>, IComparable<ScpIdentity>, IDisposable
        {
            public short DeviceVersion { get; set; }
            public int SerialNo { get; set; }
            public short? ScpId { get; set; }
            public int? SmsDeviceID { get; set; }
            public string TimeZoneIdentifier { get; set; }
            /// <summary>
            /// Set for records that have an SCP id by FlagConnectedScps, and cleared one at a time
            /// by ClearFlag or ClearDeviceIDandFlag.
            /// </summary>
            internal bool Flag { get; set; }
            /// <summary>
            /// Dset is the current cached DataSet and DsetPrev the one it replaced; SetDset shifts
            /// Dset into DsetPrev before storing a new one.
            /// </summary>
            public DataSet Dset;
            public DataSet DsetPrev;
            /// <summary>
            /// Zero is the cleared state, set by the constructor and by ClearCheckSums.
            /// </summary>
            public long HardwareMapCheckSum { get; set; }
            public long CardAccessCheckSum { get; set; }
            public bool SerialNoReset { get; set; }

            /// <summary>
            /// A new record has no SCP id, no time zone, no flags, no DataSets and zero checksums;
            /// only the SMS device id, which may be null, comes from the caller.
            /// </summary>
            public ScpIdentity(int? smsDeviceID, short deviceVersion, int serialNo)
            {
                SmsDeviceID = smsDeviceID;
                DeviceVersion = deviceVersion;
                SerialNo = serialNo;
                ScpId = null;
                TimeZoneIdentifier = null;
                Flag = false;
                Dset = null;
                DsetPrev = null;
                HardwareMapCheckSum = 0;
                CardAccessCheckSum = 0;
                SerialNoReset = false;
            }

            #region IEquatable<ScpIdentity> Members

            /// <summary>
            /// Two records are equal when model and serial number match, whatever their SCP or
            /// device ids are.
            /// </summary>
            public bool Equals(ScpIdentity other)
            {
                if (other == null)
                    return false;

                ScpIdentity p = other as ScpIdentity;

                if (p == null)
                    return false;

                return DeviceVersion == p.DeviceVersion && SerialNo == p.SerialNo;
            }
            #endregion IEquatable<ScpIdentity> Members

            #region IComparable<ScpIdentity> Members

            /// <summary>
            /// Orders by DeviceVersion first, then SerialNo: (5, 200) sorts after (5, 100) but
            /// before (6, 1). A null other returns 1, so null sorts ahead of every record.
            /// </summary>
            public int CompareTo(ScpIdentity other)
            {
                if (other == null)
                    return 1;

                int rc = DeviceVersion.CompareTo(other.DeviceVersion);
                if (rc != 0)
                    return rc;

                rc = SerialNo.CompareTo(other.SerialNo);
                return rc;
            }
            #endregion IComparable<ScpIdentity> Members

            /// <summary>
            /// Disposes whichever of the two DataSets is present; either may be null.
            /// </summary>
            public void Dispose()
            {
                if (Dset != null)
                    Dset.Dispose();
                if (DsetPrev != null)
                    DsetPrev.Dispose();
            }
        }

        /// <summary>
        /// Starts empty; records only come in through Add.
        /// </summary>
        internal ScpIdList()
        {
            ScpIdentityList = new List<ScpIdentity>();
        }

        /// <summary>
        /// For DataPath "C:\data", serial 1234 and version 5 this gives "C:\data\1234v5.xml".
        /// </summary>
        internal string BackupFileName (ScpIdentity ident)
        {
            var fileName = string.Format("{0}\\{1}v{2}.xml", DataPath, ident.SerialNo, ident.DeviceVersion);
            return fileName;
        }

        /// <summary>
        /// Tries suffix _1, then _2 and so on until no file of that name exists: if "1234v5_1.xml"
        /// is already there, the result is "1234v5_2.xml".
        /// </summary>
        internal string NextAvailableArchiveFileName (ScpIdentity ident)
        {
            int i = 0;
            string archiveName;
            do {
                archiveName = string.Format ("{0}\\{1}v{2}_{3}.xml", DataPath, ident.SerialNo, ident.DeviceVersion, ++i);
            } while (File.Exists (archiveName));
            return archiveName;
        }

        /// <summary>
        /// Finds the record by SCP id under the lock and builds its backup path from serial number
        /// and version.
        /// </summary>
        public string BackupFileName(short scpid)
        {
            lock (ThisLock) {
                var ident = Locate(scpid);
                var backupFileName = BackupFileName(ident);
                return backupFileName;
            }
        }

        /// <summary>
        /// Checks the file system only; it says nothing about whether a DataSet is cached in
        /// memory.
        /// </summary>
        public bool BackupFileExists(short scpid)
        {
            return File.Exists(BackupFileName(scpid));
        }

        /// <summary>
        /// Adds a new record, or throws if the same version and serial number pair is already
        /// present, so each key appears at most once in the list.
        /// </summary>
        internal void Add(short deviceVersion, int serialNo, int? smsDeviceID)
        {
            var methodName = MethodInfo.GetCurrentMethod().Name;

            lock (ThisLock)
            {
                var ident = Locate(deviceVersion, serialNo);

                if (ident == null)
                {
                    ident = new ScpIdentity(smsDeviceID, deviceVersion, serialNo);
                    var backupFileName = BackupFileName(ident);
                    // A backup left from an earlier save is read back into Dset, so a device
                    // registered again regains its cached configuration straight away.
                    if (File.Exists (backupFileName)) {
                        ident.Dset = new DataSet ();
                        ident.Dset.ReadXml (backupFileName);
                        OnListText (string.Format ("Backup File Read: {0}", backupFileName));
                    }
                    ScpIdentityList.Add (ident);
                }
                else
                {
                    // Duplicates are refused rather than merged, so any ids already attached to
                    // the existing record stay as they are.
                    var message = string.Format("scpIdList.{0}: DeviceVer {1} & SerialNo {2} already exist", methodName, deviceVersion, serialNo);
                    throw new Exception(message);
                }

                if (Dumpy)
                {
                    Dump(HeaderDeviceVerAndSerialNo(methodName, deviceVersion, serialNo));
                }
            }
        }

        /// <summary>
        /// Sets Flag to true on every record that has an SCP id and to false on every other record,
        /// replacing all earlier flag values in one pass.
        /// </summary>
        internal void FlagConnectedScps()
        {
            lock (ThisLock)
            {
                ScpIdentityList.ForEach(x => x.Flag = x.ScpId != null);

                if (Dumpy)
                {
                    Dump(MethodInfo.GetCurrentMethod().Name);
                }
            }
        }

        /// <summary>
        /// FindAll returns a new list, so callers can iterate it outside the lock, but the items
        /// are the same live record objects.
        /// </summary>
        internal List<ScpIdentity> Flagged()
        {
            List<ScpIdentity> ls;

            lock (ThisLock)
            {
                ls = ScpIdentityList.FindAll(n => n.Flag);
            }

            return ls;
        }

        /// <summary>
        /// A SCP id with no matching record counts as not flagged.
        /// </summary>
        internal bool IsFlagged(short scpid)
        {
            ScpIdentity ident;

            lock (ThisLock)
            {
                ident = Locate(scpid);
            }

            var rc = ident != null && ident.Flag;

            return rc;
        }

        /// <summary>
        /// Found by version and serial number; a missing key throws.
        /// </summary>
        internal void ClearFlag(short deviceVersion, int serialNo)
        {
            var methodName = MethodInfo.GetCurrentMethod().Name;

            lock (ThisLock)
            {
                var identity = Locate (deviceVersion, serialNo);

                if (identity != null) {
                    identity.Flag = false;

                    if (Dumpy) {
                        Dump (HeaderDeviceVerAndSerialNo (methodName, deviceVersion, serialNo));
                    }
                }
                else {
                    var message = string.Format(emSerDev, methodName, deviceVersion, serialNo);
                    throw new Exception(message);
                }
            }
        }

        /// <summary>
        /// Removes the SMS device id and clears Flag together; the SCP id is kept, so the record
        /// can still be found by SCP id.
        /// </summary>
        internal void ClearDeviceIDandFlag(short scpid)
        {
            var methodName = MethodInfo.GetCurrentMethod().Name;

            lock (ThisLock)
            {
                var identity = Locate(scpid);

                if (identity != null)
                {
                    identity.SmsDeviceID = null;
                    identity.Flag = false;

                    if (Dumpy)
                    {
                        Dump (HeaderScpId (methodName, scpid));
                    }
                }
                else
                {
                    var message = string.Format(emScpId, methodName, scpid);
                    throw new Exception(message);
                }
            }
        }

        /// <summary>
        /// After this call the record can be reached by every lookup keyed by SCP id; before it,
        /// those lookups return null or the not-found defaults.
        /// </summary>
        internal void RecordScpId(short deviceVersion, int serialNo, short scpid)
        {
            var methodName = MethodInfo.GetCurrentMethod().Name;

            lock (ThisLock)
            {
                var identity = Locate(deviceVersion, serialNo);

                if (identity != null)
                {
                    identity.ScpId = scpid;

                    if (Dumpy)
                    {
                        Dump (HeaderScpId (methodName, scpid));
                    }
                }
                else
                {
                    var message = string.Format(emSerDev, methodName, deviceVersion, serialNo);
                    throw new Exception(message);
                }
            }
        }

        /// <summary>
        /// Removes the SCP id, so later lookups by that SCP id, and Flagged after the next
        /// FlagConnectedScps, no longer include this record.
        /// </summary>
        internal void ClearScpId(short scpid)
        {
            var methodName = MethodInfo.GetCurrentMethod().Name;

            lock (ThisLock)
            {
                var identity = Locate(scpid);

                if (identity != null)
                {
                    identity.ScpId = null;

                    if (Dumpy)
                    {
                        Dump (HeaderScpId (methodName, scpid));
                    }
                }
                else
                {
                    var message = string.Format(emScpId, methodName, scpid);
                    throw new Exception(message);
                }
            }
        }

        /// <summary>
        /// The Dump header reads ScpId.Value, so when Dumpy is on the record is expected to already
        /// have an SCP id.
        /// </summary>
        internal void RecordTimeZoneIdentifier(short deviceVersion, int serialNo, string timeZoneIdentifier)
        {
            var methodName = MethodInfo.GetCurrentMethod().Name;

            lock (ThisLock)
            {
                var identity = Locate(deviceVersion, serialNo);

                if (identity != null)
                {
                    identity.TimeZoneIdentifier = timeZoneIdentifier;

                    if (Dumpy)
                    {
                        Dump (HeaderScpId (methodName, identity.ScpId.Value));
                    }
                }
                else
                {
                    var message = string.Format(emSerDev, methodName, deviceVersion, serialNo);
                    throw new Exception(message);
                }
            }
        }

        /// <summary>
        /// Attaches the SMS device id, which Locate(int) and ScpID(int) then use to find the
        /// record.
        /// </summary>
        internal void RecordDeviceID(short deviceVersion, int serialNo, int deviceID)
        {
            var methodName = MethodInfo.GetCurrentMethod().Name;

            lock (ThisLock)
            {
                var identity = Locate(deviceVersion, serialNo);

                if (identity != null)
                {
                    identity.SmsDeviceID = deviceID;

                    if (Dumpy)
                    {
                        Dump (HeaderDeviceId (methodName, deviceID));
                    }
                }
                else
                {
                    var message = string.Format(emSerDev, methodName, deviceVersion, serialNo);
                    throw new Exception(message);
                }
            }
        }

        /// <summary>
        /// A missing SCP id is only reported through OnListText, not thrown. The table is dumped
        /// only when the flag is set to true.
        /// </summary>
        internal void FlagSerNumReset(short scpid, bool flag)
        {
            var methodName = MethodInfo.GetCurrentMethod().Name;

            lock (ThisLock)
            {
                var identity = Locate(scpid);

                if (identity != null)
                {
                    identity.SerialNoReset = flag;

                    if (identity.SerialNoReset && Dumpy)
                    {
                        Dump (HeaderScpId (methodName, scpid));
                    }
                }
                else
                {
                    OnListText(string.Format(emScpId, methodName, scpid));
                }
            }
        }

        /// <summary>
        /// Clears only the SMS device id; Flag and the SCP id stay as they are.
        /// </summary>
        internal void ClearDeviceID(short scpid)
        {
            var methodName = MethodInfo.GetCurrentMethod().Name;

            lock (ThisLock)
            {
                var identity = Locate(scpid);

                if (identity != null)
                {
                    identity.SmsDeviceID = null;

                    if (Dumpy)
                    {
                        Dump (HeaderScpId (methodName, scpid));
                    }
                }
                else
                {
                    var message = string.Format(emScpId, methodName, scpid);
                    throw new Exception(message);
                }
            }
        }

        /// <summary>
        /// The four Header methods only format the first line of a Dump: the method name plus the
        /// key involved.
        /// </summary>
        internal string HeaderScpId(string method, short scpId)
        {
            var rc = string.Format("{0}: SCP-{1}", method, scpId);
            return rc;
        }

        internal string HeaderRMS(string method, short scpId)
        {
            var rc = string.Format("{0} - Remote Memory Storage (RMS) SCP-{1}", method, scpId);
            return rc;
        }

        internal string HeaderDeviceId(string method, int deviceId)
        {
            var rc = string.Format("{0}: DeviceID: {1}", method, deviceId);
            return rc;
        }

        internal string HeaderDeviceVerAndSerialNo(string method, int deviceVer, int serialNo)
        {
            var rc = string.Format("{0}: DeviceVer: {1}  SerialNo: {2}", method, deviceVer, serialNo);
            return rc;
        }

        /// <summary>
        /// Sorts the shared list in place with CompareTo, then writes a header line, a column-title
        /// line and one row per record. Nothing is written when OnListText is null, but the sort
        /// still happens.
        /// </summary>
        internal void Dump(string headerText)
        {
            lock (ThisLock)
            {
                ScpIdentityList.Sort();

                if (OnListText != null)
                {
                    OnListText ("scpIdList (" + headerText + ')');
                    OnListText ("Model          Serial  SCPID  DeviceID  TimeZoneIdentifier                   Flag   HardwareCheckSum    CardAccessCheckSum  SNR Flag");

                    if (ScpIdentityList.Count > 0)
                    {
                        // Walks a snapshot array, so a handler that changes the list cannot break
                        // the loop.
                        foreach (ScpIdentity ident in ScpIdentityList.ToArray ())
                        {
                            // Fixed widths keep rows under the column titles: model name
                            // right-aligned in 13 characters, time zone left-aligned in 34, and
                            // checksums as 16 hex digits, so 255 prints as 0x00000000000000FF. A
                            // null SCP or device id prints as blanks.
                            OnListText(string.Format("{0,13}{1,8}{2,7}{3,10}  {4,-34}{5,8}  0x{6:X16}  0x{7:X16}{8,10}"
                                , ScpModelName(ident.DeviceVersion), ident.SerialNo, ident.ScpId, ident.SmsDeviceID, ident.TimeZoneIdentifier, ident.Flag.ToString()
                                , ident.HardwareMapCheckSum, ident.CardAccessCheckSum, ident.SerialNoReset));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records without an SCP id never match, so a record added but not yet given an SCP id
        /// cannot be found this way.
        /// </summary>
        public ScpIdList.ScpIdentity Locate(short scpid)
        {
            ScpIdList.ScpIdentity id;

            lock (ThisLock)
            {
                id = ScpIdentityList.Find(x => x.ScpId == scpid && x.ScpId != null);
            }

            return id;
        }

        /// <summary>
        /// The lookup by the record's identity key; it matches whether or not the optional ids are
        /// set.
        /// </summary>
        internal ScpIdList.ScpIdentity Locate(short deviceVersion, int serialNo)
        {
            ScpIdList.ScpIdentity id;

            lock (ThisLock)
            {
                id = ScpIdentityList.Find(x => x.DeviceVersion == deviceVersion && x.SerialNo == serialNo);
            }

            return id;
        }

        /// <summary>
        /// Matches on the SMS device id; records with a null device id never match.
        /// </summary>
        internal ScpIdList.ScpIdentity Locate(int deviceId)
        {
            ScpIdList.ScpIdentity id;

            lock (ThisLock)
            {
                id = ScpIdentityList.Find(x => x.SmsDeviceID == deviceId && x.SmsDeviceID != null);
            }

            return id;
        }

        /// <summary>
        /// This and the getters below return a default when the SCP id has no record: 0 here, null
        /// for ids, text and DataSets, and false for flags.
        /// </summary>
        internal int SerialNo(short scpid)
        {
            ScpIdList.ScpIdentity identity;

            lock (ThisLock)
            {
                identity = Locate(scpid);
            }

            var rc = identity == null ? 0 : identity.SerialNo;

            return rc;
        }

        internal int? SmsDeviceID(short scpid)
        {
            ScpIdList.ScpIdentity identity;

            lock (ThisLock)
            {
                identity = Locate(scpid);
            }

            var rc = identity != null ? identity.SmsDeviceID : null;

            return rc;
        }

        internal string TimeZoneIdentifier(short scpid)
        {
            ScpIdList.ScpIdentity identity;

            lock (ThisLock)
            {
                identity = Locate(scpid);
            }

            var rc = identity == null ? null : identity.TimeZoneIdentifier;

            return rc;
        }

        internal bool SerialNoReset(short scpid)
        {
            ScpIdList.ScpIdentity identity;

            lock (ThisLock)
            {
                identity = Locate(scpid);
            }

            var rc = identity != null && identity.SerialNoReset;

            return rc;
        }

        /// <summary>
        /// Replaces the cached DataSet and both checksums, then mirrors the change to the backup
        /// file; a missing SCP id throws before any file is touched.
        /// </summary>
        internal void SetDset(short scpid, DataSet dset, long newHwCs, long newCaCs)
        {
            var methodName = MethodInfo.GetCurrentMethod().Name;

            lock (ThisLock)
            {
                var identity = Locate(scpid);

                if (identity != null)
                {
                    // The old DataSet moves to DsetPrev so callers can compare the previous
                    // configuration with the new one; whatever DsetPrev held before is dropped
                    // from the record.
                    identity.DsetPrev = identity.Dset;
                    identity.Dset = dset;
                    identity.HardwareMapCheckSum = newHwCs;
                    identity.CardAccessCheckSum = newCaCs;
                    var backupFileName = BackupFileName (identity);
                    // Only in versioning mode is the existing backup renamed to the next free
                    // archive name before the new one is written.
                    if (versioningDataSetBackups && File.Exists (backupFileName)) {
                        File.Move (backupFileName, NextAvailableArchiveFileName (identity));
                    }
                    // WriteSchema stores the table schema with the data, so ReadXml in Add
                    // rebuilds the same tables.
                    if (dset != null) {
                        dset.WriteXml (backupFileName, XmlWriteMode.WriteSchema);
                    }
                    else if (!versioningDataSetBackups) {
                        // Clearing the DataSet without versioning removes the backup, so a later
                        // Add does not restore outdated data.
                        File.Delete (backupFileName);
                    }


                    if (Dumpy)
                    {
                        Dump(HeaderScpId(methodName, scpid));
                        if (dset != null) {
                            OnListText(string.Format ("Dataset Cached: {0}", backupFileName));
                        }
                        else
                        {
                            OnListText (string.Format ("Cache Cleared: {0}", backupFileName));
                        }
                    }
                }
                else
                {
                    var message = string.Format(emScpId, methodName, scpid);
                    throw new Exception(message);
                }
            }
        }

        /// <summary>
        /// Updates only the checksums, leaving the DataSets and backup file alone; an unknown SCP
        /// id is reported, not thrown.
        /// </summary>
        internal void SetCheckSums(short scpid, long newHwCs, long newCaCs)
        {
            var methodName = MethodInfo.GetCurrentMethod().Name;

            lock (ThisLock)
            {
                var identity = Locate(scpid);

                if (identity != null)
                {
                    identity.HardwareMapCheckSum = newHwCs;
                    identity.CardAccessCheckSum = newCaCs;

                    if (Dumpy)
                    {
                        Dump (HeaderRMS (methodName, scpid));
                    }
                }
                else
                {
                    OnListText(string.Format(emScpId, methodName, scpid));
                }
            }
        }

        /// <summary>
        /// Sets both checksums back to zero; unlike SetCheckSums, an unknown SCP id throws.
        /// </summary>
        internal void ClearCheckSums(short scpid)
        {
            var methodName = MethodInfo.GetCurrentMethod().Name;

            lock (ThisLock)
            {
                var identity = Locate(scpid);

                if (identity != null)
                {
                    identity.HardwareMapCheckSum = 0;
                    identity.CardAccessCheckSum = 0;

                    if (Dumpy)
                    {
                        Dump (HeaderRMS (methodName, scpid));
                    }
                }
                else
                {
                    var message = string.Format(emScpId, methodName, scpid);
                    throw new Exception(message);
                }
            }
        }

        /// <summary>
        /// Returns the cached object itself, not a copy, so changes to it affect the record.
        /// </summary>
        internal DataSet Dset(short scpid)
        {
            ScpIdList.ScpIdentity identity;

            lock (ThisLock)
            {
                identity = Locate(scpid);
            }

            var rc = identity == null ? null : identity.Dset;

            return rc;
        }

        internal DataSet DsetPrev(short scpid)
        {
            ScpIdList.ScpIdentity identity;

            lock (ThisLock)
            {
                identity = Locate(scpid);
            }

            var rc = identity == null ? null : identity.DsetPrev;

            return rc;
        }

        /// <summary>
        /// Zero is returned both for a record whose checksum was cleared and for an SCP id with no
        /// record.
        /// </summary>
        internal long HardwareCheckSum(short scpid)
        {
            ScpIdList.ScpIdentity identity;

            lock (ThisLock)
            {
                identity = Locate(scpid);
            }

            var rc = identity == null ? 0 : identity.HardwareMapCheckSum;

            return rc;
        }

        internal long CardAccessCheckSum(short scpid)
        {
            ScpIdList.ScpIdentity identity;

            lock (ThisLock)
            {
                identity = Locate(scpid);
            }

            var rc = identity == null ? 0 : identity.CardAccessCheckSum;

            return rc;
        }

        /// <summary>
        /// A result of 0 means no record has that SCP id.
        /// </summary>
        internal short DeviceVersion(short scpid)
        {
            ScpIdList.ScpIdentity identity;

            lock (ThisLock)
            {
                identity = Locate(scpid);
            }

            var rc = identity == null ? (short)0 : identity.DeviceVersion;

            return rc;
        }

        /// <summary>
        /// True only when the record exists and has no device id, so a missing record gives false
        /// here as well as in HasDeviceID.
        /// </summary>
        internal bool LacksDeviceID(short deviceVersion, int serialNo)
        {
            ScpIdList.ScpIdentity identity;

            lock (ThisLock)
            {
                identity = Locate(deviceVersion, serialNo);
            }

            var rc = identity != null && !identity.SmsDeviceID.HasValue;

            return rc;
        }

        internal bool HasDeviceID(short scpid)
        {
            ScpIdList.ScpIdentity identity;

            lock (ThisLock)
            {
                identity = Locate(scpid);
            }

            var rc = identity != null && identity.SmsDeviceID.HasValue;

            return rc;
        }

        internal bool HasTimeZoneIdentifier(short scpid)
        {
            ScpIdList.ScpIdentity identity;

            lock (ThisLock)
            {
                identity = Locate(scpid);
            }

            var rc = identity != null && identity.TimeZoneIdentifier != null;

            return rc;
        }

        /// <summary>
        /// False both when the record is missing and when it exists without an SCP id.
        /// </summary>
        internal bool HasScpID(short deviceVersion, int serialNo)
        {
            ScpIdList.ScpIdentity identity;

            lock (ThisLock)
            {
                identity = Locate(deviceVersion, serialNo);

            }

            var rc = identity != null && identity.ScpId != null;

            return rc;
        }

        /// <summary>
        /// The value is read straight from the located record, so the version and serial number
        /// pair must be present in the list.
        /// </summary>
        internal short? ScpID(short deviceVersion, int serialNo)
        {
            ScpIdList.ScpIdentity identity;

            lock (ThisLock)
            {
                identity = Locate(deviceVersion, serialNo);
            }

            var rc = identity.ScpId;

            return rc;
        }

        /// <summary>
        /// Same as the overload above, but keyed by SMS device id, which must belong to a record.
        /// </summary>
        internal short? ScpID(int deviceId)
        {
            ScpIdList.ScpIdentity identity;

            lock (ThisLock)
            {
                identity = Locate(deviceId);
            }

            var rc = identity.ScpId;

            return rc;
        }

        /// <summary>
        /// Pure existence test by identity key; the optional ids play no part.
        /// </summary>
        internal bool Found(short deviceVersion, int serialNo)
        {
            ScpIdList.ScpIdentity identity;

            lock (ThisLock)
            {
                identity = Locate(deviceVersion, serialNo);
            }

            var rc = identity != null;

            return rc;
        }

        // The OEM SCP codes for AC & SIO commands.
        public uint OemScpCmdAuthCode
        {
            get
            {
                // The three cases follow OemCodeToUse; every value other than 338 and 339 falls
                // through to the default code.
                switch (OemCodeToUse)
                {
                    case 338:
                        return 0x9082C114;
                    case 339:
                        return 0x06A42E2D;
                    default:
                        return 0x8C101EDF;
                }
            }
        }

        public uint OemSioCmdAuthCode
        {
            get
            {
                // Picks the SIO command code from the same OemCodeToUse cases, so the SCP and SIO
                // codes always come from the same choice.
                switch (OemCodeToUse)
                {
                    case 338:
                        return 0x47B52905;
                    case 339:
                        return 0x2557E0E2;
                    default:
                        return 0xCBF7BC59;
                }
            }
        }
    }
}
