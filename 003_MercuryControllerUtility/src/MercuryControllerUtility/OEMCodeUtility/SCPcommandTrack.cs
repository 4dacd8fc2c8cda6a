/*
 * Tracks configuration commands sent to SCP units, one entry per pair of SCP id and tag number,
 * and records the ack or nak each one gets. Add records or merges a command, UpdateAck stores the
 * reply, CommandCode, Command and Ack read entries back, and Clear removes them; all of them go
 * through Fetch's lookup in the shared list. Dump output goes only to OnListText and is skipped
 * when no handler is set.
 */
using System;
using System.Collections.Generic;

public class SCPcommandTrack
{

    public delegate void ListTextHandler(string text);

    public ListTextHandler OnListText { get; set; }


    public List<ConfigCommandTag> ConfigCommandTagList;


    public SCPcommandTrack()
    {
        ConfigCommandTagList = new List<ConfigCommandTag>();
    }

    //=============================================================================================

    public ConfigCommandTag Fetch(short scpID, int tagNo)
    {
        // Linear search; returns null when the pair is not tracked.
        return (ConfigCommandTagList.Find(x => x.Scpid == scpID && x.TagNo == tagNo));
    }

    /// <summary>
    /// Returns the number at the start of the first non-blank '|' segment of the tag's commands,
    /// cast to enCfgCmnd; for " | 12 5 | 3" that is 12. A missing tag, null text or all-blank
    /// segments give CmdNone, and a first word that is not a number gives the value 0.
    /// </summary>
    public Mercury.ScpdNet.Wrapper.enCfgCmnd CommandCode(short scpID, int tagNo)
    {
        var tag = Fetch(scpID, tagNo);
        if ((tag != null) && (tag.CommandStr != null))
        {
            var Cmdstrings = tag.CommandStr.Split('|');
            int index = 0;
            while ((index < Cmdstrings.Length) && (Cmdstrings[index].Trim() == string.Empty))
                index++;
            if (index >= Cmdstrings.Length)
                return (Mercury.ScpdNet.Wrapper.enCfgCmnd.CmdNone);
            var args = Cmdstrings[index].Trim().Split(' ');
            int argNo = 0;
            try
            {
                int.TryParse(args[0], out argNo);
            }
            catch (Exception ex)
            {
                if (OnListText != null)
                    OnListText(String.Format("CommandCode for SCP-{0} Tag-{1} - CommandStr: {2} - Exception: {3}", scpID, tagNo, tag.CommandStr, ex.Message));
            }
            return ((Mercury.ScpdNet.Wrapper.enCfgCmnd)argNo);
        }
        else
           return (Mercury.ScpdNet.Wrapper.enCfgCmnd.CmdNone);
    }

    /// <summary>
    /// Unlike Fetch, a missing tag throws here, and in Ack as well.
    /// </summary>
    public string Command(short scpID, int tagNo)
    {
        var tag = Fetch(scpID, tagNo);
        if (tag != null)
            return (tag.CommandStr);
        throw (new Exception(String.Format("SCPcommandTrack: SCP-{0} Tag-{1} NOT found", scpID, tagNo)));
    }

    /// <summary>
    /// Null means no reply has been recorded yet.
    /// </summary>
    public bool? Ack(short scpID, int tagNo)
    {
        var tag = Fetch(scpID, tagNo);
        if (tag != null)
            return (tag.Ack);
        throw (new Exception(String.Format("SCPcommandTrack: SCP-{0} Tag-{1} NOT found", scpID, tagNo)));
    }

    /// <summary>
    /// A new pair returns its new tag. A pair already present gets the text appended after " | "
    /// instead, so "A" then "B" gives "A | B"; its Sent is set to now and null is returned.
    /// </summary>
    public ConfigCommandTag Add(short scpID, int tagNo, string commandStr, string logMessage)
    {
        var tag = Fetch(scpID, tagNo);
        if (tag == null)
        {
            tag = new ConfigCommandTag(scpID, tagNo, commandStr, logMessage);
            ConfigCommandTagList.Add(tag);
            return tag;
        }
        else
        { 
            tag.CommandStr = tag.CommandStr + " | " + commandStr;
            tag.LogMessage = tag.LogMessage + " | " + logMessage;
            tag.Sent = DateTime.Now;
            return null;
        }
    }

