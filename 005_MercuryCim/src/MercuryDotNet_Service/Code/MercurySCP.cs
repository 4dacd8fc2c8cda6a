/*
 * Turns controller reply messages into stored history and into transactions for the System
 * Processor. A reply is first screened: missing controller, cached ignorable type/code pairs, IPB
 * presses and active triggers. It may have its SIO product id corrected, and is then serialized to
 * XML for a stored procedure that stores it and returns the transaction rows to post. Posting goes
 * through the shared SmsTransactionBuf queue and the SmsTransactionTrackingDict. An entry is
 * tracked before it is sent and stays tracked until an acknowledgement removes it, so
 * unacknowledged entries can be resent or logged. Status transactions and controller resyncs reuse
 * the same posting and async paths.
 */
namespace MercuryCim
{
  using Mercury.ScpdNet.Wrapper;
  using Newtonsoft.Json;
  using Newtonsoft.Json.Linq;
  using SMS;
  using System;
  using System.Collections.Concurrent;
  using System.Collections.Generic;
  using System.Data;
  using System.Data.SqlClient;
  using System.Linq;
  using System.Reflection;
  using System.Threading;
  using System.Threading.Tasks;
  using System.Xml.Linq;
  using static MercuryCim.SMSTransaction;
  using static Lifecycle;
  using MercuryCim.Properties;

