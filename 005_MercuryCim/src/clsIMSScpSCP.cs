/*
 * Dispatches each controller reply from the SCPD wrapper by its ReplyType. Most cases format the
 * reply's fields into the shared StringBuilder msg and pass it to LogMsg. Several also echo the
 * text to SCPDLL.scpDebug, and status reports are stored through
 * AddReplyMessageToStatusDictionary. The ID report, communication status, memory read, command
 * status and transaction cases drive the connection lifecycle: they update scpIdList and
 * commandTrack, queue transactions through EnqueuePreDBTran, and send follow-up commands such as
 * memory resets, token configuration or a full send. Every case except Ack and the default catches
 * NullReferenceException and skips the rest of that case, so a reply missing its sub-structure is
 * passed over quietly.
 */
using Mercury.ScpdNet.Wrapper;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace MercuryCim
{
	public partial class MercurySCP
	{
		/// <summary>
		/// Handles one reply on the caller's thread, except where a case hands work to Task.Run or
		/// DoScpAsync. msg is reused for several lines within a case, which is why most steps that
		/// start a new line first empty it with Remove(0, Length) or Clear.
		/// </summary>
		public bool ProcessReply(SCPReplyMessagePlus rpyObject)
		{
			bool result = false;
			StringBuilder msg = new StringBuilder();
			// ReplyType decides which of rpyObject's type-specific members (adbs, tz, id, comm,
			// tran, sts_sio and so on) holds data. Each case reads only its own member, and
			// numeric labels such as 1105 or 39 are matched exactly as written.
			switch (rpyObject.ReplyType)
			{
				case 1105:
				{
					try
					{
						msg.Remove(0, msg.Length);
						// Starts with the enSCPReplyAdbs name, then lists the access database spec
						// fields in a fixed order. The second AppendFormat continues the same line
						// directly after the trailing space of the first.
						msg.AppendFormat("(SCPReplyAdbs) ConfigRead: {0} {1} {2} {3} {4} {5} {6} {7} {8} {9}", enSCPReplyType.enSCPReplyAdbs, rpyObject.adbs.lastModified, rpyObject.adbs.nScpID, rpyObject.adbs.nCards, rpyObject.adbs.nAlvl, rpyObject.adbs.nPinDigits, rpyObject.adbs.bIssueCode, rpyObject.adbs.bApbLocation, rpyObject.adbs.bActDate, rpyObject.adbs.bDeactDate);
						msg.AppendFormat("ConfigRead: {0} {1} {2} {3} {4} {5} {6} {7} ", rpyObject.adbs.bVacationDate, rpyObject.adbs.bUpgradeDate, rpyObject.adbs.bUserLevel, rpyObject.adbs.bUseLimit, rpyObject.adbs.bSupportTimedApb, rpyObject.adbs.nTz, rpyObject.adbs.bAssetGroup, rpyObject.adbs.nHostResponseTimeout);
						LogMsg((short)rpyObject.SCPId, msg.ToString(), true, false);
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case 1103:
				{
					try
					{
						msg.Remove(0, msg.Length);
						msg.AppendFormat("(SCPReplyTimezone) ConfigRead: {0} {1} {2} {3} {4} {5} ", enSCPReplyType.enSCPReplyTimeZone, rpyObject.tz.lastModified, rpyObject.tz.nScpID, rpyObject.tz.number, rpyObject.tz.mode, rpyObject.tz.intervals);
						// Appends one days/start/end triple per interval, taking the count from
						// tz.intervals. With intervals equal to 0, only the header fields are
						// logged.
						for (int i = 0; i < rpyObject.tz.intervals; i++)
						{
							msg.AppendFormat(" {0} {1} {2} ", rpyObject.tz.i[i].i_days, rpyObject.tz.i[i].i_start, rpyObject.tz.i[i].i_end);
						}
						LogMsg((short)rpyObject.SCPId, msg.ToString(), true, false);
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case 1104:
				{
					try
					{
						// The format places {5}{6} with no space, so month and day run together in
						// the log: month 3 and day 15 appear as 315.
						msg.AppendFormat("(SCPReplyHoliday) ConfigRead: {0} {1} {2} {3} {4} {5}{6} {7} {8}", enSCPReplyType.enSCPReplyHoliday, rpyObject.hldy.lastModified, rpyObject.hldy.nScpID, rpyObject.hldy.number, rpyObject.hldy.year, rpyObject.hldy.month, rpyObject.hldy.day, rpyObject.hldy.extend, rpyObject.hldy.type_mask);
						LogMsg((short)rpyObject.SCPId, msg.ToString(), true, false);
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_TRGR128:
				{
					try
					{
						msg.Remove(0, msg.Length);
						msg.AppendFormat("Trigger128 ConfigRead:  {0} {1} {2} {3} {4} {5} {6} {7}", enSCPReplyType.enSCPtReplyTrigger128, rpyObject.trgr128.lastModified, rpyObject.trgr128.scp_number, rpyObject.trgr128.trgr_number, rpyObject.trgr128.command, rpyObject.trgr128.proc_num, rpyObject.trgr128.src_type, rpyObject.trgr128.src_number);
						// Trigger128 carries two code_map entries and four trig_var and four arg
						// entries, printed by index after the header fields on the same line.
						msg.AppendFormat(" {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11}", rpyObject.trgr128.tran_type, rpyObject.trgr128.code_map[0], rpyObject.trgr128.code_map[1], rpyObject.trgr128.timezone, rpyObject.trgr128.trig_var[0], rpyObject.trgr128.trig_var[1], rpyObject.trgr128.trig_var[2], rpyObject.trgr128.trig_var[3], rpyObject.trgr128.arg[0], rpyObject.trgr128.arg[1], rpyObject.trgr128.arg[2], rpyObject.trgr128.arg[3]);
						LogMsg((short)rpyObject.SCPId, msg.ToString(), true, false);
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_CONFIG_DIRECT_CARD:
				{
					try
					{
						msg.Remove(0, msg.Length);
						// pin is a character array that can be padded with NUL characters.
						// Building a string and trimming trailing '\0' keeps only the characters
						// before the padding, so {'1','2','3','4','\0','\0'} is logged as '1234'.
						string pin = new string(rpyObject.adbc.pin);
						// {0:D} prints the enum as its number rather than its name. flags is
						// printed as eight hex digits, so 0x1A appears as 0000001A.
						msg.AppendFormat("Card ConfigRead: {0:D} 0 SCP:{1} {2:X8} {3} {4} '{5}'", enSCPReplyType.enSCPReplyCard, rpyObject.adbc.scp_number, rpyObject.adbc.flags, rpyObject.adbc.card_number, rpyObject.adbc.issue_code, pin.TrimEnd('\0'));
						// The card's access levels, user levels and access level precedence list
						// are printed with fixed counts of 6, 8 and 64 entries. The last two lists
						// are wrapped in brackets so they can be told apart in the log.
						for (int i = 0; i < 6; i++)
						{
							msg.AppendFormat(" {0}", rpyObject.adbc.alvl[i]);
						}
						msg.AppendFormat(" {0} {1} {2} {3} {4} {5} ", rpyObject.adbc.apb_loc, rpyObject.adbc.use_count, rpyObject.adbc.act_time, rpyObject.adbc.dact_time, rpyObject.adbc.vac_date, rpyObject.adbc.vac_days);
						msg.AppendFormat(" {0} {1}", rpyObject.adbc.tmp_date, rpyObject.adbc.tmp_days);
						msg.Append(" [ ");
						for (int i = 0; i < 8; i++)
						{
							msg.AppendFormat(" {0}", rpyObject.adbc.user_level[i]);
						}
						msg.Append(" ] [");
						for (int j = 0; j < 64; j++)
						{
							msg.AppendFormat(" {0}", rpyObject.adbc.alvl_prec[j]);
						}
						msg.AppendFormat(" ] {0}", rpyObject.adbc.asset_group);
						LogMsg((short)rpyObject.SCPId, msg.ToString(), true, false);
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_MEM_READ:
				{
					try
					{
						// Reads two 64-bit checksums out of the memory-read payload with
						// Int64FromBytes at positions 0 and 1. The second is the card access
						// checksum tested below.
						long firstCheckSum = Int64FromBytes(rpyObject.mem_read.nData, 0);
						long cardAccessCheckSum = Int64FromBytes(rpyObject.mem_read.nData, 1);
						short scpId = (short)rpyObject.SCPId;
						// A zero card access checksum makes the host resend the access database
						// spec and the elevator access level spec, then store both checksums
						// through SetDset with a null second argument. A non-zero value only
						// refreshes the stored checksums through SetCheckSums.
						if (cardAccessCheckSum == 0)
						{
							LogMsg(scpId, $"SCP-{scpId} ({scpIdList.ModelAndSerialNo(scpId)}) connected with a ZERO value for its cardAccessCheckSum, an indicator that the SCP was sent a RESET, or that a previous updating did not complete.", true);
							SendAccessDBSpec(scpId, true);
							SendElevatorAccessLevelSpec(scpId);
							scpIdList.SetDset(scpId, null, firstCheckSum, cardAccessCheckSum);
						}
						else
						{
							scpIdList.SetCheckSums(scpId, firstCheckSum, cardAccessCheckSum);
						}
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_ACK:
				{
					msg.Append("Ack");
					break;
				}
				case SCPDLL.SCPD_REPLY_COMM:
				{
					try
					{
						short scpId = (short)rpyObject.SCPId;
						// Only a communication status of 1 is acted on. Every other status falls
						// through to break without logging or state changes.
						if (rpyObject.comm.status == 1)
						{
							// The offline transition is queued only for an SCP that already has an
							// SMS device ID. A controller never mapped to a device still gets the
							// failure log line below but no transaction.
							if (scpIdList.HasSmsDeviceID(scpId))
							{
								EnqueuePreDBTran(SCPCommStateChangeAsTrans(rpyObject, enSCPComm.enScOffline));
							}
							string modelAndSerial = scpIdList.ModelAndSerialNo(scpId);
							LogMsg(scpId, $"Communication failed: SCP-{scpId} ({modelAndSerial}): {CommFailReason((int)rpyObject.comm.error_code)} ", true);
							// The MUDI is looked up before ClearScpId runs at the end of this
							// block. If the last recorded action for it was a firmware download,
							// InsertFlashHistory records an entry for that device.
							MercuryUniqueDeviceIdentifier mudi = scpIdList.MUDI(scpId);
							if (mudi != null)
							{
								if (scpIdList.LastAction(mudi) == ScpAsyncActionKind.akScpFirmwareDownload)
								{
									InsertFlashHistory(mudi);
								}
							}
							// Teardown runs in this order: command tracking for the SCP is
							// dropped, the SMS device ID and flag are cleared only when the SCP is
							// flagged, then the checksums are cleared, and finally the SCP id
							// entry itself, labelled with the reply type name.
							commandTrack.Clear(scpId, null, false);
							if (scpIdList.IsFlagged(scpId))
							{
								scpIdList.ClearSmsDeviceIDandFlag(scpId);
							}
							scpIdList.ClearCheckSums(scpId);
							scpIdList.ClearScpId(scpId, "enSCPReplyType.enSCPReplyCommStatus");
						}
					}
					catch (NullReferenceException)
					{
					}
					catch (Exception exception)
					{
						// Unlike the other cases, any exception other than NullReferenceException
						// is reported through Lifecycle.ShowException, with the reply type name as
						// context.
						Lifecycle.ShowException.Invoke(exception, "enSCPReplyType.enSCPReplyCommStatus", false, false);
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_NAK:
				{
					try
					{
						// NakReason turns the reason code into text, and nak.data follows it. The
						// bytes of the rejected command are then appended in hex.
						msg = msg.Clear().AppendFormat("SCP-{0}, Command Rejected: {1} - {2}, cmnd: ", rpyObject.SCPId, NakReason(rpyObject.nak.reason), rpyObject.nak.data);
						for (int k = 0; k < rpyObject.nak.command.Length; k++)
						{
							// & 255 keeps the low eight bits, so an element value of -1 prints as
							// FF instead of the sign-extended FFFFFFFF.
							msg = msg.AppendFormat(" {0:X2}", rpyObject.nak.command[k] & 255);
						}
						LogMsg((short)rpyObject.SCPId, $"NAK {msg.ToString()}", true);
						// The newline is added only after LogMsg, so only the scpDebug copy ends
						// in a line break. The same LogMsg-then-newline-then-scpDebug pattern
						// recurs below.
						msg.Append("\n");
						SCPDLL.scpDebug(5, msg.ToString());
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_ID:
				{
					try
					{
						short device_id = rpyObject.id.device_id;
						short device_ver = rpyObject.id.device_ver;
						int serial_number = rpyObject.id.serial_number;
						bool macSerial = false;
						string macHex = "";
						// Builds the MAC as hex from mac_addr[5] down to mac_addr[0]. The prefix
						// test below therefore checks bytes 5, 4, 3 and 2, in that order.
						for (int i = 5; i >= 0; i--)
						{
							macHex += string.Format("{0:X2}", rpyObject.id.mac_addr[i] & 255);
						}
						// When the MAC has this prefix, the serial number is rebuilt from the two
						// lowest MAC bytes. For example, mac_addr[1] = 0x12 and mac_addr[0] = 0x34
						// give 0x1234 = 4660. macSerial records this for
						// RecordScpIdAndDipSettings.
						if (macHex.StartsWith("000FE5FF"))
						{
							serial_number = rpyObject.id.mac_addr[1] * 256 + rpyObject.id.mac_addr[0];
							macSerial = true;
						}
						// The MUDI built from device id, device version and the possibly replaced
						// serial number is the key for every scpIdList lookup that follows.
						MercuryUniqueDeviceIdentifier mudi = new MercuryUniqueDeviceIdentifier(device_id, device_ver, serial_number);
						// A controller already known by this MUDI only has its ID report stored as
						// status. All the connection handling below runs only for a MUDI not yet
						// in the list.
						if (scpIdList.HasScpID(mudi))
						{
							AddReplyMessageToStatusDictionary(rpyObject);
						}
						else
						{
							LogMsg(mudi, "enSCPReplyType.enSCPReplyIDReport (SCPID not yet in Identities list) MUDI: " + mudi.ToString(), false);
							short scpId = (short)rpyObject.SCPId;
							short nOemCode = rpyObject.id.nOemCode;
							// Last and pending actions are read before they are cleared, because
							// the branch below still depends on the value of lastAction.
							ScpAsyncActionKind? lastAction = scpIdList.LastAction(mudi);
							ScpAsyncActionKind? pendingAction = scpIdList.PendingAction(mudi);
							if (lastAction.HasValue || pendingAction.HasValue)
							{
								LogMsg(mudi, string.Format(">>> SCP-{0} ({1}): Last Action: {2},  Pending Action: {3}.  Both Cleared.", scpId, mudi, lastAction, pendingAction), false);
								scpIdList.ClearLastAndPendingActions(mudi);
							}
							// After a firmware download, the controller is recorded and then sent
							// a memory reset. None of the OEM checks or configuration steps below
							// run on this path.
							if (lastAction == ScpAsyncActionKind.akScpFirmwareDownload)
							{
								scpIdList.RecordScpIdAndDipSettings(mudi, scpId, new byte?(rpyObject.id.dip_switch_pwrup), new byte?(rpyObject.id.dip_switch_current), macSerial, new System.Timers.ElapsedEventHandler(ScpPingTimer));
								SendScpMemoryReset(scpId, ">>> Following Firmware Update", true);
							}
							else
							{
								// A missing last action is only logged. The controller is then
								// added to the list when not yet found and recorded with both DIP
								// switch readings and ScpPingTimer as its timer handler.
								if (!lastAction.HasValue)
								{
									LogMsg(mudi, $">>> SCP-{scpId} ({mudi}): No Last Action", false);
								}
								if (!scpIdList.Found(mudi))
								{
									scpIdList.Add(mudi, null);
								}
								scpIdList.RecordScpIdAndDipSettings(mudi, scpId, new byte?(rpyObject.id.dip_switch_pwrup), new byte?(rpyObject.id.dip_switch_current), macSerial, new System.Timers.ElapsedEventHandler(ScpPingTimer));
								// LocalTime and ContDeviceID are written onto rpyObject itself,
								// before the online transaction further down is built from it.
								rpyObject.LocalTime = TranLocalTime(rpyObject);
								rpyObject.ContDeviceID = scpIdList.SmsDeviceID(scpId);
								// The reported OEM code has to equal scpIdList.OemCodeToUse unless
								// Lifecycle.OemCodeRelax is set. A mismatch goes to the
								// unauthorized-OEM branch at the end.
								if (Lifecycle.OemCodeRelax || nOemCode == scpIdList.OemCodeToUse)
								{
									// With an accepted OEM code but no SMS device ID for this
									// MUDI, the only action is SendScpTokenConfig. None of the
									// logging or registration below happens in that case.
									if (scpIdList.LacksSmsDeviceID(mudi))
									{
										LogMsg(mudi, $"SCP-{scpId}  ( {mudi} ) is not recognized on mCIM DeviceID {Lifecycle.HostDeviceID}", false);
										SendScpTokenConfig(scpId);
									}
									else
									{
										// Command tracking for the SCP is restarted: existing
										// entries are dropped and one entry with sequence 1 and
										// its description is recorded. RemoteMemoryStorageRead is
										// then issued.
										commandTrack.Clear(scpId, null, false);
										commandTrack.Add(scpId, 1, $"401 {scpId}", "ID Report requested by driver as part of IPClient connection event");
										RemoteMemoryStorageRead(scpId);
										msg.Remove(0, msg.Length);
										// The serial number is split at bit 20 and the low part is
										// padded to seven digits. For example, 0x00300010 prints
										// as 3.0000016, since 0x00300010 >> 20 is 3 and 0x00300010
										// & 1048575 is 16. Input values are masked to one byte
										// before printing as two hex digits.
										msg = msg.AppendFormat("SCP-{0}, ID={1}, Device Ver={2}, Firmware Ver={3}, S/N={4}.{5:D7}, OEM={6}, id={7}, In1={8:X2}, In2={9:X2},", new object[] { rpyObject.SCPId, rpyObject.id.device_id, device_ver, ScpFirmwareVersion(rpyObject, "."), rpyObject.id.serial_number >> 20, rpyObject.id.serial_number & 1048575, rpyObject.id.nOemCode, rpyObject.id.scp_id, rpyObject.id.scp_in_1 & 255, rpyObject.id.scp_in_2 & 255 });
										msg = msg.AppendFormat(" MAC Address ", new object[0]);
										for (int i = 5; i >= 0; i--)
										{
											msg = msg.AppendFormat(":{0:X2}", rpyObject.id.mac_addr[i] & 255);
										}
										LogMsg(mudi, msg.ToString(), false);
										msg.Append("\n");
										SCPDLL.scpDebug(5, msg.ToString());
										msg.Clear();
										try
										{
											// GetScpLocalTime converts the controller's e_sec into
											// a local time value, and MyLongToDTS turns that into
											// a DateTime. If either throws, the message records
											// e_sec instead. The text is logged either way.
											int scpLocalTime = SCPDLL.GetScpLocalTime(scpId, rpyObject.id.e_sec);
											DateTime clock = MyLongToDTS(scpLocalTime);
											msg = msg.AppendFormat("...clock={0} ", clock.ToString("F"));
										}
										catch (Exception)
										{
											msg.AppendFormat("Exception in get local time area {0}", rpyObject.id.e_sec);
											SCPDLL.scpDebug(5, msg.ToString());
										}
										LogMsg(mudi, msg.ToString(), false);
										msg.Append("\n");
										SCPDLL.scpDebug(5, msg.ToString());
										msg.Remove(0, msg.Length);
										msg = msg.AppendFormat("...ram={0}/{1}, cards: {2}/{3}, assets: {4}/{5}, bio1: {6}/{7}, bio2: {8}/{9}", new object[] { rpyObject.id.ram_size, rpyObject.id.ram_free, rpyObject.id.db_max, rpyObject.id.db_active, rpyObject.id.adb_max, rpyObject.id.adb_active, rpyObject.id.bio1_max, rpyObject.id.bio1_active, rpyObject.id.bio2_max, rpyObject.id.bio2_active });
										LogMsg(mudi, msg.ToString(), false);
										msg.Append("\n");
										SCPDLL.scpDebug(5, msg.ToString());
										msg.Remove(0, msg.Length);
										try
										{
											// The wrapper DLL version is unpacked one byte per
											// part, from the highest byte down, so 0x02050A03
											// prints as 2.5.10.3. The system timezone is shown as
											// the current UTC offset in seconds, for example
											// -18000 for five hours behind UTC.
											int dllVersion = SCPDLL.scpGetDllVersion();
											TimeZone currentTimeZone = TimeZone.CurrentTimeZone;
											DateTime now = DateTime.Now;
											TimeSpan utcOffset = currentTimeZone.GetUtcOffset(now);
											msg = msg.AppendFormat("Scpd_Net.dll Version {0}.{1}.{2}.{3}, system timezone = {4}", new object[] { (dllVersion >> 24 & 255), (dllVersion >> 16 & 255), (dllVersion >> 8 & 255), (dllVersion & 255), utcOffset.TotalSeconds });
											// firmware_advisory values 0, 1 and 2 each add a
											// phrase to the message. Any other value adds nothing.
											if (rpyObject.id.firmware_advisory == 0)
											{
												msg = msg.AppendFormat(" No firmware action required", new object[0]);
											}
											else if (rpyObject.id.firmware_advisory == 1)
											{
												msg = msg.AppendFormat(" Reset Required", new object[0]);
											}
											else if (rpyObject.id.firmware_advisory == 2)
											{
												msg = msg.AppendFormat(" Starting Firmware Download...", new object[0]);
											}
										}
										catch (Exception exception)
										{
											msg.AppendFormat("Exception: {0}", exception.ToString());
											LogMsg(mudi, msg.ToString(), false);
											msg.Append("\n");
											SCPDLL.scpDebug(5, msg.ToString());
										}
										// Only a non-zero config_flags leads to registration. The
										// IP address and a numeric firmware version are gathered,
										// and SendScpScp returns two attributes that are stored
										// against the MUDI. The controller is then reported
										// online, and the OEM conversion flags for this SCP are
										// cleared.
										if (rpyObject.id.config_flags != 0)
										{
											string ipAddress = ResolveIPAddr(rpyObject);
											// ScpFirmwareVersion with an empty separator has to
											// yield a digits-only string. int.Parse throws
											// FormatException otherwise, and this case catches
											// only NullReferenceException.
											int firmwareVersion = int.Parse(ScpFirmwareVersion(rpyObject, ""));
											SendScpScp(scpId, Lifecycle.HostDeviceID, mudi, ipAddress, firmwareVersion, out int sendStatus, out string attribute1, out string attribute2);
											scpIdList.RecordDeviceAttributes(mudi, attribute1, attribute2);
											EnqueuePreDBTran(SCPCommStateChangeAsTrans(rpyObject, enSCPComm.enScOnline));
											OemCodeClearConversionFlags(scpId);
										}
									}
								}
								else
								{
									// For an unaccepted OEM code, the violation is logged and
									// queued as a transaction before any conversion is attempted.
									LogMsg(mudi, $"SCP-{scpId}  ( {mudi} ) has unauthorized OEM Code {nOemCode}", false);
									EnqueuePreDBTran(SCPOemViolationAsTrans(rpyObject));
									bool converted = false;
									// A device id of 2 with DIP switch 4 on is changed to 3. The
									// new value is used only for the conversion call below; the
									// MUDI built earlier keeps the reported id.
									if (device_id == 2 && scpIdList.DipSwitchIsOn(scpId, 4))
									{
										device_id = 3;
										LogMsg(mudi, $"furthermore, SCP-{scpId} appears to be an LP series controller connecting in EP compatibility mode", false);
									}
									// When OemCodeConversionSucceeded returns false, the token
									// configuration is sent to the SCP instead.
									if (!OemCodeConversionSucceeded(scpId, null, device_id, (uint)serial_number, nOemCode, out converted))
									{
										SendScpTokenConfig(scpId);
									}
								}
							}
						}
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_UTAG:
				{
					try
					{
						msg.Remove(0, msg.Length);
						// Lists nCount tag values after a header giving the first index nFirst. A
						// count of 0 logs just the header.
						msg = msg.AppendFormat("(SCPReplyUTAGReport) UTAG message: SCP-{0}, {1} items, {2} = ", rpyObject.SCPId, rpyObject.utags.nCount, rpyObject.utags.nFirst);
						for (int i = 0; i < rpyObject.utags.nCount; i++)
						{
							msg = msg.AppendFormat(" {0}", rpyObject.utags.list[i]);
						}
						LogMsg((short)rpyObject.SCPId, msg.ToString(), true);
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_TRAN_STS:
				{
					try
					{
						msg.Remove(0, msg.Length);
						msg = msg.AppendFormat(" (SCPReplyTranStatus) SCP-{0}, capacity = {1}", rpyObject.SCPId, rpyObject.tran_sts.capacity);
						// Convert.ToBoolean maps any non-zero disabled value to the word disabled,
						// and zero to enabled.
						msg = msg.AppendFormat(" oldest {0}, last reported {1}, last logged {2}, reporting {3}", rpyObject.tran_sts.oldest, rpyObject.tran_sts.last_rprtd, rpyObject.tran_sts.last_loggd, (Convert.ToBoolean(rpyObject.tran_sts.disabled) ? "disabled" : "enabled"));
						LogMsg((short)rpyObject.SCPId, msg.ToString(), true);
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_TRAN:
				{
					try
					{
						bool oemCodeOk = true;
						// Only a transaction that SioJustConnected reports as an SIO connection is
						// checked for its OEM code. Every transaction, altered or not, is queued
						// by the EnqueuePreDBTran call at the end.
						bool sioConnected = SioJustConnected(rpyObject);
						short scpId = 0;
						short sourceNumber = 0;
						short oemCode = 0;
						if (sioConnected)
						{
							scpId = (short)rpyObject.SCPId;
							sourceNumber = rpyObject.tran.source_number;
							oemCode = rpyObject.tran.s_comm.nOemCode;
							LogMsg(scpId, $"sioConnected: SCP-{scpId}, SIO-{sourceNumber}", true, false);
							int portProtocol = SioPortProtocol(scpId, sourceNumber);
							LogMsg(scpId, $"sioPortProtocol: SCP-{scpId}, SIO-{sourceNumber}: {portProtocol}", true, false);
							// Any one of the relax setting, a match with OemCodeToUse, an OEM code
							// of -1, or port protocol 1 accepts the SIO. Otherwise tran_code is
							// overwritten before the transaction is queued, so the queued
							// transaction carries code 3.
							oemCodeOk = Lifecycle.OemCodeRelax || oemCode == scpIdList.OemCodeToUse || oemCode == -1 || portProtocol == 1;
							if (!oemCodeOk)
							{
								rpyObject.tran.tran_code = 3;
								LogMsg(scpId, $"Alien SIO OEM Code ({oemCode}) Detected.  FORCED: rpyObject.tran.tran_code = 3 (was 5)", true, false);
								LogReplyMessageXML(rpyObject, "sioConnected: ");
								short productId = rpyObject.tran.s_comm.nProductId;
								uint serialNumber = (uint)rpyObject.tran.s_comm.ser_num;
								// A conversion that OemCodeWasRecentlyConverted reports for this
								// SCP and SIO suppresses a new attempt. Otherwise
								// AttemptSioOemCodeConversion runs on the thread pool through
								// Task.Run, and this handler does not wait for it. The lambda
								// captures the local copies taken above rather than reading
								// rpyObject again.
								if (!OemCodeWasRecentlyConverted(scpId, sourceNumber))
								{
									Action action = () => AttemptSioOemCodeConversion(scpId, sourceNumber, oemCode, productId, serialNumber);
									Task.Run(action);
								}
							}
						}
						EnqueuePreDBTran(rpyObject);
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_SR_MSP1_DRVR:
				{
					try
					{
						msg.Remove(0, msg.Length);
						msg = msg.AppendFormat(" (SCPReplySrMsp1Drvr) MSP1 driver status: Driver {0}, port {1}, status {2}, {3} baud, throughput {4}", rpyObject.sts_drvr.number, rpyObject.sts_drvr.port, rpyObject.sts_drvr.mode, rpyObject.sts_drvr.baud_rate, rpyObject.sts_drvr.throughput);
						LogMsg((short)rpyObject.SCPId, msg.ToString(), true);
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_SR_SIO:
				{
					try
					{
						// encryptionType and keyStatus stay empty unless nExtendedInfoValid is
						// set. Whether encryptionType is empty later decides if the second log
						// line is written.
						StringBuilder encryptionType = new StringBuilder();
						StringBuilder keyStatus = new StringBuilder();
						msg.Remove(0, msg.Length);
						msg = msg.AppendFormat(" (SCPReplySrSio) SIO-{0} status: comm {1}, (r={2}), tmpr-{3}, mdl:{4}-{5}, sn={6}, oem={7}", rpyObject.sts_sio.number, rpyObject.sts_sio.com_status, rpyObject.sts_sio.com_retries, rpyObject.sts_sio.ct_stat, rpyObject.sts_sio.model, rpyObject.sts_sio.revision, rpyObject.sts_sio.serial_number, rpyObject.sts_sio.nOemCode);
						if (Convert.ToBoolean(rpyObject.sts_sio.nExtendedInfoValid))
						{
							encryptionType = encryptionType.Append("Encryption Type:");
							keyStatus = keyStatus.Append("Encryption Key Status:");
							switch (rpyObject.sts_sio.nEncConfig)
							{
								case SCPDLL.ENC_NONE:
								{
									encryptionType = encryptionType.Append("None");
									break;
								}
								case SCPDLL.ENC_DEFAULT_KEY:
								{
									encryptionType = encryptionType.Append("Default Key");
									break;
								}
								case SCPDLL.ENC_SECRET_KEY:
								{
									encryptionType = encryptionType.Append("Master/Secret Key");
									break;
								}
								case SCPDLL.ENC_PKI:
								{
									encryptionType = encryptionType.Append("PKI");
									break;
								}
								default:
								{
									encryptionType = encryptionType.Append("Unknown");
									break;
								}
							}
							switch (rpyObject.sts_sio.nEncKeyStatus)
							{
								case SCPDLL.ENC_UNVERIFIED:
								{
									keyStatus = keyStatus.Append("Unverified");
									break;
								}
								case SCPDLL.ENC_CONFLICT:
								{
									keyStatus = keyStatus.Append("Conflict");
									break;
								}
								case SCPDLL.ENC_VERIFIED:
								{
									keyStatus = keyStatus.Append("Verified");
									break;
								}
								// ENC_NO_LOAD and any unlisted key status share one text, which
								// depends on the encryption config. Default-key devices report
								// that they use the default key with no key loaded; all others
								// report that no key is loaded to the EP.
								case SCPDLL.ENC_NO_LOAD:
								default:
								{
									if (rpyObject.sts_sio.nEncConfig != SCPDLL.ENC_DEFAULT_KEY)
									{
										keyStatus = keyStatus.Append("Not Loaded to EP");
										break;
									}
									else
									{
										keyStatus = keyStatus.Append("Using Default Key, no key loaded");
										break;
									}
								}
							}
							// Each firmware word is split into 4, 8 and 4 bits. For example,
							// nFirmwareBoot = 0x1234 prints as 1.35.4: 0x1234 >> 12 is 1, (0x1234
							// >> 4) & 255 is 0x23 = 35, and 0x1234 & 15 is 4.
							msg = msg.AppendFormat(", h/w={0}.{1}, ProdId={2}.{3}, OEM={4}, Boot={5}.{6}.{7}, Ldr={8}.{9}.{10}, App={11}.{12}.{13}", rpyObject.sts_sio.nHardwareId, rpyObject.sts_sio.nHardwareRev, rpyObject.sts_sio.nProductId, rpyObject.sts_sio.nProductVer, rpyObject.sts_sio.nOemCode, (rpyObject.sts_sio.nFirmwareBoot >> 12 & 15), (rpyObject.sts_sio.nFirmwareBoot >> 4 & 255), (rpyObject.sts_sio.nFirmwareBoot & 15), (rpyObject.sts_sio.nFirmwareLdr >> 12 & 15), (rpyObject.sts_sio.nFirmwareLdr >> 4 & 255), (rpyObject.sts_sio.nFirmwareLdr & 15), (rpyObject.sts_sio.nFirmwareApp >> 12 & 15), (rpyObject.sts_sio.nFirmwareApp >> 4 & 255), (rpyObject.sts_sio.nFirmwareApp & 15));
						}
						LogMsg((short)rpyObject.SCPId, msg.ToString(), true);
						if (encryptionType.Length != 0)
						{
							msg = msg.Append("\n");
							SCPDLL.scpDebug(5, msg.ToString());
							msg = msg.Remove(0, msg.Length);
							// The encryption and key status line is indented under the status
							// line. For model 87, the MAC address is appended from byte 5 down to
							// byte 0.
							msg = msg.AppendFormat("         {0}, {1}", encryptionType, keyStatus);
							if (rpyObject.sts_sio.model == 87)
							{
								msg = msg.Append(" MAC Address: ");
								for (int i = 5; i >= 0; i--)
								{
									msg = msg.AppendFormat(" {0:X2}", rpyObject.sts_sio.mac_addr[i] & 255);
								}
							}
							LogMsg((short)rpyObject.SCPId, msg.ToString(), true);
						}
						// The scpDebug copy receives whatever msg holds last: the encryption line
						// when it was built, otherwise the status line.
						msg = msg.Append("\n");
						SCPDLL.scpDebug(5, msg.ToString());
						AddReplyMessageToStatusDictionary(rpyObject);
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_SR_MP:
				{
					try
					{
						msg.Remove(0, msg.Length);
						msg = msg.AppendFormat(" (SCPReplySrMp) MP status: count {0}, first {1} = ", rpyObject.sts_mp.count, rpyObject.sts_mp.first);
						// Only the first eight status values are shown in hex, whatever the count.
						// The loop below then writes one interpreted line for each of the count
						// entries.
						msg = msg.AppendFormat("{0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} ...", rpyObject.sts_mp.status[0], rpyObject.sts_mp.status[1], rpyObject.sts_mp.status[2], rpyObject.sts_mp.status[3], rpyObject.sts_mp.status[4], rpyObject.sts_mp.status[5], rpyObject.sts_mp.status[6], rpyObject.sts_mp.status[7]);
						LogMsg((short)rpyObject.SCPId, msg.ToString(), true);
						for (int i = 0; i < rpyObject.sts_mp.count; i++)
						{
							// MonitorPointContactInterpretation turns each status value into text,
							// and the text is logged with the entry's index, one tab-indented line
							// per point.
							string statusMask = "status mask:" + MonitorPointContactInterpretation(rpyObject.sts_mp.status[i]);
							LogMsg((short)rpyObject.SCPId, $"\t{i}: {statusMask}", true);
						}
						AddReplyMessageToStatusDictionary(rpyObject);
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_SR_CP:
				{
					try
					{
						msg.Remove(0, msg.Length);
						msg = msg.AppendFormat(" (SCPReplySrCp) CP status: count {0}, first {1} = ", rpyObject.sts_cp.count, rpyObject.sts_cp.first);
						// & 255 limits each control point status to one byte before hex
						// formatting, matching the two-digit width.
						msg = msg.AppendFormat("{0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} ...", rpyObject.sts_cp.status[0] & 255, rpyObject.sts_cp.status[1] & 255, rpyObject.sts_cp.status[2] & 255, rpyObject.sts_cp.status[3] & 255, rpyObject.sts_cp.status[4] & 255, rpyObject.sts_cp.status[5] & 255, rpyObject.sts_cp.status[6] & 255, rpyObject.sts_cp.status[7] & 255);
						LogMsg((short)rpyObject.SCPId, msg.ToString(), true);
						AddReplyMessageToStatusDictionary(rpyObject);
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case 39:
				{
					try
					{
						// The relay status bytes are rendered as a binary string by
						// Utils.ByteArrayToBinaryString, logged with the ACR number, and the reply
						// is then stored as status.
						string byteArrayToBinaryString = Utils.ByteArrayToBinaryString(rpyObject.elev_relay_info.status);
						LogMsg((short)rpyObject.SCPId, string.Format("enSCPReplyElevRelayInfo: SCP-{0}, ACR-{1},{2}", rpyObject.SCPId, rpyObject.elev_relay_info.acr_number, byteArrayToBinaryString), true, false);
						AddReplyMessageToStatusDictionary(rpyObject);
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_SR_ACR:
				{
					try
					{
						msg.Remove(0, msg.Length);
						// actl_flags_extd is also shown as 16 binary digits split after the first
						// eight, so 0x0103 becomes 00000001:00000011. nExtFeatureStatus is
						// rendered by BitConverter.ToString as dash-separated hex bytes.
						msg = msg.AppendFormat(" (SCPReplySrAcr) ACR-{0}: mode={1}, tmpr={2:X2}, strk={3:X2}, doorStat={4:X2}, apStat={5:X2}, rex={6:X2}, actl_flags={7:X4}, alt_rdr = {8:X2}, actl_flags_extd={9:X4} ({10}), nExtFeatureType={11}, nExtFeatureStatus={12}", rpyObject.sts_acr.number, rpyObject.sts_acr.mode, rpyObject.sts_acr.rdr_status & 255, rpyObject.sts_acr.strk_status & 255, rpyObject.sts_acr.door_status & 255, rpyObject.sts_acr.ap_status & 255, rpyObject.sts_acr.rex_status0 & 255, rpyObject.sts_acr.actl_flags & 65535, rpyObject.sts_acr.altrdr_status & 255, rpyObject.sts_acr.actl_flags_extd & 65535, Convert.ToString(rpyObject.sts_acr.actl_flags_extd & 65535, 2).PadLeft(16, '0').Insert(8, ":"), rpyObject.sts_acr.nExtFeatureType, BitConverter.ToString(rpyObject.sts_acr.nExtFeatureStatus));
						LogMsg((short)rpyObject.SCPId, msg.ToString(), true);
						// Besides the text line, the whole reply is logged as XML by
						// LogReplyMessageXML, then stored as status.
						LogReplyMessageXML(rpyObject, "enSCPReplySrAcr: ");
						AddReplyMessageToStatusDictionary(rpyObject);
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_SR_TZ:
				{
					try
					{
						msg.Remove(0, msg.Length);
						msg = msg.AppendFormat(" (SCPReplySrTz) TZ status: count {0}, first {1} = ", rpyObject.sts_tz.count, rpyObject.sts_tz.first);
						// As with monitor points, only the first eight time zone status values are
						// shown, followed by an ellipsis.
						msg = msg.AppendFormat("{0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} ...", rpyObject.sts_tz.status[0], rpyObject.sts_tz.status[1], rpyObject.sts_tz.status[2], rpyObject.sts_tz.status[3], rpyObject.sts_tz.status[4], rpyObject.sts_tz.status[5], rpyObject.sts_tz.status[6], rpyObject.sts_tz.status[7]);
						LogMsg((short)rpyObject.SCPId, msg.ToString(), true);
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_SR_TV:
				{
					try
					{
						msg.Remove(0, msg.Length);
						// Only the first four trigger variable status values are shown after the
						// count and first index.
						msg = msg.AppendFormat(" (SCPReplySrTv) TV status: count {0}, first {1} = {2}, {3} {4} {5}...", rpyObject.sts_tv.count, rpyObject.sts_tv.first, rpyObject.sts_tv.status[0], rpyObject.sts_tv.status[1], rpyObject.sts_tv.status[2], rpyObject.sts_tv.status[3]);
						LogMsg((short)rpyObject.SCPId, msg.ToString(), true);
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_CMND_STS:
				{
					try
					{
						short scpId = (short)rpyObject.SCPId;
						msg = msg.Remove(0, msg.Length);
						msg = msg.AppendFormat("Command delivery: SCP-{0}, tag = {1}, ", scpId, rpyObject.cmnd_sts.sequence_number);
						switch (rpyObject.cmnd_sts.status)
						{
							case SCPDLL.SEQ_STS_OK:
							{
								msg = msg.Append("ok");
								// The follow-up work below runs only when UpdateCmndStatus returns
								// true for this SCP and sequence number.
								bool updated = commandTrack.UpdateCmndStatus(scpId, rpyObject.cmnd_sts.sequence_number, true, null, null);
								if (updated)
								{
									enCfgCmnd cmndCode = commandTrack.CommandCode(scpId, rpyObject.cmnd_sts.sequence_number);
									// When the acknowledged command has code 1107 and the SCP has
									// both an SMS device ID and a time zone identifier,
									// SendAllToScp is wrapped as an akSendAll action and handed to
									// DoScpAsync, not called here.
									if ((int)cmndCode == 1107 && scpIdList.HasSmsDeviceID(scpId) && scpIdList.HasTimeZoneIdentifier(scpId))
									{
										Action sendAll = () => SendAllToScp(rpyObject, scpId);
										ScpAsyncAction scpAsyncAction = new ScpAsyncAction(ScpAsyncActionKind.akSendAll, sendAll);
										DoScpAsync(scpId, scpAsyncAction);
									}
									// Clear is then called with a cutoff one second before now and
									// true as its last argument, after any akSendAll action has
									// been handed off.
									commandTrack.Clear(scpId, DateTime.Now.AddSeconds(-1), true);
								}
								break;
							}
							case SCPDLL.SEQ_STS_NAK:
							{
								// The NAK reason and data are stored on the tracked command before
								// anything is logged. The rejected command's text from
								// commandTrack is logged on its own line after the NAK summary.
								commandTrack.UpdateCmndStatus(scpId, rpyObject.cmnd_sts.sequence_number, false, rpyObject.cmnd_sts.nak.reason, rpyObject.cmnd_sts.nak.data);
								msg = msg.AppendFormat("NAK: {0} (rec={1}, cmnd:", NakReason(rpyObject.cmnd_sts.nak.reason), rpyObject.cmnd_sts.nak.data);
								for (int i = 0; i < rpyObject.cmnd_sts.nak.command.Length; i++)
								{
									msg = msg.AppendFormat(" {0:X2}", rpyObject.cmnd_sts.nak.command[i] & 255);
								}
								LogMsg((short)rpyObject.SCPId, $"NAK {msg.ToString()}", true);
								LogMsg((short)rpyObject.SCPId, "NAK'ed Command: " + commandTrack.Command(scpId, rpyObject.cmnd_sts.sequence_number), true, false);
								enCfgCmnd nakedCode = commandTrack.CommandCode(scpId, rpyObject.cmnd_sts.sequence_number);
								if (nakedCode == enCfgCmnd.enCcNop)
								{
									LogMsg((short)rpyObject.SCPId, "enCfgCmnd.enCcNop returned", true, false);
								}
								// A NAK to command code 1107, 1105 or 401, or to a Nop with
								// sequence number 2, drops all tracking for the SCP and sends a
								// memory reset labelled NAK recovery. Other NAKs are only logged.
								if ((int)nakedCode == 1107 || (int)nakedCode == 1105 || (int)nakedCode == 401 || (nakedCode == enCfgCmnd.enCcNop && rpyObject.cmnd_sts.sequence_number == 2))
								{
									commandTrack.Clear(scpId, null, false);
									SendScpMemoryReset(scpId, "NAK recovery", false);
								}
								break;
							}
							default:
							{
								msg = msg.Append("Discarded");
								break;
							}
						}
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_SR_MPG:
				{
					try
					{
						msg = msg.Remove(0, msg.Length);
						msg = msg.AppendFormat(" (SCPReplySrMpg) MPGroup-{0} status: mask_count={1}, {2} MPs active:", rpyObject.sts_mpg.number, rpyObject.sts_mpg.mask_count, rpyObject.sts_mpg.num_active);
						// active_mp_list holds two values per active point, and at most ten pairs
						// are printed. For example, num_active = 3 reads indices 0-1, 2-3 and 4-5,
						// and num_active = 15 still stops after ten pairs.
						for (int i = 0; i < rpyObject.sts_mpg.num_active && i < 10; i++)
						{
							msg = msg.AppendFormat(" {0}-{1}", rpyObject.sts_mpg.active_mp_list[i * 2], rpyObject.sts_mpg.active_mp_list[i * 2 + 1]);
						}
						LogMsg((short)rpyObject.SCPId, msg.ToString(), true);
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_SR_AREA:
				{
					try
					{
						msg = msg.Remove(0, msg.Length);
						msg = msg.AppendFormat(" (SCPReplySrArea) Access Area-{0} flags = 0x{1:X2}, occupancy: Std = {2}, MxM_TeamMember ={3}", rpyObject.sts_area.number, rpyObject.sts_area.flags, rpyObject.sts_area.occupancy, rpyObject.sts_area.occ_spc);
						LogMsg((short)rpyObject.SCPId, msg.ToString(), true);
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_CONFIG_STS_DUAL_PRT:
				{
					try
					{
						msg = msg.Remove(0, msg.Length);
						msg = msg.AppendFormat(" (SCPReplyDualPort) {0:D4} SCP-{1}, CommDriverNo: {2}", 18, rpyObject.SCPId, rpyObject.dual_prt.number);
						msg = msg.AppendFormat(" Status-this= {0}, Primary Port Status:", (Convert.ToBoolean(rpyObject.dual_prt.stat_this) ? "Active" : "Inactive"));
						int portStatus = rpyObject.dual_prt.stat_primary;
						// The primary and alternate driver states are each mapped through
						// DLL_DRIVER_STATUS to Offline, Active, Standby or unknown. The primary's
						// text already ends with the label for the alternate part.
						switch (portStatus)
						{
							case (int)DLL_DRIVER_STATUS.DRVR_OFFLINE:
							{
								msg = msg.Append(" Offline, Alternate Port Status: ");
								break;
							}
							case (int)DLL_DRIVER_STATUS.DRVR_ACTIVE:
							{
								msg = msg.Append(" Active, Alternate Port Status:  ");
								break;
							}
							case (int)DLL_DRIVER_STATUS.DRVR_STANDBY:
							{
								msg = msg.Append(" Standby, Alternate Port Status:  ");
								break;
							}
							default:
							{
								msg = msg.Append(" unknown, Alternate Port Status: ");
								break;
							}
						}
						portStatus = rpyObject.dual_prt.stat_alternate;
						switch (portStatus)
						{
							case (int)DLL_DRIVER_STATUS.DRVR_OFFLINE:
							{
								msg = msg.Append(" Offline");
								break;
							}
							case (int)DLL_DRIVER_STATUS.DRVR_ACTIVE:
							{
								msg = msg.Append(" Active");
								break;
							}
							case (int)DLL_DRIVER_STATUS.DRVR_STANDBY:
							{
								msg = msg.Append(" Standby");
								break;
							}
							default:
							{
								msg = msg.Append(" unknown ");
								break;
							}
						}
						LogMsg((short)rpyObject.SCPId, msg.ToString(), true);
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_CFG_ADB_BIO:
				{
					try
					{
						msg = msg.Remove(0, msg.Length);
						// The biometric add, modify or delete result is logged with its command
						// tag, so it can be matched to the command that caused it.
						msg = msg.AppendFormat("BioAddModDelResult: SCP-{0}, BioType = {1}, Result = {2}, nCardHolderId = {3}, (tag = {4})", rpyObject.SCPId, rpyObject.bio_result.nBioType, rpyObject.bio_result.nResult, rpyObject.bio_result.nCardId, rpyObject.bio_result.nCommandTag);
						LogMsg((short)rpyObject.SCPId, msg.ToString(), true);
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_STR_STATUS:
				{
					try
					{
						msg = msg.Remove(0, msg.Length);
						msg = msg.AppendFormat(" (SCPReplyStrStatus) Structure Status ConfigRead: {0:D4} SCP-{1}, Number of Items Sent: {2}", 20, rpyObject.SCPId, rpyObject.str_sts.nListLength);
						LogMsg((short)rpyObject.SCPId, msg.ToString(), true);
						msg = msg.Remove(0, msg.Length);
						// At most 32 structure specs are logged, all on one line. The loop stops
						// after appending the first spec whose nStrType is zero or less, so that
						// terminating entry still appears in the output.
						for (int i = 0; i < rpyObject.str_sts.nListLength && i < 32; i++)
						{
							msg = msg.AppendFormat("   StructId-{0:D2}, nRecords={1:D5}, nRecSize={2:D3}, nActive={3:D5}", rpyObject.str_sts.sStrSpec[i].nStrType, rpyObject.str_sts.sStrSpec[i].nRecords, rpyObject.str_sts.sStrSpec[i].nRecSize, rpyObject.str_sts.sStrSpec[i].nActive);
							if (rpyObject.str_sts.sStrSpec[i].nStrType <= 0)
							{
								break;
							}
						}
						LogMsg((short)rpyObject.SCPId, msg.ToString(), true);
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_SR_IPS:
				{
					try
					{
						msg.Remove(0, msg.Length);
						msg = msg.AppendFormat(" (SCPReplySrIps) IPS Group-{0} state= {1}, points summary: total={2}, active={3}, faulted={4}, off-line={5}, bypassed={6}, disabled={7}", rpyObject.sts_ips.nIpsNumber, rpyObject.sts_ips.nIpsState, rpyObject.sts_ips.nPointsTotal, rpyObject.sts_ips.nPointsActive, rpyObject.sts_ips.nPointsFaulted, rpyObject.sts_ips.nPointsOffLine, rpyObject.sts_ips.nPointsBypassed, rpyObject.sts_ips.nPointsDisabled);
						LogMsg((short)rpyObject.SCPId, msg.ToString(), true);
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_SR_IPS_PTS:
				{
					try
					{
						msg.Remove(0, msg.Length);
						msg = msg.AppendFormat(" (SCPReplySrIpsPts): SCP-{0}, IPS-{1}, State={2}, Points={3}, A/F/O/B/D=[{4}/{5}/{6}/{7}/{8}], from {9} through {10}:", rpyObject.SCPId, rpyObject.sts_ips_pts.nIpsNumber, rpyObject.sts_ips_pts.nIpsState, rpyObject.sts_ips_pts.nPointsTotal, rpyObject.sts_ips_pts.nPointsActive, rpyObject.sts_ips_pts.nPointsFaulted, rpyObject.sts_ips_pts.nPointsOffLine, rpyObject.sts_ips_pts.nPointsBypassed, rpyObject.sts_ips_pts.nPointsDisabled, rpyObject.sts_ips_pts.nPointsFirst, rpyObject.sts_ips_pts.nPointsNumber);
						LogMsg((short)rpyObject.SCPId, msg.ToString(), true);
						msg.Remove(0, msg.Length);
						// Point entries are logged three per line, and the check after the loop
						// logs any leftover entries. For example, 7 points give lines after
						// entries 2 and 5, then one line holding the seventh.
						for (int i = 0; i < rpyObject.sts_ips_pts.nPointsNumber; i++)
						{
							// nPtLink is split into a 4-bit high part and a 12-bit low part, so
							// 0x2005 prints as Pt = 2-5. Flags are kept to 12 bits and status to 4
							// bits before printing.
							msg = msg.AppendFormat("     sPtList[{0}] = (Pt = {1}-{2}, Flags = {3:X4}, Status = {4:X});   ", i + rpyObject.sts_ips_pts.nPointsFirst, (rpyObject.sts_ips_pts.sPtList[i].nPtLink >> 12 & 15), (rpyObject.sts_ips_pts.sPtList[i].nPtLink & 4095), rpyObject.sts_ips_pts.sPtList[i].nPtFlags & 4095, rpyObject.sts_ips_pts.sPtList[i].nPtStatus & 15);
							if ((i + 1) % 3 == 0)
							{
								LogMsg((short)rpyObject.SCPId, msg.ToString(), true);
								msg.Remove(0, msg.Length);
							}
						}
						if (rpyObject.sts_ips_pts.nPointsNumber % 3 != 0)
						{
							LogMsg((short)rpyObject.SCPId, msg.ToString(), true);
							msg.Remove(0, msg.Length);
						}
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_SIO_CONFIG:
				{
					try
					{
						msg.Remove(0, msg.Length);
						// A reply value of enSioReplyNoReply produces no output at all. Every
						// other value gets a header naming SCPId and the reply code, followed by a
						// type-specific body.
						if (rpyObject.sio_reply.nSioReply != Convert.ToInt32(enSioReplies.enSioReplyNoReply))
						{
							msg = msg.AppendFormat("SIO-{0} Reply-{1} ", rpyObject.SCPId, rpyObject.sio_reply.nSioReply);
							switch (rpyObject.sio_reply.nSioReply)
							{
								case (short)enSioReplies.soSioIdr:
								{
									msg = msg.AppendFormat("Model-{0} , Rev-1.{1}, S/N={2}, RxBuffer Size = {3}", rpyObject.sio_reply.idr.nModel, rpyObject.sio_reply.idr.nRevision, rpyObject.sio_reply.idr.nSerNum, rpyObject.sio_reply.idr.nRxbLen);
									break;
								}
								case (short)enSioReplies.soSioDiagScan:
								{
									msg = msg.AppendFormat("Diagnostic Mode: DIP Switch 0x{0:X2}, A/D Scan[{1}] = ", rpyObject.sio_reply.diag.sw, rpyObject.sio_reply.diag.nInputs);
									// Prints nInputs A/D scan values, each masked to one byte and
									// followed by a comma.
									for (int i = 0; i < rpyObject.sio_reply.diag.nInputs; i++)
									{
										msg = msg.AppendFormat(" {0:X2},", rpyObject.sio_reply.diag.cA2D[i] & 255);
									}
									break;
								}
								case (short)enSioReplies.soSioLocalStatus:
								{
									msg = msg.AppendFormat("Local Status Report: Cabinet Tamper = {0} , Power Monitor = {1}", rpyObject.sio_reply.lsr.cCtSts, rpyObject.sio_reply.lsr.cPwrSts);
									break;
								}
								case (short)enSioReplies.soMrSioInpStatus:
								{
									msg = msg.AppendFormat("Input Status[{0}] = ", rpyObject.sio_reply.isr.nInputs);
									for (int i = 0; i < rpyObject.sio_reply.isr.nInputs; i++)
									{
										msg = msg.AppendFormat("{0} ,", rpyObject.sio_reply.isr.cIpSts[i] & 255);
									}
									break;
								}
								case (short)enSioReplies.soMrSioRdrTampStatus:
								{
									msg = msg.AppendFormat("Reader Tamper[{0}] = ", rpyObject.sio_reply.rtsr.nReaders);
									for (int i = 0; i < rpyObject.sio_reply.rtsr.nReaders; i++)
									{
										msg = msg.AppendFormat("{0:X2},", rpyObject.sio_reply.rtsr.cRdrTmpr[i] & 255);
									}
									break;
								}
								case (short)enSioReplies.soMrSioMr50Status:
								{
									msg = msg.AppendFormat("Mr-50 Status: C_Tamper = {0} , Power Mon = {1}, In-1 = {2}, In-2 = {3},In-3 = {4}", rpyObject.sio_reply.mr50sr.cCtSts, rpyObject.sio_reply.mr50sr.cRdrTmpr, rpyObject.sio_reply.mr50sr.cIpSts0, rpyObject.sio_reply.mr50sr.cIpSts1, rpyObject.sio_reply.mr50sr.cIpSts2);
									break;
								}
								case (short)enSioReplies.soMr16InBinary:
								{
									msg = msg.AppendFormat("Reader-{0} , {1} Bits of Binary Data: ", rpyObject.sio_reply.cdb.nReader, rpyObject.sio_reply.cdb.nBitCount);
									// (nBitCount + 7) / 8 rounds the bit count up to whole bytes.
									// For example, 26 bits print 4 bytes, and 0 bits print none.
									for (int i = 0; i < (rpyObject.sio_reply.cdb.nBitCount + 7) / 8; i++)
									{
										msg = msg.AppendFormat("{0:X2},", rpyObject.sio_reply.cdb.cData[i] & 255);
									}
									break;
								}
								case (short)enSioReplies.soMr16InBcd:
								{
									msg = msg.AppendFormat("Reader-{0}, {1} Digits of BCD Data {2}: ", rpyObject.sio_reply.cdd.nReader, rpyObject.sio_reply.cdd.nDigitCount, (Convert.ToBoolean(rpyObject.sio_reply.cdd.nReadDirection) ? "(rev)" : ""));
									for (int i = 0; i < rpyObject.sio_reply.cdd.nDigitCount; i++)
									{
										msg = msg.AppendFormat("{0:X1},", rpyObject.sio_reply.cdd.cData[i] & 255);
									}
									break;
								}
								case (short)enSioReplies.soMr16InKeypad:
								{
									msg = msg.AppendFormat("Reader-{0} , {1} Digits of Keypad Data: ", rpyObject.sio_reply.key.nReader, rpyObject.sio_reply.key.nKeyCount);
									// Any exception while reading the keys, such as an index past
									// the end of cKeys, is caught here. The message then depends
									// on nKeyCount, and the line is still logged.
									try
									{
										for (int i = 0; i < rpyObject.sio_reply.key.nKeyCount; i++)
										{
											msg = msg.AppendFormat("{0:X2},", rpyObject.sio_reply.key.cKeys[i] & 255);
										}
									}
									catch (Exception)
									{
										if (rpyObject.sio_reply.key.nKeyCount <= 15)
										{
											msg = msg.Append("Unhandled Exception in SIO Direct reply type 113");
										}
										else
										{
											msg = msg.AppendFormat("Too many keys ({0})", rpyObject.sio_reply.key.nKeyCount);
										}
									}
									break;
								}
								case 114:
								{
									// Reply 114 carries extended identity fields. Its MAC bytes
									// print from index 5 down to 0, the same order the ID report
									// uses.
									msg = msg.AppendFormat("Model-{0}, Rev-1.{1}, Prod: {2}:{3}, FW: {4}.{5}.{6}, S/N={7}, OEM:{8},BufSize = {9}, MAC {10:X2}:{11:X2}:{12:X2}:{13:X2}:{14:X2}:{15:X2}", rpyObject.sio_reply.xidr.nHardwareId, rpyObject.sio_reply.xidr.nHardwareRev, rpyObject.sio_reply.xidr.nProductId, rpyObject.sio_reply.xidr.nProductVer, rpyObject.sio_reply.xidr.nFirmwareMaj, rpyObject.sio_reply.xidr.nFirmwareMin, rpyObject.sio_reply.xidr.nFirmwareBld, rpyObject.sio_reply.xidr.nSerNum, rpyObject.sio_reply.xidr.nOemCode, rpyObject.sio_reply.xidr.rxb_ln, rpyObject.sio_reply.xidr.mac_addr[5], rpyObject.sio_reply.xidr.mac_addr[4], rpyObject.sio_reply.xidr.mac_addr[3], rpyObject.sio_reply.xidr.mac_addr[2], rpyObject.sio_reply.xidr.mac_addr[1], rpyObject.sio_reply.xidr.mac_addr[0]);
									break;
								}
								case (short)enSioReplies.soSioAck:
								{
									msg = msg.AppendFormat("Ack SIO Reply-{0}  ", rpyObject.sio_reply.nSioReply);
									break;
								}
								case (short)enSioReplies.soSioNak:
								{
									msg = msg.AppendFormat("NAK SIO Reply-{0}  ", rpyObject.sio_reply.nSioReply);
									break;
								}
								case (short)enSioReplies.soSioNakLength:
								{
									msg = msg.AppendFormat("NAK Length SIO Reply-{0}  ", rpyObject.sio_reply.nSioReply);
									break;
								}
								case (short)enSioReplies.soSioNakCommand:
								{
									msg = msg.AppendFormat("NAK Command SIO Reply-{0}  ", rpyObject.sio_reply.nSioReply);
									break;
								}
								default:
								{
									msg = msg.AppendFormat("Unknown SIO Reply-{0}  ", rpyObject.sio_reply.nSioReply);
									break;
								}
							}
							LogMsg((short)rpyObject.SCPId, msg.ToString(), true);
						}
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_CFG_MP:
				{
					try
					{
						msg.Remove(0, msg.Length);
						msg.AppendFormat("(SCPReplyMP) ConfigRead: {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} ", enSCPReplyType.enSCPReplyMP, rpyObject.mp.lastModified, rpyObject.mp.scp_number, rpyObject.mp.mp_number, rpyObject.mp.sio_number, rpyObject.mp.ip_number, rpyObject.mp.lf_code, rpyObject.mp.mode, rpyObject.mp.delay_entry, rpyObject.mp.delay_exit);
						LogMsg((short)rpyObject.SCPId, msg.ToString(), true);
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_CFG_CP:
				{
					try
					{
						msg.Remove(0, msg.Length);
						msg.AppendFormat("(SCPReplyCP) ConfigRead: {0} {1} {2} {3} {4} {5} {6} ", enSCPReplyType.enSCPReplyCP, rpyObject.cp.lastModified, rpyObject.cp.scp_number, rpyObject.cp.cp_number, rpyObject.cp.sio_number, rpyObject.cp.op_number, rpyObject.cp.dflt_pulse);
						LogMsg((short)rpyObject.SCPId, msg.ToString(), true);
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_CFG_ACR:
				{
					try
					{
						msg.Remove(0, msg.Length);
						// The four AppendFormat calls build one long line of ACR configuration
						// fields, with runs of spaces separating the groups.
						msg.AppendFormat("(SCPReplyACR) ConfigRead: {0} {1} {2} {3} {4} {5} {6} {7} {8} {9}", enSCPReplyType.enSCPtReplyACR, rpyObject.acr.lastModified, rpyObject.acr.scp_number, rpyObject.acr.acr_number, rpyObject.acr.access_cfg, rpyObject.acr.pair_acr_number, rpyObject.acr.rdr_sio, rpyObject.acr.rdr_number, rpyObject.acr.strk_sio, rpyObject.acr.strk_number);
						msg.AppendFormat("     {0} {1} {2} {3} {4} {5}  ", rpyObject.acr.strike_t_min, rpyObject.acr.strike_t_max, rpyObject.acr.strike_mode, rpyObject.acr.door_sio, rpyObject.acr.door_number, rpyObject.acr.dc_held);
						msg.AppendFormat("     {0} {1} {2} {3} {4} {5} {6} {7} {8}", rpyObject.acr.rex0_sio, rpyObject.acr.rex0_number, rpyObject.acr.rex1_sio, rpyObject.acr.rex1_number, rpyObject.acr.rex_tzmask[0], rpyObject.acr.rex_tzmask[1], rpyObject.acr.altrdr_sio, rpyObject.acr.altrdr_number, rpyObject.acr.altrdr_spec);
						msg.AppendFormat("     {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11} {12}", rpyObject.acr.cd_format, rpyObject.acr.apb_mode, rpyObject.acr.apb_in, rpyObject.acr.apb_to, rpyObject.acr.spare, rpyObject.acr.actl_flags, rpyObject.acr.offline_mode, rpyObject.acr.default_mode, rpyObject.acr.default_led_mode, rpyObject.acr.pre_alarm, rpyObject.acr.apb_delay, rpyObject.acr.strk_t2, rpyObject.acr.dc_held2);
						LogMsg((short)rpyObject.SCPId, msg.ToString(), true);
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_CFG_ALVL:
				{
					try
					{
						msg.Remove(0, msg.Length);
						msg.AppendFormat("Alvl ConfigRead:  {0} {1} {2} {3}", enSCPReplyType.enSCPtReplyAlvl, rpyObject.alvl.lastModified, rpyObject.alvl.scp_number, rpyObject.alvl.alvl_number);
						LogMsg((short)rpyObject.SCPId, msg.ToString(), true);
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				case SCPDLL.SCPD_REPLY_CFG_TRGR:
				{
					try
					{
						msg.Remove(0, msg.Length);
						msg.AppendFormat("Trigger ConfigRead:  {0} {1} {2} {3} {4} {5} {6} {7}", enSCPReplyType.enSCPReplyTrigger, rpyObject.trgr.lastModified, rpyObject.trgr.scp_number, rpyObject.trgr.trgr_number, rpyObject.trgr.command, rpyObject.trgr.proc_num, rpyObject.trgr.src_type, rpyObject.trgr.src_number);
						// Unlike Trigger128 above, this trigger has a single code_map value,
						// printed directly after tran_type.
						msg.AppendFormat(" {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10}", rpyObject.trgr.tran_type, rpyObject.trgr.code_map, rpyObject.trgr.timezone, rpyObject.trgr.trig_var[0], rpyObject.trgr.trig_var[1], rpyObject.trgr.trig_var[2], rpyObject.trgr.trig_var[3], rpyObject.trgr.arg[0], rpyObject.trgr.arg[1], rpyObject.trgr.arg[2], rpyObject.trgr.arg[3]);
						LogMsg((short)rpyObject.SCPId, msg.ToString(), true);
					}
					catch (NullReferenceException)
					{
					}
					break;
				}
				default:
				{
					break;
				}
			}
			// Cases that write nothing into msg, such as the communication status, memory read and
			// transaction cases, reach this point with msg empty. For them, a generic line naming
			// the reply type through enSCPReplyType is appended; reply type 7 is excluded.
			if (msg.Length == 0 && rpyObject.ReplyType != 7)
			{
				msg = msg.AppendFormat("** Process reply: {0} : ", (enSCPReplyType)rpyObject.ReplyType);
			}
			return result;
		}
	}
}
