/*
 * Turns controller transaction replies into log text and pushes the changeable configuration
 * tables to a controller. LogMercuryInterpretation builds one line per reply. The line starts with
 * a common header and then adds a part chosen by the reply's transaction type, read from the
 * matching member of reply.tran, and the finished line goes to LogMsg. Three private helpers map
 * card, asset and biometric transaction codes to fixed text. S_COMM replies can split into two
 * logged lines and also set the shared _IsSioFirmwareDownloadInProgress field. The send method
 * writes a memory watermark, sends each table through SendToScp in a fixed order, then rewrites
 * the watermark with both checksums.
 */
using System;
using System.Reflection;
using System.Text;
using Mercury.ScpdNet.Wrapper;

namespace MercuryCim
{
    public partial class MercurySCP
    {
        /// <summary>
        /// Maps a card transaction code to a fixed description string, marking codes at or above
        /// 0x40 as special. Any code outside the known list still returns text, never null.
        /// </summary>
        private string GetCardIDText(int TranCode) 
        {
            // Only the low six bits choose the reason. For example, TranCode 0x45 gives Code 5,
            // and because 0x45 is at least 0x40 the result also starts with "Special ".
            int Code = TranCode & 0x3F;
            StringBuilder st_StringBuff = new StringBuilder("");

            // The test uses the unmasked value, so any code of 0x40 or more, including 0x80 and
            // above, gets the prefix. The masked Code alone decides the wording.
            if (TranCode >= 0x40)
            {
                st_StringBuff.Append("Special ");
            }

            // Each case joins the prefix (empty or "Special ") with a leading-space description,
            // so a special code yields two spaces between the word and the description.
            switch (Code)
            {
                case SCPDLL.CARD_ID_DEACTIVATED:
                    return (st_StringBuff.ToString() + " 1 - request rejected: de-activated card ");
                case SCPDLL.CARD_ID_SOON:
                    return (st_StringBuff.ToString() + " 2 - request rejected: before activation date ");
                case SCPDLL.CARD_ID_EXPIRED:
                    return (st_StringBuff.ToString() + " 3 - rejected: after expiration date ");
                case SCPDLL.CARD_ID_WRONG_TIME:
                    return (st_StringBuff.ToString() + " 4 - request rejected: invalid time");
                case SCPDLL.CARD_ID_WRONG_PIN:
                    return (st_StringBuff.ToString() + " 5 - request rejected: invalid PIN ");
                case SCPDLL.CARD_ID_WRONG_APB:
                    return (st_StringBuff.ToString() + " 6 - request rejected: anti-passback violation ");
                case SCPDLL.CARD_ID_SCCS_APB_U:
                    return (st_StringBuff.ToString() + " 7 - request granted:  apb violation, not used  ");
                case SCPDLL.CARD_ID_SCCD_APB_U:
                    return (st_StringBuff.ToString() + " 8 - request granted:  apb violation, used  ");
                case SCPDLL.CARD_ID_DURESS:
                    return (st_StringBuff.ToString() + " 9 - request rejected: duress code detected ");
                case SCPDLL.CARD_ID_DURESS_U:
                    return (st_StringBuff.ToString() + " 10 - request granted:  duress, used  ");
                case SCPDLL.CARD_ID_DURESS_UU:
                    return (st_StringBuff.ToString() + " 11 - request granted:  duress, not used  ");
                case SCPDLL.CARD_ID_SCCS_U:
                    return (st_StringBuff.ToString() + " 12 - request granted:  full test, not used ");
                case SCPDLL.CARD_ID_SCCD_U:
                    return (st_StringBuff.ToString() + " 13 - request granted:  full test, used  ");
                case SCPDLL.CARD_ID_NEVER:
                    return (st_StringBuff.ToString() + " 14 - request denied:   never allowed at this reader (all Tz's == 0)  ");
                case SCPDLL.CARD_ID_NOSECOND:
                    return (st_StringBuff.ToString() + " 15 - request denied:   no second card presented ");
                case SCPDLL.CARD_ID_ALLOWED_MAXIMUM:
                    return (st_StringBuff.ToString() + " 16 - request denied:   occupancy limit reached ");
                case SCPDLL.CARD_ID_ACR_AREA_DISABLED:
                    return (st_StringBuff.ToString() + " 17 - request denied:   the area is NOT enabled ");
                case SCPDLL.CARD_ID_USE_LIMIT:
                    return (st_StringBuff.ToString() + " 18 - request denied:   use limit  ");
                case SCPDLL.CARD_ID_AL_UNAUTHORIZED:
                    return (st_StringBuff.ToString() + " 19 - request denied:   unauthorized assets  ");
                case SCPDLL.CARD_ID_BIO_ERROR:
                    return (st_StringBuff.ToString() + " 20 - request denied:   biometric verification error  ");
                case SCPDLL.CARD_ID_PROCEED:
                    return (st_StringBuff.ToString() + " 21 - granting access:  used/not-used transaction will follow  ");
                case SCPDLL.CARD_ID_BIO_NO_CARD:
                    return (st_StringBuff.ToString() + " 22 - request rejected: failed the bio test: no bio record  ");
                case SCPDLL.CARD_ID_BIO_NO_READER:
                    return (st_StringBuff.ToString() + " 23 - request rejected: failed the bio test: no bio device   ");
                case SCPDLL.CARD_ID_M2M_NO_SUPERVISOR:
                    return (st_StringBuff.ToString() + " 24 - request rejected: no escort card presented  ");
                case SCPDLL.CARD_ID_M1M_ALONE:
                    return (st_StringBuff.ToString() + " 25 - request rejected: obsolete >> m1m/m2m last special user may not exit ");
                case SCPDLL.CARD_ID_M1M_NO_AREA:
                    return (st_StringBuff.ToString() + " 26 - request rejected: obsolete >> m1m/m2m area has no special users yet ");
                case SCPDLL.CARD_ID_M1M_TIMEOUT:
                    return (st_StringBuff.ToString() + " 27 - request rejected: obsolete >> m1m/m2m supervisor approval timeout ");
                case SCPDLL.CARD_ID_ASSET_REQUIRED:
                    return (st_StringBuff.ToString() + " 28 - request rejected: no asset present - asset is required  ");
                case SCPDLL.CARD_ID_AIRLOCK_BUSY:
                    return (st_StringBuff.ToString() + " 29 - request rejected: Airlock is Busy");
                // Unknown masked values still keep the "Special " prefix when the raw code was
                // 0x40 or higher.
                default:
                    return (st_StringBuff.ToString() + " Unknown Transaction Code ");
            }
        }