  /// <summary>
  /// Encapsulates the slow methods that are called by SCPAsync over Mercury SCPD.NET network wrapper
  /// </summary>
  public partial class MercurySCP
  {
    /// <summary>
    /// Takes a ReplyMessage object and stores the full xml of it in a ReplyMessage table and also parses
    /// the necessary parts into database tables as well as into a Transaction Table Value
    /// that will then be used to call gsp_mDigestTransactions.
    /// </summary>
    bool StoreAndDigestTran(SqlConnection sqlConn, SCPReplyMessagePlus rpyObject, string prefix, out string errorMessage)
    {
      // Compile-time switch for the numbered progress logs below; while it is false those log
      // calls never run.
      const bool detailed = false;
      string methodName = MethodBase.GetCurrentMethod().Name;
      errorMessage = ""; // start out with no error message
      // Taken before the try so that logging inside the catch blocks can still name the
      // controller.
      short scpId = (short)rpyObject.SCPId;
      try
      {
        // Returns true, so the caller treats the reply as handled even though nothing was stored.
        if (rpyObject.ContDeviceID == null)
        {
          // This really shouldn't ever happen because the call to GetSCPReplyMsg will cause the controller
          // to upload its configured device and this function will not be reached until this call returns,
          // so this device will be registered in the cim.device table, and its deviceId will be returned to us via the GetSCPReplyMsg.
          LogReplyMessageXML(rpyObject, $"{methodName} - Slipped through without a Controller DeviceID (ignored) -> ({prefix}) : ");
          return true;
        }

        MercuryUniqueDeviceIdentifier mudi = scpIdList.MUDI(rpyObject.ContDeviceID.Value);
        if (detailed) LogMsg(mudi, methodName + " - 0");

        short serNum = (short)rpyObject.tran.ser_num;
        // A serial number of 1 flags the device as having had its serial numbering reset.
        if (serNum == 1) scpIdList.FlagSerNumReset(mudi, flag: true);

        if (detailed) LogMsg(mudi, methodName + " - 1");

        if (detailed) LogMsg(mudi, methodName + " - 2");

        bool verbose = true;
        bool ignored = false;
        // Cache of type/code pairs that the database has reported as ignorable (filled further
        // down). A cached pair returns early without a database call, but only after the IPB and
        // trigger checks below, so those checks still run for ignored pairs.
        bool ignoreAtCim = mscIgnoredTranTuples.Found(rpyObject.tran.tran_type, rpyObject.tran.tran_code);
        if (IsPlainSchlageIpbPress(rpyObject)) CheckForLockDownOrResetViaSchlageIpb(rpyObject, scpId);

        if (rpyObject.tran.source_type == SCPDLL.TRAN_SRC_TRIGR && rpyObject.tran.tran_type == SCPDLL.TRAN_TYPE_ACT && rpyObject.tran.tran_code == SCPDLL.ACT_ACTIVE)
        {
          // Fires when a trigger is active
          verbose = false;
          // Runs on the thread pool because the check sleeps for a configured time before querying
          // the database; the reply path does not wait for it.
          Task.Run(() => CheckForReturnAcrToUnlocked(rpyObject, scpId, mudi));
        }

        if (ignoreAtCim)
        {
          if (verbose) LogMercuryInterpretation(rpyObject, $"{methodName} - Ignored at mCIM -> ");
          return true;
        }
        if (detailed) LogMercuryInterpretation(rpyObject, $"{methodName} - Good one (not ignored) -> ");

        if (detailed) LogMsg(mudi, $"{methodName} - 3");

        // Compares UTC instants built from the transaction's epoch time. For example, with a 60
        // second cutoff a transaction 90 seconds old is deferred: the procedure only stores it and
        // the method returns before any posting.
        bool justStoreIt = DateTime.UtcNow > TranTimeUtc(rpyObject).AddSeconds(Settings.Default.DeferredReplyMessageCutoffSeconds);
        if (justStoreIt)
        {
          prefix += " DEFERRED PROCESSING";
          rpyObject.Deferred = true;
        }

        if (rpyObject.tran != null && rpyObject.tran.source_type == SCPDLL.TRAN_SRC_SIO && rpyObject.tran.tran_type == SCPDLL.TRAN_TYPE_S_COMM)
        {
          // Calculated by Mercury system, can be unreliable, so here we lookup nProductId instead, by source_number
          DataSet sioDataSet = scpIdList.Dset(mudi);
          if (sioDataSet != null)
          {
            DataTable dtSIO = sioDataSet.Tables[tnSIO];
            DataRow drSio = null;
            // Selects the SIO row whose SioNo equals the transaction's source number.
            string sioFilter = $"SioNo = {rpyObject.tran.source_number}";
            try
            {
              // First() throws when no row matches; the catch logs the table and leaves drSio
              // null, so the reported product id is kept.
              drSio = dtSIO.Select(sioFilter).First();
            }
            catch (Exception argEx)
            {
              errorMessage = string.Format("{0}: {1}: {2}", methodName, prefix, argEx.Message);
              ShowException(argEx, errorMessage, true, false);
              LogRows(mudi, $"dtSIO.Select({sioFilter}).First()", dtSIO);
            }
            if (drSio != null)
            {
              // The configured model overwrites the reported nProductId. For example, a reply
              // reporting 5 for an SIO configured with model 7 is changed to 7 and logged.
              int model = (int)drSio["model"];
              short nProductId = rpyObject.tran.s_comm.nProductId;
              if (model != nProductId)
              {
                LogMsg(mudi, $"SIO {nameof(nProductId)}: {nameof(rpyObject)}.{nameof(rpyObject.tran)}.{nameof(rpyObject.tran.s_comm)}.{nameof(rpyObject.tran.s_comm.nProductId)} was {nProductId}, is now {model}");
                rpyObject.tran.s_comm.nProductId = (short)model;
              }
            }
          }
          else LogMsg(mudi, "SIO nProductId: Dataset unavailable to reference - could cause a child controller to be refered to as a reader interface");
        }

        // Built after the product id correction, so the stored XML carries the corrected value.
        XDocument xDom = ToXmlDocument(rpyObject);
        LogReplyMessageXML(rpyObject, $"{methodName} ({prefix}) : ");

        if (detailed) LogMsg(mudi, methodName + " - 4");

        const string storedProcName = "gsp_mStoreAndDigestReplyMessage";

        // Result table structure not officially defined in this table because I do not know of a good way to get the
        // result table structure in a table valued variable...
        var replyDataSet = new DataTable();


        // Uses the caller's connection; the result set, return value and output parameters are all
        // read from this one command.
        using (SqlCommand cmdStoreAndDigest = SmsSqlCommand(storedProcName, sqlConn))
        {
          cmdStoreAndDigest.CommandType = CommandType.StoredProcedure;

          cmdStoreAndDigest.Parameters.Add("@returnValue", SqlDbType.Int);
          cmdStoreAndDigest.Parameters["@returnValue"].Direction = ParameterDirection.ReturnValue;

          cmdStoreAndDigest.Parameters.Add(OutputParameter("@replyMessageID", SqlDbType.Int));
          cmdStoreAndDigest.Parameters.Add("@hostDeviceID", SqlDbType.Int).Value = HostDeviceID;
          cmdStoreAndDigest.Parameters.Add("@contDeviceID", SqlDbType.Int).Value = rpyObject.ContDeviceID;

          // DeviceID and CardholderID not available to Mercury API.  This stuff is all matched by the system.

          cmdStoreAndDigest.Parameters.Add("@tranTimeScpLocal", SqlDbType.DateTime).Value = rpyObject.tran.tran_type == TranTypeMcimOriginated ? DateTime.Now : rpyObject.LocalTime;
          cmdStoreAndDigest.Parameters.Add("@content", SqlDbType.Xml).Value = xDom.ToString();
          cmdStoreAndDigest.Parameters.Add("@justStoreIt", SqlDbType.Bit).Value = justStoreIt;

          cmdStoreAndDigest.Parameters.Add(OutputParameter("@ignoreAtCim", SqlDbType.Bit));
          cmdStoreAndDigest.Parameters.Add(OutputParameter("@ignored", SqlDbType.Bit));
          // Size 1000 goes through the sized overload of OutputParameter; the other output
          // parameters are created without a size.
          cmdStoreAndDigest.Parameters.Add(OutputParameter("@errorMessage", SqlDbType.NVarChar, 1000));

          if (detailed) LogMsg(mudi, methodName + " - 5");

          try
          {
            using (SqlDataReader reader = cmdStoreAndDigest.ExecuteReader())
            {
              // Loads whatever rows the procedure returns; PostTransactionsFromDataTableToSP
              // expects the TrnHisID, systemTime and other columns it reads by name.
              replyDataSet.Load(reader);
            }
          }
          catch (Exception argEx)
          {
            // A failed execution returns false and skips the ignore flags and posting.
            errorMessage = argEx.Message;
            LogMsg(scpId, $"{methodName} - Stored procedure {storedProcName} returned exception message ({errorMessage})");
            return false;
          }

          if (detailed) LogMsg(mudi, methodName + " - 6");

          // With ADO.NET, return values and output parameters are filled only after the reader is
          // closed, so they are read after the using block above has disposed it.
          int rtnValue = (int)cmdStoreAndDigest.Parameters["@returnValue"].Value;
          errorMessage = cmdStoreAndDigest.Parameters["@ErrorMessage"].Value.ToString();
          if (rtnValue != 0)
          {
            LogMsg(scpId, $"{methodName} - Stored procedure {storedProcName} returned value {rtnValue} with message ({errorMessage})");
            // Any non-zero return value is logged; only the value 86 is still reported to the
            // caller as success.
            return rtnValue == 86;
          }

          if (detailed) LogMsg(mudi, $"{methodName} - Stored procedure {storedProcName} returned without error");

          if (detailed) LogMsg(mudi, methodName + " - 7");

          // Deferred replies stop here: the output flags are not read and nothing is posted.
          if (justStoreIt) return true;

          ignoreAtCim = (bool)cmdStoreAndDigest.Parameters["@ignoreAtCim"].Value;
          // Adds the pair to the cache, so later replies with the same type and code return early
          // before storing.
          if (ignoreAtCim) mscIgnoredTranTuples.Add(rpyObject.tran.tran_type, rpyObject.tran.tran_code);

          ignored = (bool)cmdStoreAndDigest.Parameters["@ignored"].Value;
          if (ignored)
          {
            if (verbose) LogMsg(mudi, methodName + " - ^^^ Above ReplyMessage Ignored at SMS DB ^^^ " + errorMessage);
            // Exiting here returns true from inside the using block, which still disposes the
            // command.
            return true; // do not bother doing anything else, we're done and the SP handled it all.
          }
        }

        if (detailed) LogMsg(mudi, methodName + " - 8");
        if (detailed) LogRows(mudi, methodName, replyDataSet);

        // Each returned row becomes one transaction for the System Processor.
        PostTransactionsFromDataTableToSP(methodName, replyDataSet);
      }
      catch (Exception argEx)
      {
        // Any other failure is logged with the prefix, and the method still falls through to
        // return true.
        errorMessage = string.Format("{0}: {1}: {2}", methodName, prefix, argEx.Message);
        ShowException(argEx, errorMessage, true, false);
      }
      if (detailed) LogMsg(scpId, methodName + " DONE");

      return true;
    }