    /// <summary>
    /// An ack for an untracked pair creates an entry with no command text, so Add returns the new
    /// tag here. Returns whether the pair was tracked before this reply.
    /// </summary>
    public bool UpdateAck(short scpID, int tagNo, bool ack, short? nakReason = null, int? nakData = null)
    {
        var tag = Fetch(scpID, tagNo);
        bool found = (tag != null);

        if (found == false)
            tag = Add(scpID, tagNo, null, "-- Untracked Ack --"); 

        tag.Ack = ack;
        tag.NakReason = nakReason;
        tag.NakData = nakData;
        tag.Sent = DateTime.Now;
        return found;
    }

    /// <summary>
    /// Without olderThan, each entry of the SCP is removed; otherwise only those posted strictly
    /// before that time.
    /// </summary>
    public void Clear(short scpID, DateTime? olderThan = null)
    {
        if (olderThan == null)
        {
            ConfigCommandTagList.RemoveAll(delegate(ConfigCommandTag x)
                { return (x.Scpid == scpID); });
        }
        else
        {
            ConfigCommandTagList.RemoveAll(delegate(ConfigCommandTag x)
                { return ((x.Scpid == scpID) && (x.Posted < olderThan)); });
        }
    }

    public void Dump(bool? ack)
    {
        if (OnListText != null)
        {
            // Passing null lists the entries still awaiting a reply.
            var nodes = ConfigCommandTagList.FindAll(x => x.Ack == ack);
            // Sort uses CompareTo: SCP id first, then tag number.
            nodes.Sort();
            foreach (var node in nodes)
                DumpNode(node);
        }
    }

    public void DumpAll(short scpid)
    {
        if (OnListText != null)
        {
            var nodes = ConfigCommandTagList.FindAll(x => x.Scpid == scpid);
            nodes.Sort();
            foreach (var node in nodes)
                DumpNode(node);
        }
    }

    /// <summary>
    /// Callers check OnListText for null first; this method does not.
    /// </summary>
    private void DumpNode(ConfigCommandTag node)
    {
        OnListText(String.Format(" SCP-{0} Tag-{1} {2} : Ack {3} ({4} - {5}) {6} : {7}",
            node.Scpid, node.TagNo, node.Posted, node.Ack, node.NakReason, node.NakData, node.Sent, node.LogMessage));
    }

    public class ConfigCommandTag : IEquatable<ConfigCommandTag>, IComparable<ConfigCommandTag>
    {
        public short Scpid { get; set; }
        public int TagNo { get; set; }
        public string CommandStr { get; set; }
        public string LogMessage { get; set; }
        public DateTime Posted { get; set; }

        public bool? Ack { get; set; }
        public short? NakReason { get; set; }
        public int? NakData { get; set; }

        public DateTime? Sent { get; set; }

        public ConfigCommandTag(short scpID, int tagNo, string commandStr, string logMessage)
        {
            this.Scpid = scpID;
            this.TagNo = tagNo;
            this.CommandStr = commandStr;
            this.LogMessage = logMessage;
            this.Posted = DateTime.Now;
            this.Ack = null;
            this.NakReason = null;
            this.NakData = null;
            this.Sent = null;
        }

        /// <summary>
        /// Equality compares only the SCP id and tag number, the same key Fetch uses.
        /// </summary>
        public bool Equals(ConfigCommandTag other)
        {
            if (other == null)
                return false;
            ConfigCommandTag objAsTag = other as ConfigCommandTag;
            if (objAsTag == null)
                return false;
            else
                return (this.Scpid == objAsTag.Scpid) && (this.TagNo == objAsTag.TagNo);
        }

        /// <summary>
        /// A null other sorts first; otherwise the order is by SCP id, then by tag number.
        /// </summary>
        public int CompareTo(ConfigCommandTag other)
        {
            if (other == null)
                return 1;

            var ret = this.Scpid.CompareTo(other.Scpid);
            if (ret == 0)
                ret = this.TagNo.CompareTo(other.TagNo);

            return ret;
        }
    };
};