        /// <summary>
        /// Maps an asset transaction code to text by exact value, with no masking. Any unlisted
        /// code returns the generic unknown text.
        /// </summary>
        private string GetAssetTranText(int TranCode)
        {
            switch (TranCode)
            {
                case SCPDLL.AT_NOCARD:
                    return (" 1\t- asset: no access request, no card  ");
                case SCPDLL.AT_NO_TEMP:
                    return (" 2 - asset: no temp buffer to queue asset ");
                case SCPDLL.AT_T_OUT:
                    return (" 3 - asset: timeout, no card event ");
                case SCPDLL.AT_UNKNOWN:
                    return (" 4 - asset: have card, asset not in database ");
                case SCPDLL.AT_OWNER:
                    return (" 5\t- asset: have card, card is owner ");
                case SCPDLL.AT_RIGHTS:
                    return (" 6 - asset: have card, card has class rights ");
                case SCPDLL.AT_NO_RIGHTS:
                    return (" 7\t- asset: have card, card has no rights ");
                case SCPDLL.AT_SET_TAMPER:
                    return (" 8\t- asset: sent a TamperSet command ");
                default:
                    return (" Unknown Transaction Code ");

            }
        }

        /// <summary>
        /// Maps a biometric transaction code to text by exact value. Any unlisted code falls to the
        /// generic unknown text rather than throwing.
        /// </summary>
        private string GetBioTranText(int TranCode)
        {
            switch (TranCode)
            {
                case SCPDLL.BIO1_ERROR:
                    return (" 1 - verify/enroll operation failed, no card data available, no template data available ");
                case SCPDLL.BIO1_ERROR_NO_TEMPLATE:
                    return (" 2 - verify/enroll operation completed, no card data available, have template data ");
                case SCPDLL.BIO1_ERROR_NO_CARD:
                    return (" 3 - verify operation failed, have card data, no template data available ");
                case SCPDLL.BIO1_FAIL:
                    return (" 4 - verify operation completed, did not pass, have card data, have template data ");
                case SCPDLL.BIO1_PASS:
                    return (" 5 - verify operation completed, passed, have card data, have template data ");
                case SCPDLL.BIO1_ENROLL:
                    return (" 6 - enroll operation complete ");
                default:
                    return (" Unknown Transaction Code ");

            }
        }