    /// <summary>
    /// Matches only on fixed source type, transaction type and code, and extended-feature type and
    /// point of 0. Short-circuit evaluation makes the null checks guard the member reads that
    /// follow them.
    /// </summary>
    static bool IsPlainSchlageIpbPress(SCPReplyMessagePlus rpyObject) => (rpyObject.tran is not null)
                                                                       && rpyObject.tran.source_type == 9
                                                                       && rpyObject.tran.tran_type == 0x41
                                                                       && rpyObject.tran.tran_code == 4
                                                                       && (rpyObject.tran.extfeat_cos is not null)
                                                                       && rpyObject.tran.extfeat_cos.nExtFeatureType == 0
                                                                       && rpyObject.tran.extfeat_cos.nExtFeaturePoint == 0;

    /// <summary>
    /// Acts only when the ACR's extended feature type lookup yields -3. If the reader mode is not
    /// 3, it locks the ACR down and sends a temporary mode of 3; if the mode is already 3, it
    /// resets the ACR. Repeated presses therefore alternate between the two.
    /// </summary>
    void CheckForLockDownOrResetViaSchlageIpb(SCPReplyMessagePlus rpyObject, short scpId)
    {
      short idx = rpyObject.tran.source_number;
      int? extFeatureType = LookupAcrExtFeatureType(scpId, idx);
      if (extFeatureType == -3)
      {
        int accessMode = Fetch_Reader_Mode(scpId, idx);
        LogMsg(scpId, $"IPB Pressed on ACR not having IPB Extended Feature template.    Mode: {accessMode}");
        int? rdrId = LookupAcrDeviceID(scpId, idx);
        // Both branches need the ACR's device id, so a null lookup only logs.
        if (rdrId != null)
        {
          if (accessMode != 3)
          {
            LockdownAcr(scpId, rdrId.Value);
            SendTempAcrMode(scpId, (byte)idx, 3);
          }
          else ResetAcr(scpId, rdrId.Value);
        }
        else LogMsg(scpId, $"Error processing IPB active from SCP-{scpId} ACR-{idx}: {nameof(LookupAcrDeviceID)} returned a null");
      }
    }

