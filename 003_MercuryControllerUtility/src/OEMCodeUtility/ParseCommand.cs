/*
 * Turns one text command line into a configuration call to a controller. scpParseCommand splits
 * the line with Tokens and reads the first token as a numeric command code. It fills the CC_
 * structure for that code from the remaining tokens, which it reads by fixed position, and sends
 * it through a new SCPConfig with scpCfgCmndEx. Code 601 goes to fSioCommand instead, which builds
 * a CC_SIOCOMMAND for a sub-command and sends it the same way. After most successful sends,
 * SCPDLL.scpGetTagLastPosted is called with the command's SCP number. On a line of two or more
 * tokens, a failure is written through SCPDLL.scpDebug, and parse errors are shown in message
 * boxes rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data;
using Mercury.ScpdNet.Wrapper;

namespace OEMCodeUtility
{
    /// <summary>
    /// Has no fields. Each call to scpParseCommand or fSioCommand creates its own SCPConfig and its
    /// own token array, so separate calls share no data and can run in any order.
    /// </summary>
    public class ParseCommand
    {
        /// <summary>
        /// Splits source into elements at spaces, commas, semicolons, tabs, newlines and null
        /// characters, and writes them to elements[0..n-1]. It returns n. A run of several
        /// delimiters counts as one break, so empty fields never become elements. An element that
        /// starts with a double quote runs to the next double quote anywhere in source, so it can
        /// hold delimiters. Any exception, such as more tokens than elements can hold, shows a
        /// message box and returns 0.
        /// </summary>
        public int Tokens(string source, ref string[] elements)
        {
            // nQuoteIndex1 is a position inside the current element, but nQuoteIndex2 is a
            // position in the whole source string. The substring arithmetic below has to convert
            // between the two with the offset i.
            int nQuoteIndex1 = 0;
            int nQuoteIndex2 = 0;
            // i marks where the current element begins in source and x marks the next delimiter at
            // or after i. n counts the elements stored so far and is also the next slot to write.
            int i = 0;
            int n = 0;
            int x = 0;

            // All six characters are treated alike. "1,2;3" and "1 2 3" both give three elements,
            // and an embedded '\0' splits the text as well.
            char[] delimiters = { ' ', ',', ';', '\t', '\n','\0' }; // delimiter list

            try
            {
                source.ToCharArray();
                // A result of -1 means no delimiter remains, so everything from i to the end is
                // the last element. That case is taken by the else branch below.
                x = source.IndexOfAny(delimiters, i);   // first delimiter

                // The loop runs while i still points inside the string. A trailing delimiter moves
                // i to source.Length, so the loop ends without adding an empty element. For
                // example, "1 2 " yields two elements.
                while (i <= source.Length - 1)    // while string not empty
                {
                    if (x != -1)
                    {
                        // When x equals i, the text starts with a delimiter or two delimiters are
                        // adjacent. Nothing is stored and n is not incremented, so "1,,2" gives
                        // just two elements.
                        if (x > i)          // not a delimiter, delimiters enclused in quotes
                        {
                            // The element is the text between i and the delimiter at x, which
                            // excludes the delimiter itself.
                            elements[n] = source.Substring(i, x - i);   // extract element
                            // The element is checked for a double quote. A quote means the real
                            // value may continue past the delimiter that just ended this piece.
                            nQuoteIndex1 = elements[n].IndexOf('"');

                            if (nQuoteIndex1 != -1)
                            {
                                // The closing quote is searched in the whole source, starting just
                                // after the opening quote. This lets it lie beyond the delimiter
                                // at x, which is how a quoted value keeps its embedded spaces. If
                                // no closing quote exists, the element keeps its quote character
                                // unchanged.
                                nQuoteIndex2 = source.IndexOf('"', i + nQuoteIndex1 + 1);
                                if (nQuoteIndex2 != -1)
                                {
                                    // The value taken is the text between the quotes. For source 1
                                    // "a b" 2, the element starting at i=2 is "a with its quote at
                                    // 0, and the closing quote is found at 6. That gives
                                    // Substring(3, 3) = a b.
                                    elements[n] = source.Substring(i + nQuoteIndex1 + 1, nQuoteIndex2 - i - 1);
                                    // Moving x to the closing quote makes the next scan start just
                                    // past it. The text inside the quotes is therefore not split
                                    // again. In the example, the space at 7 then gives an empty
                                    // step and 2 is read next.
                                    x = nQuoteIndex2;
                                }
                            }
                            n++;
                        }
                        // The next element starts one character after the delimiter or closing
                        // quote at x. The search for the following delimiter begins there.
                        i = x + 1;          // start of new element
                        x = source.IndexOfAny(delimiters, i);           // next delimiter
                    }
                    else
                    {
                        // No delimiter remains, so the rest of source from i is taken as the final
                        // element.
                        elements[n] = source.Substring(i, source.Length - i);   // last element extracted to end of string
                        // The quote handling here is the same as in the branch above, applied to
                        // the final element.
                        nQuoteIndex1 = elements[n].IndexOf('"');
                        if (nQuoteIndex1 != -1)
                        {
                            nQuoteIndex2 = source.IndexOf('"', i + nQuoteIndex1 + 1);
                            if (nQuoteIndex2 != -1)
                            {
                                elements[n] = source.Substring(i + nQuoteIndex1 + 1, nQuoteIndex2 - i - 1);
                                x = nQuoteIndex2;
                            }
                        }
                        // This sets i to source.Length + 1, which ends the while loop after the
                        // final element is stored.
                        i = i + (source.Length - i) + 1;
                        n = n + 1;
                    }
                }

                // The count returned is the only bound callers have on elements. Slots at index n
                // and above are left as they were before the call.
                return (n);     // return count
            }
            catch (Exception ex)
            {
                // More tokens than elements can hold makes the indexer throw, and a null source
                // throws as well. Both land here. Returning 0 makes scpParseCommand treat the line
                // as having too few tokens.
                MessageBox.Show(string.Format("Error Parsing Tokens: {0} ",ex.ToString ()), "Command Parse Error");
                return (0);
            }
        }


        /// <summary>
        /// Parses one command line and sends the matching configuration structure. It returns true
        /// for an empty line or a line starting with '#', without sending anything. Otherwise it
        /// returns the result of scpCfgCmndEx. It returns false when the code is unknown, a case's
        /// minimum token count is not met, a value fails to convert, or a branch decides not to
        /// send.
        /// </summary>
        public bool scpParseCommand(string command)
        {
            // A new SCPConfig is made for each call and used for the single send below. No
            // configuration object outlives the call.
            SCPConfig cfg = new SCPConfig();
            int index;
            int nTokens;
            bool fSuccess = false;
            // nCommand starts at -1 and is overwritten from the first token. Some cases reassign
            // it or pass a literal code instead, so the code sent can differ from the code parsed.
            short nCommand=-1;
            // The array has 512 slots, which is the most tokens a line may have before Tokens
            // fails. The array is new on every call, so slots past the returned count are null
            // rather than left over from an earlier line.
            string [] tokens = new string[512];
            // This builder is used only to format the failure message passed to SCPDLL.scpDebug at
            // the end.
            StringBuilder sbTokens = new StringBuilder();

            // command must not be null, because Length is read before any try block. An empty line
            // or a line whose first character is '#' is treated as a comment and reported as
            // success.
            if (command.Length == 0 || command.Substring(0, 1) == "#")
                return (true);

            nTokens = Tokens(command, ref tokens);
            // A line needs at least a command code and one argument. With fewer tokens, including
            // the 0 that Tokens returns on error, the method returns false without writing the
            // failure message to the debug output.
            if (2 <= nTokens)
            {
                try
                {
                    // The code is read as a decimal Int16, so "0x65" or "abc" is not accepted as a
                    // code.
                    nCommand = Convert.ToInt16(tokens[0]);
                }
                catch (FormatException)
                {
                    return false;
                }
                
                try
                {
                    // Each case first checks the minimum token count it needs, then reads tokens
                    // by fixed position. If the count is short, nothing is sent and fSuccess stays
                    // false, so the failure message is logged below. Unknown codes fall to the
                    // default and behave the same way.
                    switch (nCommand)
                    {
                        // Code 1 takes a file name from tokens[1]. The outer two-token check
                        // already guarantees that token, so there is no further count check.
                        case 1:
                            {
                                CC_BATCH nCmndId = new CC_BATCH();
                                // The copy length is the smaller of the token length and the
                                // cfilename buffer length, so a longer name is cut short instead
                                // of throwing. The same clipped-copy pattern is used for most
                                // string fields below.
                                tokens[1].CopyTo(0, nCmndId.cfilename, 0, Math.Min(tokens[1].Length, nCmndId.cfilename.Length));
                                fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                break;
                            }
                        // Code 11 needs the four counts in tokens 1-4. Direct mode and debug
                        // arguments are optional and are added in steps depending on how many
                        // tokens follow.
                        case 11:
                            {
                                if (5 <= nTokens)
                                {
                                    CC_SYS nCmndId = new CC_SYS();
                                    nCmndId.nPorts = Convert.ToInt16(tokens[1]);
                                    nCmndId.nScps = Convert.ToInt16(tokens[2]);
                                    nCmndId.nTimezones = Convert.ToInt16(tokens[3]);
                                    nCmndId.nHolidays = Convert.ToInt16(tokens[4]);
                                    // The optional fields are filled in stages. With 6 or 7 tokens
                                    // only bDirectMode is added. With 8 to 10 tokens, debug_rq and
                                    // the first debug argument are added too. The other three
                                    // debug arguments need 11 tokens.
                                    if (6 <= nTokens)
                                    {
                                        nCmndId.bDirectMode = Convert.ToInt16(tokens[5]);
                                    }
                                    if (8 <= nTokens)
                                    {
                                        nCmndId.debug_rq = Convert.ToInt16(tokens[6]);
                                        nCmndId.nDebugArg[0] = Convert.ToInt16(tokens[7]);
                                        if (11 <= nTokens)
                                        {
                                            nCmndId.nDebugArg[1] = Convert.ToInt16(tokens[8]);
                                            nCmndId.nDebugArg[2] = Convert.ToInt16(tokens[9]);
                                            nCmndId.nDebugArg[3] = Convert.ToInt16(tokens[10]);
                                        }
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                }
                                break;
                            }
                        // Code 12 needs six tokens: channel id, type, port, baud rate and timer1
                        // at positions 1-5. How those positions are used depends on the type
                        // value.
                        case 12:
                            {
                                if (6 <= nTokens)
                                {
                                    CC_CHANNEL nCmndId = new CC_CHANNEL();
                                    nCmndId.nChannelId = Convert.ToInt16(tokens[1]);
                                    nCmndId.cType = Convert.ToInt16(tokens[2]);
                                    // The modem id is given a leading null character first, so
                                    // channel types that never copy a modem id still send an empty
                                    // string.
                                    nCmndId.cModemId[0] = '\0';
                                    // The branches below depend only on cType. Types 0 to 5 each
                                    // have their own branch, and any other value takes the final
                                    // else.
                                    if (nCmndId.cType == 0)
                                    {
                                        nCmndId.cPort = Convert.ToInt16(tokens[3]);
                                        nCmndId.baud_rate = Convert.ToInt32(tokens[4]);
                                        nCmndId.timer1 = Convert.ToInt16(tokens[5]);
                                        // With nine tokens, cRTSMode is read from tokens[8].
                                        // Tokens 6 and 7 are skipped by this type.
                                        if (9 <= nTokens)
                                        {
                                            nCmndId.cRTSMode = Convert.ToInt16(tokens[8]);
                                        }
                                    }
                                    else if (nCmndId.cType >= 1 && nCmndId.cType <= 3)
                                    {
                                        // Types 1 to 3 need eight tokens because the modem id is
                                        // read from tokens[7]. With six or seven tokens, the
                                        // structure is still sent, carrying only the id, the type
                                        // and the empty modem id.
                                        if (8 <= nTokens)
                                        {
                                            nCmndId.cPort = Convert.ToInt16(tokens[3]);
                                            nCmndId.baud_rate = Convert.ToInt32(tokens[4]);
                                            nCmndId.timer1 = Convert.ToInt32(tokens[5]);
                                            tokens[7].CopyTo(0, nCmndId.cModemId, 0, Math.Min(tokens[7].Length, nCmndId.cModemId.Length));
                                        }
                                    }
                                    else if (nCmndId.cType == 4)
                                    {
                                        // Type 4 ignores tokens 3 and 4 and reads timer1 from
                                        // tokens[5].
                                        nCmndId.timer1 = Convert.ToInt32(tokens[5]);
                                        if (7 <= nTokens)
                                        {
                                            nCmndId.timer2 = Convert.ToInt32(tokens[6]);
                                        }
                                        else
                                        {
                                            // If tokens[6] is not present, timer2 is set to 10000
                                            // rather than left at its default.
                                            nCmndId.timer2 = 10000;
                                        }
                                    }
                                    else if (nCmndId.cType == 5)
                                    {
                                        // Type 5 takes the port and timer1 but skips the baud rate
                                        // in tokens[4].
                                        nCmndId.cPort = Convert.ToInt16(tokens[3]);
                                        nCmndId.timer1 = Convert.ToInt32(tokens[5]);
                                    }
                                    else
                                    {
                                        // Any other type value, including negative ones, sets only
                                        // the baud rate from tokens[4] besides the id and type.
                                        nCmndId.baud_rate = Convert.ToInt32(tokens[4]);
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                }
                                break;
                            }
                        // The inner two-token test always holds here, because the outer check
                        // already required two tokens. Only the channel id is filled.
                        case 14:
                            {
                                if (2 <= nTokens)
                                {
                                    CC_CHANNEL nCmndId = new CC_CHANNEL();
                                    nCmndId.nChannelId = Convert.ToInt16(tokens[1]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                }
                                break;
                            }
                        // Codes 13 and 1013 build the same CC_NEWSCP_LN structure.
                        case 13:
                        case 1013:
                            {
                                if (5 <= nTokens)
                                {
                                    CC_NEWSCP_LN nCmndId = new CC_NEWSCP_LN();
                                    // The code is changed before sending, so a line that starts
                                    // with 13 is sent as 1013.
                                    nCommand = 1013;
                                    nCmndId.nSCPId = Convert.ToInt16(tokens[1]);
                                    nCmndId.address = Convert.ToInt16(tokens[2]);
                                    nCmndId.nCommAccess = Convert.ToInt16(tokens[3]);
                                    nCmndId.e_max = Convert.ToInt16(tokens[4]);
                                    if (8 <= nTokens)
                                    {
                                        nCmndId.poll_delay = Convert.ToInt32(tokens[5]);
                                        // string.Compare returns 0 only when tokens[6] matches
                                        // "NULL" exactly, including case, and Convert.ToBoolean
                                        // turns any non-zero result into true. So the copy is
                                        // skipped only for the literal NULL, which leaves the
                                        // buffer as constructed, while "null" would be copied.
                                        if (Convert.ToBoolean(string.Compare(tokens[6], "NULL", false)))
                                        {
                                            tokens[6].CopyTo(0, nCmndId.cCommString, 0, Math.Min(nCmndId.cCommString.Length, tokens[6].Length));
                                        }
                                        if (Convert.ToBoolean(string.Compare(tokens[7], "NULL", false)))
                                        {
                                            tokens[7].CopyTo(0, nCmndId.cPswdString, 0, Math.Min(nCmndId.cPswdString.Length, tokens[7].Length));
                                        }
                                    }
                                    // offline_time needs nine tokens. It is independent of the
                                    // 8-token block above, but any line long enough for it also
                                    // passes that block.
                                    if (9 <= nTokens)
                                    {
                                        nCmndId.offline_time = Convert.ToInt32(tokens[8]);
                                    }
                                    // The alternate-port fields need all five positions 9-13. With
                                    // 10 to 13 tokens, none of them is set.
                                    if (14 <= nTokens)
                                    {
                                        nCmndId.nAltPortEnable = Convert.ToInt16(tokens[9]);
                                        nCmndId.nAltPortCommAccess = Convert.ToInt16(tokens[10]);
                                        nCmndId.nAltPortE_max = Convert.ToInt16(tokens[11]);
                                        nCmndId.nAltPortPoll_delay = Convert.ToInt16(tokens[12]);
                                        if (Convert.ToBoolean(string.Compare(tokens[13], "NULL", false)))
                                        {
                                            tokens[13].CopyTo(0, nCmndId.cAltPortCommString, 0, Math.Min(nCmndId.cAltPortCommString.Length, tokens[13].Length));
                                        }
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        // scpGetTagLastPosted is called only when the send
                                        // succeeds, with the SCP id just configured. Most cases
                                        // below follow this pattern with their own SCP number
                                        // field.
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nSCPId);
                                    }
                                    nCmndId.ToString();
                                }
                                break;
                            }
                        // Code 15 takes only the SCP id. Unlike 13, it does not call
                        // scpGetTagLastPosted after sending.
                        case 15:
                            {
                                if (2 <= nTokens)
                                {
                                    CC_NEWSCP nCmndId = new CC_NEWSCP();
                                    nCmndId.nSCPId = Convert.ToInt16(tokens[1]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                }
                                break;
                            }
                        // Code 207 needs the SCP id and the channel id. nToAltPort is set only
                        // when a fourth token is present.
                        case 207:
                            {
                                if (3 <= nTokens)
                                {
                                    CC_ATTACHSCP nCmndId = new CC_ATTACHSCP();
                                    nCmndId.nSCPId = Convert.ToInt16(tokens[1]);
                                    nCmndId.nChannelId = Convert.ToInt16(tokens[2]);
                                    if (4 <= nTokens)
                                    {
                                        nCmndId.nToAltPort = Convert.ToInt16(tokens[3]);
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                }
                                break;
                            }
                        // Code 208 uses the same structure as 207 but needs only the SCP id. The
                        // channel id is optional.
                        case 208:
                            {
                                if (2 <= nTokens)
                                {
                                    CC_ATTACHSCP nCmndId = new CC_ATTACHSCP();
                                    nCmndId.nSCPId = Convert.ToInt16(tokens[1]);
                                    if (3 <= nTokens)
                                    {
                                        nCmndId.nChannelId = Convert.ToInt16(tokens[2]);
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                }
                                break;
                            }
                        // Code 16 needs 14 tokens: the code, a daylight-saving id, then six start
                        // values and six end values, each ordered year, month, day, hour, minute,
                        // second.
                        case 16:
                            {
                                if (14 <= nTokens)
                                {
                                    CC_DAYLIGHT nCmndId = new CC_DAYLIGHT();
                                    nCmndId.nDstID = Convert.ToInt16(tokens[1]);
                                    nCmndId.nSYear = Convert.ToInt16(tokens[2]);
                                    nCmndId.nSMonth = Convert.ToInt16(tokens[3]);
                                    nCmndId.nSDay = Convert.ToInt16(tokens[4]);
                                    nCmndId.nSHh = Convert.ToInt16(tokens[5]);
                                    nCmndId.nSMm = Convert.ToInt16(tokens[6]);
                                    nCmndId.nSSs = Convert.ToInt16(tokens[7]);
                                    nCmndId.nEYear = Convert.ToInt16(tokens[8]);
                                    nCmndId.nEMonth = Convert.ToInt16(tokens[9]);
                                    nCmndId.nEDay = Convert.ToInt16(tokens[10]);
                                    nCmndId.nEHh = Convert.ToInt16(tokens[11]);
                                    nCmndId.nEMm = Convert.ToInt16(tokens[12]);
                                    nCmndId.nESs = Convert.ToInt16(tokens[13]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                }
                                break;
                            }
                        // Code 1116 has the same layout as 16, but tokens[1] is an SCP id.
                        case 1116:
                            {
                                if (14 <= nTokens)
                                {
                                    CC_SCP_DAYLIGHT nCmndId = new CC_SCP_DAYLIGHT();
                                    nCmndId.nScpID = Convert.ToInt16(tokens[1]);
                                    nCmndId.nSYear = Convert.ToInt16(tokens[2]);
                                    nCmndId.nSMonth = Convert.ToInt16(tokens[3]);
                                    nCmndId.nSDay = Convert.ToInt16(tokens[4]);
                                    nCmndId.nSHh = Convert.ToInt16(tokens[5]);
                                    nCmndId.nSMm = Convert.ToInt16(tokens[6]);
                                    nCmndId.nSSs = Convert.ToInt16(tokens[7]);
                                    nCmndId.nEYear = Convert.ToInt16(tokens[8]);
                                    nCmndId.nEMonth = Convert.ToInt16(tokens[9]);
                                    nCmndId.nEDay = Convert.ToInt16(tokens[10]);
                                    nCmndId.nEHh = Convert.ToInt16(tokens[11]);
                                    nCmndId.nEMm = Convert.ToInt16(tokens[12]);
                                    nCmndId.nESs = Convert.ToInt16(tokens[13]);
                                    // This sends under code 16, not 1116, passing the
                                    // CC_SCP_DAYLIGHT structure. Unlike case 16, it calls
                                    // scpGetTagLastPosted with that SCP id after success.
                                    fSuccess = cfg.scpCfgCmndEx(16, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpID);
                                    }
                                }
                                break;
                            }
                        // 37 tokens are needed: code, four header values, then 8 table rows of 4
                        // values each (5 + 32).
                        case 101:
                            {
                                if (37 <= nTokens)
                                {
                                    CC_ICVT nCmndId = new CC_ICVT();
                                    nCmndId.lastModified = Convert.ToInt16(tokens[1]);
                                    nCmndId.number = Convert.ToInt16(tokens[2]);
                                    nCmndId.pri_5pr = Convert.ToInt16(tokens[3]);
                                    nCmndId.sts_5pr = Convert.ToInt16(tokens[4]);
                                    for (index = 0; index < 8; index++)
                                    {
                                        // Row index uses tokens index*4+5 to index*4+8. For
                                        // example, row 2 reads tokens 13, 14, 15 and 16.
                                        nCmndId.table[index].priority = Convert.ToInt16(tokens[index * 4 + 5]);
                                        nCmndId.table[index].status_code = Convert.ToInt16(tokens[index * 4 + 6]);
                                        nCmndId.table[index].res_code_1 = Convert.ToInt16(tokens[index * 4 + 7]);
                                        nCmndId.table[index].res_code_2 = Convert.ToInt16(tokens[index * 4 + 8]);
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                }
                                break;
                            }
                        // Code 102 needs six tokens, up to function_id. The argument block that
                        // follows depends on function_id and needs more tokens.
                        case 102:
                            {
                                if (6 <= nTokens)
                                {
                                    CC_CFMT nCmndId = new CC_CFMT();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.number = Convert.ToInt16(tokens[2]);
                                    nCmndId.facility = Convert.ToInt32(tokens[3]);
                                    nCmndId.offset = Convert.ToInt32(tokens[4]);
                                    nCmndId.function_id = Convert.ToInt16(tokens[5]);
                                    // The function id selects which member of the arg group is
                                    // filled. Only ids 1, 2 and 3 are given argument values.
                                    switch (nCmndId.function_id)
                                    {
                                        case 1:
                                        case 3:
                                            {
                                                // Ids 1 and 3 read twelve sensor values from tokens
                                                // 6-17, so 18 tokens are needed. With fewer, the
                                                // format is still sent with the sensor values unset.
                                                if (18 <= nTokens)
                                                {
                                                    nCmndId.arg.sensor.flags = Convert.ToInt16(tokens[6]);
                                                    nCmndId.arg.sensor.bits = Convert.ToInt16(tokens[7]);
                                                    nCmndId.arg.sensor.pe_ln = Convert.ToInt16(tokens[8]);
                                                    nCmndId.arg.sensor.pe_loc = Convert.ToInt16(tokens[9]);
                                                    nCmndId.arg.sensor.po_ln = Convert.ToInt16(tokens[10]);
                                                    nCmndId.arg.sensor.po_loc = Convert.ToInt16(tokens[11]);
                                                    nCmndId.arg.sensor.fc_ln = Convert.ToInt16(tokens[12]);
                                                    nCmndId.arg.sensor.fc_loc = Convert.ToInt16(tokens[13]);
                                                    nCmndId.arg.sensor.ch_ln = Convert.ToInt16(tokens[14]);
                                                    nCmndId.arg.sensor.ch_loc = Convert.ToInt16(tokens[15]);
                                                    nCmndId.arg.sensor.ic_ln = Convert.ToInt16(tokens[16]);
                                                    nCmndId.arg.sensor.ic_loc = Convert.ToInt16(tokens[17]);
                                                }
                                                break;
                                            }
                                        case 2:
                                            {
                                                // Id 2 reads nine values from tokens 6-14, so 15
                                                // tokens are needed.
                                                if (15 <= nTokens)
                                                {
                                                    nCmndId.arg.mt2_acs.flags = Convert.ToInt16(tokens[6]);
                                                    nCmndId.arg.mt2_acs.min_digits = Convert.ToInt16(tokens[7]);
                                                    nCmndId.arg.mt2_acs.max_digits = Convert.ToInt16(tokens[8]);
                                                    nCmndId.arg.mt2_acs.fc_ln = Convert.ToInt16(tokens[9]);
                                                    nCmndId.arg.mt2_acs.fc_loc = Convert.ToInt16(tokens[10]);
                                                    nCmndId.arg.mt2_acs.ch_ln = Convert.ToInt16(tokens[11]);
                                                    nCmndId.arg.mt2_acs.ch_loc = Convert.ToInt16(tokens[12]);
                                                    nCmndId.arg.mt2_acs.ic_ln = Convert.ToInt16(tokens[13]);
                                                    nCmndId.arg.mt2_acs.ic_loc = Convert.ToInt16(tokens[14]);
                                                }
                                                break;
                                            }
                                        default:
                                            {
                                                // Any other id is replaced with 0 before sending, so
                                                // an unsupported function is sent as 0 rather than
                                                // rejected.
                                                nCmndId.function_id = 0;
                                                break;
                                            }
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                }
                                break;
                            }
                        // Code 103 needs five tokens, through the interval count. Each interval
                        // then takes three more tokens: days, start and end.
                        case 103:
                            {
                                if (5 <= nTokens)
                                {
                                    CC_TZ nCmndId = new CC_TZ();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.number = Convert.ToInt16(tokens[2]);
                                    nCmndId.mode = Convert.ToInt16(tokens[3]);
                                    nCmndId.intervals = Convert.ToInt16(tokens[4]);
                                    // The requested count is first capped at 12 intervals.
                                    if (12 < nCmndId.intervals)
                                    {
                                        nCmndId.intervals = 12;
                                    }
                                    // The count is then reduced to the number of complete triples
                                    // present. For example, a count of 4 with 11 tokens gives
                                    // (11-5)/3 = 2, so only intervals 0 and 1 are read, from
                                    // tokens 5-10.
                                    if ((nTokens - 5) / 3 < nCmndId.intervals)
                                    {
                                        nCmndId.intervals = (short)((nTokens - 5) / 3);
                                    }
                                    // Interval index reads tokens 5+3*index to 7+3*index. With
                                    // intervals already capped, the loop stays within the tokens
                                    // present.
                                    for (index = 0; index < nCmndId.intervals; index++)
                                    {
                                        nCmndId.i[index].i_days = Convert.ToInt16(tokens[5 + index * 3]);
                                        nCmndId.i[index].i_start = Convert.ToInt16(tokens[6 + index * 3]);
                                        nCmndId.i[index].i_end = Convert.ToInt16(tokens[7 + index * 3]);
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                }
                                break;
                            }
                        // Code 104 needs eight tokens: modification value, number, year, month,
                        // day, extend and type mask. There are no optional fields.
                        case 104:
                            {
                                if (8 <= nTokens)
                                {
                                    CC_HOL nCmndId = new CC_HOL();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.number = Convert.ToInt16(tokens[2]);
                                    nCmndId.year = Convert.ToInt16(tokens[3]);
                                    nCmndId.month = Convert.ToInt16(tokens[4]);
                                    nCmndId.day = Convert.ToInt16(tokens[5]);
                                    nCmndId.extend = Convert.ToInt16(tokens[6]);
                                    nCmndId.type_mask = Convert.ToInt16(tokens[7]);

                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                }
                                break;
                            }
                        // Code 105 needs 13 tokens for its fixed fields. Later fields are added
                        // one by one as the line grows longer.
                        case 105:
                            {
                                if (13 <= nTokens)
                                {
                                    CC_ADBS nCmndId = new CC_ADBS();
                                    nCmndId.lastModified = Convert.ToInt16(tokens[1]);
                                    nCmndId.nCards = Convert.ToInt16(tokens[2]);
                                    nCmndId.nAlvl = Convert.ToInt16(tokens[3]);
                                    nCmndId.nPinDigits = Convert.ToInt16(tokens[4]);
                                    nCmndId.bIssueCode = Convert.ToInt16(tokens[5]);
                                    nCmndId.bApbLocation = Convert.ToInt16(tokens[6]);
                                    nCmndId.bActDate = Convert.ToInt16(tokens[7]);
                                    nCmndId.bDeactDate = Convert.ToInt16(tokens[8]);
                                    nCmndId.bVacationDate = Convert.ToInt16(tokens[9]);
                                    nCmndId.bUpgradeDate = Convert.ToInt16(tokens[10]);
                                    nCmndId.bUserLevel = Convert.ToInt16(tokens[11]);
                                    nCmndId.bUseLimit = Convert.ToInt16(tokens[12]);
                                    // tokens 13 and 14 are read only together, so a line of
                                    // exactly 14 tokens sets neither. Each later field needs one
                                    // more token: 16 for the asset group, up to 19 for
                                    // nAlvlUse4Arq.
                                    if (15 <= nTokens)
                                    {
                                        nCmndId.bSupportTimedApb = Convert.ToInt16(tokens[13]);
                                        nCmndId.nTz = Convert.ToInt16(tokens[14]);
                                    }
                                    if (16 <= nTokens) nCmndId.bAssetGroup = Convert.ToInt16(tokens[15]);
                                    if (17 <= nTokens) nCmndId.nHostResponseTimeout = Convert.ToInt16(tokens[16]);
                                    if (18 <= nTokens) nCmndId.nMxmTypeIndex = Convert.ToInt16(tokens[17]);
                                    if (19 <= nTokens) nCmndId.nAlvlUse4Arq = Convert.ToInt16(tokens[18]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                }
                                break;
                            }
                        // Code 1101 is 101 with an SCP id added after the modification value.
                        // Every later position shifts by one, so 38 tokens are needed and row
                        // index starts at index*4+6.
                        case 1101:
                            {
                                if (38 <= nTokens)
                                {
                                    CC_SCP_ICVT nCmndId = new CC_SCP_ICVT();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.nScpID = Convert.ToInt16(tokens[2]);
                                    nCmndId.number = Convert.ToInt16(tokens[3]);
                                    nCmndId.pri_5pr = Convert.ToInt16(tokens[4]);
                                    nCmndId.sts_5pr = Convert.ToInt16(tokens[5]);
                                    for (index = 0; index < 8; index++)
                                    {
                                        nCmndId.table[index].priority = Convert.ToInt16(tokens[index * 4 + 6]);
                                        nCmndId.table[index].status_code = Convert.ToInt16(tokens[index * 4 + 7]);
                                        nCmndId.table[index].res_code_1 = Convert.ToInt16(tokens[index * 4 + 8]);
                                        nCmndId.table[index].res_code_2 = Convert.ToInt16(tokens[index * 4 + 9]);
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpID);
                                    }
                                }
                                break;
                            }
                        // Code 1102 is 102 with an SCP id at tokens[2]. The argument blocks start
                        // at tokens[7] and need 19 or 16 tokens instead of 18 or 15.
                        case 1102:
                            {
                                if (7 <= nTokens)
                                {
                                    CC_SCP_CFMT nCmndId = new CC_SCP_CFMT();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.nScpID = Convert.ToInt16(tokens[2]);
                                    nCmndId.number = Convert.ToInt16(tokens[3]);
                                    nCmndId.facility = Convert.ToInt32(tokens[4]);
                                    nCmndId.offset = Convert.ToInt32(tokens[5]);
                                    nCmndId.function_id = Convert.ToInt16(tokens[6]);
                                    switch (nCmndId.function_id)
                                    {
                                        case 1:
                                        case 3:
                                            {
                                                if (19 <= nTokens)
                                                {
                                                    nCmndId.arg.sensor.flags = Convert.ToInt16(tokens[7]);
                                                    nCmndId.arg.sensor.bits = Convert.ToInt16(tokens[8]);
                                                    nCmndId.arg.sensor.pe_ln = Convert.ToInt16(tokens[9]);
                                                    nCmndId.arg.sensor.pe_loc = Convert.ToInt16(tokens[10]);
                                                    nCmndId.arg.sensor.po_ln = Convert.ToInt16(tokens[11]);
                                                    nCmndId.arg.sensor.po_loc = Convert.ToInt16(tokens[12]);
                                                    nCmndId.arg.sensor.fc_ln = Convert.ToInt16(tokens[13]);
                                                    nCmndId.arg.sensor.fc_loc = Convert.ToInt16(tokens[14]);
                                                    nCmndId.arg.sensor.ch_ln = Convert.ToInt16(tokens[15]);
                                                    nCmndId.arg.sensor.ch_loc = Convert.ToInt16(tokens[16]);
                                                    nCmndId.arg.sensor.ic_ln = Convert.ToInt16(tokens[17]);
                                                    nCmndId.arg.sensor.ic_loc = Convert.ToInt16(tokens[18]);
                                                }
                                                break;
                                            }
                                        case 2:
                                            {
                                                if (16 <= nTokens)
                                                {
                                                    nCmndId.arg.mt2_acs.flags = Convert.ToInt16(tokens[7]);
                                                    nCmndId.arg.mt2_acs.min_digits = Convert.ToInt16(tokens[8]);
                                                    nCmndId.arg.mt2_acs.max_digits = Convert.ToInt16(tokens[9]);
                                                    nCmndId.arg.mt2_acs.fc_ln = Convert.ToInt16(tokens[10]);
                                                    nCmndId.arg.mt2_acs.fc_loc = Convert.ToInt16(tokens[11]);
                                                    nCmndId.arg.mt2_acs.ch_ln = Convert.ToInt16(tokens[12]);
                                                    nCmndId.arg.mt2_acs.ch_loc = Convert.ToInt16(tokens[13]);
                                                    nCmndId.arg.mt2_acs.ic_ln = Convert.ToInt16(tokens[14]);
                                                    nCmndId.arg.mt2_acs.ic_loc = Convert.ToInt16(tokens[15]);
                                                }
                                                break;
                                            }
                                        // As in 102, an unsupported function id is sent as 0. Here
                                        // the send is followed by scpGetTagLastPosted on success.
                                        default:
                                            {
                                                nCmndId.function_id = 0;
                                                break;
                                            }
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpID);
                                    }
                                }
                                break;
                            }
                        // Code 1103 is 103 with an SCP id at tokens[2], so the interval triples
                        // start at tokens[6].
                        case 1103:
                            {
                                if (6 <= nTokens)
                                {
                                    CC_SCP_TZ nCmndId = new CC_SCP_TZ();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.nScpID = Convert.ToInt16(tokens[2]);
                                    nCmndId.number = Convert.ToInt16(tokens[3]);
                                    nCmndId.mode = Convert.ToInt16(tokens[4]);
                                    nCmndId.intervals = Convert.ToInt16(tokens[5]);
                                    if (12 < nCmndId.intervals)
                                    {
                                        nCmndId.intervals = 12;
                                    }
                                    // The cap uses (nTokens-6)/3. For example, 12 tokens allow two
                                    // intervals, read from tokens 6-11.
                                    if ((nTokens - 6) / 3 < nCmndId.intervals)
                                    {
                                        nCmndId.intervals = (short)((nTokens - 6) / 3);
                                    }
                                    for (index = 0; index < nCmndId.intervals; index++)
                                    {
                                        nCmndId.i[index].i_days = Convert.ToInt16(tokens[6 + index * 3]);
                                        nCmndId.i[index].i_start = Convert.ToInt16(tokens[7 + index * 3]);
                                        nCmndId.i[index].i_end = Convert.ToInt16(tokens[8 + index * 3]);
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpID);
                                    }
                                }
                                break;
                            }
                        // Code 1104 is 104 with an SCP id at tokens[2], so nine tokens are needed.
                        case 1104:
                            {
                                if (9 <= nTokens)
                                {
                                    CC_SCP_HOL nCmndId = new CC_SCP_HOL();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.nScpID = Convert.ToInt16(tokens[2]);
                                    nCmndId.number = Convert.ToInt16(tokens[3]);
                                    nCmndId.year = Convert.ToInt16(tokens[4]);
                                    nCmndId.month = Convert.ToInt16(tokens[5]);
                                    nCmndId.day = Convert.ToInt16(tokens[6]);
                                    nCmndId.extend = Convert.ToInt16(tokens[7]);
                                    nCmndId.type_mask = Convert.ToInt16(tokens[8]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpID);
                                    }
                                }
                                break;
                            }
                        // Code 1105 is 105 with an SCP id at tokens[2]. Each optional threshold is
                        // one higher, from 16 up to 20. nCards and lastModified are read as Int32
                        // here.
                        case 1105:
                            {
                                if (14 <= nTokens)
                                {
                                    CC_SCP_ADBS nCmndId = new CC_SCP_ADBS();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.nScpID = Convert.ToInt16(tokens[2]);
                                    nCmndId.nCards = Convert.ToInt32(tokens[3]);
                                    nCmndId.nAlvl = Convert.ToInt16(tokens[4]);
                                    nCmndId.nPinDigits = Convert.ToInt16(tokens[5]);
                                    nCmndId.bIssueCode = Convert.ToInt16(tokens[6]);
                                    nCmndId.bApbLocation = Convert.ToInt16(tokens[7]);
                                    nCmndId.bActDate = Convert.ToInt16(tokens[8]);
                                    nCmndId.bDeactDate = Convert.ToInt16(tokens[9]);
                                    nCmndId.bVacationDate = Convert.ToInt16(tokens[10]);
                                    nCmndId.bUpgradeDate = Convert.ToInt16(tokens[11]);
                                    nCmndId.bUserLevel = Convert.ToInt16(tokens[12]);
                                    nCmndId.bUseLimit = Convert.ToInt16(tokens[13]);
                                    // As in 105, the timed APB flag and its time zone are read
                                    // only as a pair, from tokens 14 and 15.
                                    if (16 <= nTokens)
                                    {
                                        nCmndId.bSupportTimedApb = Convert.ToInt16(tokens[14]);
                                        nCmndId.nTz = Convert.ToInt16(tokens[15]);
                                    }
                                    if (17 <= nTokens) nCmndId.bAssetGroup = Convert.ToInt16(tokens[16]);
                                    if (18 <= nTokens) nCmndId.nHostResponseTimeout = Convert.ToInt16(tokens[17]);
                                    if (19 <= nTokens) nCmndId.nMxmTypeIndex = Convert.ToInt16(tokens[18]);
                                    if (20 <= nTokens) nCmndId.nAlvlUse4Arq = Convert.ToInt16(tokens[19]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpID);
                                    }
                                }
                                break;
                            }
                        // Code 106 needs the modification value and SCP number. The file name in
                        // tokens[3] is optional.
                        case 106:
                            {
                                if (3 <= nTokens)
                                {
                                    CC_ADBC_FILE nCmndId = new CC_ADBC_FILE();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    if (4 <= nTokens)
                                    {
                                        // The name is copied unless it is exactly "NULL". This
                                        // uses the same string.Compare test as case 13.
                                        if (Convert.ToBoolean(string.Compare(tokens[3], "NULL", false)))
                                        {
                                            // Here the copy length is the full token length, so
                                            // the name must fit in file_name. If it does not,
                                            // CopyTo throws and the catch at the end of the switch
                                            // reports it.
                                            tokens[3].CopyTo(0, nCmndId.file_name, 0, tokens[3].Length);
                                        }
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 107 needs 16 tokens. The serial number is given as a low and a high
                        // Int32 in tokens 3 and 4. This case does not call scpGetTagLastPosted.
                        case 107:
                            {
                                if (16 <= nTokens)
                                {
                                    CC_SCP nCmndId = new CC_SCP();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.number = Convert.ToInt16(tokens[2]);
                                    nCmndId.ser_num_low = Convert.ToInt32(tokens[3]);
                                    nCmndId.ser_num_high = Convert.ToInt32(tokens[4]);
                                    nCmndId.rev_major = Convert.ToInt16(tokens[5]);
                                    nCmndId.rev_minor = Convert.ToInt16(tokens[6]);
                                    nCmndId.nMsp1Port = Convert.ToInt16(tokens[7]);
                                    nCmndId.nTransactions = Convert.ToInt32(tokens[8]);
                                    nCmndId.nSio = Convert.ToInt16(tokens[9]);
                                    nCmndId.nMp = Convert.ToInt16(tokens[10]);
                                    nCmndId.nCp = Convert.ToInt16(tokens[11]);
                                    nCmndId.nAcr = Convert.ToInt16(tokens[12]);
                                    nCmndId.nAlvl = Convert.ToInt16(tokens[13]);
                                    nCmndId.nTrgr = Convert.ToInt16(tokens[14]);
                                    nCmndId.nProc = Convert.ToInt16(tokens[15]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                }
                                break;
                            }
                        // Code 1107 extends 107 with GMT offset, DST id, time zone count, holiday
                        // count and the value in tokens[20], so 21 tokens are needed.
                        case 1107:
                            {
                                if (21 <= nTokens)
                                {
                                    CC_SCP_SCP nCmndId = new CC_SCP_SCP();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.number = Convert.ToInt16(tokens[2]);
                                    nCmndId.ser_num_low = Convert.ToInt32(tokens[3]);
                                    nCmndId.ser_num_high = Convert.ToInt32(tokens[4]);
                                    nCmndId.rev_major = Convert.ToInt16(tokens[5]);
                                    nCmndId.rev_minor = Convert.ToInt16(tokens[6]);
                                    nCmndId.nMsp1Port = Convert.ToInt16(tokens[7]);
                                    nCmndId.nTransactions = Convert.ToInt32(tokens[8]);
                                    nCmndId.nSio = Convert.ToInt16(tokens[9]);
                                    nCmndId.nMp = Convert.ToInt16(tokens[10]);
                                    nCmndId.nCp = Convert.ToInt16(tokens[11]);
                                    nCmndId.nAcr = Convert.ToInt16(tokens[12]);
                                    nCmndId.nAlvl = Convert.ToInt16(tokens[13]);
                                    nCmndId.nTrgr = Convert.ToInt16(tokens[14]);
                                    nCmndId.nProc = Convert.ToInt16(tokens[15]);
                                    nCmndId.gmt_offset = Convert.ToInt32(tokens[16]);
                                    nCmndId.nDstID = Convert.ToInt16(tokens[17]);
                                    nCmndId.nTz = Convert.ToInt16(tokens[18]);
                                    nCmndId.nHol = Convert.ToInt16(tokens[19]);
                                    // The guard above already requires 21 tokens, so nMpg is
                                    // always read from tokens[20] on this path.
                                    nCmndId.nMpg = (21 <= nTokens) ? Convert.ToInt16(tokens[20]) : (short)0;
                                    // The transaction limit in tokens[21] is the only optional
                                    // field, and is read when 22 or more tokens are present.
                                    if (22 <= nTokens)
                                    {
                                        nCmndId.nTranLimit = Convert.ToInt32(tokens[21]);
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                }
                                break;
                            }
                        // Code 108 needs six tokens, through the baud rate. The reply time,
                        // protocol and dialect are optional.
                        case 108:
                            {
                                if (6 <= nTokens)
                                {
                                    CC_MSP1 nCmndId = new CC_MSP1();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.msp1_number = Convert.ToInt16(tokens[3]);
                                    nCmndId.port_number = Convert.ToInt16(tokens[4]);
                                    nCmndId.baud_rate = Convert.ToInt32(tokens[5]);
                                    if (7 <= nTokens)
                                    {
                                        nCmndId.reply_time = Convert.ToInt32(tokens[6]);
                                    }
                                    if (8 <= nTokens)
                                    {
                                        nCmndId.nProtocol = Convert.ToInt16(tokens[7]);
                                    }
                                    else
                                    {
                                        // When the protocol or dialect is not given, it is set to
                                        // 0 explicitly rather than relying on the structure's
                                        // initial value.
                                        nCmndId.nProtocol = 0;
                                    }
                                    if (9 <= nTokens)
                                    {
                                        nCmndId.nDialect = Convert.ToInt16(tokens[8]);
                                    }
                                    else
                                    {
                                        nCmndId.nDialect = 0;
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 109 needs 18 tokens, covering everything through flags. The
                        // next-SIO links and the OEM fields are added only as complete groups.
                        case 109:
                            {
                                if (18 <= nTokens)
                                {
                                    CC_SIO nCmndId = new CC_SIO();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.sio_number = Convert.ToInt16(tokens[3]);
                                    nCmndId.nInputs = Convert.ToInt16(tokens[4]);
                                    nCmndId.nOutputs = Convert.ToInt16(tokens[5]);
                                    nCmndId.nReaders = Convert.ToInt16(tokens[6]);
                                    nCmndId.model = Convert.ToInt16(tokens[7]);
                                    nCmndId.revision = Convert.ToInt16(tokens[8]);
                                    nCmndId.ser_num_low = Convert.ToInt32(tokens[9]);
                                    nCmndId.ser_num_high = Convert.ToInt32(tokens[10]);
                                    nCmndId.enable = Convert.ToInt16(tokens[11]);
                                    nCmndId.port = Convert.ToInt16(tokens[12]);
                                    nCmndId.channel_out = Convert.ToInt16(tokens[13]);
                                    nCmndId.channel_in = Convert.ToInt16(tokens[14]);
                                    nCmndId.address = Convert.ToInt16(tokens[15]);
                                    nCmndId.e_max = Convert.ToInt16(tokens[16]);
                                    nCmndId.flags = Convert.ToInt16(tokens[17]);
                                    // The three next-SIO values are read only as a set of three.
                                    // If any of them is missing, all three are set to -1.
                                    if (21 <= nTokens)
                                    {
                                        nCmndId.nSioNextIn = Convert.ToInt16(tokens[18]);
                                        nCmndId.nSioNextOut = Convert.ToInt16(tokens[19]);
                                        nCmndId.nSioNextRdr = Convert.ToInt16(tokens[20]);
                                    }
                                    else
                                    {
                                        nCmndId.nSioNextIn = -1;
                                        nCmndId.nSioNextOut = -1;
                                        nCmndId.nSioNextRdr = -1;
                                    }
                                    // The connect test and OEM code and mask need 24 tokens. With
                                    // 21 to 23 tokens, only the next-SIO values are set.
                                    if (24 <= nTokens)
                                    {
                                        nCmndId.nSioConnectTest = Convert.ToInt16(tokens[21]);
                                        nCmndId.nSioOemCode = Convert.ToInt16(tokens[22]);
                                        nCmndId.nSioOemMask = Convert.ToInt16(tokens[23]);
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 110 configures one input. It needs eight tokens: modification
                        // value, SCP, SIO, input number, ICVT number, debounce and hold time.
                        case 110:
                            {
                                if (8 <= nTokens)
                                {
                                    CC_IP nCmndId = new CC_IP();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.sio_number = Convert.ToInt16(tokens[3]);
                                    nCmndId.input = Convert.ToInt16(tokens[4]);
                                    nCmndId.icvt_num = Convert.ToInt16(tokens[5]);
                                    nCmndId.debounce = Convert.ToInt16(tokens[6]);
                                    nCmndId.hold_time = Convert.ToInt16(tokens[7]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 111 configures one output by SCP, SIO, output number and mode. It
                        // needs six tokens.
                        case 111:
                            {
                                if (6 <= nTokens)
                                {
                                    CC_OP nCmndId = new CC_OP();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.sio_number = Convert.ToInt16(tokens[3]);
                                    nCmndId.output = Convert.ToInt16(tokens[4]);
                                    nCmndId.mode = Convert.ToInt16(tokens[5]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 112 configures one reader by SCP, SIO, reader number, data format,
                        // keypad mode and LED drive mode. It needs eight tokens.
                        case 112:
                            {
                                if (8 <= nTokens)
                                {
                                    CC_RDR nCmndId = new CC_RDR();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.sio_number = Convert.ToInt16(tokens[3]);
                                    nCmndId.reader = Convert.ToInt16(tokens[4]);
                                    nCmndId.dt_fmt = Convert.ToInt16(tokens[5]);
                                    nCmndId.keypad_mode = Convert.ToInt16(tokens[6]);
                                    nCmndId.led_drive_mode = Convert.ToInt16(tokens[7]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 113 needs seven tokens. The mode and the entry and exit delays are
                        // read only as a group of three, so they need ten tokens.
                        case 113:
                            {
                                if (7 <= nTokens)
                                {
                                    CC_MP nCmndId = new CC_MP();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.mp_number = Convert.ToInt16(tokens[3]);
                                    nCmndId.sio_number = Convert.ToInt16(tokens[4]);
                                    nCmndId.ip_number = Convert.ToInt16(tokens[5]);
                                    nCmndId.lf_code = Convert.ToInt16(tokens[6]);
                                    if (10 <= nTokens)
                                    {
                                        nCmndId.mode = Convert.ToInt16(tokens[7]);
                                        nCmndId.delay_entry = Convert.ToInt16(tokens[8]);
                                        nCmndId.delay_exit = Convert.ToInt16(tokens[9]);
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 114 needs six tokens. The default pulse is added when a seventh
                        // token is present.
                        case 114:
                            {
                                if (6 <= nTokens)
                                {
                                    CC_CP nCmndId = new CC_CP();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.cp_number = Convert.ToInt16(tokens[3]);
                                    nCmndId.sio_number = Convert.ToInt16(tokens[4]);
                                    nCmndId.op_number = Convert.ToInt16(tokens[5]);
                                    if (7 <= nTokens)
                                    {
                                        nCmndId.dflt_pulse = Convert.ToInt16(tokens[6]);
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 115 needs 33 tokens for the fixed fields at positions 1-32.
                        // Everything after default_mode is optional and read in nested steps.
                        case 115:
                            {
                                if (33 <= nTokens)
                                {
                                    CC_ACR nCmndId = new CC_ACR();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.acr_number = Convert.ToInt16(tokens[3]);
                                    nCmndId.access_cfg = Convert.ToInt16(tokens[4]);
                                    nCmndId.pair_acr_number = Convert.ToInt16(tokens[5]);
                                    nCmndId.rdr_sio = Convert.ToInt16(tokens[6]);
                                    nCmndId.rdr_number = Convert.ToInt16(tokens[7]);
                                    nCmndId.strk_sio = Convert.ToInt16(tokens[8]);
                                    nCmndId.strk_number = Convert.ToInt16(tokens[9]);
                                    nCmndId.strike_t_min = Convert.ToInt16(tokens[10]);
                                    nCmndId.strike_t_max = Convert.ToInt16(tokens[11]);
                                    nCmndId.strike_mode = Convert.ToInt16(tokens[12]);
                                    nCmndId.door_sio = Convert.ToInt16(tokens[13]);
                                    nCmndId.door_number = Convert.ToInt16(tokens[14]);
                                    nCmndId.dc_held = Convert.ToInt16(tokens[15]);
                                    nCmndId.rex0_sio = Convert.ToInt16(tokens[16]);
                                    nCmndId.rex0_number = Convert.ToInt16(tokens[17]);
                                    nCmndId.rex1_sio = Convert.ToInt16(tokens[18]);
                                    nCmndId.rex1_number = Convert.ToInt16(tokens[19]);
                                    nCmndId.rex_tzmask[0] = Convert.ToInt16(tokens[20]);
                                    nCmndId.rex_tzmask[1] = Convert.ToInt16(tokens[21]);
                                    nCmndId.altrdr_sio = Convert.ToInt16(tokens[22]);
                                    nCmndId.altrdr_number = Convert.ToInt16(tokens[23]);
                                    nCmndId.altrdr_spec = Convert.ToInt16(tokens[24]);
                                    nCmndId.cd_format = Convert.ToInt16(tokens[25]);
                                    nCmndId.apb_mode = Convert.ToInt16(tokens[26]);
                                    nCmndId.apb_in = Convert.ToInt16(tokens[27]);
                                    nCmndId.apb_to = Convert.ToInt16(tokens[28]);
                                    nCmndId.spare = Convert.ToInt16(tokens[29]);
                                    nCmndId.actl_flags = Convert.ToInt16(tokens[30]);
                                    nCmndId.offline_mode = Convert.ToInt16(tokens[31]);
                                    nCmndId.default_mode = Convert.ToInt16(tokens[32]);
                                    // The optional ACR fields are added at 34, 36, 38, 39 and 40
                                    // tokens. Because the steps are nested, a field is read only
                                    // when every earlier step is also present. pre_alarm and
                                    // apb_delay come as a pair, as do strk_t2 and dc_held2.
                                    if (34 <= nTokens)
                                    {
                                        nCmndId.default_led_mode = Convert.ToInt16(tokens[33]);
                                        if (36 <= nTokens)
                                        {
                                            nCmndId.pre_alarm = Convert.ToInt16(tokens[34]);
                                            nCmndId.apb_delay = Convert.ToInt16(tokens[35]);
                                            if (38 <= nTokens)
                                            {
                                                nCmndId.strk_t2 = Convert.ToInt16(tokens[36]);
                                                nCmndId.dc_held2 = Convert.ToInt16(tokens[37]);
                                                if (39 <= nTokens)
                                                {
                                                    nCmndId.strk_follow_pulse = Convert.ToInt16(tokens[38]);
                                                    if (40 <= nTokens)
                                                    {
                                                        nCmndId.strk_follow_delay = Convert.ToInt16(tokens[39]);
                                                    }
                                                    else
                                                    {
                                                        // With exactly 39 tokens, strk_follow_delay is set
                                                        // to 0 explicitly. With fewer than 39 tokens it is
                                                        // not touched.
                                                        nCmndId.strk_follow_delay = 0;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 116 needs four tokens. Any further tokens become time zone entries
                        // of the access level, in order.
                        case 116:
                            {
                                if (4 <= nTokens)
                                {
                                    CC_ALVL nCmndId = new CC_ALVL();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.alvl_number = Convert.ToInt16(tokens[3]);
                                    // At most 64 entries are read, and no more than the tokens
                                    // present. For example, 10 tokens fill tz[0..5] from tokens
                                    // 4-9, and the rest stay as constructed.
                                    for (index = 0; (index < 64) && (index < nTokens - 4); index++)
                                    {
                                        nCmndId.tz[index] = Convert.ToInt16(tokens[index + 4]);
                                    }

                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 124 needs 16 tokens: SCP, level number, an activation time and a
                        // deactivation time (each year, month, day, hour, minute, second), and the
                        // escort code.
                        case 124:
                            {

                                if (16 <= nTokens)
                                {
                                    CC_ALVL_SPC nCmndId = new CC_ALVL_SPC();
                                    nCmndId.nScpNumber = Convert.ToInt16(tokens[1]);
                                    nCmndId.nAlvlNumber = Convert.ToInt16(tokens[2]);
                                    nCmndId.nActYear = Convert.ToInt16(tokens[3]);
                                    nCmndId.nActMonth = Convert.ToInt16(tokens[4]);
                                    nCmndId.nActDay = Convert.ToInt16(tokens[5]);
                                    nCmndId.nActHh = Convert.ToInt16(tokens[6]);
                                    nCmndId.nActMm = Convert.ToInt16(tokens[7]);
                                    nCmndId.nActSs = Convert.ToInt16(tokens[8]);
                                    nCmndId.nDactYear = Convert.ToInt16(tokens[9]);
                                    nCmndId.nDactMonth = Convert.ToInt16(tokens[10]);
                                    nCmndId.nDactDay = Convert.ToInt16(tokens[11]);
                                    nCmndId.nDactHh = Convert.ToInt16(tokens[12]);
                                    nCmndId.nDactMm = Convert.ToInt16(tokens[13]);
                                    nCmndId.nDactSs = Convert.ToInt16(tokens[14]);
                                    nCmndId.nEscortCode = Convert.ToInt16(tokens[15]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpNumber);
                                    }
                                }

                                break;
                            }
                        // Code 151 needs six tokens. Flags are read as Int32, and the limit and
                        // time as Int16.
                        case 151:
                            {
                                if (6 <= nTokens)
                                {
                                    CC_ACRLOGDENY nCmndId = new CC_ACRLOGDENY();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.acr_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.nLpdFlags = Convert.ToInt32(tokens[3]);
                                    nCmndId.nLpdLimit= Convert.ToInt16(tokens[4]);
                                    nCmndId.nLpdTime = Convert.ToInt16(tokens[5]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                
                                break; }
                        // Code 117 needs 19 tokens: header values in 1-10, four trigger variables
                        // in 11-14 and four arguments in 15-18.
                        case 117:
                            {
                                if (19 <= nTokens)
                                {
                                    CC_TRGR nCmndId = new CC_TRGR();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.trgr_number = Convert.ToInt16(tokens[3]);
                                    nCmndId.command = Convert.ToInt16(tokens[4]);
                                    nCmndId.proc_num = Convert.ToInt16(tokens[5]);
                                    nCmndId.src_type = Convert.ToInt16(tokens[6]);
                                    nCmndId.src_number = Convert.ToInt16(tokens[7]);
                                    nCmndId.tran_type = Convert.ToInt16(tokens[8]);
                                    nCmndId.code_map = Convert.ToInt32(tokens[9]);
                                    nCmndId.timezone = Convert.ToInt16(tokens[10]);
                                    nCmndId.trig_var[0] = Convert.ToInt16(tokens[11]);
                                    nCmndId.trig_var[1] = Convert.ToInt16(tokens[12]);
                                    nCmndId.trig_var[2] = Convert.ToInt16(tokens[13]);
                                    nCmndId.trig_var[3] = Convert.ToInt16(tokens[14]);
                                    nCmndId.arg[0] = Convert.ToInt16(tokens[15]);
                                    nCmndId.arg[1] = Convert.ToInt16(tokens[16]);
                                    nCmndId.arg[2] = Convert.ToInt16(tokens[17]);
                                    nCmndId.arg[3] = Convert.ToInt16(tokens[18]);
                                   
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break; }
                        // Code 1117 differs from 117 only in code_map, which is two Int64 values
                        // in tokens 9 and 10. Every later position shifts by one, so 20 tokens are
                        // needed.
                        case 1117:
                            {
                                if (20 <= nTokens)
                                {
                                    CC_TRGR_128 nCmndId = new CC_TRGR_128();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.trgr_number = Convert.ToInt16(tokens[3]);
                                    nCmndId.command = Convert.ToInt16(tokens[4]);
                                    nCmndId.proc_num = Convert.ToInt16(tokens[5]);
                                    nCmndId.src_type = Convert.ToInt16(tokens[6]);
                                    nCmndId.src_number = Convert.ToInt16(tokens[7]);
                                    nCmndId.tran_type = Convert.ToInt16(tokens[8]);
                                    nCmndId.code_map[0] = Convert.ToInt64(tokens[9]);
                                    nCmndId.code_map[1] = Convert.ToInt64(tokens[10]);
                                    nCmndId.timezone = Convert.ToInt16(tokens[11]);
                                    nCmndId.trig_var[0] = Convert.ToInt16(tokens[12]);
                                    nCmndId.trig_var[1] = Convert.ToInt16(tokens[13]);
                                    nCmndId.trig_var[2] = Convert.ToInt16(tokens[14]);
                                    nCmndId.trig_var[3] = Convert.ToInt16(tokens[15]);
                                    nCmndId.arg[0] = Convert.ToInt16(tokens[16]);
                                    nCmndId.arg[1] = Convert.ToInt16(tokens[17]);
                                    nCmndId.arg[2] = Convert.ToInt16(tokens[18]);
                                    nCmndId.arg[3] = Convert.ToInt16(tokens[19]);

                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 118 needs five tokens for the header (modification value, SCP,
                        // procedure and action type). The action's own values start at tokens[6]
                        // for most types, and at tokens[5] for the dial strings and the delay.
                        case 118:
                            {
                                if (5 <= nTokens)
                                {
                                    CC_ACTN nCmndId;
                                    // This inner try reports its own errors with a message box, so
                                    // the outer catch never sees an exception from an action line.
                                    // fSuccess stays false and the failure is still logged after
                                    // the switch.
                                    try
                                    {
                                        // The constructor is passed only the low byte of the
                                        // action type, which is the same value the switch below
                                        // dispatches on. For example, 262 gives 262 & 0xff = 6,
                                        // which selects the unlock branch.
                                        nCmndId = new CC_ACTN((short)(Convert.ToInt16(tokens[4]) & 0xff));
                                        nCmndId.hdr.lastModified = Convert.ToInt32(tokens[1]);
                                        nCmndId.hdr.scp_number = Convert.ToInt16(tokens[2]);
                                        nCmndId.hdr.proc_number = Convert.ToInt16(tokens[3]);
                                        // The header keeps the full action type, high bits
                                        // included, while only the low byte picks the branch. A
                                        // value like 262 is therefore stored as 262 but handled as
                                        // type 6.
                                        int nActionType = Convert.ToInt32(tokens[4]);
                                        nCmndId.hdr.action_type = (short)nActionType;
                                        // Each branch fills one member of the action and sets
                                        // fSuccess to true only if its own token count is met.
                                        // fSuccess here means the action is complete enough to
                                        // send, not that it was sent.
                                        switch (nActionType & 0xff)
                                        {
                                            case 1:
                                                {
                                                    // Two-value actions such as this one read tokens 6
                                                    // and 7 and need eight tokens. tokens[5] is not read
                                                    // by these types.
                                                    if (8 <= nTokens)
                                                    {
                                                        nCmndId.mp_mask.mp_number = Convert.ToInt16(tokens[6]);
                                                        nCmndId.mp_mask.set_clear = Convert.ToInt16(tokens[7]);
                                                        fSuccess = true;
                                                    }
                                                    break;
                                                }
                                            case 2:
                                                {
                                                    // The control point action needs eleven tokens for
                                                    // its five values in tokens 6-10.
                                                    if (11 <= nTokens)
                                                    {

                                                        nCmndId.cp_ctl.cp_number = Convert.ToInt16(tokens[6]);
                                                        nCmndId.cp_ctl.command = Convert.ToInt16(tokens[7]);
                                                        nCmndId.cp_ctl.on_time = Convert.ToInt16(tokens[8]);
                                                        nCmndId.cp_ctl.off_time = Convert.ToInt16(tokens[9]);
                                                        nCmndId.cp_ctl.repeat = Convert.ToInt16(tokens[10]);
                                                        fSuccess = true;
                                                    }
                                                    break;
                                                }
                                            case 3:
                                                {
                                                    if (8 <= nTokens)
                                                    {
                                                        nCmndId.acr_mode.acr_number = Convert.ToInt16(tokens[6]);
                                                        nCmndId.acr_mode.acr_mode = Convert.ToInt16(tokens[7]);
                                                        fSuccess = true;
                                                    }
                                                    break;
                                                }
                                            case 4:
                                                {
                                                    if (8 <= nTokens)
                                                    {
                                                        nCmndId.fo_mask.acr_number = Convert.ToInt16(tokens[6]);
                                                        nCmndId.fo_mask.set_clear = Convert.ToInt16(tokens[7]);
                                                        fSuccess = true;
                                                    }
                                                    break;
                                                }
                                            case 5:
                                                {
                                                    if (8 <= nTokens)
                                                    {
                                                        nCmndId.ho_mask.acr_number = Convert.ToInt16(tokens[6]);
                                                        nCmndId.ho_mask.set_clear = Convert.ToInt16(tokens[7]);
                                                        fSuccess = true;
                                                    }
                                                    break;
                                                }
                                            case 6:
                                                {
                                                    // Unlock needs only the ACR number in tokens[6]. The
                                                    // floor number is added at eight tokens, and the
                                                    // three timing values together at eleven.
                                                    if (7 <= nTokens)
                                                    {
                                                        nCmndId.unlock.acr_number = Convert.ToInt16(tokens[6]);
                                                        if (8 <= nTokens)
                                                        {
                                                            nCmndId.unlock.floor_number = Convert.ToInt16(tokens[7]);
                                                        }
                                                        if (11 <= nTokens)
                                                        {
                                                            nCmndId.unlock.strk_tm = Convert.ToInt16(tokens[8]);
                                                            nCmndId.unlock.t_held = Convert.ToInt16(tokens[9]);
                                                            nCmndId.unlock.t_held_pre = Convert.ToInt16(tokens[10]);
                                                        }
                                                        fSuccess = true;
                                                    }
                                                    break;
                                                }
                                            case 7:
                                                {
                                                    if (8 <= nTokens)
                                                    {
                                                        nCmndId.proc.proc_number = Convert.ToInt16(tokens[6]);
                                                        nCmndId.proc.command = Convert.ToInt16(tokens[7]);
                                                        fSuccess = true;
                                                    }
                                                    break;
                                                }
                                            case 8:
                                                {
                                                    if (8 <= nTokens)
                                                    {
                                                        nCmndId.tv_ctl.tv_number = Convert.ToInt16(tokens[6]);
                                                        nCmndId.tv_ctl.set_clear = Convert.ToInt16(tokens[7]);
                                                        fSuccess = true;
                                                    }
                                                    break;
                                                }
                                            case 9:
                                                {
                                                    if (8 <= nTokens)
                                                    {
                                                        nCmndId.tz_ctl.tz_number = Convert.ToInt16(tokens[6]);
                                                        nCmndId.tz_ctl.command = Convert.ToInt16(tokens[7]);
                                                        fSuccess = true;
                                                    }
                                                    break;
                                                }
                                            case 10:
                                                {
                                                    if (8 <= nTokens)
                                                    {
                                                        nCmndId.led_mode.acr_number = Convert.ToInt16(tokens[6]);
                                                        nCmndId.led_mode.led_mode = Convert.ToInt16(tokens[7]);
                                                        fSuccess = true;
                                                    }
                                                    break;
                                                }
                                            case 11:
                                                {
                                                    // The cardholder id is read as Int32 and is
                                                    // required. The APB area in tokens[7] is optional.
                                                    if (7 <= nTokens)
                                                    {
                                                        nCmndId.apb_free.cardholder_id = Convert.ToInt32(tokens[6]);
                                                        if (8 <= nTokens)
                                                        {
                                                            // The area is converted as Int32 and then cast to
                                                            // short.
                                                            nCmndId.apb_free.apb_area = (short)Convert.ToInt32(tokens[7]);

                                                        }
                                                        fSuccess = true;
                                                    }
                                                    break;
                                                }
                                            case 12:
                                                {
                                                    // Dial strings take their text from tokens[5], not
                                                    // tokens[6]. Six tokens are enough.
                                                    if (6 <= nTokens)
                                                    {
                                                        // Tokens can return an empty string for a quoted ""
                                                        // field, so this check can be false. In that case
                                                        // the string buffer is left as constructed and the
                                                        // action is still sent.
                                                        if (!String.IsNullOrEmpty (tokens[5]))
                                                        {
                                                        tokens[5].CopyTo(0, nCmndId.dial_str.str,0, Math.Min(nCmndId.dial_str.str.Length, tokens[5].Length));  
                                                        }
                                                       
                                                        fSuccess = true;

                                                    }
                                                    break;
                                                }

                                            // Type 21 is the same as type 12, but it fills the
                                            // alternate dial string buffer.
                                            case 21:
                                                {
                                                    if (6 <= nTokens)
                                                    {
                                                        if (!String.IsNullOrEmpty (tokens[5]))
                                                        {
                                                        tokens[5].CopyTo(0, nCmndId.dial_str_alt.str, 0, Math.Min(nCmndId.dial_str_alt.str.Length, tokens[5].Length)); 
                                                        }
                                                      
                                                        fSuccess = true;

                                                    }
                                                    break;
                                                }
                                            // The hex output action needs ten tokens: baud, port
                                            // and channel in tokens 6-8, and the data text in
                                            // tokens[9].
                                            case 13:
                                                {
                                                    if (10 <= nTokens)
                                                    {
                                                        nCmndId.hexout.baud = Convert.ToInt32(tokens[6]);
                                                        nCmndId.hexout.port = Convert.ToInt16(tokens[7]);
                                                        nCmndId.hexout.channel = Convert.ToInt16(tokens[8]);
                                                        string hexvalue = "test";
                                                        // Characters are copied up to the length of the data
                                                        // buffer. Each character is stored before it is
                                                        // tested, so the first non-hex character is also
                                                        // stored and copying stops after it. For example,
                                                        // "3FZ1" stores '3', 'F' and 'Z'.
                                                        for(index=0;index<Math.Min(tokens[9].Length,nCmndId.hexout.data.GetLength(0));index++)
                                                        {
                                                            nCmndId.hexout.data[index] = tokens[9][index];
                                                            hexvalue = tokens[9].Substring(index, 1);
                                                            byte test;
                                                            if(!byte.TryParse(hexvalue, System.Globalization.NumberStyles.HexNumber, null, out test))
                                                            {
                                                                break;
                                                            }
                                                        }
                                                        
                                                        fSuccess = true;
                                                    }
                                                    break;
                                                }
                                            case 14:
                                                {
                                                    // The MPG set action needs nine tokens: group
                                                    // number, command and one argument.
                                                    if (9 <= nTokens)
                                                    {
                                                        nCmndId.mpg_set.mpg_number = Convert.ToInt16(tokens[6]);
                                                        nCmndId.mpg_set.command = Convert.ToInt16(tokens[7]);
                                                        nCmndId.mpg_set.arg1 = Convert.ToInt16(tokens[8]);
                                                        fSuccess = true;
                                                    }
                                                    break;
                                                }
                                            case 15:
                                                {
                                                    if (9 <= nTokens)
                                                    {
                                                        nCmndId.mpg_test_mask.mpg_number = Convert.ToInt16(tokens[6]);
                                                        nCmndId.mpg_test_mask.action_prefix_ifz = Convert.ToInt16(tokens[7]);
                                                        nCmndId.mpg_test_mask.action_prefix_ifnz = Convert.ToInt16(tokens[8]);
                                                        fSuccess = true;
                                                    }
                                                    break;
                                                }
                                            case 16:
                                                {
                                                    if (9 <= nTokens)
                                                    {
                                                        nCmndId.mpg_test_active.mpg_number = Convert.ToInt16(tokens[6]);
                                                        nCmndId.mpg_test_active.action_prefix_ifnoactive = Convert.ToInt16(tokens[7]);
                                                        nCmndId.mpg_test_active.action_prefix_ifactive = Convert.ToInt16(tokens[8]);
                                                        fSuccess = true;
                                                    }
                                                    break;
                                                }
                                            case 17:
                                                {
                                                    if (9 <= nTokens)
                                                    {
                                                        nCmndId.area_set.area_number = Convert.ToInt16(tokens[6]);
                                                        nCmndId.area_set.command = Convert.ToInt16(tokens[7]);
                                                        nCmndId.area_set.occ_set = Convert.ToInt32(tokens[8]);
                                                        fSuccess = true;
                                                    }
                                                    break;
                                                }
                                            case 18:
                                                {
                                                    // The abort action needs only the ACR number, so
                                                    // seven tokens are enough.
                                                    if (7 <= nTokens)
                                                    {
                                                        nCmndId.acr_abort.acr_number = Convert.ToInt16(tokens[6]);
                                                        fSuccess = true;
                                                    }
                                                    break;
                                                }
                                            case 19:
                                                {
                                                    // The temporary reader LED action needs thirteen
                                                    // tokens. The last four values are converted as
                                                    // Int32 and then cast to short.
                                                    if (13 <= nTokens)
                                                    {
                                                        nCmndId.rled_tmp.acr_number = Convert.ToInt16(tokens[6]);
                                                        nCmndId.rled_tmp.color_on = Convert.ToInt16(tokens[7]);
                                                        nCmndId.rled_tmp.color_off = Convert.ToInt16(tokens[8]);
                                                        nCmndId.rled_tmp.ticks_on = (short)Convert.ToInt32(tokens[9]);
                                                        nCmndId.rled_tmp.ticks_off = (short)Convert.ToInt32(tokens[10]);
                                                        nCmndId.rled_tmp.repeat = (short)Convert.ToInt32(tokens[11]);
                                                        nCmndId.rled_tmp.beeps = (short)Convert.ToInt32(tokens[12]);
                                                        fSuccess = true;
                                                    }
                                                    break;
                                                }
                                            case 20:
                                                {
                                                    // The LCD text action needs thirteen tokens for its
                                                    // numeric fields. The text itself in tokens[13] is
                                                    // optional.
                                                    if (13 <= nTokens)
                                                    {
                                                        nCmndId.lcd_text.term_number = Convert.ToInt16(tokens[6]);
                                                        nCmndId.lcd_text.type = Convert.ToInt16(tokens[7]);
                                                        nCmndId.lcd_text.temp_time = Convert.ToInt16(tokens[8]);
                                                        nCmndId.lcd_text.tone = Convert.ToInt16(tokens[9]);
                                                        nCmndId.lcd_text.tone_time = Convert.ToInt16(tokens[10]);
                                                        nCmndId.lcd_text.row = Convert.ToInt16(tokens[11]);
                                                        nCmndId.lcd_text.column = Convert.ToInt16(tokens[12]);

                                                        if (14 <= nTokens)
                                                        {
                                                            if (!String.IsNullOrEmpty(tokens[13]))
                                                            {
                                                                tokens[13].CopyTo(0, nCmndId.lcd_text.text, 0, Math.Min(nCmndId.lcd_text.text.Length, tokens[13].Length));
                                                            }
                                                        }
                                                        

                                                        fSuccess = true;
                                                    }
                                                    break;
                                                }
                                            case 23:
                                                {
                                                    // The IPS set action needs eleven tokens: IPS
                                                    // number, command and three arguments.
                                                    if (11 <= nTokens)
                                                    {
                                                        nCmndId.ips_set.nIpsNumber = Convert.ToInt16(tokens[6]);
                                                        nCmndId.ips_set.nCommand = Convert.ToInt16(tokens[7]);
                                                        nCmndId.ips_set.nArg1 = Convert.ToInt16(tokens[8]);
                                                        nCmndId.ips_set.nArg2 = Convert.ToInt16(tokens[9]);
                                                        nCmndId.ips_set.nArg3 = Convert.ToInt16(tokens[10]);
                                                        fSuccess = true;
                                                    }
                                                    break;
                                                }
                                            // The delay action reads its time from tokens[5], so
                                            // six tokens are enough.
                                            case 127:
                                                {
                                                    if (6 <= nTokens)
                                                    {
                                                        nCmndId.delay.delay_time = Convert.ToInt16(tokens[5]);
                                                        fSuccess = true;
                                                    }
                                                    break;
                                                }
                                            // Type 0 sends the header with no action values.
                                            case 0:
                                                {
                                                    fSuccess = true;
                                                    break;
                                                }
                                            // Type 22 never sets fSuccess, so such an action is
                                            // not sent and the line is logged as failed. The same
                                            // is true for any low byte not listed here.
                                            case 22:
                                                {
                                                    break;
                                                }
                                            default:
                                                break;
                                        }
                                        // The action is sent only when its branch accepted it.
                                        // After a successful send, scpGetTagLastPosted receives
                                        // the SCP number from the header.
                                        if (fSuccess)
                                        {
                                            fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                            if (fSuccess)
                                            {
                                                SCPDLL.scpGetTagLastPosted(nCmndId.hdr.scp_number);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // The message includes the whole command line and the
                                        // exception text. The method then continues and logs the
                                        // line as failed, because fSuccess is still false.
                                        MessageBox.Show(string.Format("Command:{0}\nError: {1} ", command,ex.ToString()), "Command Parse Error");
                                    }
                                }
                                break;
                            }
                        // Code 119 needs seven tokens: modification value, SCP, first and last
                        // procedure, action type and an Int32 argument.
                        case 119:
                            {
                                if (7 <= nTokens)
                                {
                                    CC_ACTNREM nCmndId = new CC_ACTNREM();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.cProcFirst = Convert.ToInt16(tokens[3]);
                                    nCmndId.cProcLast = Convert.ToInt16(tokens[4]);
                                    nCmndId.cActionType = Convert.ToInt16(tokens[5]);
                                    nCmndId.arg = Convert.ToInt32(tokens[6]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 120 needs five tokens, through the count in tokens[4]. The count
                        // gives the number of pairs that follow, each pair being two list entries.
                        case 120:
                            {
                                if (5 <= nTokens)
                                {
                                    CC_MPG nCmndId = new CC_MPG();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.mpg_number = Convert.ToInt16(tokens[3]);
                                    index = Convert.ToInt16(tokens[4]);
                                    // The count is reduced to the number of complete pairs
                                    // present. For example, a count of 3 with 9 tokens gives 6 >
                                    // 4, so index becomes (9-5)/2 = 2.
                                    if (index * 2 > (nTokens-5))
                                    {
                                        index = (nTokens-5) / 2;
                                    }
                                    // The count is also capped at 128 pairs. nMpCount holds pairs,
                                    // while the loop fills twice that many list entries. In the
                                    // example above, nMpList[0..3] comes from tokens 5-8.
                                    index = (index > 128) ? 128 : index;
                                    nCmndId.nMpCount = (short)index;
                                    for (int i = 0; i < index * 2; i++)
                                    {
                                        nCmndId.nMpList[i] = Convert.ToInt16(tokens[i + 5]);
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 2220 needs four tokens: SCP id, IPS count and point count.
                        case 2220:
                            {
                                if (4 <= nTokens)
                                {
                                    CC_IPS_ALLOC nCmndId = new CC_IPS_ALLOC();

                                    nCmndId.nScpId = Convert.ToInt16(tokens[1]);
                                    nCmndId.nIpsCount = Convert.ToInt16(tokens[2]);
                                    nCmndId.nPtCount = Convert.ToInt16(tokens[3]);

                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpId );
                                    }
                                }
                                
                                break;
                            }
                        // Code 2221 needs 30 tokens: five header values, sixteen procedure values
                        // in tokens 6-21 and eight arguments in tokens 22-29.
                        case 2221:
                            {
                                if (30 <= nTokens)
                                {
                                    CC_IPS_CONFIG nCmndId = new CC_IPS_CONFIG();

                                    nCmndId.nScpId = Convert.ToInt16(tokens[1]);
                                    nCmndId.nIpsNumber = Convert.ToInt16(tokens[2]);
                                    nCmndId.nIpsDfltState = Convert.ToInt16(tokens[3]);
                                    nCmndId.nEntryDelay = Convert.ToInt16(tokens[4]);
                                    nCmndId.nExitDelay = Convert.ToInt16(tokens[5]);


                                    for (index = 0; index < 16; index++)
                                    {
                                        nCmndId.nIpsProc[index] = Convert.ToInt16(tokens[6 + index]);
                                    }
                                    for (index = 0; index < 8; index++)
                                    {
                                        nCmndId.nArgList[index] = Convert.ToInt16(tokens[22 + index]);
                                    }

                                    // The SIA fields are added in steps. Reporting and account id
                                    // come at 32 tokens, the alternate account and group number at
                                    // 34, and the Int32 timeout at 35.
                                    if (32 <= nTokens)
                                    {
                                        nCmndId.nSiaReporting = Convert.ToInt16(tokens[30]);
                                        nCmndId.nSiaAccountId = Convert.ToInt16(tokens[31]);
                                    }
                                    if (34 <= nTokens)
                                    {
                                        nCmndId.nSiaAccountIdAlt = Convert.ToInt16(tokens[32]);
                                        nCmndId.nSiaGroupNum = Convert.ToInt16(tokens[33]);
                                    }
                                    if (35 <= nTokens)
                                    {
                                        nCmndId.nSiaTimeout = Convert.ToInt32(tokens[34]);
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpId);
                                    }
                                }
                                break;
                            }
                        // Code 2222 needs five tokens, through the point count. Each point then
                        // takes three tokens: type, number and flags.
                        case 2222:
                            {
                                if (5 <= nTokens)
                                {
                                    CC_IPS_POINTS nCmndId = new CC_IPS_POINTS();

                                    nCmndId.nScpId = Convert.ToInt16(tokens[1]);
                                    nCmndId.nIpsNumber = Convert.ToInt16(tokens[2]);
                                    nCmndId.nIpsPtAddCommand = Convert.ToInt16(tokens[3]);
                                    nCmndId.nIpsPtCount = Convert.ToInt16(tokens[4]);
                                    index = Convert.ToInt32(tokens[4]);
                                    // The count from tokens[4] is reduced to the complete triples
                                    // present, then capped at 128. For example, a count of 5 with
                                    // 14 tokens gives 15 > 9, so 3 points are read from tokens
                                    // 5-13.
                                    if (index * 3 > (nTokens - 5))
                                    {
                                        index = (nTokens - 5) / 3;
                                    }
                                    index = (index > 128) ? 128 : index;
                                    // The count that is sent replaces the value read from
                                    // tokens[4], so it matches the number of points actually
                                    // filled.
                                    nCmndId.nIpsPtCount = (short)index;
                                    for (int i = 0; i < index; i++)
                                    {
                                        nCmndId.nPointSpec[i].nPointType = Convert.ToInt16(tokens[5 + i * 3]);
                                        nCmndId.nPointSpec[i].nPointNumber = Convert.ToInt16(tokens[5 + i * 3 + 1]);
                                        nCmndId.nPointSpec[i].nPointFlags = Convert.ToInt16(tokens[5 + i * 3 + 2]);
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpId);
                                    }
                                }
                                break;
                            }
                        // Code 2223 adds SIA data to each point. A point here takes six tokens:
                        // type, number, flags, zone number, SIA point type and state designators.
                        case 2223:
                            {
                                if (5 <= nTokens)
                                {
                                    CC_IPS_POINTS_SIA nCmndId = new CC_IPS_POINTS_SIA();

                                    nCmndId.nScpId = Convert.ToInt16(tokens[1]);
                                    nCmndId.nIpsNumber = Convert.ToInt16(tokens[2]);
                                    nCmndId.nIpsPtAddCommand = Convert.ToInt16(tokens[3]);
                                    nCmndId.nIpsPtCount = Convert.ToInt16(tokens[4]);
                                    // The reduction below divides the remaining tokens by 3 and
                                    // caps the result at 128 points.
                                    index = Convert.ToInt16(tokens[4]);
                                    if (index * 3 > (nTokens - 5))
                                    {
                                        index = (nTokens - 5) / 3;
                                    }
                                    index = (index > 128) ? 128 : index;
                                    nCmndId.nIpsPtCount = (short)index;
                                    for (int i = 0; i < index; i++)
                                    {
                                        nCmndId.nPointSpec[i].nPointType = Convert.ToInt16(tokens[5 + i * 6]);
                                        nCmndId.nPointSpec[i].nPointNumber = Convert.ToInt16(tokens[5 + i * 6 + 1]);
                                        nCmndId.nPointSpec[i].nPointFlags = Convert.ToInt16(tokens[5 + i * 6 + 2]);
                                        nCmndId.nPointSpec[i].nSiaZoneNumber = Convert.ToInt16(tokens[5 + i * 6 + 3]);
                                        // Only the first character of the SIA point type token is
                                        // kept.
                                        nCmndId.nPointSpec[i].cSiaPointType = tokens[5 + i * 6 + 4][0];
                                        // State designator text is copied only when it is 16
                                        // characters or fewer. In that case a new 16-character
                                        // array replaces the field first. Longer text leaves the
                                        // field as it was.
                                        if (tokens[5 + i * 6 + 5].Length <= 16)
                                        {
                                            nCmndId.nPointSpec[i].cSiaStateDesignates = new char[16];
                                            tokens[5 + i * 6 + 5].CopyTo(0, nCmndId.nPointSpec[i].cSiaStateDesignates, 0, tokens[5 + i * 6 + 5].Length);
                                        }

                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpId);
                                    }
                                }
                                break;
                            }
                        // Code 125 needs six tokens. The point name in tokens[5] is cut to the
                        // length of cPointName.
                        case 125:
                            {
                                if (6 <= nTokens)
                                {
                                    CC_POINT_NAME nCmndId = new CC_POINT_NAME();
                                    nCmndId.nScpId = Convert.ToInt16(tokens[1]);
                                    nCmndId.nUseNames = Convert.ToInt16(tokens[2]);
                                    nCmndId.nPointType = Convert.ToInt16(tokens[3]);
                                    nCmndId.nPointNumber = Convert.ToInt16(tokens[4]);
                                    tokens[5].CopyTo(0, nCmndId.cPointName, 0, Math.Min(nCmndId.cPointName.Length, tokens[5].Length));
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpId);
                                    }
                                }
                                break;
                            }
                        // Code 121 needs eleven tokens. The four occupancy counts in tokens 7-10
                        // are read as Int32.
                        case 121:
                            {
                                if (11 <= nTokens)
                                {
                                    CC_AREA nCmndId = new CC_AREA();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.area_number = Convert.ToInt16(tokens[3]);
                                    nCmndId.multi_occupancy = Convert.ToInt16(tokens[4]);
                                    nCmndId.access_control = Convert.ToInt16(tokens[5]);
                                    nCmndId.occ_control = Convert.ToInt16(tokens[6]);
                                    nCmndId.occ_set = Convert.ToInt32(tokens[7]);
                                    nCmndId.occ_max = Convert.ToInt32(tokens[8]);
                                    nCmndId.occ_up = Convert.ToInt32(tokens[9]);
                                    nCmndId.occ_down = Convert.ToInt32(tokens[10]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 1121 extends 121 with a special occupancy set, an Int64 custodian
                        // and three relay values, so 16 tokens are needed.
                        case 1121:
                            {
                                if (16 <= nTokens)
                                {
                                    CC_AREA_SPC nCmndId = new CC_AREA_SPC();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.area_number = Convert.ToInt16(tokens[3]);
                                    nCmndId.multi_occupancy = Convert.ToInt16(tokens[4]);
                                    nCmndId.access_control = Convert.ToInt16(tokens[5]);
                                    nCmndId.occ_control = Convert.ToInt16(tokens[6]);
                                    nCmndId.occ_set = Convert.ToInt32(tokens[7]);
                                    nCmndId.occ_max = Convert.ToInt32(tokens[8]);
                                    nCmndId.occ_up = Convert.ToInt32(tokens[9]);
                                    nCmndId.occ_down = Convert.ToInt32(tokens[10]);
                                    nCmndId.occ_set_spc = Convert.ToInt32(tokens[11]);
                                    nCmndId.custodian = Convert.ToInt64(tokens[12]);
                                    nCmndId.nAppRqRlySio = Convert.ToInt16(tokens[13]);
                                    nCmndId.nAppRqRlyNum = Convert.ToInt16(tokens[14]);
                                    nCmndId.nAppRqRlyDly = Convert.ToInt16(tokens[15]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 501 needs five tokens: modification value, SCP number, maximum
                        // elevator levels and maximum floors.
                        case 501:
                            {
                                if (5 <= nTokens)
                                {
                                    CC_ELALVLSPC nCmndId = new CC_ELALVLSPC();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.max_elalvl = Convert.ToInt16(tokens[3]);
                                    nCmndId.max_floors = Convert.ToInt16(tokens[4]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 502 works like 116, but allows up to 128 time zone entries from
                        // tokens[4] on.
                        case 502:
                            {
                                if (4 <= nTokens)
                                {
                                    CC_ELALVL nCmndId = new CC_ELALVL();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.el_number = Convert.ToInt16(tokens[3]);
                                    // For example, 7 tokens fill tz[0..2] from tokens 4-6. Entries
                                    // past that keep their constructed values.
                                    for (index = 0; (index < 128) && (index < nTokens - 4); index++)
                                    {
                                        nCmndId.tz[index] = Convert.ToInt16(tokens[index + 4]);
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 122 needs eleven tokens. The two RDI line values are read only as a
                        // pair, which needs 13 tokens.
                        case 122:
                            {
                                if (11 <= nTokens)
                                {
                                    CC_RLEDSPC nCmndId = new CC_RLEDSPC();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.led_mode = Convert.ToInt16(tokens[3]);
                                    nCmndId.rled_id = Convert.ToInt16(tokens[4]);
                                    nCmndId.on_color = Convert.ToInt16(tokens[5]);
                                    nCmndId.off_color = Convert.ToInt16(tokens[6]);
                                    nCmndId.on_time = Convert.ToInt16(tokens[7]);
                                    nCmndId.off_time = Convert.ToInt16(tokens[8]);
                                    nCmndId.repeat_count = Convert.ToInt16(tokens[9]);
                                    nCmndId.beep_count = Convert.ToInt16(tokens[10]);
                                    if (13 <= nTokens)
                                    {
                                        nCmndId.rdiLine1 = Convert.ToInt16(tokens[11]);
                                        nCmndId.rdiLine2 = Convert.ToInt16(tokens[12]);
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 123 needs six tokens. The text line in tokens[5] is cut to the
                        // length of cTextLine.
                        case 123:
                            {
                                if (6 <= nTokens)
                                {
                                    CC_RTXTSPC nCmndId = new CC_RTXTSPC();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.nMaxLines = Convert.ToInt16(tokens[2]);
                                    nCmndId.nArg = Convert.ToInt32(tokens[3]);
                                    nCmndId.nLineIndex = Convert.ToInt16(tokens[4]);
                                    tokens[5].CopyTo(0, nCmndId.cTextLine, 0, Math.Min(nCmndId.cTextLine.Length, tokens[5].Length));
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 1141 needs 15 tokens. tokens[5] is a string of decimal digits, one
                        // per ACR, and tokens 11-14 hold four Int32 arguments.
                        case 1141:
                            {
                                if (15 <= nTokens)
                                {
                                    System.Text.ASCIIEncoding asciiEncoding = new System.Text.ASCIIEncoding();
                                    CC_UCMND nCmndId = new CC_UCMND();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.nUCmndId = Convert.ToInt16(tokens[3]);
                                    // At most six characters of the command code are copied.
                                    tokens[4].CopyTo(0, nCmndId.cCmndCode, 0, Math.Min(6, tokens[4].Length));
                                    // Every ACR entry is first set to 2, so ACRs not named in
                                    // tokens[5] end up with 2 rather than 0.
                                    for (index = 0; index < 64; index++)
                                    {
                                        nCmndId.cAcrList[index] = 2;
                                    }
                                    // Each character is converted on its own as a decimal number.
                                    // For example, "0120" gives entries 0, 1, 2, 0, and the rest
                                    // stay 2. A non-digit character makes Convert.ToByte throw,
                                    // and the outer catch reports the line.
                                    for (index = 0; (index < nCmndId.cAcrList.Length) && (index < tokens[5].Length); index++)
                                    {
                                        nCmndId.cAcrList[index] = Convert.ToByte(Convert.ToString(tokens[5][index]));
                                    }
                                    nCmndId.nIdMode = Convert.ToInt16(tokens[6]);
                                    nCmndId.nAuthorityFlags = Convert.ToInt32(tokens[7]);
                                    nCmndId.nAccessDelay = Convert.ToInt16(tokens[8]);
                                    nCmndId.nUsrLevel = Convert.ToInt16(tokens[9]);
                                    nCmndId.nAccLevel = Convert.ToInt16(tokens[10]);
                                    for (index = 0; index < 4; index++)
                                    {
                                        nCmndId.nArgs[index] = Convert.ToInt32(tokens[11 + index]);
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 1142 needs six tokens. The macro text in tokens[5] is cut to the
                        // length of cMacro.
                        case 1142:
                            {
                                if (6 <= nTokens)
                                {
                                    CC_UCMND_MACRO nCmndId = new CC_UCMND_MACRO();
                                    nCmndId.nScpId = Convert.ToInt16(tokens[1]);
                                    nCmndId.nAcr = Convert.ToInt16(tokens[2]);
                                    nCmndId.nType = Convert.ToInt16(tokens[3]);
                                    nCmndId.nKeySpec = Convert.ToInt16(tokens[4]);
                                    tokens[5].CopyTo(0, nCmndId.cMacro, 0, Math.Min(nCmndId.cMacro.Length, tokens[5].Length));
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpId);
                                    }
                                }
                                break;
                            }
                        // Code 1143 needs 13 tokens for three blocks of code map and levels. The
                        // display spec in tokens[13] is optional.
                        case 1143:
                            {
                                if (13 <= nTokens)
                                {
                                    CC_UCMND_BURGX nCmndId = new CC_UCMND_BURGX();
                                    nCmndId.nScpId = Convert.ToInt16(tokens[1]);
                                    nCmndId.nAcr = Convert.ToInt16(tokens[2]);
                                    nCmndId.nUCmndId = Convert.ToInt16(tokens[3]);
                                    nCmndId.nDfltMpg = Convert.ToInt16(tokens[4]);
                                    nCmndId.nCMap0 = Convert.ToInt16(tokens[5]);
                                    nCmndId.nAccDelay = Convert.ToInt16(tokens[6]);
                                    nCmndId.nCMap1 = Convert.ToInt16(tokens[7]);
                                    nCmndId.nUsrLevel1 = Convert.ToInt16(tokens[8]);
                                    nCmndId.nAccLevel1 = Convert.ToInt16(tokens[9]);
                                    nCmndId.nCMap2 = Convert.ToInt16(tokens[10]);
                                    nCmndId.nUsrLevel2 = Convert.ToInt16(tokens[11]);
                                    nCmndId.nAccLevel2 = Convert.ToInt16(tokens[12]);
                                    if (14 <= nTokens)
                                    {
                                        nCmndId.nDisplaySpec = Convert.ToInt16(tokens[13]);
                                    }

                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpId);
                                    }
                                }
                                break;
                            }
                        // Code 1144 needs six tokens. The background text in tokens[5] is cut to
                        // the length of cBkgdText.
                        case 1144:
                            {
                                if (6 <= nTokens)
                                {
                                    CC_UCMND_BKGD nCmndId = new CC_UCMND_BKGD();
                                    nCmndId.nScpId = Convert.ToInt16(tokens[1]);
                                    nCmndId.nAcr = Convert.ToInt16(tokens[2]);
                                    nCmndId.nBkgdSpec = Convert.ToInt16(tokens[3]);
                                    nCmndId.nBkgdIndex = Convert.ToInt16(tokens[4]);
                                    tokens[5].CopyTo(0, nCmndId.cBkgdText, 0, Math.Min(nCmndId.cBkgdText.Length, tokens[5].Length));

                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpId);
                                    }
                                }
                                break;
                            }
                        // Code 203 is the only case that calls scpCfgCmndEx with no structure. Any
                        // tokens after the code are ignored.
                        case 203:
                            {
                                fSuccess = cfg.scpCfgCmndEx(nCommand);
                                break;
                            }
                        // tokens[1] is read before the count check, which works because the outer
                        // guard ensures two tokens. Nothing is sent unless a file name follows in
                        // tokens[2].
                        case 206:
                            {
                                CC_FIRMWARE nCmndId = new CC_FIRMWARE();
                                nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                if (3 <= nTokens)
                                {
                                    tokens[2].CopyTo(0, nCmndId.file_name, 0, Math.Min(nCmndId.file_name.Length, tokens[2].Length));
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 209 sends nothing when tokens[1] is exactly "NULL", so such a line
                        // returns false. The mode and SCP id are read only as a pair.
                        case 209:
                            {
                                CC_CONFIGSAVE nCmndId = new CC_CONFIGSAVE();
                                {
                                    if (2 <= nTokens)
                                    {
                                        if (Convert.ToBoolean(string.Compare(tokens[1], "NULL", false)))
                                        {
                                        
                                            tokens[1].CopyTo(0, nCmndId.file_name, 0, Math.Min(nCmndId.file_name.Length, tokens[1].Length));
                                            if (4 <= nTokens)
                                            {
                                                nCmndId.nMode = Convert.ToInt16(tokens[2]);
                                                nCmndId.nScpId = Convert.ToInt16(tokens[3]);
                                            }
                                            fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                        }
                                    }
                                }
                                break;
                            }
                        // Code 210 copies a file name from tokens[1] and sends it, unless the name
                        // is exactly "NULL". This case has no braces of its own, unlike the
                        // others.
                        case 210:
                            if (2 <= nTokens)
                            {
                               if( Convert.ToBoolean( string.Compare(tokens[1], "NULL", false)))
                               {
                                  
                                    CC_CONFIGDELTA nCmndId = new CC_CONFIGDELTA();
                                    tokens[1].CopyTo(0, nCmndId.file_name, 0, Math.Min(nCmndId.file_name.Length, tokens[1].Length));
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);

                             }

                            }

                            break;
                        // Code 211 needs four tokens: SCP number, driver value and command.
                        case 211:
                            {
                                if (4 <= nTokens)
                                {
                                    CC_DUALPORTCONTROL nCmndId = new CC_DUALPORTCONTROL();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.nHcpDriver = Convert.ToInt16(tokens[2]);
                                    nCmndId.command = Convert.ToInt16(tokens[3]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 212 needs three tokens. Commands 1 and 2 also take a hex key in
                        // tokens[3] and send nothing without it. Any other command is sent with no
                        // key.
                        case 212:
                            {
                                if (3 <= nTokens)
                                {
                                    CC_AESCTL nCmndId = new CC_AESCTL();
                                    nCmndId.nScpId = Convert.ToInt16(tokens[1]);
                                    nCmndId.nAesCommand = Convert.ToInt16(tokens[2]);
                                    if ((nCmndId.nAesCommand == 1) || (nCmndId.nAesCommand == 2))
                                    {
                                        if (4 <= nTokens)
                                        {
                                            // A leading "0x" or "0X" is removed once, so both
                                            // "0x0A1B" and "0A1B" are accepted.
                                            if (tokens[3].StartsWith("0x", System.StringComparison.OrdinalIgnoreCase))
                                            {
                                                tokens[3] = tokens[3].Substring(2);
                                            }
                                            // The key text is read two characters at a time, and
                                            // each pair goes into slot index/2. For example,
                                            // "0A1B2C" fills cAesKey[0..2] with 0x0A, 0x1B and
                                            // 0x2C. With an odd number of characters, the last
                                            // Substring runs past the end and throws, and the
                                            // outer catch reports it.
                                            for (index =0; index <=  (tokens[3].Length - 1); index++, index++)
                                            {
                                                string strAesKey = tokens[3].Substring(index, 2);

                                                // If a pair is itself "0x", stripping it leaves an
                                                // empty string. TryParse then fails, so that slot is
                                                // skipped.
                                                if (strAesKey.StartsWith("0x", System.StringComparison.OrdinalIgnoreCase))
                                                {
                                                    strAesKey = strAesKey.Substring(2, strAesKey.Length - 2);

                                                }

                                                byte test;
                                                // A pair that is not valid hex is skipped, leaving
                                                // that key slot unchanged. Later pairs still go to
                                                // their own slots, so positions do not shift.
                                                if (byte.TryParse(strAesKey, System.Globalization.NumberStyles.HexNumber, null, out test))
                                                {
                                                    nCmndId.cAesKey[(index / 2)] = Convert.ToChar(test);
                                                }
                                            }
                                            fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                        }
                                    }
                                    else
                                    {
                                        fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    }
                                    // The SCP id is passed to scpGetTagLastPosted after a
                                    // successful send, whichever command was given.
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpId);
                                    }
                                }
                                break;
                            }
                        // Code 213 needs five tokens. The two file names in tokens 3 and 4 are
                        // each cut to the length of their buffers.
                        case 213:
                            {
                                CC_AESTEST nCmndId = new CC_AESTEST();
                                if ( 5 <= nTokens)
                                {
                                    nCmndId.nScpId = Convert.ToInt16(tokens[1]);
                                    nCmndId.nAesTestCode = Convert.ToInt16(tokens[2]);
                                    tokens[3].CopyTo(0, nCmndId.cAesTestFile, 0, Math.Min(nCmndId.cAesTestFile.Length, tokens[3].Length));
                                    tokens[4].CopyTo(0, nCmndId.cAesResultFile, 0, Math.Min(nCmndId.cAesResultFile.Length, tokens[4].Length));
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpId);
                                    }
                                }
                                break;
                            }
                         // Code 127 needs four tokens. With command 1, the key comes from
                         // tokens[4] in the same way as case 212.
                         case 127:
                            {
                                if (4 <= nTokens)
                                {
                                    CC_SIOAESCTL nCmndId = new CC_SIOAESCTL();
                                    nCmndId.nScpId = Convert.ToInt16(tokens[1]);
                                    nCmndId.sio_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.nAesCommand = Convert.ToInt16(tokens[3]);

                                    if (nCmndId.nAesCommand == 1)
                                    {
                                        if (5 <= nTokens)
                                        {
                                            if (tokens[4].StartsWith("0x", System.StringComparison.OrdinalIgnoreCase))
                                            {
                                                tokens[4] = tokens[4].Substring(2);
                                            }
                                            for (index = 0; index <= (tokens[4].Length - 1); index++, index++)
                                            {
                                                string strAesKey = tokens[4].Substring(index, 2);
                                                
                                                if (strAesKey.StartsWith("0x", System.StringComparison.OrdinalIgnoreCase))
                                                {
                                                    strAesKey = strAesKey.Substring(2, strAesKey.Length - 2);

                                                }

                                                byte test;
                                                if (byte.TryParse(strAesKey, System.Globalization.NumberStyles.HexNumber, null, out test))
                                                {
                                                    nCmndId.cAesKey[(index / 2)] = Convert.ToChar(test);
                                                }
                                            }
                                           
                                        }
                                        // Unlike case 212, command 1 is sent even without a fifth
                                        // token, with the key left as constructed. This case does
                                        // not call scpGetTagLastPosted.
                                        fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    }
                                    else
                                    {
                                        fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    }
                                }

                                break;
                            }
                        // Code 128 needs six tokens. The address strings in tokens 3 and 4 are
                        // copied as text, cut to the length of their buffers.
                        case 128:
                            {
                                if (6 <= nTokens)
                                {
                                    CC_SIO_NETWORK nCmndId = new CC_SIO_NETWORK();
                                    nCmndId.nScpId = Convert.ToInt16(tokens[1]);
                                    nCmndId.sio_number = Convert.ToInt16(tokens[2]);
                                    tokens[3].CopyTo(0, nCmndId.cIpAddr, 0, Math.Min(tokens[3].Length, nCmndId.cIpAddr.Length));
                                    tokens[4].CopyTo(0, nCmndId.cMacAddr, 0, Math.Min(tokens[4].Length, nCmndId.cMacAddr.Length));
                                    nCmndId.nMode = Convert.ToInt16(tokens[5]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                }
                                break;
                            }
                        // Code 214 needs three tokens: SCP id and poll mode. It does not call
                        // scpGetTagLastPosted.
                        case 214:
                            {
                                if (3 <= nTokens)
                                {
                                    CC_POLLMODE nCmndId = new CC_POLLMODE();
                                    nCmndId.nScpId = Convert.ToInt16(tokens[1]);
                                    nCmndId.nPollMode = Convert.ToInt16(tokens[2]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                }
                                break;
                            }
                        // Code 316 needs three tokens: SCP number and OEM code.
                        case 316:
                            {
                                if (3 <= nTokens)
                                {
                                    CC_OEMCODE nCmndId = new CC_OEMCODE();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.oem_code = Convert.ToInt16(tokens[2]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 317 needs three tokens. The password is copied unless it is exactly
                        // "NULL". That literal leaves the buffer as constructed, but the command
                        // is still sent.
                        case 317:
                            {
                                if (3 <= nTokens)
                                {
                                    CC_PASSWORD nCmndId = new CC_PASSWORD();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    if (Convert.ToBoolean(string.Compare(tokens[2], "NULL", false)))
                                    {
                                        tokens[2].CopyTo(0, nCmndId.password, 0,
                                        Math.Min(nCmndId.password.Length, tokens[2].Length));
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 319 reads the cardholder id as Int32. The codes 2319 and 3319 that
                        // follow are the same command with Double and Int64 ids, each in its own
                        // structure.
                        case 319:
                            {
                                if (3 <= nTokens)
                                {
                                    CC_APBFREEPASS nCmndId = new CC_APBFREEPASS();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.cardholder_id = Convert.ToInt32(tokens[2]);
                                    if (4 <= nTokens)
                                    {
                                        nCmndId.apb_area = Convert.ToInt16(tokens[3]);
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        case 2319:
                            {
                                if (3 <= nTokens)
                                {
                                    CC_APBFREEPASSDBL nCmndId = new CC_APBFREEPASSDBL();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.cardholder_id = Convert.ToDouble(tokens[2]);
                                    if (4 <= nTokens)
                                    {
                                        nCmndId.apb_area = Convert.ToInt16(tokens[3]);
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 3319 is code 319 with an Int64 cardholder id.
                        case 3319:
                            {
                                if (3 <= nTokens)
                                {
                                    CC_APBFREEPASSI64 nCmndId = new CC_APBFREEPASSI64();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.cardholder_id = Convert.ToInt64(tokens[2]);
                                    if (4 <= nTokens)
                                    {
                                        nCmndId.apb_area = Convert.ToInt16(tokens[3]);
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 323 needs four tokens: SCP number, Int32 cardholder id and new
                        // limit. The codes 2323 and 3323 below use Double and Int64 ids.
                        case 323:
                            {
                                if (4 <= nTokens)
                                {
                                    CC_USELIMIT nCmndId = new CC_USELIMIT();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.cardholder_id = Convert.ToInt32(tokens[2]);
                                    nCmndId.new_limit = Convert.ToInt16(tokens[3]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        case 2323:
                            {
                                if (4 <= nTokens)
                                {
                                    CC_USELIMITDBL nCmndId = new CC_USELIMITDBL();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.cardholder_id = Convert.ToDouble(tokens[2]);
                                    nCmndId.new_limit = Convert.ToInt16(tokens[3]);
                                    fSuccess = cfg.scpCfgCmndEx(2323, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        case 3323:
                            {
                                if (4 <= nTokens)
                                {
                                    CC_USELIMITI64 nCmndId = new CC_USELIMITI64();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.cardholder_id = Convert.ToInt64(tokens[2]);
                                    nCmndId.new_limit = Convert.ToInt16(tokens[3]);
                                    fSuccess = cfg.scpCfgCmndEx(3323, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 318 needs three tokens. It is sent with the literal code 318, which
                        // equals nCommand on this path.
                        case 318:
                            {
                                if (3 <= nTokens)
                                {
                                    CC_SCPID nCmndId = new CC_SCPID();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.scp_id = Convert.ToInt16(tokens[2]);
                                    fSuccess = cfg.scpCfgCmndEx(318, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Codes 301 and 302 need only the SCP number, which the outer two-token
                        // guard already ensures.
                        case 301:
                            {
                                CC_RESET nCmndId = new CC_RESET();
                                nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                fSuccess = cfg.scpCfgCmndEx(301, nCmndId);
                                if (fSuccess)
                                {
                                    SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                }
                                break;
                            }
                        case 302:
                            {
                                CC_TIME nCmndId = new CC_TIME();
                                nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                fSuccess = cfg.scpCfgCmndEx(302, nCmndId);
                                if (fSuccess)
                                {
                                    SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                }
                                break;
                            }
                        // Code 304 needs 22 tokens: five header values, the PIN text in tokens[6],
                        // six access levels in 7-12 and nine card values in 13-21.
                        case 304:
                            {
                                if (22 <= nTokens)
                                {
                                    CC_ADBC_RECORD nCmndId = new CC_ADBC_RECORD();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.flags = Convert.ToInt16(tokens[3]);
                                    nCmndId.card_number = Convert.ToInt32(tokens[4]);
                                    nCmndId.issue_code = Convert.ToInt16(tokens[5]);
                                    // The PIN is kept as text and cut to the length of the pin
                                    // buffer. Leading zeros survive because it is not converted to
                                    // a number.
                                    tokens[6].CopyTo(0, nCmndId.pin, 0, Math.Min(nCmndId.pin.Length, tokens[6].Length));
                                    nCmndId.alvl[0] = Convert.ToInt16(tokens[7]);
                                    nCmndId.alvl[1] = Convert.ToInt16(tokens[8]);
                                    nCmndId.alvl[2] = Convert.ToInt16(tokens[9]);
                                    nCmndId.alvl[3] = Convert.ToInt16(tokens[10]);
                                    nCmndId.alvl[4] = Convert.ToInt16(tokens[11]);
                                    nCmndId.alvl[5] = Convert.ToInt16(tokens[12]);
                                    nCmndId.apb_loc = Convert.ToInt16(tokens[13]);
                                    nCmndId.use_count = Convert.ToInt16(tokens[14]);
                                    nCmndId.act_date = Convert.ToInt16(tokens[15]);
                                    nCmndId.dact_date = Convert.ToInt16(tokens[16]);
                                    nCmndId.vac_date = Convert.ToInt16(tokens[17]);
                                    nCmndId.vac_days = Convert.ToInt16(tokens[18]);
                                    nCmndId.tmp_date = Convert.ToInt16(tokens[19]);
                                    nCmndId.tmp_days = Convert.ToInt16(tokens[20]);
                                    nCmndId.user_level = Convert.ToInt16(tokens[21]);

                                    if (22 < nTokens)
                                    {
                                        // Tokens past 21 become access-level entries, up to 64 of
                                        // them. For example, 30 tokens fill alvl_prec[0..7] from
                                        // tokens 22-29.
                                        for (index = 0; (index < nTokens - 22) && (index < 64); index++)
                                        {
                                            nCmndId.alvl_prec[index] = Convert.ToInt16(tokens[index + 22]);
                                        }
                                    }
                                    // The asset group sits just after the 64 entry positions, at
                                    // tokens[86], so it needs 87 tokens.
                                    if (86 < nTokens) nCmndId.asset_group = Convert.ToInt16(tokens[86]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 1304 needs 48 tokens: seven leading values, 32 access levels in
                        // tokens 7-38 and nine card values in 39-47.
                        case 1304:
                            {
                                if (48 <= nTokens)
                                {
                                    CC_ADBC_RECORD32 nCmndId = new CC_ADBC_RECORD32();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.flags = Convert.ToInt16(tokens[3]);
                                    nCmndId.card_number = Convert.ToInt32(tokens[4]);
                                    nCmndId.issue_code = Convert.ToInt16(tokens[5]);
                                    tokens[6].CopyTo(0, nCmndId.pin, 0, Math.Min(nCmndId.pin.Length, tokens[6].Length));
                                    for (index = 0; index < 32; index++)
                                    {
                                        nCmndId.alvl[index] = Convert.ToInt16(tokens[7 + index]);
                                    }
                                    nCmndId.apb_loc = Convert.ToInt16(tokens[39]);
                                    nCmndId.use_count = Convert.ToInt16(tokens[40]);
                                    nCmndId.act_date = Convert.ToInt16(tokens[41]);
                                    nCmndId.dact_date = Convert.ToInt16(tokens[42]);
                                    nCmndId.vac_date = Convert.ToInt16(tokens[43]);
                                    nCmndId.vac_days = Convert.ToInt16(tokens[44]);
                                    nCmndId.tmp_date = Convert.ToInt16(tokens[45]);
                                    nCmndId.tmp_days = Convert.ToInt16(tokens[46]);
                                    nCmndId.user_level = Convert.ToInt16(tokens[47]);
                                    // Up to 64 more entries come from tokens[48] on. The asset
                                    // group follows at tokens[112] (48 + 64), so it needs 113
                                    // tokens.
                                    for (index = 0; (index < nTokens - 48) && (index < 64); index++)
                                    {
                                        nCmndId.alvl_prec[index] = Convert.ToInt16(tokens[index + 48]);
                                    }
                                    if (112 < nTokens) nCmndId.asset_group = Convert.ToInt16(tokens[112]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 2304 has the same layout as 1304, but the card number is read as
                        // Double.
                        case 2304:
                            {
                                if (48 <= nTokens)
                                {
                                  
                                    CC_ADBC_R32DBL nCmndId = new CC_ADBC_R32DBL();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.flags = Convert.ToInt16(tokens[3]);
                                    nCmndId.card_number = Convert.ToDouble(tokens[4]);
                                    nCmndId.issue_code = Convert.ToInt16(tokens[5]);
                                    tokens[6].CopyTo(0, nCmndId.pin, 0, Math.Min(nCmndId.pin.Length, tokens[6].Length));
                                    for (index = 0; index < 32; index++)
                                    {
                                        nCmndId.alvl[index] = Convert.ToInt16(tokens[7 + index]);
                                    }
                                    nCmndId.apb_loc = Convert.ToInt16(tokens[39]);
                                    nCmndId.use_count = Convert.ToInt16(tokens[40]);
                                    nCmndId.act_date = Convert.ToInt16(tokens[41]);
                                    nCmndId.dact_date = Convert.ToInt16(tokens[42]);
                                    nCmndId.vac_date = Convert.ToInt16(tokens[43]);
                                    nCmndId.vac_days = Convert.ToInt16(tokens[44]);
                                    nCmndId.tmp_date = Convert.ToInt16(tokens[45]);
                                    nCmndId.tmp_days = Convert.ToInt16(tokens[46]);
                                    nCmndId.user_level = Convert.ToInt16(tokens[47]);
                                    for (index = 0; (index < nTokens - 48) && (index < 64); index++)
                                    {
                                        nCmndId.alvl_prec[index] = Convert.ToInt16(tokens[index + 48]);
                                    }
                                    if (112 < nTokens) nCmndId.asset_group = Convert.ToInt16(tokens[112]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 3304 has the same layout as 1304, but the card number is read as
                        // Int64.
                        case 3304:
                            {
                                if (48 <= nTokens)
                                {
                                    CC_ADBC_I64 nCmndId = new CC_ADBC_I64();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.flags = Convert.ToInt16(tokens[3]);
                                    nCmndId.card_number = Convert.ToInt64(tokens[4]);
                                    nCmndId.issue_code = Convert.ToInt16(tokens[5]);
                                    tokens[6].CopyTo(0, nCmndId.pin, 0, Math.Min(nCmndId.pin.Length, tokens[6].Length));
                                    for (index = 0; index < 32; index++)
                                    {
                                        nCmndId.alvl[index] = Convert.ToInt16(tokens[7 + index]);
                                    }
                                    nCmndId.apb_loc = Convert.ToInt16(tokens[39]);
                                    nCmndId.use_count = Convert.ToInt16(tokens[40]);
                                    nCmndId.act_date = Convert.ToInt16(tokens[41]);
                                    nCmndId.dact_date = Convert.ToInt16(tokens[42]);
                                    nCmndId.vac_date = Convert.ToInt16(tokens[43]);
                                    nCmndId.vac_days = Convert.ToInt16(tokens[44]);
                                    nCmndId.tmp_date = Convert.ToInt16(tokens[45]);
                                    nCmndId.tmp_days = Convert.ToInt16(tokens[46]);
                                    nCmndId.user_level = Convert.ToInt16(tokens[47]);
                                    for (index = 0; (index < nTokens - 48) && (index < 64); index++)
                                    {
                                        nCmndId.alvl_prec[index] = Convert.ToInt16(tokens[index + 48]);
                                    }
                                    if (112 < nTokens) nCmndId.asset_group = Convert.ToInt16(tokens[112]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 4304 needs 55 tokens. It has the layout of 3304, with Int32
                        // activation and deactivation times in tokens 41 and 42, and eight user
                        // levels in tokens 47-54 instead of one.
                        case 4304:
                            {
                                if (55 <= nTokens)
                                {
                                    CC_ADBC_I64DT nCmndId = new CC_ADBC_I64DT();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.flags = Convert.ToInt16(tokens[3]);
                                    nCmndId.card_number = Convert.ToInt64(tokens[4]);
                                    nCmndId.issue_code = Convert.ToInt16(tokens[5]);
                                    tokens[6].CopyTo(0, nCmndId.pin, 0, Math.Min(nCmndId.pin.Length, tokens[6].Length));
                                    for (index = 0; index < 32; index++)
                                    {
                                        nCmndId.alvl[index] = Convert.ToInt16(tokens[7 + index]);
                                    }
                                    nCmndId.apb_loc = Convert.ToInt16(tokens[39]);
                                    nCmndId.use_count = Convert.ToInt16(tokens[40]);
                                    nCmndId.act_time = Convert.ToInt32(tokens[41]);
                                    nCmndId.dact_time = Convert.ToInt32(tokens[42]);
                                    nCmndId.vac_date = Convert.ToInt16(tokens[43]);
                                    nCmndId.vac_days = Convert.ToInt16(tokens[44]);
                                    nCmndId.tmp_date = Convert.ToInt16(tokens[45]);
                                    nCmndId.tmp_days = Convert.ToInt16(tokens[46]);
                                    for (index = 0; index < 8; index++)
                                    {
                                        nCmndId.user_level[index] = Convert.ToInt16(tokens[47 + index]);
                                    }
                                    // The entries start at tokens[55] this time, and the asset
                                    // group at tokens[119] (55 + 64).
                                    for (index = 0; (index < nTokens - 55) && (index < 64); index++)
                                    {
                                        nCmndId.alvl_prec[index] = Convert.ToInt16(tokens[index + 55]);
                                    }
                                    if (119 < nTokens) nCmndId.asset_group = Convert.ToInt16(tokens[119]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 5304 has the layout of 4304, but issue_code is read as Int32.
                        case 5304:
                            {
                                if (55 <= nTokens)
                                {
                                    CC_ADBC_I64DTIC32 nCmndId = new CC_ADBC_I64DTIC32();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.flags = Convert.ToInt16(tokens[3]);
                                    nCmndId.card_number = Convert.ToInt64(tokens[4]);
                                    nCmndId.issue_code = Convert.ToInt32(tokens[5]);
                                    tokens[6].CopyTo(0, nCmndId.pin, 0, Math.Min(nCmndId.pin.Length, tokens[6].Length));
                                    for (index = 0; index < 32; index++)
                                    {
                                        nCmndId.alvl[index] = Convert.ToInt16(tokens[7 + index]);
                                    }
                                    nCmndId.apb_loc = Convert.ToInt16(tokens[39]);
                                    nCmndId.use_count = Convert.ToInt16(tokens[40]);
                                    nCmndId.act_time = Convert.ToInt32(tokens[41]);
                                    nCmndId.dact_time = Convert.ToInt32(tokens[42]);
                                    nCmndId.vac_date = Convert.ToInt16(tokens[43]);
                                    nCmndId.vac_days = Convert.ToInt16(tokens[44]);
                                    nCmndId.tmp_date = Convert.ToInt16(tokens[45]);
                                    nCmndId.tmp_days = Convert.ToInt16(tokens[46]);
                                    for (index = 0; index < 8; index++)
                                    {
                                        nCmndId.user_level[index] = Convert.ToInt16(tokens[47 + index]);
                                    }
                                    for (index = 0; (index < nTokens - 55) && (index < 64); index++)
                                    {
                                        nCmndId.alvl_prec[index] = Convert.ToInt16(tokens[index + 55]);
                                    }
                                    if (119 < nTokens) nCmndId.asset_group = Convert.ToInt16(tokens[119]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 6304 needs 151 tokens: seven leading values, 128 access levels in
                        // tokens 7-134, eight card values in 135-142 and eight user levels in
                        // 143-150.
                        case 6304:
                            {
                                if (151 <= nTokens)
                                {
                                    CC_ADBC_I64DTIC32A128 nCmndId = new CC_ADBC_I64DTIC32A128();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.flags = Convert.ToInt16(tokens[3]);
                                    nCmndId.card_number = Convert.ToInt64(tokens[4]);
                                    nCmndId.issue_code = Convert.ToInt32(tokens[5]);
                                    tokens[6].CopyTo(0, nCmndId.pin, 0, Math.Min(nCmndId.pin.Length, tokens[6].Length));
                                    for (index = 0; index < 128; index++)
                                    {
                                        nCmndId.alvl[index] = Convert.ToInt16(tokens[7 + index]);
                                    }
                                    nCmndId.apb_loc = Convert.ToInt16(tokens[135]);
                                    nCmndId.use_count = Convert.ToInt16(tokens[136]);
                                    nCmndId.act_time = Convert.ToInt32(tokens[137]);
                                    nCmndId.dact_time = Convert.ToInt32(tokens[138]);
                                    nCmndId.vac_date = Convert.ToInt16(tokens[139]);
                                    nCmndId.vac_days = Convert.ToInt16(tokens[140]);
                                    nCmndId.tmp_date = Convert.ToInt16(tokens[141]);
                                    nCmndId.tmp_days = Convert.ToInt16(tokens[142]);
                                    for (index = 0; index < 8; index++)
                                    {
                                        nCmndId.user_level[index] = Convert.ToInt16(tokens[143 + index]);
                                    }
                                    // Up to 64 entries come from tokens[151] on. The asset group
                                    // follows at tokens[215] (151 + 64).
                                    for (index = 0; (index < nTokens - 151) && (index < 64); index++)
                                    {
                                        nCmndId.alvl_prec[index] = Convert.ToInt16(tokens[index + 151]);
                                    }
                                    if (215 < nTokens) nCmndId.asset_group = Convert.ToInt16(tokens[215]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 305 needs three tokens and reads the cardholder id as Int32. Codes
                        // 2305 and 3305 below are the same with Double and Int64 ids.
                        case 305:
                            {
                                if (3 <= nTokens)
                                {
                                    CC_CARDDELETE nCmndId = new CC_CARDDELETE();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.cardholder_id = Convert.ToInt32(tokens[2]);
                                    fSuccess = cfg.scpCfgCmndEx(305, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        case 2305:
                            {
                                if (3 <= nTokens)
                                {
                                    CC_CARDDELETEDBL nCmndId = new CC_CARDDELETEDBL();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.cardholder_id = Convert.ToDouble(tokens[2]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        case 3305:
                            {
                                if (3 <= nTokens)
                                {
                                    CC_CARDDELETEI64 nCmndId = new CC_CARDDELETEI64();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.cardholder_id = Convert.ToInt64(tokens[2]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 1123 needs 24 tokens: five header values, sixteen asset argument
                        // ids in tokens 6-21, then the group count and entries per group in tokens
                        // 22 and 23.
                        case 1123:
                            {
                                if (24 <= nTokens)
                                {
                                    CC_ASDBS nCmndId = new CC_ASDBS();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.nScpId = Convert.ToInt16(tokens[2]);
                                    nCmndId.nAssets = Convert.ToInt32(tokens[3]);
                                    nCmndId.nAssetIdSize = Convert.ToInt16(tokens[4]);
                                    nCmndId.nOwners = Convert.ToInt16(tokens[5]);
                                    for (index = 0; index < 16; index++)
                                    {
                                        nCmndId.nAssetArgId[index] = Convert.ToInt16(tokens[6 + index]);
                                    }
                                    nCmndId.nAssetGroups = Convert.ToInt16(tokens[22]);
                                    nCmndId.nEntriesPerGroup = Convert.ToInt16(tokens[23]);

                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpId);
                                    }
                                }
                                break;
                            }
                        // Code 1124 reads a sixteen-byte asset id from tokens 3-18 (one hex byte
                        // per token), eight Double owners from tokens 19-26 and sixteen arguments
                        // from tokens 27 on.
                        case 1124:
                            {
                                if (27 <= nTokens)
                                {
                                    CC_ASSET nCmndId = new CC_ASSET();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.nScpId = Convert.ToInt16(tokens[2]);
                                    for (index = 0; index < 16; index++)
                                    {
                                        // Each id byte may carry a "0x" prefix. byte.Parse throws
                                        // on anything that is not hex, and the outer catch then
                                        // reports the line.
                                        if (tokens[3 + index].StartsWith("0x", System.StringComparison.OrdinalIgnoreCase))
                                        {
                                            tokens[3 + index] = tokens[3 + index].Substring(2);
                                        }
                                        nCmndId.cAssetId[index] = byte.Parse(tokens[3 + index], System.Globalization.NumberStyles.HexNumber);
                                    }
                                    for (index = 0; index < 8; index++)
                                    {
                                        nCmndId.nOwners[index] = Convert.ToDouble(tokens[19 + index]);
                                    }
                                    for (index = 0; index < 16; index++)
                                    {
                                        nCmndId.nAssetArg[index] = Convert.ToInt16(tokens[27 + index]);
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpId);
                                    }
                                }
                                break;
                            }
                        // Code 3124 is code 1124 with Int64 owners in its own structure.
                        case 3124:
                            {
                                if (27 <= nTokens)
                                {
                                    CC_ASSETI64 nCmndId = new CC_ASSETI64();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.nScpId = Convert.ToInt16(tokens[2]);
                                    for (index = 0; index < 16; index++)
                                    {
                                        if (tokens[3 + index].StartsWith("0x", System.StringComparison.OrdinalIgnoreCase))
                                        {
                                            tokens[3 + index] = tokens[3 + index].Substring(2);
                                        }
                                        nCmndId.cAssetId[index] = byte.Parse(tokens[3 + index], System.Globalization.NumberStyles.HexNumber);
                                    }
                                    for (index = 0; index < 8; index++)
                                    {
                                        nCmndId.nOwners[index] = Convert.ToInt64(tokens[19 + index]);
                                    }
                                    for (index = 0; index < 16; index++)
                                    {
                                        nCmndId.nAssetArg[index] = Convert.ToInt16(tokens[27 + index]);
                                    }
                                    // 0xC34 is 3124 written in hex, so this sends the same code
                                    // the case was selected by.
                                    fSuccess = cfg.scpCfgCmndEx(0xC34, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpId);
                                    }
                                }
                                break;
                            }
                        // Code 1125 needs 19 tokens: modification value, SCP id and the sixteen
                        // hex bytes of the asset id in tokens 3-18.
                        case 1125:
                            {
                                if (19 <= nTokens)
                                {
                                    CC_ASSET_DEL nCmndId = new CC_ASSET_DEL();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.nScpId = Convert.ToInt16(tokens[2]);
                                    for (index = 0; index < 16; index++)
                                    {
                                        if (tokens[3 + index].StartsWith("0x", System.StringComparison.OrdinalIgnoreCase))
                                        {
                                            tokens[3 + index] = tokens[3 + index].Substring(2);
                                        }
                                        nCmndId.cAssetId[index] = byte.Parse(tokens[3 + index], System.Globalization.NumberStyles.HexNumber);
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpId);
                                    }
                                }
                                break;
                            }
                        // Code 1126 needs four tokens. Further tokens fill up to 64 class entries
                        // in order from tokens[4].
                        case 1126:
                            {
                                if (4 <= nTokens)
                                {
                                    CC_ASSET_GROUP nCmndId = new CC_ASSET_GROUP();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.nScpId = Convert.ToInt16(tokens[2]);
                                    nCmndId.nAssetGroup = Convert.ToInt16(tokens[3]);
                                    for (index = 0; (index < 64) && (index < nTokens - 4); index++)
                                    {
                                        nCmndId.nClassList[index] = Convert.ToInt16(tokens[index + 4]);
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpId);
                                    }
                                }
                                break;
                            }
                        // Code 1131 needs nine tokens. The record count is read as Int32 and the
                        // other values as Int16.
                        case 1131:
                            {
                                if (9 <= nTokens)
                                {
                                    CC_SCP_BIODBSPEC1 nCmndId = new CC_SCP_BIODBSPEC1();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.nScpId = Convert.ToInt16(tokens[2]);
                                    nCmndId.nBioRecords = Convert.ToInt32(tokens[3]);
                                    nCmndId.nBioType = Convert.ToInt16(tokens[4]);
                                    nCmndId.nFlags = Convert.ToInt16(tokens[5]);
                                    nCmndId.nMinScoreDflt = Convert.ToInt16(tokens[6]);
                                    nCmndId.nMinScore = Convert.ToInt16(tokens[7]);
                                    nCmndId.nTemplateSize = Convert.ToInt16(tokens[8]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpId);
                                    }
                                }
                                break;
                            }
                        // Code 1132 needs eight tokens, and reads the card number as Double. A
                        // template in tokens[8] is read only when nTemplateSize is non-zero.
                        case 1132:
                            {
                                if (8 <= nTokens)
                                {
                                    CC_SCP_BIODBADD1 nCmndId = new CC_SCP_BIODBADD1();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.card_number = Convert.ToDouble(tokens[3]);
                                    nCmndId.nBioType = Convert.ToInt16(tokens[4]);
                                    nCmndId.nFlags = Convert.ToInt16(tokens[5]);
                                    nCmndId.nMinScore = Convert.ToInt16(tokens[6]);
                                    nCmndId.nTemplateSize = Convert.ToInt16(tokens[7]);
                                    if ((9 <= nTokens) && (nCmndId.nTemplateSize!=0))
                                    {
                                        // The template is read two characters at a time. The index
                                        // < Length-1 test keeps Substring inside the token, and
                                        // the other bound keeps both writes inside cBioTemplate.
                                        for (index = 0; (index < (nCmndId.cBioTemplate.Length-2) && (index < tokens[8].Length - 1)); index++, index++)
                                        {
                                            string test = tokens[8].Substring(index, 2);
                                            byte test2;
                                            // The first pair that is not valid hex stops the copy.
                                            // Pairs before it stay, and the rest of the buffer
                                            // keeps its constructed contents.
                                            if (!byte.TryParse(test, System.Globalization.NumberStyles.HexNumber, null, out test2))
                                            {
                                                break;
                                            }
                                            // The two characters are stored as text, not as the
                                            // byte value TryParse produced. For example, "3F"
                                            // stores '3' and 'F'.
                                            nCmndId.cBioTemplate[index] = tokens[8][index];
                                            nCmndId.cBioTemplate[index+1] = tokens[8][index + 1];

                                            }

                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 3132 is code 1132 with an Int64 card number. The template handling
                        // is the same.
                        case 3132:
                            {
                                if (8 <= nTokens)
                                {
                                    CC_SCP_BIODBADD1I64 nCmndId = new CC_SCP_BIODBADD1I64();
                                    nCmndId.lastModified = Convert.ToInt32(tokens[1]);
                                    nCmndId.scp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.card_number = Convert.ToInt64(tokens[3]);
                                    nCmndId.nBioType = Convert.ToInt16(tokens[4]);
                                    nCmndId.nFlags = Convert.ToInt16(tokens[5]);
                                    nCmndId.nMinScore = Convert.ToInt16(tokens[6]);
                                    nCmndId.nTemplateSize = Convert.ToInt16(tokens[7]);
                                    if ((9 <= nTokens) && (nCmndId.nTemplateSize != 0))
                                    {
                                        for (index = 0; (index < (nCmndId.cBioTemplate.Length - 2) && (index < tokens[8].Length - 1)); index++, index++)
                                        {
                                            string test = tokens[8].Substring(index, 2);
                                            byte test2;
                                            if (!byte.TryParse(test, System.Globalization.NumberStyles.HexNumber, null, out test2))
                                            {
                                                break;
                                            }
                                            nCmndId.cBioTemplate[index] = tokens[8][index];
                                            nCmndId.cBioTemplate[index + 1] = tokens[8][index + 1];

                                        }

                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 303 needs three tokens. The transaction index is read as Int32, and
                        // the code is sent as the literal 303.
                        case 303:
                            {
                                if (3 <= nTokens)
                                {
                                    CC_TRANINDEX nCmndId = new CC_TRANINDEX();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.tran_index = Convert.ToInt32(tokens[2]);
                                    fSuccess = cfg.scpCfgCmndEx(303, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Codes 306 to 315 control one item each. They need three or four tokens,
                        // follow the same send-then-tag pattern, and match the controls built by
                        // the action types of code 118.
                        case 306:
                            {
                                if (4 <= nTokens)
                                {
                                    CC_MPMASK nCmndId = new CC_MPMASK();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.mp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.set_clear = Convert.ToInt16(tokens[3]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        case 307:
                            {
                                if (7 <= nTokens)
                                {
                                    CC_CPCTL nCmndId = new CC_CPCTL();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.cp_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.command = Convert.ToInt16(tokens[3]);
                                    nCmndId.on_time = Convert.ToInt16(tokens[4]);
                                    nCmndId.off_time = Convert.ToInt16(tokens[5]);
                                    nCmndId.repeat = Convert.ToInt16(tokens[6]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        case 308:
                            {
                                if (4 <= nTokens)
                                {
                                    CC_ACRMODE nCmndId = new CC_ACRMODE();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.acr_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.acr_mode = Convert.ToInt16(tokens[3]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        case 309:
                            {
                                if (4 <= nTokens)
                                {
                                    CC_FOMASK nCmndId = new CC_FOMASK();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.acr_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.set_clear = Convert.ToInt16(tokens[3]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        case 310:
                            {
                                if (4 <= nTokens)
                                {
                                    CC_HOMASK nCmndId = new CC_HOMASK();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.acr_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.set_clear = Convert.ToInt16(tokens[3]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 311 needs only SCP and ACR numbers. Floor number is added at four
                        // tokens, and the three timing values together at seven.
                        case 311:
                            {
                                if (3 <= nTokens)
                                {
                                    CC_UNLOCK nCmndId = new CC_UNLOCK();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.acr_number = Convert.ToInt16(tokens[2]);
                                    if (4 <= nTokens)
                                    {
                                        nCmndId.floor_number = Convert.ToInt16(tokens[3]);
                                    }
                                    if (7 <= nTokens)
                                    {
                                        nCmndId.strk_tm = Convert.ToInt16(tokens[4]);
                                        nCmndId.t_held = Convert.ToInt16(tokens[5]);
                                        nCmndId.t_held_pre = Convert.ToInt16(tokens[6]);
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        case 312:
                            {
                                if (4 <= nTokens)
                                {
                                    CC_PROCEDURE nCmndId = new CC_PROCEDURE();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.proc_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.command = Convert.ToInt16(tokens[3]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        case 313:
                            {
                                if (4 <= nTokens)
                                {
                                    CC_TVCOMMAND nCmndId = new CC_TVCOMMAND();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.tv_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.set_clear = Convert.ToInt16(tokens[3]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        case 314:
                            {
                                if (4 <= nTokens)
                                {
                                    CC_TZCOMMAND nCmndId = new CC_TZCOMMAND();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.tz_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.command = Convert.ToInt16(tokens[3]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        case 315:
                            {
                                if (4 <= nTokens)
                                {
                                    CC_ACRLEDMODE nCmndId = new CC_ACRLEDMODE();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.acr_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.led_mode = Convert.ToInt16(tokens[3]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 320 needs six tokens. The data text in tokens[5] is copied by the
                        // same rule as the hex output action of code 118.
                        case 320:
                            {
                                if (6 <= nTokens)
                                {
                                    CC_HEXOUT nCmndId = new CC_HEXOUT();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.baud = Convert.ToInt32(tokens[2]);
                                    nCmndId.port = Convert.ToInt16(tokens[3]);
                                    nCmndId.channel = Convert.ToInt16(tokens[4]);
                                    string hexvalue = "test";
                                    // As in code 118, each character is stored before it is
                                    // tested. The first non-hex character is stored too, and
                                    // copying stops after it.
                                    for (index = 0; index < Math.Min(tokens[5].Length, nCmndId.data.GetLength(0)); index++)
                                    {
                                        nCmndId.data[index] = tokens[5][index];
                                        hexvalue = tokens[5].Substring(index, 1);
                                        byte test;
                                        if (!byte.TryParse(hexvalue, System.Globalization.NumberStyles.HexNumber, null, out test))
                                        {
                                            break;
                                        }
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 321 needs five tokens: SCP, group number, command and one argument.
                        case 321:
                            {
                                if (5 <= nTokens)
                                {
                                    CC_MPGSET nCmndId = new CC_MPGSET();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.mpg_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.command = Convert.ToInt16(tokens[3]);
                                    nCmndId.arg1 = Convert.ToInt16(tokens[4]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 322 needs five tokens. The occupancy value in tokens[4] is read as
                        // Int32.
                        case 322:
                            {
                                if (5 <= nTokens)
                                {
                                    CC_AREASET nCmndId = new CC_AREASET();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.area_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.command = Convert.ToInt16(tokens[3]);
                                    nCmndId.occ_set = Convert.ToInt32(tokens[4]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                            
                        // Code 324 needs three tokens. Unlike code 13, which reads an offline time
                        // as Int32, this one reads it as Int16.
                        case 324:
                            {
                                if (3 <= nTokens)
                                {
                                    CC_OFFLINETIME nCmndId = new CC_OFFLINETIME();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.offline_time = Convert.ToInt16(tokens[2]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 325 needs nine tokens: SCP, ACR, two colors, two tick counts,
                        // repeat and beeps.
                        case 325:
                            {
                                if (9 <= nTokens)
                                {
                                    CC_RLED_TMP nCmndId = new CC_RLED_TMP();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.acr_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.color_on = Convert.ToInt16(tokens[3]);
                                    nCmndId.color_off = Convert.ToInt16(tokens[4]);
                                    nCmndId.ticks_on = Convert.ToInt16(tokens[5]);
                                    nCmndId.ticks_off = Convert.ToInt16(tokens[6]);
                                    nCmndId.repeat = Convert.ToInt16(tokens[7]);
                                    nCmndId.beeps = Convert.ToInt16(tokens[8]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 326 needs ten tokens. Tone, tone time, row and column are converted
                        // as Int32 and cast to short. The text in tokens[9] is cut to the length
                        // of the text buffer.
                        case 326:
                            {
                                if (10 <= nTokens)
                                {
                                    CC_LCDTEXT nCmndId = new CC_LCDTEXT();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.term_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.type = Convert.ToInt16(tokens[3]);
                                    nCmndId.temp_time = Convert.ToInt16(tokens[4]);
                                    nCmndId.tone = (short)Convert.ToInt32(tokens[5]);
                                    nCmndId.tone_time = (short)Convert.ToInt32(tokens[6]);
                                    nCmndId.row = (short)Convert.ToInt32(tokens[7]);
                                    nCmndId.column = (short)Convert.ToInt32(tokens[8]);
                                    tokens[9].CopyTo(0, nCmndId.text, 0, Math.Min(nCmndId.text.Length, tokens[9].Length));
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 327 needs five tokens. The data string in tokens[5] is optional.
                        case 327:
                            {
                                if (5 <= nTokens)
                                {
                                    CC_SIODC nCmndId = new CC_SIODC();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.sio_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.cmnd_tag = Convert.ToInt32(tokens[3]);
                                    nCmndId.cmnd_id = Convert.ToInt16(tokens[4]);
                                    if (6 <= nTokens)
                                    {
                                        // Characters are copied until the buffer is full or the
                                        // token ends. The first character that is not a number is
                                        // also stored before the loop stops.
                                        for (index = 0; (index < nCmndId.data.Length) && (index < tokens[5].Length); index++)
                                        {
                                            nCmndId.data[index] = tokens[5][index];
                                            if (!Char.IsNumber(nCmndId.data[index]))
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 328 needs four tokens. The file name in tokens[3] is cut to the
                        // length of file_name.
                        case 328:
                            {
                                if (4 <= nTokens)
                                {
                                    CC_SIOHEX nCmndId = new CC_SIOHEX();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.sio_number = Convert.ToInt16(tokens[2]);
                                    tokens[3].CopyTo(0, nCmndId.file_name, 0, Math.Min(nCmndId.file_name.Length, tokens[3].Length));
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 329 needs five tokens. The cardholder id is read as Int64.
                        case 329:
                            {
                                if (5 <= nTokens)
                                {
                                    CC_HOSTRESPONSE nCmndId = new CC_HOSTRESPONSE();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.acr_number = Convert.ToInt16(tokens[2]);
                                    nCmndId.command = Convert.ToInt16(tokens[3]);
                                    nCmndId.cardholder_id = Convert.ToInt64(tokens[4]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 601 goes to fSioCommand, with the count and array from Tokens.
                        // Exceptions from there reach the catch at the end of this switch.
                        case 601:
                            {

                                fSuccess = fSioCommand( nTokens, tokens );
                                break;
                            }
                        // Code 330 needs six tokens. The value is read as Int64 and the
                        // authorization code as Int32.
                        case 330:
                            {
                                if (6 <= nTokens)
                                {
                                    CC_NV_ARG_SET nCmndId = new CC_NV_ARG_SET();
                                    nCmndId.nScpId = Convert.ToInt16(tokens[1]);
                                    nCmndId.nNvArgType = Convert.ToInt16(tokens[2]);
                                    nCmndId.nSioNumber = Convert.ToInt16(tokens[3]);
                                    nCmndId.nNvArgValue = Convert.ToInt64(tokens[4]);
                                    nCmndId.nNvAuthCode = Convert.ToInt32(tokens[5]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpId);
                                    }
                                }
                                break;
                            }
                        // Code 331 needs nine tokens. The time, facility code and issue code are
                        // read as Int32, and the cardholder id as Int64.
                        case 331:
                            {
                                if (9 <= nTokens)
                                {
                                    CC_CARD_SIM nCmndId = new CC_CARD_SIM();
                                    nCmndId.nScp = Convert.ToInt16(tokens[1]);
                                    nCmndId.nCommand = Convert.ToInt16(tokens[2]);
                                    nCmndId.nAcr = Convert.ToInt16(tokens[3]);
                                    nCmndId.e_time = Convert.ToInt32(tokens[4]);
                                    nCmndId.nFmtNum = Convert.ToInt16(tokens[5]);
                                    nCmndId.nFacilityCode = Convert.ToInt32(tokens[6]);
                                    nCmndId.nCardholderId = Convert.ToInt64(tokens[7]);
                                    nCmndId.nIssueCode = Convert.ToInt32(tokens[8]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScp);
                                    }
                                }
                                break;
                            }
                        // Code 332 needs seven tokens: SCP, IPS number, command and three
                        // arguments.
                        case 332:
                            {
                                if (7 <= nTokens)
                                {
                                    CC_IPS_SET nCmndId = new CC_IPS_SET();
                                    nCmndId.nScpId = Convert.ToInt16(tokens[1]);
                                    nCmndId.nIpsNumber = Convert.ToInt16(tokens[2]);
                                    nCmndId.nCommand = Convert.ToInt16(tokens[3]);
                                    nCmndId.nArg1 = Convert.ToInt16(tokens[4]);
                                    nCmndId.nArg2 = Convert.ToInt16(tokens[5]);
                                    nCmndId.nArg3 = Convert.ToInt16(tokens[6]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpId);
                                    }
                                }
                                break;
                            }
                        // Code 333 has no count check of its own. With exactly two tokens,
                        // tokens[2] is still null, and Convert.ToInt64 turns a null string into 0.
                        case 333:
                            {

                                CC_DIAG nCmndId = new CC_DIAG();
                                nCmndId.nScpId = Convert.ToInt16(tokens[1]);  
                                nCmndId.diag_code = Convert.ToInt64(tokens[2]);
                                fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                if (fSuccess)
                                {
                                    SCPDLL.scpGetTagLastPosted(nCmndId.nScpId);
                                }
                                break;
                            }
                        // Codes 401, 402 and 403 need only the SCP number, which the outer
                        // two-token guard ensures.
                        case 401:
                            {
                                CC_IDREQUEST nCmndId = new CC_IDREQUEST();
                                nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                if (fSuccess)
                                {
                                    SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                }
                                break;
                            }
                        case 402:
                            {
                                CC_TRANSRQ nCmndId = new CC_TRANSRQ();
                                nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                if (fSuccess)
                                {
                                    SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                }
                                break;
                            }
                        case 403:
                            {
                                CC_MSP1SRQ nCmndId = new CC_MSP1SRQ();
                                nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                if (fSuccess)
                                {
                                    SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                }
                                break;
                            }
                        // Codes 404 to 409 and 411 to 413 each need four tokens. They take an SCP
                        // number plus a first item and a count, and send one structure of the
                        // matching type.
                        case 404:
                            {
                                if (4 <= nTokens)
                                {
                                    CC_SIOSRQ nCmndId = new CC_SIOSRQ();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.first = Convert.ToInt16(tokens[2]);
                                    nCmndId.count = Convert.ToInt16(tokens[3]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        case 405:
                            {
                                if (4 <= nTokens)
                                {
                                    CC_MPSRQ nCmndId = new CC_MPSRQ();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.first = Convert.ToInt16(tokens[2]);
                                    nCmndId.count = Convert.ToInt16(tokens[3]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        case 406:
                            {
                                if (4 <= nTokens)
                                {
                                    CC_CPSRQ nCmndId = new CC_CPSRQ();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.first = Convert.ToInt16(tokens[2]);
                                    nCmndId.count = Convert.ToInt16(tokens[3]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        case 407:
                            {
                                if (4 <= nTokens)
                                {
                                    CC_ACRSRQ nCmndId = new CC_ACRSRQ();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.first = Convert.ToInt16(tokens[2]);
                                    nCmndId.count = Convert.ToInt16(tokens[3]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        case 408:
                            {
                                if (4 <= nTokens)
                                {
                                    CC_TZSRQ nCmndId = new CC_TZSRQ();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.first = Convert.ToInt16(tokens[2]);
                                    nCmndId.count = Convert.ToInt16(tokens[3]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        case 409:
                            {
                                if (4 <= nTokens)
                                {
                                    CC_TVSRQ nCmndId = new CC_TVSRQ();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.first = Convert.ToInt16(tokens[2]);
                                    nCmndId.count = Convert.ToInt16(tokens[3]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 410 sends only the SCP number and does not call
                        // scpGetTagLastPosted.
                        case 410:
                            {

                                CC_UTAGREQUEST nCmndId = new CC_UTAGREQUEST();
                                nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                break;
                            }
                        case 411:
                            {
                                if (4 <= nTokens)
                                {
                                    CC_MPGSRQ nCmndId = new CC_MPGSRQ();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.first = Convert.ToInt16(tokens[2]);
                                    nCmndId.count = Convert.ToInt16(tokens[3]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        case 412:
                            {
                                if (4 <= nTokens)
                                {
                                    CC_AREASRQ nCmndId = new CC_AREASRQ();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.first = Convert.ToInt16(tokens[2]);
                                    nCmndId.count = Convert.ToInt16(tokens[3]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        case 413:
                            {
                                if (4 <= nTokens)
                                {
                                    CC_IPSSRQ nCmndId = new CC_IPSSRQ();
                                    nCmndId.scp_number = Convert.ToInt16(tokens[1]);
                                    nCmndId.first = Convert.ToInt16(tokens[2]);
                                    nCmndId.count = Convert.ToInt16(tokens[3]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.scp_number);
                                    }
                                }
                                break;
                            }
                        // Code 414 needs five tokens: SCP id, IPS number, first point and maximum.
                        case 414:
                            {
                                if (5 <= nTokens)
                                {
                                    CC_IPSSRQPTS nCmndId = new CC_IPSSRQPTS();
                                    nCmndId.nScpId = Convert.ToInt16(tokens[1]);
                                    nCmndId.nIps = Convert.ToInt16(tokens[2]);
                                    nCmndId.nFirst = Convert.ToInt16(tokens[3]);
                                    nCmndId.nMax = Convert.ToInt16(tokens[4]);
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpId);
                                    }
                                }
                                break;
                            }
                        // These eleven codes share CC_READ, with SCP id, first item and count in
                        // tokens 1-3. The code itself tells the receiver which data to read.
                        case 1703:
                        case 1705:
                        case 1707:
                        case 1708:
                        case 1709:
                        case 1811:
                        case 1812:
                        case 1813:
                        case 1814:
                        case 1815:
                        case 1851:
                            {
                                if (4 <= nTokens)
                                {
                                    CC_READ nCmndId = new CC_READ();
                                    nCmndId.nScpID = Convert.ToInt16(tokens[1]);
                                    nCmndId.nCount = Convert.ToInt16(tokens[3]);

                                    // For 1851 with a count of 0, the first value is parsed as hex
                                    // without a prefix, so "1A" gives 26. In every other case it
                                    // is read as decimal.
                                    if (nCommand == 1851 && nCmndId.nCount == 0)
                                    {
                                        nCmndId.nFirst = Int64.Parse(tokens[2], System.Globalization.NumberStyles.HexNumber);
                                    }
                                    else
                                    {
                                        nCmndId.nFirst = Convert.ToInt64(tokens[2]);
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpID);
                                    }
                                }
                                break;
                            }
                        // Code 1852 needs three tokens. A data write is built only when the size
                        // is 0 and at least six tokens are present. tokens[3] gives the offset and
                        // tokens[5] the hex data.
                        case 1852:
                            {
                                if (3 <= nTokens)
                                {
                                    CC_RMS nCmndId = new CC_RMS();
                                    nCmndId.nScpID = Convert.ToInt16(tokens[1]);
                                    nCmndId.nRmsSize = Convert.ToInt32(tokens[2]);

                                    if ((nCmndId.nRmsSize == 0) && (6 <= nTokens))
                                    {
                                        nCmndId.nOffset = Convert.ToInt32(tokens[3]);
                                        if (tokens[5].StartsWith("0x", System.StringComparison.OrdinalIgnoreCase))
                                        {
                                            tokens[5] = tokens[5].Substring(2);
                                        }
                                        // The data is read two hex characters per byte after any
                                        // "0x" prefix. For example, "0A1B" gives nData[0] = 0x0A
                                        // and nData[1] = 0x1B. An odd character count makes the
                                        // last Substring throw, and the outer catch reports it.
                                        for (index = 0; index <= (tokens[5].Length - 1); index++, index++)
                                        {
                                            string strNvMem = tokens[5].Substring(index, 2);
                                            if (strNvMem.StartsWith("0x", System.StringComparison.OrdinalIgnoreCase))
                                            {
                                                strNvMem = strNvMem.Substring(2, strNvMem.Length - 2);
                                            }
                                            // TryParse writes 0 into the slot when the pair is not
                                            // hex, so a bad pair becomes a 0 byte instead of being
                                            // skipped.
                                            byte.TryParse(strNvMem, System.Globalization.NumberStyles.HexNumber, null, out nCmndId.nData[index / 2]);
                                            // The length is rewritten on every pass, so it always
                                            // equals the number of pairs visited, bad ones
                                            // included. In the example it ends at 2.
                                            nCmndId.nDataLength = (short)((index / 2) + 1);
                                        }
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpID);
                                    }
                                }
                                break;
                            }
                        // Code 1853 needs three tokens. The structure ids that follow fill
                        // nStructId, up to 32 of them.
                        case 1853:
                            {
                                if (3 <= nTokens)
                                {
                                    CC_STRSRQ nCmndId = new CC_STRSRQ();
                                    nCmndId.nScpID = Convert.ToInt16(tokens[1]);
                                    nCmndId.nListLength = Convert.ToInt16(tokens[2]);

                                    // The loop stops at the first id that is 0. That 0 is stored,
                                    // but index is not advanced past it.
                                    for (index = 0; (index < (nTokens - 3)) && (index < 32); index++)
                                    {
                                        nCmndId.nStructId[index] = Convert.ToInt16(tokens[index + 3]);

                                        if (nCmndId.nStructId[index] == 0)
                                        {
                                            break;
                                        }
                                    }
                                    // The list length is lowered to the number of ids read before
                                    // the stop. For example, "1853 1 5 3 7 0 9" reads 3 and 7,
                                    // stops at 0 with index 2, and sends a length of 2 instead of
                                    // 5.
                                    if (index < nCmndId.nListLength)
                                    {
                                        nCmndId.nListLength = (short)index;
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(nCommand, nCmndId);
                                    if (fSuccess)
                                    {
                                        SCPDLL.scpGetTagLastPosted(nCmndId.nScpID);
                                    }
                                }
                                break;
                            }
                        // An unknown code sends nothing and leaves fSuccess false, so the failure
                        // message below is logged.
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // A conversion or copy error in any case ends here with a message box that
                    // names the whole line. Execution continues to the failure log, because the
                    // send never happened.
                    MessageBox.Show(string.Format("Command:{0}\nError: {1} ", command,ex.ToString()),  "Command Parse Error");
                }
                // Only lines with at least two tokens and a numeric code reach this point. The
                // message is passed to scpDebug along with the fixed value 5.
                if (!fSuccess)
                {
                    sbTokens = sbTokens.AppendFormat("Command failed: {0}\n", command);
                    SCPDLL.scpDebug(5, sbTokens.ToString());
                }
            }

            // For a line of two or more tokens with a numeric code, this is true only if
            // scpCfgCmndEx reported success. Empty and '#' lines returned true earlier.
            return fSuccess;
        }

        /// <summary>
        /// Builds and sends one CC_SIOCOMMAND from a line whose code was 601. tkn[1] is the SCP id
        /// and tkn[2] the sub-command, and later values start at tkn[3]. It returns false for too
        /// few tokens or an unknown sub-command. Exceptions are passed on to the caller.
        /// </summary>
        bool fSioCommand( int nTkn, string[] tkn )
        {
            int index;

            bool fSuccess = false;
            // This method makes its own SCPConfig, separate from the one scpParseCommand created.
            SCPConfig cfg = new SCPConfig();
            try
            {
                // Three tokens are needed for the SCP id and sub-command. Fewer tokens return
                // false without sending.
                if (3 <= nTkn)
                {
                    // The sub-command number is passed to the constructor and also stored in the
                    // header. The switch below dispatches on the header value.
                    CC_SIOCOMMAND nCmnd = new CC_SIOCOMMAND(Convert.ToInt16(tkn[2]));
                    nCmnd.hdr.nScpId = Convert.ToInt16(tkn[1]);
                    nCmnd.hdr.nSioCommand = Convert.ToInt16(tkn[2]);
                    switch (nCmnd.hdr.nSioCommand)
                    {
                        // These five sub-commands carry no values beyond the header.
                        case 101:   //  SCP_SIOCMND_RESET
                        case 111:   //  SCP_SIOCMND_ON             
                        case 112:   //  SCP_SIOCMND_OFF            
                        case 113:   //  SCP_SIOCMND_STATUS         
                        case 120:   //  SCP_SIOCMND_DIRSETUP       
                            {
                                // 0x259 is 601 in hex, so every send in this method uses the code
                                // that routed the line here.
                                fSuccess = cfg.scpCfgCmndEx(0x259, nCmnd);
                                break;
                            }
                        case 102:   //  SCP_SIOCMND_REPLY_TIME     
                            {
                                // The reply delay needs four tokens. Without it, nothing is sent.
                                if (4 <= nTkn)
                                {
                                    nCmnd.rtime.reply_delay = Convert.ToInt16(tkn[3]);
                                    fSuccess = cfg.scpCfgCmndEx(0x259, nCmnd);
                                }
                                break;
                            }
                        case 103: //  SCP_SIOCMND_ICVT           
                            {
                                // 38 tokens are needed: code, SCP, sub-command, three header
                                // values and 8 rows of 4 in tkn 6-37. Row index reads tkn
                                // index*4+6 to index*4+9.
                                if (38 <= nTkn)
                                {
                                    nCmnd.icvt.nTable = Convert.ToInt16(tkn[3]);
                                    nCmnd.icvt.pri_5pr = Convert.ToInt16(tkn[4]);
                                    nCmnd.icvt.sts_5pr = Convert.ToInt16(tkn[5]);
                                    for (index = 0; index < 8; index++)
                                    {
                                        nCmnd.icvt.table[index].priority = Convert.ToInt16(tkn[index * 4 + 6]);
                                        nCmnd.icvt.table[index].status_code = Convert.ToInt16(tkn[index * 4 + 7]);
                                        nCmnd.icvt.table[index].res_code_1 = Convert.ToInt16(tkn[index * 4 + 8]);
                                        nCmnd.icvt.table[index].res_code_2 = Convert.ToInt16(tkn[index * 4 + 9]);
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(0x259, nCmnd);
                                }
                                break;
                            }
                        case 104: //  SCP_SIOCMND_ICFG           
                            {
                                // Seven tokens give input number, ICVT number, debounce and hold
                                // time. o_time is added with an eighth token.
                                if (7 <= nTkn)
                                {
                                    nCmnd.icfg.nInput = Convert.ToInt16(tkn[3]);
                                    nCmnd.icfg.icvt_num = Convert.ToInt16(tkn[4]);
                                    nCmnd.icfg.debounce = Convert.ToInt16(tkn[5]);
                                    nCmnd.icfg.hold_time = Convert.ToInt16(tkn[6]);
                                    if (8 <= nTkn)
                                    {
                                        nCmnd.icfg.o_time = Convert.ToInt16(tkn[7]);
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(0x259, nCmnd);
                                }
                                break;
                            }
                        case 105: //  SCP_SIOCMND_OCFG           
                            {
                                // Five tokens are needed for the output count and at least one
                                // drive mode.
                                if (5 <= nTkn)
                                {
                                    nCmnd.ocfg.nOutputs = Convert.ToInt16(tkn[3]);
                                    // One drive mode is read per token from tkn[4] on. The loop
                                    // stops at the requested count, the end of the tokens, or the
                                    // end of cDriveMode, whichever comes first.
                                    for (index = 0; (index < nCmnd.ocfg.nOutputs) && (4 + index < nTkn) && (index < nCmnd.ocfg.cDriveMode.Length); index++)
                                    {
                                        nCmnd.ocfg.cDriveMode[index] = (byte)Convert.ToInt32(tkn[4 + index]);
                                    }
                                    // The count sent is the number actually read. For example, a
                                    // count of 4 with six tokens reads tkn 4 and 5 and sends 2.
                                    nCmnd.ocfg.nOutputs = (short)index;
                                    fSuccess = cfg.scpCfgCmndEx(0x259, nCmnd);
                                }
                                break;
                            }
                        case 106: //  SCP_SIOCMND_RCFG           
                            {
                                // Seven tokens give reader number, data format, keypad mode and
                                // LED drive mode.
                                if (7 <= nTkn)
                                {
                                    nCmnd.rcfg.nReader = Convert.ToInt16(tkn[3]);
                                    nCmnd.rcfg.dt_fmt = Convert.ToInt16(tkn[4]);
                                    nCmnd.rcfg.keypad_mode = Convert.ToInt16(tkn[5]);
                                    nCmnd.rcfg.led_drive_mode = Convert.ToInt16(tkn[6]);
                                    fSuccess = cfg.scpCfgCmndEx(0x259, nCmnd);
                                }
                                break;
                            }
                        case 107: //  SCP_SIOCMND_CFMT           
                            {
                                // Seven tokens give format number, facility, offset and function
                                // id. The argument block for the function follows from tkn[7].
                                if (7 <= nTkn)
                                {
                                    nCmnd.cfmt.nFormat = Convert.ToInt16(tkn[3]);
                                    nCmnd.cfmt.facility = Convert.ToInt32(tkn[4]);
                                    nCmnd.cfmt.offset = Convert.ToInt32(tkn[5]);
                                    nCmnd.cfmt.function_id = Convert.ToInt16(tkn[6]);
                                    // Unlike code 102, an id of 1, 2 or 3 sends nothing when its
                                    // block is incomplete. Only the default branch sends with no
                                    // arguments.
                                    switch (nCmnd.cfmt.function_id)
                                    {
                                        case 1:
                                        case 3:
                                            {
                                                if (19 <= nTkn)
                                                {
                                                    // A new sensor block replaces whatever the arg field
                                                    // held before its twelve values are set from tkn
                                                    // 7-18.
                                                    nCmnd.cfmt.arg.sensor = new cfmt_sensor();

                                                    nCmnd.cfmt.arg.sensor.flags = Convert.ToInt16(tkn[7]);
                                                    nCmnd.cfmt.arg.sensor.bits = Convert.ToInt16(tkn[8]);
                                                    nCmnd.cfmt.arg.sensor.pe_ln = Convert.ToInt16(tkn[9]);
                                                    nCmnd.cfmt.arg.sensor.pe_loc = Convert.ToInt16(tkn[10]);
                                                    nCmnd.cfmt.arg.sensor.po_ln = Convert.ToInt16(tkn[11]);
                                                    nCmnd.cfmt.arg.sensor.po_loc = Convert.ToInt16(tkn[12]);
                                                    nCmnd.cfmt.arg.sensor.fc_ln = Convert.ToInt16(tkn[13]);
                                                    nCmnd.cfmt.arg.sensor.fc_loc = Convert.ToInt16(tkn[14]);
                                                    nCmnd.cfmt.arg.sensor.ch_ln = Convert.ToInt16(tkn[15]);
                                                    nCmnd.cfmt.arg.sensor.ch_loc = Convert.ToInt16(tkn[16]);
                                                    nCmnd.cfmt.arg.sensor.ic_ln = Convert.ToInt16(tkn[17]);
                                                    nCmnd.cfmt.arg.sensor.ic_loc = Convert.ToInt16(tkn[18]);
                                                    fSuccess = cfg.scpCfgCmndEx(0x259, nCmnd);
                                                }
                                                break;
                                            }
                                        case 2:
                                            {
                                                if (16 <= nTkn)
                                                {
                                                    // A new block is made for id 2, and its nine values
                                                    // are read from tkn 7-15.
                                                    nCmnd.cfmt.arg.mt2_acs = new icvt_mt2_acs();
                                                    nCmnd.cfmt.arg.mt2_acs.flags = Convert.ToInt16(tkn[7]);
                                                    nCmnd.cfmt.arg.mt2_acs.min_digits = Convert.ToInt16(tkn[8]);
                                                    nCmnd.cfmt.arg.mt2_acs.max_digits = Convert.ToInt16(tkn[9]);
                                                    nCmnd.cfmt.arg.mt2_acs.fc_ln = Convert.ToInt16(tkn[10]);
                                                    nCmnd.cfmt.arg.mt2_acs.fc_loc = Convert.ToInt16(tkn[11]);
                                                    nCmnd.cfmt.arg.mt2_acs.ch_ln = Convert.ToInt16(tkn[12]);
                                                    nCmnd.cfmt.arg.mt2_acs.ch_loc = Convert.ToInt16(tkn[13]);
                                                    nCmnd.cfmt.arg.mt2_acs.ic_ln = Convert.ToInt16(tkn[14]);
                                                    nCmnd.cfmt.arg.mt2_acs.ic_loc = Convert.ToInt16(tkn[15]);
                                                    fSuccess = cfg.scpCfgCmndEx(0x259, nCmnd);
                                                }
                                                break;
                                            }
                                        // Any other id is replaced with 0 and sent with no
                                        // argument values.
                                        default:
                                            {
                                                nCmnd.cfmt.function_id = 0;
                                                fSuccess = cfg.scpCfgCmndEx(0x259, nCmnd);
                                                break;
                                            }
                                    }
                                }
                                break;
                            }
                        case 108: //  SCP_SIOCMND_OLRDRCFG     
                            {
                                // Nine tokens give reader, mode, format mask, REX input, strike
                                // output and strike time.
                                if (9 <= nTkn)
                                {
                                    nCmnd.olrcfg.nReader = Convert.ToInt16(tkn[3]);
                                    nCmnd.olrcfg.nOlMode = Convert.ToInt16(tkn[4]);
                                    nCmnd.olrcfg.nCfmtMsk = Convert.ToInt16(tkn[5]);
                                    nCmnd.olrcfg.nRexIn = Convert.ToInt16(tkn[6]);
                                    nCmnd.olrcfg.nStrkOut = Convert.ToInt16(tkn[7]);
                                    nCmnd.olrcfg.nStrkTm = Convert.ToInt16(tkn[8]);
                                    fSuccess = cfg.scpCfgCmndEx(0x259, nCmnd);
                                }
                                break;
                            }
                        case 109: //  SCP_SIOCMND_OLRDRLED     
                            {
                                // Ten tokens give the LED action, two colors, two times, repeat
                                // count and beep count.
                                if (10 <= nTkn)
                                {
                                    nCmnd.olrled.nAction = Convert.ToInt16(tkn[3]);
                                    nCmnd.olrled.on_color = Convert.ToInt16(tkn[4]);
                                    nCmnd.olrled.off_color = Convert.ToInt16(tkn[5]);
                                    nCmnd.olrled.on_time = Convert.ToInt16(tkn[6]);
                                    nCmnd.olrled.off_time = Convert.ToInt16(tkn[7]);
                                    nCmnd.olrled.repeat_count = Convert.ToInt16(tkn[8]);
                                    nCmnd.olrled.beep_count = Convert.ToInt16(tkn[9]);
                                    fSuccess = cfg.scpCfgCmndEx(0x259, nCmnd);
                                }
                                break;
                            }
                        case 110: //  SCP_SIOCMND_HEXLOAD      
                            {
                                // The hex line in tkn[3] is sent as the UTF-16 bytes of the text,
                                // two bytes per character. The GetByteCount result is not used.
                                if (4 <= nTkn)
                                {
                                    System.Text.UnicodeEncoding nEncoding = new System.Text.UnicodeEncoding();
                                    nEncoding.GetByteCount(tkn[3]);
                                    byte[] bytes = nEncoding.GetBytes(tkn[3]);
                                    // The bytes are copied from the start of cHexLine. If the text
                                    // needs more bytes than the buffer holds, CopyTo throws and
                                    // the exception reaches the caller.
                                    bytes.CopyTo(nCmnd.hexload.cHexLine, 0);
                                    fSuccess = cfg.scpCfgCmndEx(0x259, nCmnd);
                                }
                                break;
                            }
                        case 114: //  SCP_SIOCMND_DIRCMND      
                            {
                                // Five tokens give the command id and data length. The data is
                                // read only when a sixth token is present and the stated length is
                                // non-zero. Otherwise the length sent is 0.
                                if (5 <= nTkn)
                                {
                                    nCmnd.dircmnd.nCmndId = Convert.ToInt16(tkn[3]);
                                    nCmnd.dircmnd.nDataLength = Convert.ToInt16(tkn[4]);
                                    // The stated length only decides whether data is read. It is
                                    // then recounted from the hex text, so the value given in
                                    // tkn[4] is not kept.
                                    if ((6 <= nTkn) && (nCmnd.dircmnd.nDataLength != 0))
                                    {
                                        nCmnd.dircmnd.nDataLength = 0;
                                        if (tkn[5].StartsWith("0x", System.StringComparison.OrdinalIgnoreCase))
                                        {
                                            tkn[5] = tkn[5].Substring(2);
                                        }
                                        // The data is read two hex characters per byte after any
                                        // "0x" prefix. Pair index is stored at cData[index/2]. An
                                        // odd character count makes the last Substring throw.
                                        for (index = 0; index <= (tkn[5].Length - 1); index++, index++)
                                        {
                                            string strData = tkn[5].Substring(index, 2);
                                            if (strData.StartsWith("0x", System.StringComparison.OrdinalIgnoreCase))
                                            {
                                                strData = strData.Substring(2, strData.Length - 2);
                                            }
                                            byte test;
                                            // Each valid pair adds one to the length, and any
                                            // invalid pair resets it to 0. Pairs after a bad one
                                            // count again from 0. For example, "01ZZ02" ends with
                                            // a length of 1.
                                            if (byte.TryParse(strData, System.Globalization.NumberStyles.HexNumber, null, out test))
                                            {
                                                nCmnd.dircmnd.cData[index / 2] = test;
                                                nCmnd.dircmnd.nDataLength++;
                                            }
                                            else
                                            {
                                                nCmnd.dircmnd.nDataLength = 0;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        nCmnd.dircmnd.nDataLength = 0;
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(0x259, nCmnd);
                                }
                                break;
                            }
                        case 115: //  SCP_SIOCMND_OCTL         
                            {
                                // Eleven tokens give the output number and two command sets of
                                // command, on time and off time. The first set also has a repeat
                                // count. A new block replaces the field first.
                                if (11 <= nTkn)
                                {
                                    nCmnd.octl = new sioc_octl();
                                    nCmnd.octl.nOutput = Convert.ToInt16(tkn[3]);
                                    nCmnd.octl.nTmpCommand = Convert.ToInt16(tkn[4]);
                                    nCmnd.octl.nTmpOnTime = Convert.ToInt16(tkn[5]);
                                    nCmnd.octl.nTmpOffTime = Convert.ToInt16(tkn[6]);
                                    nCmnd.octl.nTmpRepeat = Convert.ToInt16(tkn[7]);
                                    nCmnd.octl.nPrmCommand = Convert.ToInt16(tkn[8]);
                                    nCmnd.octl.nPrmOnTime = Convert.ToInt16(tkn[9]);
                                    nCmnd.octl.nPrmOffTime = Convert.ToInt16(tkn[10]);
                                    fSuccess = cfg.scpCfgCmndEx(0x259, nCmnd);
                                }
                                break;
                            }
                        case 116: //  SCP_SIOCMND_RLCTL        
                            {
                                // Fifteen tokens give the reader number and two LED sets: a
                                // temporary set with command, colors, times and repeat, and a
                                // permanent set with command, colors and times.
                                if (15 <= nTkn)
                                {
                                    nCmnd.rlctl.nReader = Convert.ToInt16(tkn[3]);
                                    nCmnd.rlctl.nTmpCommand = Convert.ToInt16(tkn[4]);
                                    nCmnd.rlctl.nTmpOnColor = Convert.ToInt16(tkn[5]);
                                    nCmnd.rlctl.nTmpOffColor = Convert.ToInt16(tkn[6]);
                                    nCmnd.rlctl.nTmpOnTime = Convert.ToInt16(tkn[7]);
                                    nCmnd.rlctl.nTmpOffTime = Convert.ToInt16(tkn[8]);
                                    nCmnd.rlctl.nTmpRepeat = Convert.ToInt16(tkn[9]);
                                    nCmnd.rlctl.nPrmCommand = Convert.ToInt16(tkn[10]);
                                    nCmnd.rlctl.nPrmOnColor = Convert.ToInt16(tkn[11]);
                                    nCmnd.rlctl.nPrmOffColor = Convert.ToInt16(tkn[12]);
                                    nCmnd.rlctl.nPrmOnTime = Convert.ToInt16(tkn[13]);
                                    nCmnd.rlctl.nPrmOffTime = Convert.ToInt16(tkn[14]);
                                    fSuccess = cfg.scpCfgCmndEx(0x259, nCmnd);
                                }
                                break;
                            }
                        case 117: //  SCP_SIOCMND_RBCTL        
                            {
                                // Five tokens give reader number and beep count, written into a
                                // new block.
                                if (5 <= nTkn)
                                {
                                    nCmnd.rbctl = new sioc_rbctl();
                                    nCmnd.rbctl.nReader = Convert.ToInt16(tkn[3]);
                                    nCmnd.rbctl.nBeeps = Convert.ToInt16(tkn[4]);
                                    fSuccess = cfg.scpCfgCmndEx(0x259, nCmnd);
                                }
                                break;
                            }
                        case 118: //  SCP_SIOCMND_RDTEXTLCD
                            {
                                // Nine tokens give reader, text type, time, row and column. The
                                // text in tkn[8] is then sent as UTF-16 bytes.
                                if (9 <= nTkn)
                                {
                                    nCmnd.rdtext.nReader = Convert.ToInt16(tkn[3]);
                                    nCmnd.rdtext.nTextType = Convert.ToInt16(tkn[4]);
                                    nCmnd.rdtext.nTempTime = Convert.ToInt16(tkn[5]);
                                    nCmnd.rdtext.nRow = Convert.ToInt16(tkn[6]);
                                    nCmnd.rdtext.nColumn = Convert.ToInt16(tkn[7]);
                                    System.Text.UnicodeEncoding nEncoding = new System.Text.UnicodeEncoding();
                                    byte[] bytes = nEncoding.GetBytes(tkn[8]);
                                    // The bytes are copied from the start of cText. Text too long
                                    // for the buffer makes CopyTo throw, and the exception reaches
                                    // the caller.
                                    bytes.CopyTo(nCmnd.rdtext.cText, 0);
                                    fSuccess = cfg.scpCfgCmndEx(0x259, nCmnd);
                                }
                                break;
                            }
                        case 119: //  SCP_SIOCMND_OCTL2        
                            {
                                // Seven tokens are needed for the count and at least one complete
                                // output entry. Each entry takes three tokens: output number,
                                // command and pulse time.
                                if (7 <= nTkn)
                                {
                                    nCmnd.octl2 = new sioc_octl2();
                                    nCmnd.octl2.nOutputs = Convert.ToInt16(tkn[3]);
                                    // Entry index reads tkn 4+3*index to 6+3*index, for at most 16
                                    // entries and no more than the count in tkn[3]. The count sent
                                    // stays as read from tkn[3].
                                    for (index = 0; (4 + index * 3 <= nTkn) && (index < nCmnd.octl2.nOutputs) && (index < 16); index++)
                                    {
                                        nCmnd.octl2.sOutCmnds[index].nOutput = Convert.ToInt16(tkn[4 + index * 3]);
                                        nCmnd.octl2.sOutCmnds[index].nOutCommand = Convert.ToInt16(tkn[4 + index * 3 + 1]);
                                        nCmnd.octl2.sOutCmnds[index].nPulseTime = Convert.ToInt16(tkn[4 + index * 3 + 2]);
                                    }
                                    fSuccess = cfg.scpCfgCmndEx(0x259, nCmnd);
                                }
                                break;
                            }
                        // An unknown sub-command sends nothing, and scpParseCommand logs the line
                        // as failed.
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are not handled here. They go to the catch in scpParseCommand, which
                // shows the message box.
                throw (ex);
            }
            // Reports only the scpCfgCmndEx result for the branch taken. It is false when the
            // branch did not send.
            return (fSuccess);
        }


    }
}