        /// <summary>
        /// Builds and logs one human-readable line for a controller reply: optional prefix, common
        /// header, type-specific detail, optional suffix. Returns true unless a
        /// NullReferenceException is raised while reading the reply, in which case it returns
        /// false; any other exception type propagates to the caller.
        /// </summary>
        public bool LogMercuryInterpretation(
            SCPReplyMessage reply, string prefix = null, string suffix = null)
        {
            // The prefix goes in first so that it leads the header. In the S_COMM split-line path
            // the buffer is later cleared, so the prefix then appears only on the first logged
            // line.
            var st_StringBuff = new StringBuilder();
            if (prefix != null)
                st_StringBuff.Append(prefix);
            // Stays true unless the NullReferenceException handler runs.
            bool retvalue = true;
            try
            {
                int ix = SCPDLL.GetScpLocalTime(
                    (Int16)reply.SCPId, reply.tran.time);

                var scpTime = MyLongToDTS(ix);

                // The header has the form "SCP-<id>:<serial> <source>-<number>, [<type>:<code>]
                // <info> ". Every type-specific part below is appended after it.
                st_StringBuff = st_StringBuff.AppendFormat("SCP-{0}:{1} ", reply.SCPId, reply.tran.ser_num);
                st_StringBuff = st_StringBuff.AppendFormat("{0}-{1}, ", GetTranSrcName(reply.tran.source_type), reply.tran.source_number);
                st_StringBuff = st_StringBuff.AppendFormat("[{0}:{1}] ", reply.tran.tran_type, reply.tran.tran_code);
                st_StringBuff = st_StringBuff.AppendFormat("{0} ", GetTranInfo(reply.tran.tran_type, reply.tran.tran_code));

                // Each case reads only the member of reply.tran that matches its type and appends
                // to the same buffer. Cases that add nothing still log the header.
                switch (reply.tran.tran_type)
                {
                    case SCPDLL.TRAN_TYPE_SYS:
                        // Codes 2 and 3 read the sys_comm view and print the error code plus the
                        // current and previous primary/alternate comm values. Codes 5 and 6 add
                        // nothing beyond the header, and every other code prints sys.error_code.
                        if ((reply.tran.tran_code == 0x02) || (reply.tran.tran_code == 0x03))
                        {
                            st_StringBuff = st_StringBuff.AppendFormat(" error code = {0},  current: {1}/{2}, previous: {3}/{4} ",
                                reply.tran.sys_comm.error_code,
                                reply.tran.sys_comm.current_primary_comm, reply.tran.sys_comm.current_alternate_comm,
                                reply.tran.sys_comm.previous_primary_comm, reply.tran.sys_comm.previous_alternate_comm);
                        }
                        else if (reply.tran.tran_code == 0x01)
                        {
                            // Prints the raw value, then one character per bit from 0x40 down to
                            // 0x01, with a letter when the bit is set and '.' when clear. For
                            // example, 0x05 gives "(....X.L)".
                            st_StringBuff = st_StringBuff.AppendFormat("Power Up Diagnostics = {0} (",
                                reply.tran.sys.error_code);
                            // Convert.ToBoolean on an int is true for any non-zero result, so each
                            // masked bit tests independently.
                            st_StringBuff = st_StringBuff.AppendFormat("{0}", Convert.ToBoolean(reply.tran.sys.error_code & 0x40) ? "V" : ".");
                            st_StringBuff = st_StringBuff.AppendFormat("{0}", Convert.ToBoolean(reply.tran.sys.error_code & 0x20) ? "S" : ".");
                            st_StringBuff = st_StringBuff.AppendFormat("{0}", Convert.ToBoolean(reply.tran.sys.error_code & 0x10) ? "W" : ".");
                            st_StringBuff = st_StringBuff.AppendFormat("{0}", Convert.ToBoolean(reply.tran.sys.error_code & 0x08) ? "P" : ".");
                            st_StringBuff = st_StringBuff.AppendFormat("{0}", Convert.ToBoolean(reply.tran.sys.error_code & 0x04) ? "X" : ".");
                            st_StringBuff = st_StringBuff.AppendFormat("{0}", Convert.ToBoolean(reply.tran.sys.error_code & 0x02) ? "C" : ".");
                            st_StringBuff = st_StringBuff.AppendFormat("{0}", Convert.ToBoolean(reply.tran.sys.error_code & 0x01) ? "L" : ".");
                            st_StringBuff = st_StringBuff.Append(")");
                        }
                        else if ((reply.tran.tran_code == 5) ||
                                 (reply.tran.tran_code == 6))
                        {
                        }
                        else
                        {
                            // Fallback for system codes other than 1, 2, 3, 5 and 6, which all
                            // read the sys view.
                            st_StringBuff = st_StringBuff.AppendFormat("Error Code = {0}",
                                reply.tran.sys.error_code);
                        }
                        break;
                    case SCPDLL.TRAN_TYPE_S_COMM:
                        {
                            // These two builders stay empty unless the extended info is valid.
                            // Their length later decides whether the S_COMM output is split into
                            // two lines.
                            var ExportedEncryptionConfigTxt = new StringBuilder();
                            var ExportedEncryptionKeyStatusTxt = new StringBuilder();
                            // Status is printed as two hex digits and model.revision as decimal.
                            // For example, comm_sts 10 prints "Sts=0A".
                            st_StringBuff = st_StringBuff.AppendFormat("Sts={0:X2}, Mdl={1}.{2}, sn={3}",
                                reply.tran.s_comm.comm_sts,
                                reply.tran.s_comm.model, reply.tran.s_comm.revision,
                                reply.tran.s_comm.ser_num);

                            // Extended hardware, firmware and encryption fields are printed only
                            // when nExtendedInfoValid is non-zero.
                            if (Convert.ToBoolean(reply.tran.s_comm.nExtendedInfoValid))
                            {
                                ExportedEncryptionConfigTxt = ExportedEncryptionConfigTxt.Append("Encryption Type:");
                                ExportedEncryptionKeyStatusTxt = ExportedEncryptionKeyStatusTxt.Append("Encryption Key Status:");
                                switch (reply.tran.s_comm.nEncConfig)
                                {
                                    case SCPDLL.ENC_NONE:
                                        ExportedEncryptionConfigTxt = ExportedEncryptionConfigTxt.Append("None");
                                        break;
                                    case SCPDLL.ENC_DEFAULT_KEY:
                                        ExportedEncryptionConfigTxt = ExportedEncryptionConfigTxt.Append("Default Key");
                                        break;
                                    case SCPDLL.ENC_SECRET_KEY:
                                        ExportedEncryptionConfigTxt = ExportedEncryptionConfigTxt.Append("Master/Secret Key");
                                        break;
                                    case SCPDLL.ENC_PKI:
                                        ExportedEncryptionConfigTxt = ExportedEncryptionConfigTxt.Append("PKI");
                                        break;
                                    default:
                                        ExportedEncryptionConfigTxt = ExportedEncryptionConfigTxt.Append("Unknown");
                                        break;
                                }
                                // An unrecognised key status prints the same text as ENC_NO_LOAD
                                // rather than "Unknown", unlike the config switch above.
                                switch (reply.tran.s_comm.nEncKeyStatus)
                                {
                                    case SCPDLL.ENC_NO_LOAD:
                                        ExportedEncryptionKeyStatusTxt = ExportedEncryptionKeyStatusTxt.Append("Not Loaded to EP");
                                        break;
                                    case SCPDLL.ENC_UNVERIFIED:
                                        ExportedEncryptionKeyStatusTxt = ExportedEncryptionKeyStatusTxt.Append("Unverified");
                                        break;
                                    case SCPDLL.ENC_CONFLICT:
                                        ExportedEncryptionKeyStatusTxt = ExportedEncryptionKeyStatusTxt.Append("Conflict");
                                        break;
                                    case SCPDLL.ENC_VERIFIED:
                                        ExportedEncryptionKeyStatusTxt = ExportedEncryptionKeyStatusTxt.Append("Verified");
                                        break;
                                    default:
                                        ExportedEncryptionKeyStatusTxt = ExportedEncryptionKeyStatusTxt.Append("Not Loaded to EP");
                                        break;
                                }

                                // Each firmware word is split into three fields: bits 12–15, bits
                                // 4–11 and bits 0–3. For example, 0x1234 prints as 1.35.4, since
                                // 0x23 is 35.
                                st_StringBuff = st_StringBuff.AppendFormat(
                                    ", h/w={0}.{1}, ProdId={2}.{3}, OEM={4}, Boot={5}.{6}.{7}, Ldr={8}.{9}.{10}, App={11}.{12}.{13}",
                                    reply.tran.s_comm.nHardwareId, reply.tran.s_comm.nHardwareRev,
                                    reply.tran.s_comm.nProductId, reply.tran.s_comm.nProductVer,
                                    reply.tran.s_comm.nOemCode,
                                    (reply.tran.s_comm.nFirmwareBoot >> 12) & 0xF,
                                    (reply.tran.s_comm.nFirmwareBoot >> 4) & 0xFF,
                                    (reply.tran.s_comm.nFirmwareBoot & 0xF),
                                    (reply.tran.s_comm.nFirmwareLdr >> 12) & 0xF,
                                    (reply.tran.s_comm.nFirmwareLdr >> 4) & 0xFF,
                                    (reply.tran.s_comm.nFirmwareLdr & 0xF),
                                    (reply.tran.s_comm.nFirmwareApp >> 12) & 0xF,
                                    (reply.tran.s_comm.nFirmwareApp >> 4) & 0xFF,
                                    (reply.tran.s_comm.nFirmwareApp & 0xF));
                            }

                            // True only when the extended block above ran. In that case the first
                            // line is logged now and the buffer is reused for an indented second
                            // line holding the encryption text.
                            if (ExportedEncryptionConfigTxt.Length > 0)
                            {
                                LogMsg((short)reply.SCPId, st_StringBuff.ToString());
                                // Clears the already-logged first line so that it is not repeated
                                // in the final LogMsg call at the end of the method.
                                st_StringBuff.Remove(0, st_StringBuff.Length);
                                st_StringBuff = st_StringBuff.AppendFormat("         {0}, {1}",
                                    ExportedEncryptionConfigTxt,
                                    ExportedEncryptionKeyStatusTxt);

                                // The MAC address is appended only for model value 0x57.
                                if (reply.tran.s_comm.model == 0x57)
                                {
                                    st_StringBuff = st_StringBuff.Append(" MAC Address: ");
                                    // Walks the six bytes from index 5 down to 0, so they print in
                                    // reverse of their storage order.
                                    for (int a = 5; a >= 0; --a)
                                    {
                                        st_StringBuff = st_StringBuff.AppendFormat(" {0:X2}", (reply.tran.s_comm.mac_addr[a] & 0xFF));
                                    }
                                }
                            }
                            // Updates the shared _IsSioFirmwareDownloadInProgress flag. Code 6
                            // with serial 0 sets it and keeps the buffer. Code 6 with a positive
                            // serial clears the buffer so that nothing is logged for it, unless a
                            // suffix is given. A positive serial with another code leaves both
                            // alone. Serial 0 with another code, or a negative serial, resets the
                            // flag.
                            if (reply.tran.s_comm.ser_num == 0 &&
                                reply.tran.tran_code == 6)
                            {
                                _IsSioFirmwareDownloadInProgress = true;
                                //do not clear the message buffer, there's a portion to put back...
                            }
                            else if (reply.tran.s_comm.ser_num > 0 &&
                                    reply.tran.tran_code == 6)
                            {
                                // After this clear only the suffix, if any, can reach LogMsg,
                                // because the length check at the end skips an empty buffer.
                                st_StringBuff.Remove(0, st_StringBuff.Length);
                            }
                            else if (reply.tran.s_comm.ser_num > 0)
                            {
                            }
                            else
                            {
                                // Also reached for a negative ser_num, whatever the code.
                                _IsSioFirmwareDownloadInProgress = false;
                            }
                        }
                        break;
                    case SCPDLL.TRAN_TYPE_C_BIN:
                        {
                            // Rounds the bit count up to whole bytes. For example, 26 bits gives
                            // (26+7)/8 = 4 bytes.
                            int length = ((int)reply.tran.c_bin.bit_count + 7) / 8;
                            st_StringBuff = st_StringBuff.AppendFormat("{0} bits: ", reply.tran.c_bin.bit_count);
                            // At most 20 bytes are printed, even when bit_count implies more.
                            for (int a = 0; a < 20; ++a)
                            {
                                if (a >= length)
                                    break;

                                st_StringBuff = st_StringBuff.AppendFormat("{0:X2}", (reply.tran.c_bin.bit_array[a] & 0xFF));
                            }
                        }
                        break;
                    case SCPDLL.TRAN_TYPE_C_BCD:
                        {
                            // Prints the digit count, then one character per digit made from the
                            // low nibble plus '0'. For example, a byte of 0x07 prints '7'.
                            int bcdcount = reply.tran.c_bcd.digit_count;
                            st_StringBuff = st_StringBuff.AppendFormat("{0}: ", bcdcount);
                            // Runs exactly digit_count times with no cap, reading that many
                            // entries from bcd_array.
                            for (int a = 0; a < bcdcount; ++a)
                                st_StringBuff = st_StringBuff.AppendFormat("{0}", (char)((reply.tran.c_bcd.bcd_array[a] & 0xF) +
                                                                                           Convert.ToInt32('0')));
                        }
                        break;
                    case SCPDLL.TRAN_TYPE_C_FULL:
                        // The low seven bits are the format number and bit 0x80 adds "(r)". For
                        // example, 0x83 prints "Cfmt: 3,(r)".
                        st_StringBuff = st_StringBuff.AppendFormat("Cfmt: {0},",
                                reply.tran.c_full.format_number & 0x7F);
                        if (Convert.ToBoolean(reply.tran.c_full.format_number & 0x80)) st_StringBuff = st_StringBuff.Append("(r)");
                        // A cardholder id of -1 is printed as signed -1. Any other value goes
                        // through an unsigned cast, so it never shows a minus sign.
                        if (reply.tran.c_full.cardholder_id == -1)
                        {
                            st_StringBuff = st_StringBuff.AppendFormat(" Facility Code:{0}; Card ID:{1}; Issue Code:{2}; floor:{3}",
                                reply.tran.c_full.facility_code,
                                reply.tran.c_full.cardholder_id,
                                reply.tran.c_full.issue_code, reply.tran.c_full.floor_number);
                        }
                        else
                        {
                            st_StringBuff = st_StringBuff.AppendFormat(" Facility Code:{0}; Card ID:{1}; Issue Code:{2}; floor:{3}",
                                reply.tran.c_full.facility_code,
                                (uint)reply.tran.c_full.cardholder_id,
                                reply.tran.c_full.issue_code, reply.tran.c_full.floor_number);
                        }
                        break;
                    // The same format-number and 0x80 handling as the full-format case, but only
                    // the id and floor are printed, and the id is always cast to uint.
                    case SCPDLL.TRAN_TYPE_C_ID:
                        st_StringBuff = st_StringBuff.AppendFormat("Cfmt: {0},",
                                reply.tran.c_id.format_number & 0x7F);
                        if (Convert.ToBoolean(reply.tran.c_id.format_number & 0x80)) st_StringBuff = st_StringBuff.Append("(r)");

                        st_StringBuff = st_StringBuff.AppendFormat(" ID = {0}, floor = {1} ", (uint)reply.tran.c_id.cardholder_id, reply.tran.c_id.floor_number);
                        break;
                    case SCPDLL.TRAN_TYPE_COS:
                        // Both the new and the previous status are masked to one byte and printed
                        // as two hex digits.
                        st_StringBuff = st_StringBuff.AppendFormat(" Status = {0:X2} (was {1:X2})",
                                reply.tran.cos.status & 0xFF, reply.tran.cos.old_sts & 0xFF);
                        break;
                    case SCPDLL.TRAN_TYPE_REX:
                        st_StringBuff = st_StringBuff.AppendFormat(" Rex-{0}",
                                reply.tran.rex.rex_number);
                        break;
                    case SCPDLL.TRAN_TYPE_DOOR:
                        // Door and access-point states are each shown as current then prior,
                        // masked to one byte in hex.
                        st_StringBuff = st_StringBuff.AppendFormat(" Door: {0:X2} (was {1:X2}), AccPt: {2:X2} (was {3:X2})",
                                reply.tran.door.door_status & 0xFF, reply.tran.door.door_prior & 0xFF,
                                reply.tran.door.ap_status & 0xFF, reply.tran.door.ap_prior & 0xFF);
                        break;
                    case SCPDLL.TRAN_TYPE_USRCMND:
                        {
                            // The keys array becomes a string, and trailing NUL characters are
                            // trimmed so that unused slots do not appear in the log.
                            var line = new string(reply.tran.usrcmd.keys);
                            st_StringBuff = st_StringBuff.AppendFormat(" {0} keys: {1}",
                                reply.tran.usrcmd.nKeys, line.TrimEnd('\0'));
                        }
                        break;
                    case SCPDLL.TRAN_TYPE_USRCMNDX:
                        // Always prints four argument slots; nArgCount is shown separately as the
                        // number of valid ones.
                        st_StringBuff = st_StringBuff.AppendFormat("CommandId={0}, by Cardholder={1}, Args[]=({2},{3},{4},{5}), ({6} valid)",
                            reply.tran.usrcmdx.nUserCmndId, reply.tran.usrcmdx.nUserId, 
                            reply.tran.usrcmdx.nArgs[0], reply.tran.usrcmdx.nArgs[1], 
                            reply.tran.usrcmdx.nArgs[2], reply.tran.usrcmdx.nArgs[3],
                            reply.tran.usrcmdx.nArgCount);
                        break;
                    case SCPDLL.TRAN_TYPE_USELIMIT:
                        st_StringBuff = st_StringBuff.AppendFormat("ID = {0}, use count ={1}",
                                reply.tran.c_uselimit.cardholder_id, reply.tran.c_uselimit.use_count);
                        break;
                    case SCPDLL.TRAN_TYPE_ASCI: //DIAG_MSG:
                        {
                            // The diagnostic text is cut at its first NUL. The target length is
                            // the buffer's length before appending plus the NUL index, so after
                            // the full buffer is appended, truncation removes the NUL and
                            // everything after it. For example, a 40-character buffer and
                            // "abc\0..." end at length 43.
                            var line = new string(reply.tran.t_diag.bfr);
                            int pos = line.IndexOf('\0', 0);
                            pos += st_StringBuff.Length;
                            st_StringBuff = st_StringBuff.AppendFormat("{0}", line);
                            st_StringBuff.Length = pos;
                        }
                        break;
                    case SCPDLL.TRAN_TYPE_ACR:  //case ACR_STAT_TRAN:
                        // Each flag value joins its extended word, shifted up 16 bits, with the
                        // low 16 bits of the base word. For example, extended 0x0001 and base
                        // 0x2345 print 00012345.
                        st_StringBuff = st_StringBuff.AppendFormat("({0}), actl_flags = {1:X8}({2:X8})",
                                reply.tran.acr.prior_mode,
                                ((ulong)(reply.tran.acr.actl_flags_e << 16) + (uint)(reply.tran.acr.actl_flags & 0xFFFF)),
                                ((ulong)(reply.tran.acr.prior_flags_e << 16) + (uint)(reply.tran.acr.prior_flags & 0xFFFF)));
                        break;
                    // Type 0x7F is dumped as hex bytes from s_diag, up to its length and never
                    // more than 50 bytes.
                    case 0x7F:
                        for (int a = 0; a < reply.tran.s_diag.length; ++a)
                        {
                            if (a >= 50)
                                break;
                            st_StringBuff = st_StringBuff.AppendFormat("{0:X2}", (reply.tran.s_diag.bfr[a] & 0xFF));
                        }
                        break;
                    case SCPDLL.TRAN_TYPE_MPG:
                        // nMpList holds pairs, so entry a uses indices 2a and 2a+1. At most 10
                        // pairs (20 entries) are printed, however large nActiveMps is.
                        st_StringBuff = st_StringBuff.AppendFormat("MaskCount ={0}, Active = {1}",
                                reply.tran.mpg.mask_count,
                                reply.tran.mpg.nActiveMps);
                        for (int a = 0; a < reply.tran.mpg.nActiveMps; ++a)
                        {
                            if (a >= 10)
                                break;

                            st_StringBuff = st_StringBuff.AppendFormat(" {0}-{1}",
                                reply.tran.mpg.nMpList[(a * 2)],
                                reply.tran.mpg.nMpList[(a * 2) + 1]);
                        }
                        break;
                    case SCPDLL.TRAN_TYPE_MPG_IPS:
                        {
                            // The state and reason are always printed. The switch below then picks
                            // which union view of the reply to read, based on the reason.
                            st_StringBuff = st_StringBuff.AppendFormat("STATE={0}({1}), Reason={2}, ",
                                reply.tran.mpg_ips.nIpsStateCurrent,
                                reply.tran.mpg_ips.nIpsStatePrior,
                                reply.tran.mpg_ips.nIpsCosReason);

                            switch (reply.tran.mpg_ips.nIpsCosReason)
                            {
                                case SCPDLL.IPS_COS_SOURCE_COS:
                                    st_StringBuff = st_StringBuff.AppendFormat("Source={0}-{1}, State=0x{2:X2}(0x{3:X2})",
                                        reply.tran.mpg_ips.IpsCos_Cos.nIpsCosSourceType,
                                        reply.tran.mpg_ips.IpsCos_Cos.nIpsCosSourceNumber,
                                        reply.tran.mpg_ips.IpsCos_Cos.nIpsCosSourceStateCurrent,
                                        reply.tran.mpg_ips.IpsCos_Cos.nIpsCosSourceStatePrior);
                                    break;
                                // Reasons 2 through 5 share the ACR layout, and only reason 2 adds
                                // the cardholder id.
                                case 2:
                                case 3:
                                case 4:
                                case 5:
                                    st_StringBuff = st_StringBuff.AppendFormat(" Action=0x{0:X2} Source={1}-{2}",
                                            (reply.tran.mpg_ips.IpsCos_Acr.nIpsCosAction & 0xFF) & 0xFF,
                                            reply.tran.mpg_ips.IpsCos_Acr.nIpsCosActionSrcType,
                                            reply.tran.mpg_ips.IpsCos_Acr.nIpsCosActionSrcNumber);
                                    if (reply.tran.mpg_ips.nIpsCosReason == 2)
                                    {
                                        st_StringBuff = st_StringBuff.AppendFormat(" CardholderId = {0}",
                                            reply.tran.mpg_ips.IpsCos_Acr.nCardholderId);
                                    }
                                    break;
                                case SCPDLL.IPS_COS_SOURCE_PT_SET:
                                    st_StringBuff = st_StringBuff.AppendFormat(" Source={0}-{1}, Point={2}-{3}, PtMode={4}({5})",
                                        reply.tran.mpg_ips.IpsPtSet.nIpsSourceType,
                                        reply.tran.mpg_ips.IpsPtSet.nIpsSourceNumber,
                                        reply.tran.mpg_ips.IpsPtSet.nIpsPointType,
                                        reply.tran.mpg_ips.IpsPtSet.nIpsPointNumber,
                                        reply.tran.mpg_ips.IpsPtSet.nPointModeCurrent,
                                        reply.tran.mpg_ips.IpsPtSet.nPointModePrior);
                                    break;
                                // Any other reason keeps the generic part and appends only a
                                // marker text.
                                default:
                                    st_StringBuff = st_StringBuff.Append(" unimplemented nIpsCosReason");
                                    break;
                            }
                        }
                        break;
                    case SCPDLL.TRAN_TYPE_AREA:
                        // Status values are masked to one byte and printed in hex; occupancy and
                        // occ_spc are printed as decimals.
                        st_StringBuff = st_StringBuff.
                            AppendFormat("Status: 0x{0:X2}(0x{1:X2}), Occupancy = {2}, MxM_TeamMembers = {3}",
                                reply.tran.area.status & 0xFF,
                                reply.tran.area.prior_status & 0xFF,
                                reply.tran.area.occupancy,
                                reply.tran.area.occ_spc);
                        break;
                    case SCPDLL.TRAN_TYPE_C_FULL_DBL:  //case FULL_FORMAT_DBL:
                        // No comma follows the format number here, unlike the first full-format
                        // case; the comma is placed at the start of the detail string instead.
                        st_StringBuff = st_StringBuff.AppendFormat("Cfmt: {0}",
                                reply.tran.c_fulldbl.format_number & 0x7F);
                        if (Convert.ToBoolean(reply.tran.c_fulldbl.format_number & 0x80)) st_StringBuff = st_StringBuff.Append("(r)");
                        {
                            // The id is always cast to ulong in this case, with no special
                            // handling of -1.
                            var id = (ulong)reply.tran.c_fulldbl.cardholder_id;
                            st_StringBuff = st_StringBuff.AppendFormat(", Facility Code:{0}; Card ID:{1}; Issue Code:{2}; floor:{3}",
                                reply.tran.c_fulldbl.facility_code, id, reply.tran.c_fulldbl.issue_code,
                                reply.tran.c_fulldbl.floor_number);
                        }
                        break;
                    case SCPDLL.TRAN_TYPE_C_FULL_I64: //case FULL_FORMAT_I64:
                        st_StringBuff = st_StringBuff.AppendFormat("Cfmt: {0}",
                                reply.tran.c_fulli64.format_number & 0x7F);
                        if (Convert.ToBoolean(reply.tran.c_fulli64.format_number & 0x80)) st_StringBuff = st_StringBuff.Append("(r)");
                        // As in the 32-bit full format, -1 prints signed; any other id is printed
                        // through a ulong cast.
                        if (reply.tran.c_fulli64.cardholder_id == -1)
                        {
                            st_StringBuff = st_StringBuff.AppendFormat(", Facility Code:{0}; Card ID:{1}; Issue Code:{2}; floor:{3}",
                                reply.tran.c_fulli64.facility_code,
                                reply.tran.c_fulli64.cardholder_id,
                                reply.tran.c_fulli64.issue_code,
                                reply.tran.c_fulli64.floor_number);
                        }
                        else
                        {
                            var id = (ulong)reply.tran.c_fulli64.cardholder_id;
                            st_StringBuff = st_StringBuff.AppendFormat(", Facility Code:{0}; Card ID:{1}; Issue Code:{2}; floor:{3}",
                                reply.tran.c_fulli64.facility_code, id,
                                reply.tran.c_fulli64.issue_code, reply.tran.c_fulli64.floor_number);
                        }
                        break;
                    case SCPDLL.TRAN_TYPE_C_FULL_I64_IC32:
                        st_StringBuff = st_StringBuff.AppendFormat("Cfmt: {0}",
                                reply.tran.c_fulli64i32.format_number & 0x7F);
                        if (Convert.ToBoolean(reply.tran.c_fulli64i32.format_number & 0x80)) st_StringBuff = st_StringBuff.Append("(r)");
                        // The same -1 versus unsigned rule as the I64 case, read from the
                        // c_fulli64i32 view.
                        if (reply.tran.c_fulli64i32.cardholder_id == -1)
                        {
                            st_StringBuff = st_StringBuff.AppendFormat(", Facility Code:{0}; Card ID:{1}; Issue Code:{2}; floor:{3}",
                                reply.tran.c_fulli64i32.facility_code,
                                reply.tran.c_fulli64i32.cardholder_id,
                                reply.tran.c_fulli64i32.issue_code,
                                reply.tran.c_fulli64i32.floor_number);
                        }
                        else
                        {
                            var id = (ulong)reply.tran.c_fulli64i32.cardholder_id;
                            st_StringBuff = st_StringBuff.AppendFormat(", Facility Code:{0}; Card ID:{1}; Issue Code:{2}; floor:{3}",
                                reply.tran.c_fulli64i32.facility_code, id,
                                reply.tran.c_fulli64i32.issue_code,
                                reply.tran.c_fulli64i32.floor_number);
                        }
                        break;
                    case SCPDLL.TRAN_TYPE_C_ID_DBL:  //case SCP_TRAN_CARD_ID_DBL:
                        // The id is cast to ulong, and only the id and floor follow the format
                        // number.
                        st_StringBuff = st_StringBuff.AppendFormat("Cfmt: {0}",
                                reply.tran.c_iddbl.format_number & 0x7F);
                        if (Convert.ToBoolean(reply.tran.c_iddbl.format_number & 0x80)) st_StringBuff = st_StringBuff.Append("(r)");
                        {
                            var id = (ulong)reply.tran.c_iddbl.cardholder_id;
                            st_StringBuff = st_StringBuff.AppendFormat(",  Card ID:{0};  floor:{1}",
                                id, reply.tran.c_iddbl.floor_number);
                        }
                        break;
                    case SCPDLL.TRAN_TYPE_C_ID_I64: //case SCP_TRAN_CARD_ID_I64:
                        // The id is always cast to ulong, with the same format-number handling as
                        // the other card cases.
                        st_StringBuff = st_StringBuff.AppendFormat("Cfmt: {0}",
                                reply.tran.c_idi64.format_number & 0x7F);
                        if (Convert.ToBoolean(reply.tran.c_idi64.format_number & 0x80)) st_StringBuff = st_StringBuff.Append("(r)");
                        {
                            st_StringBuff = st_StringBuff.AppendFormat(", ID = {0}, floor = {1} ",
                                (ulong)reply.tran.c_idi64.cardholder_id,
                                reply.tran.c_idi64.floor_number);
                        }
                        break;
                    case SCPDLL.TRAN_TYPE_ASSET: //case ASSET_TRAN_ID:
                        // The 16 asset id bytes are printed as hex, followed by the cardholder's
                        // type:code and id.
                        st_StringBuff = st_StringBuff.Append(" AssetId ");

                        for (int n = 0; n < 16; ++n)
                        {
                            st_StringBuff = st_StringBuff.AppendFormat("{0:X2}", (reply.tran.asset.cAssetId[n] & 0xFF));
                            // A space goes after every fourth byte (n = 3, 7, 11, 15), giving four
                            // groups of eight hex digits and a trailing space.
                            if ((n & 0x3) == 0x3) st_StringBuff = st_StringBuff.Append(" ");
                        }
                        st_StringBuff = st_StringBuff.AppendFormat(" CardTran = {0}:{1}, Card = {2}",
                            reply.tran.asset.cardholder_tran_type, reply.tran.asset.cardholder_tran_code,
                            reply.tran.asset.cardholder_id);
                        break;
                    case SCPDLL.TRAN_TYPE_ASSET_I64: //case ASSETi64_TRAN_ID:
                        st_StringBuff = st_StringBuff.Append(" AssetId64 ");

                        for (int n = 0; n < 16; ++n)
                        {
                            st_StringBuff = st_StringBuff.AppendFormat("{0:X2}", (reply.tran.asseti64.cAssetId[n] & 0xFF));
                            if ((n & 0x3) == 0x3) st_StringBuff = st_StringBuff.Append(" ");
                        }
                        st_StringBuff = st_StringBuff.AppendFormat(" CardTran = {0}:{1}, Card = {2}",
                            reply.tran.asseti64.cardholder_tran_type, reply.tran.asseti64.cardholder_tran_code,
                            reply.tran.asseti64.cardholder_id);
                        break;
                    case SCPDLL.TRAN_TYPE_BIO1: //case BIO_TRAN_ID:
                        // Prints the card, score and size, then a hex preview of the template.
                        st_StringBuff = st_StringBuff.AppendFormat(" CardId = {0}, BioScore = {1}, TemplateSize = {2}, TemplateData =  ",
                                reply.tran.bio1.card_number, reply.tran.bio1.nScore, reply.tran.bio1.nTemplateSize);
                        // Only the first 9 template bytes are shown, even when nTemplateSize is
                        // larger.
                        for (int a = 0; a < reply.tran.bio1.nTemplateSize; ++a)
                        {
                            if (a >= 9)
                                break;

                            st_StringBuff = st_StringBuff.AppendFormat("{0:X2}", (reply.tran.bio1.cBioTemplate[a] & 0xFF));
                        }
                        break;
                    case SCPDLL.TRAN_TYPE_BIO1_I64: //case BIOi64_TRAN_ID:
                        st_StringBuff = st_StringBuff.AppendFormat(" CardId = {0}, BioScore = {1}, TemplateSize = {2}, TemplateData =  ",
                                reply.tran.bio1i64.card_number, reply.tran.bio1i64.nScore, reply.tran.bio1i64.nTemplateSize);
                        // The same 9-byte preview limit, written into the loop condition.
                        for (int a = 0; (a < reply.tran.bio1i64.nTemplateSize) && (a < 9); ++a)
                        {
                            st_StringBuff = st_StringBuff.AppendFormat("{0:X2}", (reply.tran.bio1i64.cBioTemplate[a] & 0xFF));
                        }
                        // Only this case ends its detail with a newline, which comes before any
                        // suffix.
                        st_StringBuff = st_StringBuff.AppendLine("");
                        break;
                    // These listed types share the default branch, so they and every unlisted type
                    // print the same raw diagnostic dump.
                    case 20: //case PORT_CON_TRAN:
                    case 24: //case PORT_ACR_TRAN:
                    case 25: //case PORT_IN_TRAN:
                    case 26: //case PORT_IO_TRAN:
                    case 27: //case PORT_OUT_TRAN:
                    case 28: //case APB_GLOBAL_TRAN:
                    case 29: //case APB_LOCAL_TRAN:
                    case 30: //case MPM_TRANSIT_TRAN:
                    case 31:  //case APB_SOFT_TRAN:
                    case 34: //case MPM_HISTORIC_TRAN:
                    case 35:  //case APBi64_SOFT_TRAN:
                    case 36:  //case APBi64_GLOBAL_TRAN:
                    case 39: //case APBi64_I32_SOFT_TRAN:
                    case 40: //case APBi64_I32_GLOBAL_TRAN:
                    case 41: //case APBv7i64_SOFT_TRAN:
                    case 42: //case APBv7i64_GLOBAL_TRAN:
                    case 43: //case APBv8_SOFT_TRAN:
                    case 44: //case APBv8_GLOBAL_TRAN:
                    case 45:
                    case 46: //case CC_ACK_TRAN:
                    case 47: //case CC_DATA_TRAN:
                    case 48: //case CC_ERR_TRAN:
                    case 49: //case CC_ERR_BADA_TRAN:
                    case 50: //case SCP_TRAN_SYS_TALIVE:
                    case 51: //case SCP_TRAN_CARD_BIOAUTH_I64
                    case 52: //case SCP_TRAN_CARD_BIOAUTH_I32
                    default:
                        // When t_diag is present, exactly 50 bytes are dumped as hex, whatever the
                        // reply's own length.
                        if (reply.tran.t_diag != null)
                        {
                            for (int a = 0; a < 50; ++a)
                                st_StringBuff = st_StringBuff.AppendFormat("{0:X2}", (reply.tran.t_diag.bfr[a] & 0xFF));
                        }
                        break;
                    // These two types log only the common header (plus any suffix).
                    case 10: //case USR_CMD_TRAN:
                    case 12: //case INVALID_TRAN:
                        break;
                }
                // The suffix is appended after every branch, including the path where the buffer
                // was cleared, so a suffix alone can still be logged.
                if (suffix != null)
                    st_StringBuff.Append(suffix);
                // An empty buffer is not logged. This happens only after an S_COMM clear with no
                // prefix or suffix left.
                if (st_StringBuff.Length > 0)
                {
                    LogMsg((short)reply.SCPId, st_StringBuff.ToString());
                }
            }
            catch (NullReferenceException Ex)
            {
                // The partial buffer is passed along so that the report shows how far formatting
                // got before the null member was read.
                Lifecycle.ShowException(Ex, st_StringBuff.ToString());
                retvalue = false;
            }
            // False only after a NullReferenceException. Other exception types leave this method
            // uncaught.
            return retvalue;
        }