    /// <summary>
    /// Runs on a pool thread started by StoreAndDigestTran. A null card-enabled lookup is logged as
    /// a non-root trigger, and false does nothing. When true, it waits the configured time and asks
    /// the database whether to act. If so, it executes the procedure numbered two above the
    /// trigger: trigger 10 runs procedure 12.
    /// </summary>
    void CheckForReturnAcrToUnlocked(SCPReplyMessagePlus rpyObject, short scpId, MercuryUniqueDeviceIdentifier mudi)
    {
      const string methodName = nameof(CheckForReturnAcrToUnlocked);
      var triggerSerNum = rpyObject.tran.source_number;
      bool? isCardEnabled = LookupAROCardEnabled(scpId, triggerSerNum);
      int sleepTimeMs = Settings.Default.CheckForReturnAcrToUnlocked_ThreadSleep_ms;
      LogMsg(mudi, $"{methodName}: Trigger-{rpyObject.tran.source_number} Activation caught. CardEnabled: {(isCardEnabled is null ? "{this is a non-root trigger}" : isCardEnabled.Value.ToString())}");
      if (isCardEnabled.HasValue)
      {
        if (isCardEnabled.Value)
        {
          var readerDeviceID = LookupARODeviceID(scpId, triggerSerNum);
          // Returns silently, without logging, when no reader device is found.
          if (readerDeviceID == null) return;
          LogMsg(mudi, $"{methodName}: ThreadSleep: {sleepTimeMs}ms");
          Thread.Sleep(sleepTimeMs);
          var doIt = CheckTrnHisForClutchRelaxedFollowingScpReset(readerDeviceID.Value);
          if (doIt)
          {
            var returnToUnlockedProcedure = triggerSerNum + 2;
            SendProcedureExecute(scpId, returnToUnlockedProcedure, methodName);
            LogMsg(mudi, $"{methodName}: ACR returned to Unlocked, consistent with CardEnabled ARO (ReaderDeviceID: {readerDeviceID})");
          }
          else LogMsg(mudi, $"{methodName}: ACR was not returned to Unlocked (ReaderDeviceID: {readerDeviceID})");
        }
      }
    }

    /// <summary>
    /// Opens its own connection instead of sharing the caller's, since it runs on a background
    /// task.
    /// </summary>
    bool CheckTrnHisForClutchRelaxedFollowingScpReset(int acrDeviceID)
    {
      const string storedProcName = "gsp_mSchlageClutchRelaxedFollowingScpReset";
      using (var conn = SmsDbConnection())
      using (SqlCommand cmd = SmsSqlCommand(storedProcName, conn))
      {
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.Add("@ReaderDeviceID", SqlDbType.Int).Value = acrDeviceID;
        var returnToUnlocked = cmd.Parameters.Add("@ShouldReturnToUnlocked", SqlDbType.Bit);
        returnToUnlocked.Direction = ParameterDirection.Output;
        cmd.ExecuteNonQuery();
        // The bit output parameter comes back as a bool once ExecuteNonQuery has completed.
        return (bool)returnToUnlocked.Value;
      }
    }

    /// <summary>
    /// Fills the PROC command format with the controller id, the procedure number and a fixed 2,
    /// then sends and tracks it with a log line that names the context.
    /// </summary>
    void SendProcedureExecute(short scpId, int procedureNo, string context)
    {
      string cmd = string.Format(ConfigCommandFormattingString(enCfgCmnd.PROC, 3), scpId, procedureNo, 2);
      SendAndTrackConfigCommand(scpId, cmd, $"{context}: Procedure-{procedureNo} executed on SCP-{scpId}: {cmd}");
    }

