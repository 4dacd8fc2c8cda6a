/*
 * Keeps an in-memory registry of known devices. Each entry is an ScpIdentity keyed by its
 * MercuryUniqueDeviceIdentifier (device id, version and serial number), with an optional ScpId
 * while the device is connected and an optional SmsDeviceID. Add creates an entry and, if an XML
 * backup for that identifier exists under DataPath, loads it into Dset. SetDset later moves Dset
 * into DsetPrev and saves the new set through WriteDsetToDisk. Most methods take IdsLock, find the
 * entry through one of the three Locate overloads, then read or change its fields; lookups give
 * null, zero or false on a miss, while several updates throw. When Dumpy is set, changes end with
 * Dump, which sorts the list and writes a text table through OnListText.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Timers;
using System.Xml;
using System.Collections.ObjectModel;

// module scpIdList

namespace MercuryCim
{
    public class ScpIdList
    {
        public static readonly short oemScpTypeCode = 13;
        public static readonly short oemSioTypeCode = 33;

        public static readonly string oemCodeConversionLicenseFilename = "OEMCodeConvert.lic";

        /// <summary>
        /// When true, WriteDsetToDisk first moves an existing backup to the next numbered archive
        /// name before writing. When false, the backup is overwritten in place, and a null data set
        /// deletes it.
        /// </summary>
        static readonly bool versioningDataSetBackups = false; // avoid naming each and every copy with a unique name ending <_#.xml>

        /// <summary>
        /// Receives one finished line of text at a time: a dump row, a header or a status message.
        /// </summary>
        public delegate void ListTextHandler(string text);

        // list of known devices
        private readonly List<ScpIdentity> ScpIdentityList; // access thru' .AsReadOnly property below


        /// <summary>
        /// AsReadOnly wraps the live list rather than copying it, so callers see later adds and the
        /// in-place re-sorting that Dump does.
        /// </summary>
        public ReadOnlyCollection<ScpIdentity> List { get { return ScpIdentityList.AsReadOnly(); } }

        // accessible objects
        public object IdsLock = new object();
        /// <summary>
        /// Taken by WriteDsetToDisk around its backup file moves, writes and deletes. In SetDset it
        /// is taken while IdsLock is already held.
        /// </summary>
        public object XmlsLock = new object();

        /// <summary>
        /// When true, most mutating methods end by printing the whole table through Dump, which
        /// also re-sorts the list.
        /// </summary>
        public bool Dumpy = true;

        public ListTextHandler OnListText { get; set; } // to support "dump"

        /// <summary>
        /// Selects the pair of command codes returned by the two properties below.
        /// </summary>
        public short OemCodeToUse = 0; // from device or Vista database
        public string DataPath { get; set; } // for XML backup files
        public string OemCodeConversionLicenseFilename { get; internal set; }

        // OEM Command Authorization Codes
        public uint OemScpCmdAuthCode
        {
            get
            {
                // Only 0x152 and 0x153 have their own codes; every other value, including the
                // initial 0, falls to the default.
                switch (OemCodeToUse)
                {
                    case 0x152: return 0x9082C114;
                    case 0x153: return 0x06A42E2D;
                    default: return 0x8C101EDF;
                }
            }
        }
        public uint OemSioCmdAuthCode
        {
            get
            {
                // Uses the same selection as OemScpCmdAuthCode, with a separate set of codes.
                switch (OemCodeToUse)
                {
                    case 0x152: return 0x47B52905;
                    case 0x153: return 0x2557E0E2;
                    default: return 0xCBF7BC59;
                }
            }
        }

        #region public class ScpIdentity : IComparable, IEquatable
        /// <summary>
        /// One known device. Equality and ordering both go through MUDI.CompareTo, so two entries
        /// with the same identifier are equal whatever their ScpId or other state. Dispose releases
        /// both cached data sets; PingTimer is stopped and disposed separately by ClearScpId.
        /// </summary>
        public class ScpIdentity : IEquatable<ScpIdentity>, IComparable<ScpIdentity>, IDisposable
        {
            public DataSet Dset;        // most recent backup copy of the SCP's Data Set
            public DataSet DsetPrev;    // second most recent backup copy of the SCP's Data Set

            public MercuryUniqueDeviceIdentifier MUDI { get; set; }

            public int? SmsDeviceID { get; set; }       // null = none assigned

            public short? ScpId { get; set; }          // null = none assigned or attached

            public string TimeZoneIdentifier { get; set; } = null;
            public string DeviceCapacityCaption { get; set; } = null;
            /// <summary>
            /// Set by FlagConnectedScps for entries holding an ScpId. Cleared by ClearFlag and
            /// ClearSmsDeviceIDandFlag, and read by Flagged and IsFlagged.
            /// </summary>
            internal bool Flag { get; set; } = false;

            /// <summary>
            /// Stamped with DateTime.Now by RecordScpIdAndDipSettings and reset to null by
            /// ClearScpId.
            /// </summary>
            internal DateTime? Connected = null; // null = not yet, otherwise as-of when

            /// <summary>
            /// Zero is the cleared state. ClearCheckSums writes it, and the HardwareCheckSum and
            /// CardAccessCheckSum lookups also return it for an unknown ScpId.
            /// </summary>
            public long HardwareMapCheckSum { get; set; } = 0;
            public long CardAccessCheckSum { get; set; } = 0;

            /// <summary>
            /// Written through either FlagSerNumReset overload and read by SerialNoResetFlagged.
            /// </summary>
            public bool SerialNoReset { get; set; } = false;

            public int? TransactionLogIndex { get; set; } = null;

            // Device's "power up" hardware switch settings (fixed)
            public byte? DIP_switch_pwrup { get; set; } = null;
            // Device's "current" hardware switch settings (real time)
            public byte? DIP_switch_current { get; set; } = null;

            // asynchronous action cancellation and completion all occur on ScpComms thread
            public ScpAsyncAction CurrentAction { get; set; }
            public ScpAsyncAction PendingAction { get; set; }

            public string FirmwareFilename { get; set; } = null;

            public bool IsEmulated { get; set; } = false;

            /// <summary>
            /// Created in RecordScpIdAndDipSettings only when the entry has an SmsDeviceID.
            /// ResetScpPingTimer re-applies its interval, and ClearScpId stops, disposes and nulls
            /// it.
            /// </summary>
            public TimerWithScpid PingTimer { get; set; } = null; 

            public ScpIdentity(int? smsDeviceID, MercuryUniqueDeviceIdentifier mudi)
            {
                SmsDeviceID = smsDeviceID;
                MUDI = mudi;
            }

            /// <summary>
            /// A null argument gives false; otherwise two entries are equal when their MUDI values
            /// compare as equal.
            /// </summary>
            public bool Equals(ScpIdentity other)
            {
                if (other == null)
                    return false;
                return CompareTo(other) == 0;
            }

            /// <summary>
            /// Any entry sorts after null. Otherwise the result is whatever MUDI.CompareTo returns
            /// for the two identifiers.
            /// </summary>
            public int CompareTo(ScpIdentity other)
            {
                if (other == null)
                    return 1;
                return MUDI.CompareTo(other.MUDI);
            }
            public void Dispose()
            {
                Dset?.Dispose();
                DsetPrev?.Dispose();
            }
        }
        #endregion



        /// <summary>
        /// Starts empty. DataPath should be set before the first Add, because Add builds the backup
        /// file path from it.
        /// </summary>
        internal ScpIdList()
        {
            ScpIdentityList = new List<ScpIdentity>();
        }

        // Add to list
        internal void Add(MercuryUniqueDeviceIdentifier mudi, int? smsDeviceID)
        {
            // find (silently register if none)
            string method = MethodBase.GetCurrentMethod().Name;
            // Registers a new identifier. Locate matches device id, version and serial number, so
            // adding an identifier that is already present throws instead of creating a second
            // entry.
            lock (IdsLock)
            {
                ScpIdentity theScp = Locate(mudi);

                if (theScp == null)
                {
                    // create new entry and add to collection
                    theScp = new ScpIdentity(smsDeviceID, mudi);

                    // see if backup file exists
                    string bkupFn = BackupFileName(theScp);

                    // A missing backup simply leaves Dset null. An existing file is parsed with
                    // DataSet.ReadXml, which restores the schema written by WriteDsetToDisk.
                    if (File.Exists(bkupFn))
                    {
                        try
                        {
                            theScp.Dset = new DataSet();
                            theScp.Dset.ReadXml(bkupFn);
                        }
                        catch (XmlException ex) // file is bad ex: MUDI(318/1/1954) -BLANK-]- 2015-03-04T17:03:34.4893619-05:00
                        {
                            OnListText(String.Format($"{method}: {ex.Message}: mudi: {mudi} smsDeviceID: {smsDeviceID} bkupFn: {bkupFn}"));

                            RenameBadXmlFile(bkupFn); // '.bad_yyyy_MM_dd_HHmm'

                            theScp.Dset = null;
                        }
                        catch (Exception ex)
                        {
                            Lifecycle.ShowException(ex, $"{method}: mudi: {mudi} smsDeviceID: {smsDeviceID} bkupFn: {bkupFn}");
                            theScp.Dset = null;
                        }

                        // The success message is written only when the load actually produced a
                        // data set.
                        if (theScp.Dset != null)
                            OnListText(String.Format($"Backup File Read: {bkupFn}"));
                    }

                    // The entry joins the list whether or not a backup was loaded.
                    ScpIdentityList.Add(theScp);
                }
                else // found? bad programming - can't re-add...
                {
                    throw new Exception(String.Format($"scpIdList.{method}: {mudi} already exists"));
                }

                if (Dumpy)
                    Dump(HeaderDevice_Id_Ver_SerialNo(method, mudi));
            }
        }

        /// <summary>
        /// Path.ChangeExtension swaps ".xml" for ".bad" plus the file's last write time in
        /// _yyyy_MM_dd_HHmm form. For example, idAverBsnC.xml becomes idAverBsnC.bad_ followed by
        /// that timestamp, which Add no longer looks for.
        /// </summary>
        void RenameBadXmlFile(string bkupFn)
        {
            DateTime lastChanged = File.GetLastWriteTime(bkupFn);
            string extensionTag = ".bad" + lastChanged.ToString("_yyyy_MM_dd_HHmm");
            string badfn = Path.ChangeExtension(bkupFn, extensionTag);
            File.Move(bkupFn, badfn);
            OnListText(String.Format($"  file extension changed: {badfn}"));
        }

        // flag (all) connected SCPs so that they can be NOT removed when all old flags cleared

        // all currently connected SCPs are flagged
        // connected scans flagged (and regardless of mudi value)
        // from general refresh - regenerates possibly new SmsDeviceIDs
        internal void FlagConnectedScps()
        {
            lock (IdsLock)
            {
                // Overwrites every flag rather than adding to earlier ones: true where an ScpId is
                // held, false everywhere else.
                ScpIdentityList.ForEach(x => x.Flag = x.ScpId != null);

                if (Dumpy)
                    Dump(MethodBase.GetCurrentMethod().Name);
            }
        }
        /// <summary>
        /// FindAll returns a new list built under the lock, but the entries in it are the same
        /// shared objects.
        /// </summary>
        internal List<ScpIdentity> Flagged()
        {
            List<ScpIdentity> retval;
            lock (IdsLock)
                retval = ScpIdentityList.FindAll(n => n.Flag);
            return retval;
        }
        /// <summary>
        /// Copies the ScpIds of entries that currently hold one, in the list's present order. That
        /// order is whatever Dump last sorted it into. With no connected entries the array is
        /// empty.
        /// </summary>
        internal short[] AllScpIds() // active only NOT THE SAME AS: In the ScpIdList (see DeviceHasBeenConnected & DeviceIsInIdsList)
        {
            short[] retval;
            List<ScpIdentity> lm;
            int ndx;
            lock (IdsLock)
            {
                lm = ScpIdentityList.FindAll(n => n.ScpId != null);
                retval = new short[lm.Count];
                ndx = 0;
                foreach (var rec in lm)
                    retval[ndx++] = rec.ScpId.Value;
            }
            return retval;
        }

        /// <summary>
        /// An ScpId that no entry holds gives false.
        /// </summary>
        internal bool IsFlagged(short scpid)
        {
            ScpIdentity rec;
            bool retval;
            lock (IdsLock)
            {
                rec = Locate(scpid);
                retval = (rec != null) && rec.Flag;
            }
            return retval;
        }

        // for all async actions - test & clear the ScpID & Mudi in question
        // after doing the work then clear its flag, all quite brilliant ;-)
        internal bool CurrentActionCancelled(short scpid)
        {
            ScpIdentity rec;
            bool retval;
            lock (IdsLock)
            {
                rec = Locate(scpid);
                // A missing entry counts as cancelled. An entry with no CurrentAction counts as
                // not cancelled; otherwise the action's Cancelled flag decides.
                retval = (rec == null) || ((rec.CurrentAction != null) && rec.CurrentAction.Cancelled);
            }
            return retval;
        }

        // flag list
        internal void ClearFlag(MercuryUniqueDeviceIdentifier mudi)
        {
            // find
            string method = MethodBase.GetCurrentMethod().Name;
            lock (IdsLock)
            {
                // Unlike the read-only lookups, an unknown identifier here is an error and throws.
                ScpIdentity theScp = Locate(mudi);

                if (theScp != null)
                {
                    theScp.Flag = false;

                    if (Dumpy)
                        Dump(HeaderDevice_Id_Ver_SerialNo(method, mudi));
                }
                else
                    throw new Exception(String.Format(emSerDev, method, mudi));
            }
        }

        // internal clearing and updates
        internal void ClearSmsDeviceIDandFlag(short scpid)
        {
            string method = MethodBase.GetCurrentMethod().Name;
            lock (IdsLock)
            {
                // Both the SmsDeviceID link and the flag are dropped together; an unknown ScpId
                // throws.
                ScpIdentity theScp = Locate(scpid);

                if (theScp != null)
                {
                    theScp.SmsDeviceID = null;
                    theScp.Flag = false;

                    if (Dumpy)
                        Dump(HeaderScpId(method, scpid));
                }
                else
                    throw new Exception(String.Format(emScpId, method, scpid));
            }
        }

        /// <summary>
        /// Does nothing if the ScpId is unknown or has no timer. Otherwise it re-applies the
        /// interval from the ScpPingTimerSeconds setting in milliseconds; a setting of 30 gives
        /// 30000.
        /// </summary>
        internal void ResetScpPingTimer(short scpid)
        {
            lock (IdsLock)
            {
                ScpIdentity theScp = Locate(scpid);

                if ((theScp != null) && (theScp.PingTimer != null))
                {
                    theScp.PingTimer.Interval = Properties.Settings.Default.ScpPingTimerSeconds * 1000;
                }
            }
        }

        internal void RecordScpIdAndDipSettings(MercuryUniqueDeviceIdentifier mudi
                                              , short scpid, byte? dip_switch_pwrup, byte? dip_switch_current
                                              , bool isEmulated, System.Timers.ElapsedEventHandler sinceLastHeardFromEvent)
        {
            // find
            string method = MethodBase.GetCurrentMethod().Name;
            lock (IdsLock)
            {
                // This runs first so that, once this entry takes the ScpId, Locate(scpid) can find
                // no other entry holding the same number. If the mudi then turns out to be
                // unknown, the other entry has already lost the ScpId before the throw below.
                CheckForExisting_Clear_And_Report_Duplicate(scpid);

                ScpIdentity theScp = Locate(mudi);

                if (theScp != null)
                {
                    theScp.ScpId = scpid;
                    theScp.DIP_switch_pwrup = dip_switch_pwrup;
                    theScp.DIP_switch_current = dip_switch_current;
                    theScp.IsEmulated = isEmulated;
                    theScp.Connected = DateTime.Now;

                    // start a ping time for any device that has been SMS configured
                    // instantiate overdue timer - extended with SCP device ID for later reset & uniqueness
                    if (theScp.SmsDeviceID != null)  // we want to be able to display a warning if the SMS part doesn't know about this device
                    {
                        try
                        {
                            theScp.PingTimer = new TimerWithScpid()
                            {
                                ScpId = scpid
                            };
                            theScp.PingTimer.Elapsed += sinceLastHeardFromEvent;
                            theScp.PingTimer.Interval = Properties.Settings.Default.ScpPingTimerSeconds * 1000;
                            theScp.PingTimer.Start();
                        }
                        catch (Exception ex)
                        {
                            Lifecycle.ShowException(ex);
                        }
                    }

                    if (Dumpy)
                        Dump(HeaderScpId(method, scpid));
                }
                else
                    throw new Exception(String.Format(emSerDev, method, mudi));
            }
        }

        /// <summary>
        /// Called from RecordScpIdAndDipSettings while IdsLock is already held, so the inner lock
        /// just re-enters.
        /// </summary>
        private void CheckForExisting_Clear_And_Report_Duplicate(short scpid)
        {
            lock (IdsLock)
            {

                var existing = Locate(scpid);

                // Only ScpId is cleared on the older holder; its Connected time and PingTimer are
                // left as they were. The report goes out only when a text handler is attached.
                if (existing != null)
                {
                    if (OnListText != null)
                    {
                        Log(existing, "Unusual Situation - SCPID already in use - Cleared to prevent duplication: ");
                    }

                    // remove previous copy
                    existing.ScpId = null;
                }
            }
        }

        /// <summary>
        /// Detaches a device: clears ScpId and Connected and disposes the ping timer, while MUDI,
        /// SmsDeviceID and the cached data sets stay. The context text is added to the dump header,
        /// e.g. "ClearScpId via X".
        /// </summary>
        internal void ClearScpId(short scpid, string context = null)
        {
            // find
            string method = MethodBase.GetCurrentMethod().Name;
            lock (IdsLock)
            {
                ScpIdentity theScp = Locate(scpid);

                if (theScp != null)
                {
                    theScp.ScpId = null;
                    if (theScp.PingTimer != null)
                    {
                        theScp.PingTimer.Stop();
                        theScp.PingTimer.Dispose();
                        theScp.PingTimer = null;
                    }
                    theScp.Connected = null;

                    if (Dumpy)
                        Dump(HeaderScpId(method + " via " + context, scpid));
                }
                else
                    throw new Exception(String.Format(emScpId, method, scpid));
            }
        }

        internal void RecordDeviceAttributes(MercuryUniqueDeviceIdentifier mudi
                                           , string timeZoneIdentifier, string deviceCapacityCaption)
        {
            // find
            string method = MethodBase.GetCurrentMethod().Name;
            lock (IdsLock)
            {
                ScpIdentity theScp = Locate(mudi);

                if (theScp != null)
                {
                    theScp.TimeZoneIdentifier = timeZoneIdentifier;
                    theScp.DeviceCapacityCaption = deviceCapacityCaption;

                    // The header reads ScpId.Value, so with Dumpy on the entry must already hold
                    // an ScpId when this is called.
                    if (Dumpy)
                        Dump(HeaderScpId(method, theScp.ScpId.Value));
                }
                else
                    throw new Exception(String.Format(emSerDev, method, mudi));
            }
        }

        internal void RecordSmsDeviceID(MercuryUniqueDeviceIdentifier mudi, int smsDeviceID)
        {
            // find
            string method = MethodBase.GetCurrentMethod().Name;
            lock (IdsLock)
            {
                ScpIdentity theScp = Locate(mudi);

                if (theScp != null)
                {
                    // Locate(int) later returns the first entry in list order holding a given
                    // SmsDeviceID.
                    theScp.SmsDeviceID = smsDeviceID;

                    if (Dumpy)
                        Dump(HeaderSmsDeviceId(method, smsDeviceID));
                }
                else
                    throw new Exception(String.Format(emSerDev, method, mudi));
            }
        }

        /// <summary>
        /// Message formats: {0} takes the method name and {1} the identifier that was not found.
        /// </summary>
        private readonly string emSerDev = "scpIdList.{0}: {1} not found";
        private readonly string emSmsDev = "scpIdList.{0}: SmsDeviceId {1} not found";
        private readonly string emScpId = "scpIdList.{0}: SCP-{1} not found";


        // mark SCP controller that it's reset SerialNo has been noted (so we don't after EVERY reset command)
        internal void FlagSerNumReset(short scpid, bool flag)
        {
            // find
            string method = MethodBase.GetCurrentMethod().Name;
            lock (IdsLock)
            {
                ScpIdentity theScp = Locate(scpid);

                // Here, unlike ClearFlag, an unknown ScpId is only reported, not thrown. The table
                // is dumped only when the flag is being set to true.
                if (theScp != null)
                {
                    theScp.SerialNoReset = flag;
                    if ((theScp.SerialNoReset == true) && Dumpy)
                        Dump(HeaderScpId(method, scpid));
                }
                else
                    OnListText(String.Format(emScpId, method, scpid));
            }
        }

        // mark SCP controller that it's reset SerialNo has been noted (so we don't after EVERY reset command)
        internal void FlagSerNumReset(MercuryUniqueDeviceIdentifier mudi, bool flag)
        {
            // find
            string method = MethodBase.GetCurrentMethod().Name;
            lock (IdsLock)
            {
                ScpIdentity theScp = Locate(mudi);

                // Same as the ScpId overload, but the device is found by its full identifier.
                if (theScp != null)
                {
                    theScp.SerialNoReset = flag;
                    if ((theScp.SerialNoReset == true) && Dumpy)
                        Dump(HeaderDevice_Id_Ver_SerialNo(method, mudi));
                }
                else
                    OnListText(String.Format(emScpId, method, mudi));
            }
        }

        internal void ClearSmsDeviceID(int deviceID)
        {
            // find
            string method = MethodBase.GetCurrentMethod().Name;
            lock (IdsLock)
            {
                // Looks up by SmsDeviceID. A miss throws with the SmsDeviceId message.
                ScpIdentity theScp = Locate(deviceID);

                if (theScp != null)
                {
                    theScp.SmsDeviceID = null;
                    if (Dumpy)
                        Dump(HeaderSmsDeviceId(method, deviceID));
                }
                else
                    throw new Exception(String.Format(emSmsDev, method, deviceID));
            }
        }

        // names the physical device backup file NOT its invariable contents (which may be loaded from file)
        internal string BackupFileName(ScpIdentity ident)
        {
            // The name depends only on MUDI, so it stays the same across reconnects and ScpId
            // changes. For example, device id 5, version 2 and serial 1000 give id5ver2sn1000.xml
            // inside DataPath.
            var retval = String.Format("{0}" + Path.DirectorySeparatorChar + "id{1}ver{2}sn{3}.xml"
                                      , DataPath, ident.MUDI.DeviceId, ident.MUDI.DeviceVersion, ident.MUDI.SerialNo);
            return retval;
        }

        internal string NextAvailableArchiveFileName(ScpIdentity ident)
        {
            // Numbering starts at 1 and counts up until a free name is found. If _1 and _2 already
            // exist, _3 is returned. The name is only checked for existence, not reserved;
            // WriteDsetToDisk calls this under XmlsLock.
            int n = 0;
            string fn;
            do // to support versioning
            {
                fn = String.Format("{0}" + Path.DirectorySeparatorChar + "id{1}ver{2}sn{3}_{4}.xml"
                                  , DataPath, ident.MUDI.DeviceId, ident.MUDI.DeviceVersion, ident.MUDI.SerialNo, ++n);
            } while (File.Exists(fn));
            return fn;
        }

        internal void ClearLastAndPendingActions(MercuryUniqueDeviceIdentifier mudi)
        {
            lock (IdsLock)
            {
                var ident = Locate(mudi);

                // An unknown identifier is ignored rather than reported.
                if (ident != null)
                {
                    ident.CurrentAction = null;
                    ident.PendingAction = null;
                }
            }
        }

        internal ScpAsyncActionKind? LastAction(MercuryUniqueDeviceIdentifier mudi)
        {
            ScpAsyncActionKind? retval;
            lock (IdsLock)
            {
                var ident = Locate(mudi);
                // Gives the Kind of CurrentAction, or null when the device is unknown or has no
                // current action.
                if ((ident != null) && (ident.CurrentAction != null))
                    retval = ident.CurrentAction.Kind;
                else
                    retval = null;
            }
            return retval;
        }

        internal ScpAsyncActionKind? PendingAction(MercuryUniqueDeviceIdentifier mudi)
        {
            ScpAsyncActionKind? retval;
            lock (IdsLock)
            {
                var ident = Locate(mudi);
                // Gives the Kind of PendingAction, with the same null rules as LastAction.
                if ((ident != null) && (ident.PendingAction != null))
                    retval = ident.PendingAction.Kind;
                else
                    retval = null;
            }
            return retval;
        }

        public string BackupFileName(short scpid)
        {
            lock (IdsLock)
            {
                // The Locate result is passed straight on, so the ScpId must belong to a
                // registered entry.
                ScpIdentity ident = Locate(scpid);
                var retval = BackupFileName(ident);
                return retval;
            }
        }

        public bool BackupFileExists(short scpid)
        {
            return File.Exists(BackupFileName(scpid));
        }

        // cache the dataset
        // not used - but useful internally and via dll - DO NOT REMOVE THIS METHOD!
        internal void SetDset(short scpid, DataSet dset, long newHwCs, long newCaCs)
        {
            // NOTE: might be reporting about a remove list - don't worry if that fails
            string method = MethodBase.GetCurrentMethod().Name;

            // During shutdown the call returns at once, so neither the cache nor the file on disk
            // changes.
            if (Lifecycle.ShuttingDown)
                return;

            lock (IdsLock)
            {
                ScpIdentity theScp = Locate(scpid);

                if (theScp != null)
                {
                    // Shifts the history one step: the current set becomes the previous one, and
                    // the new set, which may be null, becomes current.
                    theScp.DsetPrev = theScp.Dset;
                    theScp.Dset = dset;

                    theScp.HardwareMapCheckSum = newHwCs;
                    theScp.CardAccessCheckSum = newCaCs;

                    // The file is written while IdsLock is still held, and WriteDsetToDisk then
                    // takes XmlsLock inside it.
                    string bkupFn = WriteDsetToDisk(dset, theScp);

                    if (Dumpy)
                    {
                        Dump(HeaderScpId(method, scpid));
                        // A null data set means the cache was cleared; WriteDsetToDisk has then
                        // deleted the backup file when versioning is off.
                        if (dset != null)
                            OnListText(String.Format($"{theScp.MUDI} Dataset Cached: {bkupFn}"));
                        else
                            OnListText(String.Format($"{theScp.MUDI} Cache Cleared: {bkupFn}"));
                    }
                }
                else
                    OnListText(String.Format(emScpId, method, scpid));
            }
        }

        /// <summary>
        /// Writes the schema along with the data so that Add can rebuild the tables with ReadXml.
        /// Errors are reported and swallowed, and the file name is returned whether or not the
        /// write succeeded.
        /// </summary>
        public string WriteDsetToDisk(DataSet dset, ScpIdentity node)
        {
            var bkupFn = BackupFileName(node);

            lock (XmlsLock)
            {
                try
                {
                    // With versioning on, the old backup moves to the next free _n name before the
                    // new file is written.
                    if ((versioningDataSetBackups == true) && File.Exists(bkupFn))
                        File.Move(bkupFn, NextAvailableArchiveFileName(node));

                    // A null set writes nothing. With versioning off, it removes any existing
                    // backup so a later Add starts with no cached data.
                    if (dset != null)
                        dset.WriteXml(bkupFn, XmlWriteMode.WriteSchema);
                    else if ((versioningDataSetBackups == false) && File.Exists(bkupFn))
                        File.Delete(bkupFn);
                }
                catch (Exception ex)
                {
                    Lifecycle.ShowException(ex);
                }
            }
            return bkupFn;
        }


        // set SCP's firmware's version as reported by the device
        internal void SetScpFirmwareFilename(short scpid, string filename)
        {
            // find
            string method = MethodBase.GetCurrentMethod().Name;
            lock (IdsLock)
            {
                ScpIdentity theScp = Locate(scpid);

                // An unknown ScpId is reported and the filename is dropped.
                if (theScp != null)
                    theScp.FirmwareFilename = filename;
                else 
                    OnListText(String.Format(emScpId, method, scpid));
            }
        }

        internal string GetScpFirmwareFilename(MercuryUniqueDeviceIdentifier mudi)
        {
            string retval;
            lock (IdsLock)
            {
                ScpIdentity theScp = Locate(mudi);
                // Gives null both for an unknown identifier and for a device with no recorded
                // filename.
                retval = theScp?.FirmwareFilename;
            }
            return retval;
        }

        internal void SetTransactionLogIndex(short scpid, int? transactionLogIndex, bool quiet = true)
        {
            // find
            string method = MethodBase.GetCurrentMethod().Name;
            lock (IdsLock)
            {
                ScpIdentity theScp = Locate(scpid);

                if (theScp != null)
                {
                    theScp.TransactionLogIndex = transactionLogIndex;

                    // quiet defaults to true, so callers must pass false to get a dump after the
                    // change.
                    if (!quiet && Dumpy)
                        Dump(HeaderRMS(method, scpid));
                }
                else
                    OnListText(String.Format(emScpId, method, scpid));
            }
        }

        internal int? GetTransactionLogIndex(short scpid)
        {
            int? retval;
            string method = MethodBase.GetCurrentMethod().Name;
            lock (IdsLock)
            {
                ScpIdentity theScp = Locate(scpid);
                // Null covers two cases: an unknown ScpId, which is also reported, and a device
                // whose index was never set.
                if (theScp != null)
                    retval = theScp.TransactionLogIndex;
                else
                {
                    OnListText(String.Format(emScpId, method, scpid));
                    retval = null;
                }
            }
            return retval;
        }

        #region CheckSums
        // set CheckSums
        internal void SetCheckSums(short scpid, long newHwCs, long newCaCs)
        {
            // find
            string method = MethodBase.GetCurrentMethod().Name;
            lock (IdsLock)
            {
                ScpIdentity theScp = Locate(scpid);

                // An unknown ScpId is reported rather than thrown; ClearCheckSums below throws in
                // the same case.
                if (theScp != null)
                {
                    theScp.HardwareMapCheckSum = newHwCs;
                    theScp.CardAccessCheckSum = newCaCs;

                    if (Dumpy)
                        Dump(HeaderRMS(method, scpid));
                }
                else
                    OnListText(String.Format(emScpId, method, scpid));
            }
        }

        internal void ClearCheckSums(short scpid)
        {
            // find
            string method = MethodBase.GetCurrentMethod().Name;
            lock (IdsLock)
            {
                ScpIdentity theScp = Locate(scpid);

                if (theScp != null)
                {
                    theScp.HardwareMapCheckSum = 0;
                    theScp.CardAccessCheckSum = 0;

                    if (Dumpy)
                        Dump(HeaderRMS(method, scpid));
                }
                else
                    throw new Exception(String.Format(emScpId, method, scpid));
            }
        }
        #endregion

        #region Dump etal
        /// <summary>
        /// Builds the header lines passed to Dump. For example, HeaderScpId("ClearFlag", 7) gives
        /// "ClearFlag: SCP-7".
        /// </summary>
        internal string HeaderScpId(string method, short scpId) { return String.Format($"{method}: SCP-{scpId}"); }
        internal string HeaderRMS(string method, short scpId) { return String.Format($"{method} - Remote Memory Storage (RMS) SCP-{scpId}"); }
        internal string HeaderSmsDeviceId(string method, int smsDeviceId) { return String.Format($"{method}: SMSDeviceID: {smsDeviceId}"); }
        internal string HeaderDevice_Id_Ver_SerialNo(string method, MercuryUniqueDeviceIdentifier mudi) 
                            { return String.Format($"{method}: {mudi}"); }

        internal void Dump(string headerText)
        {
            lock (IdsLock)
            {
                // Sorts in place, so every Dump also changes the order seen by AllScpIds, Flagged
                // and the List property.
                ScpIdentityList.Sort(CompareIdentsByConnectedThenEmulatedThenSerialNo);
                if (OnListText != null)
                {
                    OnListText("scpIdList (" + headerText + ')');
                    OnListText("DeviceId  DeviceVer  Model          DeviceSerial  SCPID  DSPwr  DSCur  SmsDeviceID  TimeZoneIdentifier                   Flag   HardwareCheckSum    CardAccessCheckSum  SNR Flag  TranLogIdx");

                    if (ScpIdentityList.Count > 0)
                    {
                        // ToArray walks a copy of the list, although IdsLock is held for the whole
                        // loop anyway.
                        foreach (var ident in ScpIdentityList.ToArray())
                            Log(ident);
                    }
                }
            }
        }

        /// <summary>
        /// Puts entries without an ScpId first, then non-emulated before emulated, then serial
        /// numbers in ascending order. For example, a connected real device with serial 10 compared
        /// with a disconnected emulated one with serial 5 returns 1, because connection state is
        /// checked first.
        /// </summary>
        int CompareIdentsByConnectedThenEmulatedThenSerialNo(ScpIdentity x, ScpIdentity y)
        {
            bool xConnected = x.ScpId != null;
            bool yConnected = y.ScpId != null;
            if (xConnected == yConnected)
            {
                if (x.IsEmulated == y.IsEmulated)
                {
                    if(x.MUDI.SerialNo > y.MUDI.SerialNo)
                        return 1;
                    return x.MUDI.SerialNo < y.MUDI.SerialNo ? -1 : 0;
                }
                if (x.IsEmulated)
                    return 1;
                return -1;
            }
            if (xConnected)
                return 1;
            return -1;
        }

        void Log(ScpIdentity node, string prefix = "")
        {
            // The {14} marker prints "*" for emulated devices and sits between the serial number
            // and ScpId columns. Checksums are printed as 0x followed by 16 hex digits.
            OnListText(prefix + String.Format("{0,8}{1,11}  {2,-19}{3,8}{14}{4,6}{5,7}{6,7}{7,13}  {8,-34}{9,8}  0x{10:X16}  0x{11:X16}{12,10}{13,12}"
                     , node.MUDI.DeviceId, node.MUDI.DeviceVersion, node.DeviceCapacityCaption, node.MUDI.SerialNo
                     , node.ScpId, AsDipSwitch(node.DIP_switch_pwrup), AsDipSwitch(node.DIP_switch_current), node.SmsDeviceID, node.TimeZoneIdentifier
                     , node.Flag, node.HardwareMapCheckSum, node.CardAccessCheckSum, node.SerialNoReset, node.TransactionLogIndex
                     , node.IsEmulated ? "*" : " "
                     , node.Connected != null ? node.Connected.Value.ToString(Lifecycle.MercuryScp.DateTimeFormatStr) : ""));
        }

        /// <summary>
        /// Lists switches from bit 0 upward: each set bit prints its 1-based position, each clear
        /// bit prints "-". A value of 5 (binary 0101) gives "1-3-", and null gives "----".
        /// </summary>
        string AsDipSwitch(byte? _v, byte width = 4)
        {
            int v = _v ?? 0;
            string retval = "";
            int mask = 1;
            for (int b = 0; b < width; ++b)
            {
                retval += (mask & v) == mask ? (b + 1).ToString() : "-";
                mask <<= 1;
            }
            return retval;
        }

        #endregion

        #region Find & other functions based on the List

        // Locate existing registered SCP device
        public ScpIdentity Locate(short scpid)
        {
            // Returns the first entry holding this ScpId, or null. Entries without an ScpId never
            // match.
            lock (IdsLock)
                return ScpIdentityList.Find(x => x.ScpId == scpid && x.ScpId != null);
        }
        internal ScpIdentity Locate(MercuryUniqueDeviceIdentifier mudi)
        {
            // Compares the three identifier parts field by field rather than calling
            // MUDI.CompareTo.
            lock (IdsLock)
                return ScpIdentityList.Find(x => (x.MUDI.DeviceId == mudi.DeviceId)
                                         && (x.MUDI.DeviceVersion == mudi.DeviceVersion)
                                         && (x.MUDI.SerialNo == mudi.SerialNo));
        }
        internal ScpIdentity Locate(int smsDeviceId)
        {
            // Returns the first entry in list order with this SmsDeviceID, or null. Entries with
            // none never match.
            lock (IdsLock)
                return ScpIdentityList.Find(x => x.SmsDeviceID == smsDeviceId && x.SmsDeviceID != null);
        }

        internal string ModelAndSerialNo(short scpid)
        {
            string retval;
            lock (IdsLock)
            {
                var ident = Locate(scpid);
                // Joins the caption and serial number with one space, e.g. a caption "X" and
                // serial 1000 give "X 1000"; an unknown ScpId gives null.
                retval = (ident != null) ? ident.DeviceCapacityCaption + " " + ident.MUDI.SerialNo.ToString() : null;
            }
            return retval;
        }

        internal int? SmsDeviceID(short scpid)
        {
            int? retval;
            lock (IdsLock)
            {
                var ident = Locate(scpid);
                retval = (ident != null) ? ident.SmsDeviceID : null;
            }
            return retval;
        }
        internal int? SmsDeviceID(MercuryUniqueDeviceIdentifier mudi)
        {
            int? retval;
            lock (IdsLock)
            {
                var ident = Locate(mudi);
                retval = (ident != null) ? ident.SmsDeviceID : null;
            }
            return retval;
        }

        internal string TimeZoneIdentifier(short scpid)
        {
            string retval;
            lock (IdsLock)
            {
                var ident = Locate(scpid);
                retval = (ident != null) ? ident.TimeZoneIdentifier : null;
            }
            return retval;
        }

        // ISC.PR2 to EO - EmulationOnly
        internal string DeviceCapacityCaption(short scpid, bool compatibility = false)
        {
            string retval;
            bool compatDevice;
            lock (IdsLock)
            {
                var ident = Locate(scpid);
                // With compatibility requested and power-up switch 4 on (mask 8), "L" is appended
                // to the caption. A null power-up setting makes the comparison false, so nothing
                // is appended.
                compatDevice = compatibility && (ident != null) && ((ident.DIP_switch_pwrup & 8) == 8);
                retval = (ident != null) ? ident.DeviceCapacityCaption + (compatDevice ? "L" : "") : null;
            }
            return retval;
        }

        internal bool SerialNoResetFlagged(short scpid)
        {
            ScpIdentity ident;
            bool retval;
            lock (IdsLock)
            {
                ident = Locate(scpid);
                retval = ident != null && ident.SerialNoReset;
            }
            return retval;
        }

        internal bool IsEmulated(short scpid)
        {
            ScpIdentity ident;
            bool retval;
            lock (IdsLock)
            {
                ident = Locate(scpid);
                retval = ident != null && ident.IsEmulated;
            }
            return retval;
        }


        internal bool DipSwitchIsOn(short scpid, byte dsNum)
        {
            // dsNum counts from 1: switch 3 gives mask 4. The test uses the power-up settings, not
            // the current ones.
            byte mask = (byte)(1 << (dsNum - 1));

            ScpIdentity ident;
            bool retval;
            lock (IdsLock)
            {
                ident = Locate(scpid);
                retval = ident != null && ((ident.DIP_switch_pwrup & mask) == mask);
            }
            return retval;
        }

        internal DataSet Dset(short scpid)
        {
            ScpIdentity ident;
            DataSet retval;
            lock (IdsLock)
            {
                ident = Locate(scpid);
                // Returns the cached DataSet object itself, so callers share it with this list.
                retval = (ident != null) ? ident.Dset : null;
            }
            return retval;
        }
        internal DataSet Dset(MercuryUniqueDeviceIdentifier mudi)
        {
            ScpIdentity ident;
            DataSet retval;
            lock (IdsLock)
            {
                ident = Locate(mudi);
                retval = (ident != null) ? ident.Dset : null;
            }
            return retval;
        }

        internal DataSet DsetPrev(short scpid)
        {
            ScpIdentity ident;
            DataSet retval;
            lock (IdsLock)
            {
                ident = Locate(scpid);
                retval = (ident != null) ? ident.DsetPrev : null;
            }
            return retval;
        }

        internal long HardwareCheckSum(short scpid)
        {
            ScpIdentity ident;
            long retval;
            lock (IdsLock)
            {
                ident = Locate(scpid);
                // A missing entry gives 0, the same value ClearCheckSums writes, so the two cases
                // cannot be told apart here.
                retval = (ident != null) ? ident.HardwareMapCheckSum : 0;
            }
            return retval;
        }

        internal long CardAccessCheckSum(short scpid)
        {
            ScpIdentity ident;
            long retval;
            lock (IdsLock)
            {
                ident = Locate(scpid);
                retval = (ident != null) ? ident.CardAccessCheckSum : 0;
            }
            return retval;
        }

        internal bool LacksSmsDeviceID(MercuryUniqueDeviceIdentifier mudi)
        {
            ScpIdentity ident;
            bool retval;
            lock (IdsLock)
            {
                ident = Locate(mudi);
                // False for an unknown identifier, so this is not simply the opposite of having an
                // SmsDeviceID.
                retval = ident != null && ident.SmsDeviceID == null;
            }
            return retval;
        }

        internal bool HasSmsDeviceID(short scpid)
        {
            ScpIdentity ident;
            bool retval;
            lock (IdsLock)
            {
                ident = Locate(scpid);
                retval = (ident != null) && ident.SmsDeviceID != null;
            }
            return retval;
        }

        // some device models DON'T report their TZ
        internal bool HasTimeZoneIdentifier(short scpid)
        {
            ScpIdentity ident;
            bool retval;
            lock (IdsLock)
            {
                ident = Locate(scpid);
                retval = (ident != null) && ident.TimeZoneIdentifier != null;
            }
            return retval;
        }

        internal bool HasScpID(MercuryUniqueDeviceIdentifier mudi)
        {
            ScpIdentity ident;
            bool retval;
            lock (IdsLock)
            {
                ident = Locate(mudi);
                // True only for a registered device that currently holds an ScpId.
                retval = (ident != null) && ident.ScpId != null;
            }
            return retval;
        }
        internal short? ScpID(MercuryUniqueDeviceIdentifier mudi)
        {
            ScpIdentity ident;
            short? retval;
            lock (IdsLock)
            {
                ident = Locate(mudi);
                retval = (ident != null) ? ident.ScpId : null;
            }
            return retval;
        }
        internal short? ScpID(int smsDeviceId)
        {
            ScpIdentity ident;
            short? retval;
            lock (IdsLock)
            {
                // Maps an SmsDeviceID to the ScpId of the first matching entry; null if there is
                // no match or the device is not connected.
                ident = Locate(smsDeviceId);
                retval = (ident != null) ? ident.ScpId : null;
            }
            return retval;
        }

        internal bool Found(MercuryUniqueDeviceIdentifier mudi)
        {
            ScpIdentity ident;
            lock (IdsLock)
                ident = Locate(mudi);
            // True when any entry has the same device id, version and serial number.
            return (ident != null);
        }

        internal MercuryUniqueDeviceIdentifier MUDI(short scpid)
        {
            ScpIdentity ident;
            MercuryUniqueDeviceIdentifier retval;
            lock (IdsLock)
            {
                ident = Locate(scpid);
                // Gives the identifier of the device currently holding this ScpId, or null.
                retval = (ident != null) ? ident.MUDI : null;
            }
            return retval;
        }
        internal MercuryUniqueDeviceIdentifier MUDI(int smsDeviceId)
        {
            ScpIdentity ident;
            MercuryUniqueDeviceIdentifier retval;
            lock (IdsLock)
            {
                ident = Locate(smsDeviceId);
                retval = (ident != null) ? ident.MUDI : null;
            }
            return retval;
        }

        internal void DsetPrevFree(short scpId)
        {
            ScpIdentity ident;
            lock (IdsLock)
            {
                // Unlike the other lookups, there is no check for a missing entry here, so scpId
                // must belong to a registered device.
                ident = Locate(scpId);
                ident.DsetPrev = null; // clean-up wherever convenient for the itterator's sake
            }
        }
        #endregion
    }
}