        /// <summary>
        /// Pushes the configuration tables to one controller in dependency order. It brackets the
        /// work with two RemoteMemoryStorageWrite calls: the first passes 0 as the card-access
        /// checksum, and only the last passes the real value. When sendSios is true, it also sends
        /// the SIO panels with false before the device tables and with true after the reader
        /// interface tables.
        /// </summary>
        private void SendThingsThatCanBeChangedWithoutNeedingToResetTheController(short scpId, bool sendSios = false)
        {
            // The method name is captured up front so that the catch block can label any
            // exception.
            string MethodName = MethodBase.GetCurrentMethod().Name;
            try
            {
                // Looked up at the start but used only by WriteControllerLastUpdate at the end.
                MercuryUniqueDeviceIdentifier Controller = scpIdList.MUDI(scpId);

                //need to ensure that the SCP and the SIO do not see previously existing flash tables.
                //write the SCP common watermark into its EEPROM
                RemoteMemoryStorageWrite(scpId, scpIdList.HardwareCheckSum(scpId), 0);

                //Send SMS_Controller device list (onboard readers/inputs/outputs) and settings (REX, etc.)
                if (sendSios) HWMapSendSioPanels(scpId, false);

                //Send devices that depend on SIO inputs/outputs
                bool RequestBasicFormat = false;
                // Inputs, outputs and readers are keyed by two columns, the SIO number plus the
                // point number, because point numbers repeat across SIO panels. Monitor and
                // control points use one column.
                SendToScp(scpId, tnInputs, new TwoColumnComparer<int, int?>("SioNo", "InputNo"), "(SMS Contacts)",
                    SendInputs, logThem: RequestBasicFormat, onAnyChangeSendAll: false);
                SendToScp(scpId, tnMonitorPoints, new ColumnComparer<int>("MonitorNo"), "(SMS Contacts not part of Reader)",
                    SendMonitorPoints, logThem: RequestBasicFormat, onAnyChangeSendAll: false);
                SendToScp(scpId, tnOutputs, new TwoColumnComparer<int, int>("SioNo", "OutputNo"), "(SMS Relays)",
                    SendOutputs, logThem: RequestBasicFormat, onAnyChangeSendAll: false);
                SendToScp(scpId, tnControlPoints, new ColumnComparer<int>("cp_number"), "(SMS Relays not part of a Reader)",
                    SendControlPoints, logThem: RequestBasicFormat, onAnyChangeSendAll: false);
                // Readers are sent after their SIO inputs and outputs, and before the areas and
                // reader interfaces that follow.
                SendToScp(scpId, tnReaders, new TwoColumnComparer<int, int>("SioNo", "reader"), "(Physical Readers)",
                    SendReaders, logThem: RequestBasicFormat, onAnyChangeSendAll: false);

                // Areas go before the reader interfaces (ACRs), and the forced open mask is sent
                // after the ACRs it is keyed by.
                SendToScp(scpId, tnAreas, new ColumnComparer<int>("area_number"), "(SMS Areas)",
                    SendAreas, logThem: RequestBasicFormat, onAnyChangeSendAll: false);
                SendToScp(scpId, tnACRs, new ColumnComparer<int>("acr_number"), "(SMS Reader Interface)",
                    SendACRs, logThem: RequestBasicFormat, onAnyChangeSendAll: false);
                SendToScp(scpId, tnForcedOpenMask, new ColumnComparer<int>("acr_number"), "(Forced Open Mask)",
                    SendForcedOpenMask, logThem: RequestBasicFormat, onAnyChangeSendAll: false);

                //Turn back on SIO communications all at once, required for doing the following stuff
                if (sendSios) HWMapSendSioPanels(scpId, true);

                // Holidays are the only table passed onAnyChangeSendAll: true, and their key is
                // the start/stop date pair.
                SendToScp(scpId, tnHolidays, new TwoColumnComparer<DateTime, DateTime>("HolidayStart", "HolidayStop"), "(Holidays)",
                    SendHolidays, logThem: RequestBasicFormat, onAnyChangeSendAll: true);
                // Holidays, time zones and card formats go before access levels and card records,
                // which come later in this sequence.
                SendToScp(scpId, tnTimezonesCompiled, new ColumnComparer<int>("timezoneNo"), "Time Zone Specification (SMS Timezone Intervals)",
                    SendCompiledTimezones, logThem: RequestBasicFormat, onAnyChangeSendAll: false);
                SendToScp(scpId, tnAccessCardFormats, new ColumnComparer<int>("FormatNo"), "CardFormatters (SMS Card Format Set x SMS Site Code Set)",
                    SendAccessCardFormats, logThem: RequestBasicFormat, onAnyChangeSendAll: false);

                SendToScp(scpId, tnElevatorAccessLevels, new ColumnComparer<int>("ealNo"), "Elevator Access Levels (SMS Elevator Access)",
                    SendElevatorAccess, logThem: true, onAnyChangeSendAll: false);
                // Access levels go after time zones and elevator access levels, and before the
                // card records.
                SendToScp(scpId, tnAccessLevelsCompiled, new ColumnComparer<int>("alvl_number"), "Access Levels (SMS Reader/Timezone combinations)",
                    SendAccessLevels, logThem: RequestBasicFormat, onAnyChangeSendAll: false);
                // Card records are keyed by a 64-bit card number, and logThem is false for them.
                // logThem is true only for elevator access levels; the other tables pass
                // RequestBasicFormat, which is false.
                SendToScp(scpId, tnAccessCardRecs, new ColumnComparer<Int64>("card_number"), "Access Card Records (SMS Badges having relevant access)",
                    SendCardRecs, logThem: false, onAnyChangeSendAll: false);
                SendToScp(scpId, tnAROs, new ColumnComparer<int>("aro_number"), "(SMS Automatic Relay Overrides)",
                    SendAROs, logThem: RequestBasicFormat, onAnyChangeSendAll: false);

                // Triggers are sent before the action items in the next call.
                SendToScp(scpId, tnEventTriggers, new ColumnComparer<int>("trgr_number"),
                    "Contact Change of State Trigger (SMS Triggers, used in conjunction with Action Items)",
                    SendTriggers, logThem: false, onAnyChangeSendAll: false);

                // Action items go through their own routine rather than SendToScp.
                SendToScpActionItems(scpId);

                // This second write replaces the 0 from the first write with the card-access
                // checksum. It runs only if every send above finished without throwing.
                RemoteMemoryStorageWrite(scpId, scpIdList.HardwareCheckSum(scpId), scpIdList.CardAccessCheckSum(scpId));
                // Skipped, together with the final checksum write, whenever an earlier step
                // throws.
                WriteControllerLastUpdate(Controller);
            }

            catch (Exception Ex)
            {
                // Any exception stops the remaining sends, is reported under the method name and
                // is not rethrown, so callers see no failure.
                Lifecycle.ShowException(Ex, MethodName);
            }
        }

    }
}