    /// <summary>
    /// Processes rows one by one. A row whose column is missing or has an unexpected type (for
    /// example DBNull) throws on its cast and is logged with its content, and the remaining rows
    /// are still posted.
    /// </summary>
    private void PostTransactionsFromDataTableToSP(string context, System.Data.DataTable dt)
    {
      string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
      int trnHisID = 0;
      int systemID = 0;
      int areaID = 0;
      int controllerID = 0;
      int deviceID = 0;
      int cardholderID = 0;
      // Kept as long to match the column type, then narrowed to uint when the transaction is
      // built.
      long encodedID = 0;
      DateTime systemTime;
      int issueCode = 0;
      int cardReadData = 0;
      int keyboardData = 0;
      int floorNumber = 0;
      int workstationID = 0;
      int transactionCodeID = 0;

      foreach (System.Data.DataRow dr in dt.Rows)
      {
        try
        {
          trnHisID = (int)dr["TrnHisID"];
          transactionCodeID = (int)dr["transactionCodeID"];
          systemTime = (DateTime)dr["systemTime"];
          systemID = (int)dr["systemID"];
          areaID = (int)dr["areaID"];

          controllerID = (int)dr["contDeviceID"];
          deviceID = (int)dr["deviceID"];
          cardholderID = (int)dr["cardholderID"];
          encodedID = (long)dr["encodedID"];
          issueCode = (int)dr["issueCode"];
          cardReadData = (int)dr["cardReadData"];
          keyboardData = (int)dr["keyboardData"];
          floorNumber = (int)dr["floorNumber"];
          workstationID = (int)dr["workstationID"];

          // In an unchecked context the uint cast keeps the low 32 bits, so for example an
          // encodedID of -1 becomes 4294967295.
          PostTransaction(new SMSTransaction(trnHisID, transactionCodeID, systemID, areaID, controllerID, deviceID, cardholderID, issueCode, cardReadData, keyboardData, floorNumber, workstationID, (uint)encodedID, systemTime));
        }
        catch (Exception argEx)
        {
          ShowException(argEx, methodName + ": " + context + " - 2: " + DataRowAsText(dr), true, false);
        }
      }
    }

    /// <summary>
    /// Converts the transaction's UTC time into the controller's configured time zone, or into the
    /// host zone when none is set. FindSystemTimeZoneById throws for an unknown id. Without a tran
    /// it returns the host's current time.
    /// </summary>
    DateTime TranLocalTime(SCPReplyMessagePlus rpyObject)
    {
      if (rpyObject.tran is null) return DateTime.Now;
      var tranUtc = TranTimeUtc(rpyObject);
      var scpId = (short)rpyObject.SCPId;
      var tzId = scpIdList.TimeZoneIdentifier(scpId);
      TimeZoneInfo tz = tzId is null ? TimeZoneInfo.Local : TimeZoneInfo.FindSystemTimeZoneById(tzId);
      return TimeZoneInfo.ConvertTimeFromUtc(tranUtc, tz);
    }

    static DateTime TranTimeUtc(SCPReplyMessagePlus rpyObject)
    {
      // rpyObject.tran.time is the time that the TRAN occurred, rpyObject.LocalTime is the controller's time when the TRAN upload communication took place
      // rpyObject.tran.time is packed by the controller as the EPOC UTC time - seconds since Jan 1, 1970
      return new DateTime(1970, 01, 01, 00, 00, 00, 000).AddSeconds(rpyObject.tran.time);
    }

    /// <summary>
    /// Arbitrates communication on the SMS.SMSAPIs, queuing transactions as necessary
    /// </summary>
    static void PostTransaction(SMSTransaction _tran)
    {
      // Always enqueues first, so transactions leave in arrival order even when the System
      // Processor is connected.
      SmsTransactionBuf.Enqueue(_tran);
      // The queue is drained only while connected; otherwise the entry waits for a later drain.
      if (SMSSystemProcessor.ConnectedToSP) ProcessSPBoundTransactionQueue();
      else AppendLog($"TrnHisID {_tran.trnHisID} queued - will be sent once System Processor becomes available");
    }

    /// <summary>
    /// Inserts a status transaction to TrnHis and posts it to the System Processor.
    /// </summary>
    public void SendStatusTransaction(string logMsg, int transactionCodeLo)
    {
      // Compile-time switch for the numbered progress logs; while false they never run.
      const bool detailed = false;
      // With no host device configured, nothing is inserted, logged or posted.
      if (HostDeviceID == 0) return;   // need a valid entry for SystemSetup.HostDeviceID

      const string spName = "gsp_mInsertStatusTran";

      int trnHisID = 0;
      int transactionCodeID = 0;
      int systemID = 0;
      int areaID = 0;
      int controllerID = 0;
      int deviceID = 0;
      int cardholderID = 0;
      long encodedID = 0;
      int issueCode = 0;
      int cardReadData = 0;
      int keyboardData = 0;
      int floorNumber = 0;
      int workstationID = 0;


      string methodName = System.Reflection.MethodBase.GetCurrentMethod().Name;
      // The same timestamp goes to the database insert and to the posted transaction, so the two
      // agree.
      DateTime transactionDateTime = DateTime.Now;

      using (var conn = SmsDbConnection())
      using (SqlCommand cmdInsertStatusTran = SmsSqlCommand(spName, conn))
      {
        cmdInsertStatusTran.CommandType = CommandType.StoredProcedure;
        cmdInsertStatusTran.Parameters.Add("@returnValue", SqlDbType.Int);
        cmdInsertStatusTran.Parameters["@returnValue"].Direction = ParameterDirection.ReturnValue;

        cmdInsertStatusTran.Parameters.Add(OutputParameter("@TrnHisID", SqlDbType.Int));

        cmdInsertStatusTran.Parameters.Add(OutputParameter("@AssignedAreaID", SqlDbType.Int));
        cmdInsertStatusTran.Parameters.Add(OutputParameter("@TransactionCodeID", SqlDbType.Int));

        cmdInsertStatusTran.Parameters.Add("@HostDeviceID", SqlDbType.Int).Value = HostDeviceID;
        cmdInsertStatusTran.Parameters.Add("@TransactionDateTime", SqlDbType.DateTime).Value = transactionDateTime;
        // The high part of the transaction code is fixed; callers choose only the low part.
        cmdInsertStatusTran.Parameters.Add("@TransactionCodeHi", SqlDbType.Int).Value = 0x0200;
        cmdInsertStatusTran.Parameters.Add("@TransactionCodeLo", SqlDbType.Int).Value = transactionCodeLo;

        if (detailed) LogMsg(methodName + " - 1");
        try
        {
          cmdInsertStatusTran.ExecuteNonQuery();
        }
        catch (Exception argEx)
        {
          var errorMessage = argEx.Message;
          LogMsg(string.Format(methodName + " - Stored procedure {0} returned exception message ({1})", spName, errorMessage));
          return;
        }

        if (detailed) LogMsg(methodName + " - 2");

        int rtnValue = (int)cmdInsertStatusTran.Parameters["@returnValue"].Value;
        if (rtnValue != 0)
        {
          LogMsg(string.Format(methodName + " - Stored procedure {0} returned value {1}", spName, rtnValue));
          return;
        }

        if (detailed) LogMsg(string.Format(methodName + " - Stored procedure {0} returned without error", spName));

        // ValueFromParam yields 0 for a null output, so 0 here means no history row was created
        // and nothing is posted.
        trnHisID = ValueFromParam<int>(cmdInsertStatusTran, "@TrnHisID");
        if (trnHisID != 0)
        {
          transactionCodeID = ValueFromParam<int>(cmdInsertStatusTran, "@TransactionCodeID");
          systemID = 0;
          areaID = ValueFromParam<int>(cmdInsertStatusTran, "@AssignedAreaID");
          // Status transactions are attributed to the host device; controller, cardholder and the
          // other fields stay 0.
          deviceID = HostDeviceID;
        }

        if (detailed) LogMsg(methodName + " - 3");
      }

      if (detailed) LogMsg(methodName + " - 4");

      if (trnHisID != 0)
      {
        // The caller's message is logged only when a transaction is actually posted.
        LogMsg(logMsg);
        PostTransaction(new SMSTransaction(trnHisID, transactionCodeID, systemID, areaID, controllerID, deviceID, cardholderID, issueCode, cardReadData, keyboardData, floorNumber, workstationID, (uint)encodedID, transactionDateTime));
      }
    }


    /// <summary>
    /// Serializes queue draining across every thread that calls ProcessSPBoundTransactionQueue.
    /// </summary>
    private static readonly object spBoundQueueLock = new object();

    /// <summary>
    /// Drains the queue head first. An entry is peeked, tracked, sent, and dequeued only if the
    /// send does not report a full buffer. That way a rejected entry stays at the head for the next
    /// drain, and arrival order is kept.
    /// </summary>
    public static void ProcessSPBoundTransactionQueue()
    {
      const bool detailed = false;
      if (detailed) AppendLog("ProcessSPBoundTransactionQueue - 0");
      bool bufferFull = false;
      lock (spBoundQueueLock)
      {
        // The loop stops on disconnection, an empty queue, a full buffer, or when no tracking
        // dictionary exists.
        while (SMSSystemProcessor.ConnectedToSP && (SmsTransactionBuf.Count > 0) && !bufferFull && (SmsTransactionTrackingDict != null))
        {
          if (detailed) AppendLog("ProcessSPBoundTransactionQueue - 1");

          // SmsTransactionBuf is thread-safe; draining is serialized by spBoundQueueLock
          if (!SmsTransactionBuf.TryPeek(out var sqlTran)) break;
          if (detailed) AppendLog("ProcessSPBoundTransactionQueue - 2");
          SmsTransactionTrackingDict.TryAdd(sqlTran.trnHisID, sqlTran);   // before sending: the SP's acknowledgement may come first
          var rtnValue = SendTransactionToSP(sqlTran);
          if (rtnValue != 0) AppendLog("ProcessSPBoundTransactionQueue - ReturnCode: " + rtnValue);
          // On BufferFull the entry is untracked, so a resend of unacknowledged entries will not
          // repeat it, and the loop stops while the entry stays queued. Any other return code,
          // including errors, dequeues it and leaves it tracked until acknowledged.
          if (rtnValue == SMSAPIReturnCode.BufferFull) bufferFull = SmsTransactionTrackingDict.TryRemove(sqlTran.trnHisID, out _);
          else SmsTransactionBuf.TryDequeue(out sqlTran);
        }
      }
      if (detailed) AppendLog("ProcessSPBoundTransactionQueue - 4");
      // Read outside the lock, so the count can already include entries added meanwhile. For
      // example, 1 logs "1 SP-Bound Transaction remains in queue" and 3 logs "3 SP-Bound
      // Transactions remain in queue".
      var remainingCnt = SmsTransactionBuf.Count;
      if (remainingCnt > 0) AppendLog($"{remainingCnt} SP-Bound Transaction{(remainingCnt > 1 ? "s" : "")} remain{(remainingCnt > 1 ? "" : "s")} in queue");
    }

    /// <summary>
    /// Send the transaction to the SMS System Processor for Priority, Schedule calculations, and access to the database.
    /// </summary>
    static SMSAPIReturnCode SendTransactionToSP(SMSTransaction tran, bool resent= false)
    {
      const bool detailed = false;
      if (detailed) AppendLog("SendTransactionToSP - 1");
      // If the call throws, the exception is logged and the result stays 0, which the caller
      // treats like any non-BufferFull code.
      SMSAPIReturnCode spBufPostRslt = 0;
      try
      {
        spBufPostRslt = SMSSystemProcessor.SendTransaction(tran.trnHisID, tran.transactionCodeID, tran.systemID, tran.areaID, tran.controllerID, tran.deviceID, tran.cardholderID, tran.issueCode, tran.cardReadData, tran.keyboardData, tran.floorNumber, tran.workstationID, tran.encodedID, tran.systemTime);
      }
      catch (Exception argEx)
      {
        ShowException(argEx, "SendTransactionToSP");
      }
      if (detailed) AppendLog("SendTransactionToSP - 2");

      // The resent flag only changes this log prefix; sending is identical.
      if (LogEventsAndUpdates) AppendLog($"<- {(resent ? "*Re-" : "")}sent to SPCOMM: {FormatTranLogStr(tran)} - SMSAPIReturnCode: {SMS_API.ReturnCodeToString(spBufPostRslt)} ");
      return spBufPostRslt;
    }

    private static string FormatTranLogStr(SMSTransaction tran) =>
        $"TrnHisID {tran.trnHisID}, DeviceID {tran.deviceID}, CardholderID {tran.cardholderID}, EncodedID {tran.encodedID}, " +
        $"TransactionCodeID {tran.transactionCodeID}, SystemTime {tran.systemTime}, ControllerID {tran.controllerID}, SystemID {tran.systemID}, AreaID {tran.areaID}, " +
        $"IssueCode {tran.issueCode}, CardReadData {tran.cardReadData}, KeyboardData {tran.keyboardData}, FloorNumber {tran.floorNumber}, WorkstationID {tran.workstationID}";

    /// <summary>
    /// Empties the queue and logs one column-formatted row for each entry that was never sent. The
    /// header lines come after a caller-supplied lead-in, and an empty queue logs nothing.
    /// </summary>
    public static void LogAbandonedSPBoundTransactionQueue()
    {
      int abandoned = SmsTransactionBuf.Count;
      if (abandoned == 0) return;

      AppendLog("were not sent to SPCOMM:");
      AppendLog("  TrnHisID  DeviceID  CardholderID  TransactionCodeID  SystemTime");

      while (!SmsTransactionBuf.IsEmpty)
      {
        // Dequeued entries are discarded after logging, so they cannot be sent later.
        SmsTransactionBuf.TryDequeue(out SMSTransaction tran);
        AppendLog(FormatTranLogColStr(tran));
      }
    }

    private static string FormatTranLogColStr(SMSTransaction tran) =>
      $"{tran.trnHisID, 10}{tran.deviceID, 10}{tran.cardholderID, 14}{tran.transactionCodeID, 19}{tran.systemTime.ToString("yyyy'-'MM'-'dd' 'HH':'mm':'ss"),21}";

    /// <summary>
    /// Stops tracking a transaction once the System Processor has acknowledged it.
    /// </summary>
    public static void AcknowledgeSpCommTransaction(SMS.Transaction transaction)
    {
      int spTrnHisId = transaction.trnHisID;
      if (SmsTransactionTrackingDict.ContainsKey(spTrnHisId))
      {
        // Removal can still fail if another thread removed the same id between the check and this
        // call; that case is logged.
        if (!SmsTransactionTrackingDict.TryRemove(transaction.trnHisID, out var throwAway))
        {
          AppendLog(string.Format("-> SPMessage {0}: TrnHisID = {1} <--- Error removing from SmsTransactionTrackingDict", transaction.SPMessageType.ToString(), spTrnHisId));
          return;
        }
        if (LogEventsAndUpdates) AppendLog(string.Format("-> SPMessage {0}: TrnHisID = {1}", transaction.SPMessageType.ToString(), spTrnHisId));
      }
    }

    public static int UnacknowledgedSpCommTransactionCount() => SmsTransactionTrackingDict.Count();

    /// <summary>
    /// Sends every tracked entry again in ascending TrnHisID order without removing any. It ignores
    /// the return codes and returns how many are still tracked, because entries leave only on
    /// acknowledgement.
    /// </summary>
    public static int ResendUnacknowledgedSpCommTransactions()
    {
      foreach (var item in SmsTransactionTrackingDict.OrderBy(x => x.Key))
      {
        SendTransactionToSP(item.Value, true);
      }
      return SmsTransactionTrackingDict.Count;
    }

    /// <summary>
    /// Logs the still-tracked entries in TrnHisID order without removing them, unlike the
    /// abandoned-queue log.
    /// </summary>
    public static void LogUnacknowledgedTrnHis()
    {
      int abandoned = SmsTransactionTrackingDict.Count;
      if (abandoned == 0) return;

      AppendLog("were not acknowledged by SPCOMM:");
      AppendLog("  TrnHisID  DeviceID  CardholderID  TransactionCodeID  SystemTime");

      foreach (var item in SmsTransactionTrackingDict.OrderBy(x => x.Key))
      {
        var tran = item.Value;
        AppendLog(FormatTranLogColStr(tran));
      }
    }


    /// <summary>
    /// A size of 0 selects the unsized constructor for fixed-size types; callers pass a size for
    /// variable types such as NVarChar.
    /// </summary>
    SqlParameter OutputParameter(string paramName, SqlDbType dbType, int paramSize = 0)
    {
      SqlParameter ret;
      if (paramSize == 0) ret = new SqlParameter(paramName, dbType);
      else ret = new SqlParameter(paramName, dbType, paramSize);
      ret.Direction = ParameterDirection.Output;
      return ret;
    }

    /// <summary>
    /// Returns default(T) when the parameter holds DBNull, and also when the parameter is missing
    /// or the cast fails, logging those failures. For an int a null output yields 0.
    /// </summary>
    T ValueFromParam<T>(SqlCommand cmd, string name)
    {
      T ret = default(T);
      try
      {
        if (cmd.Parameters[name].Value != DBNull.Value) ret = (T)cmd.Parameters[name].Value;
      }
      catch (Exception argEx)
      {
        AppendLog($"Exception in {nameof(ValueFromParam)}<{typeof(T)}> for {nameof(cmd)}={cmd.CommandText}, {nameof(name)}={name}: {argEx.Message}");
      }

      return ret;
    }

    /// <returns>
    /// the number of cards of the controller's access database specification, or,
    /// zero if an exception
    /// </returns>
    int AccessDbCardCount(short scpId)
    {
      try
      {
        // Any failure here, such as no dataset, no table row or a non-int column, falls to the
        // catch and returns 0.
        System.Data.DataRow accessDbRow = scpIdList.Dset(scpId).Tables[tnAccessDBSpec].Rows[0];
        return (int)accessDbRow["nCards"];
      }
      catch
      {
        return 0;
      }
    }

    /// <summary>
    /// Queues an async resync for each listed controller that has an SMS device id, an SCP id and a
    /// time zone. The auto-sync countdown is stopped for the duration. It restarts afterwards, even
    /// after an exception, whenever the configured interval is positive.
    /// </summary>
    internal void ResyncConnectedScps()
    {
      const string methodName = nameof(ResyncConnectedScps);
      LogMsg($"{methodName}: Top");

      AutoSyncCountdown.Stop();

      try
      {
        List<short> scpList = new List<short>();
        lock (scpIdList.IdsLock)
        {
          // Copies the list while holding its lock and queues the work after releasing it, so the
          // resync actions do not run under that lock.
          foreach (ScpIdList.ScpIdentity id in scpIdList.List.ToArray())
          {
            LogMsg(id.MUDI, $"   SCP-{id.ScpId} SmsDeviceID: {id.SmsDeviceID}, TimeZoneIdentifier: {id.TimeZoneIdentifier}");
            if (id.SmsDeviceID.HasValue)
            {
              if (id.ScpId.HasValue && id.TimeZoneIdentifier != null) scpList.Add(id.ScpId.Value);
            }
          }
        }
        LogMsg($"{methodName}: Do {nameof(ResyncScp)} for each known (having an smsDeviceID) connected (having an scpID) controller");
        foreach (var scpIdObj in scpList)
        {
          // Each iteration's closure captures its own copy of the id.
          short captureScpId = scpIdObj;
          // Once shutdown has begun, the remaining controllers are skipped, but the loop still
          // runs to the end.
          if (!ShuttingDown)
          {
            ScpAsyncAction aa = new ScpAsyncAction(ScpAsyncActionKind.akResync, () => ResyncScp(captureScpId, methodName));
            DoScpAsync(captureScpId, aa);
          }
        }
        LogMsg($"{methodName}: Bottom");
      }
      catch (Exception argEx)
      {
        ShowException(argEx, methodName);
      }

      if (AutoSyncTimerSeconds > 0) AutoSyncCountdown.Start();

    }

  }
}
