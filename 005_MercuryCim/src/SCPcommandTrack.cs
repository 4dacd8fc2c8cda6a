using Mercury.ScpdNet.Wrapper;
using System;
using System.Collections.Generic;

/// <summary>
/// This module tracks commands that are outstanding for a device.
/// When an Acknowledge arrives, call CmndStatus() to identify the Command/Reply sequence being reported.
/// An Exception will be thrown if the Acknowledge does not have a tracked Command/Reply sequence.
/// Clearing older commands will be needed to purge out failed Command/Reply sequences.
/// </summary>
public class SCPcommandTrack
{
	/// <summary>
	/// Represents a command/reply pair being tracked
	/// </summary>
	public class ConfigCommandTag : IEquatable<ConfigCommandTag>, IComparable<ConfigCommandTag>
	{
		/// <summary>
		/// This command is for the SCP with this Id
		/// </summary>
		public short Scpid { get; set; }

		/// <summary>
		/// This command has this Tag's Id
		/// </summary>
		public int TagNo { get; set; }

		/// <summary>
		/// This command has this message
		/// </summary>
		public string CommandStr { get; set; }

		/// <summary>
		/// This command is associated with this Log Message
		/// </summary>
		public string LogMessage { get; set; }

		/// <summary>
		/// The command was posted at this time
		/// </summary>
		public DateTime Posted { get; set; }

		/// <summary>
		/// Set to true when command acknowledgment was positive
		/// </summary>
		public bool? CmndStatus { get; set; }

		/// <summary>
		/// If the acknowledgment was a NAK, the Reason is captured
		/// </summary>
		public short? NakReason { get; set; }

		/// <summary>
		/// If the acknowledgment was a NAK, the Error Data is captured
		/// </summary>
		public int? NakData { get; set; }
		
		/// <summary>
		/// Time that reply was received
		/// </summary>
		public DateTime? Sent { get; set; }

		/// <summary>
		/// Create a tracking tag for use in a CSharp List collection system
		/// </summary>
		/// <param name="scpID">Unique Identifier of the SCP/Reader device</param>
		/// <param name="tagNo">Unique value identifying the command message</param>
		/// <param name="commandStr">Annotation on the command, including values</param>
		/// <param name="logMessage">Summary of command, without values</param>
		public ConfigCommandTag(short scpID, int tagNo, string commandStr, string logMessage)
		{
			Scpid = scpID;
			TagNo = tagNo;
			CommandStr = commandStr;
			LogMessage = logMessage;

			// Posted is local time, while Sent is UTC. An olderThan passed to Clear is compared
			// with Posted and so must be local time.
			Posted = DateTime.Now;
			CmndStatus = null;
			NakReason = null;
			NakData = null;
			Sent = null;
		}


		/*
		 * The rest of this is boilerplate for comparing two and sorting a collection of ConfigCommandTag
		 */

		public bool Equals(ConfigCommandTag other)
		{
			if (other == null)
				return false;
			// Equality and ordering use only Scpid and TagNo, never the command text or the
			// status.
			return this.Scpid == other.Scpid && this.TagNo == other.TagNo;
		}

		public int CompareTo(ConfigCommandTag other)
		{
			// A null entry sorts before every entry.
			if (other == null)
				return 1;

			int cmp = this.Scpid.CompareTo(other.Scpid);
			if (0 == cmp)
				cmp = this.TagNo.CompareTo(other.TagNo);
			return cmp;
		}
	};

	/// <summary>
	/// Keeps a list of all tags being held until matching responses are received.
	/// </summary>
	public List<ConfigCommandTag> ConfigCommandTagList;

	/// <summary>
	/// Create a memory structure for recording off-tracking message responses
	/// </summary>
	public SCPcommandTrack()
	{
		ConfigCommandTagList = new List<ConfigCommandTag>();
	}

	/// <summary>
	/// Find the specified message tag. The caller should ensure located state is not null
	/// </summary>
	/// <param name="scpID">Unique Identifier of the SCP/Reader device</param>
	/// <param name="tagNo">Unique value identifying the command message</param>
	/// <returns></returns>
	public ConfigCommandTag Fetch(short scpID, int tagNo)
	{
		// This takes no lock itself. Every caller in this class already holds CommandTrackLock,
		// and other callers should too. It returns the first match, or null.
		return ConfigCommandTagList.Find(x => (x.Scpid == scpID) && (x.TagNo == tagNo));
	}


	/// <summary>
	/// Get the command code that has been previously saved
	/// </summary>
	/// <param name="scpID">Unique Identifier of the SCP/Reader device</param>
	/// <param name="tagNo">Unique value identifying the command message</param>
	/// <returns>The saved CommandCode, or zero if no long message or no command is saved</returns>
	public enCfgCmnd CommandCode(short scpID, int tagNo)
	{
		lock (CommandTrackLock)
		{
			ConfigCommandTag node = Fetch(scpID, tagNo);
			if ( node != null && node.CommandStr != null )
			{
				// We're looking for a token like: "0 NxtEvent(61)"
				string[] tags = node.CommandStr.Split('|');
				// Leading blank segments are skipped. An entry created with a null CommandStr and
				// later extended by Add holds " | cmd", whose first segment is blank.
				int index = 0;
				while (index < tags.Length && tags[index].Trim() == String.Empty)
					++index;
				string[] cmndentry = tags[index].Trim().Split(' ');

				// Assume that the first character is the associated number
				// (This is a disgusting construction of the CommandStr value)
				int code = 0;
				try
				{
					// A token that does not parse leaves code at 0, which is returned as
					// (enCfgCmnd)0.
					int.TryParse(cmndentry[0], out code);
				}
				catch (Exception ex)
				{
					OnListText($"CommandCode for SCP-{scpID} Tag-{tagNo} - CommandStr: {node.CommandStr} - Exception: {ex.Message}");
				}
				return (enCfgCmnd)code;
			}
			return enCfgCmnd.CmdNone;
		}
	}


	/// <summary>
	/// Fetch the command that this response is associated with
	/// </summary>
	/// <param name="scpID">Unique Identifier of the SCP/Reader device</param>
	/// <param name="tagNo">Unique value identifying the command message</param>
	/// <returns>The stored value</returns>
	public string Command(short scpID, int tagNo)
	{
		lock ( CommandTrackLock )
		{
			ConfigCommandTag node = Fetch(scpID, tagNo);
			if (node != null)
				return node.CommandStr;
			// An untracked tag throws here, unlike CommandCode, which returns CmdNone.
			throw new Exception($"SCPcommandTrack: SCP-{scpID} Tag-{tagNo} NOT found");
		}
	}

	/// <summary>
	/// Fetch the status of this response/command
	/// </summary>
	/// <param name="scpID">Unique Identifier of the SCP/Reader device</param>
	/// <param name="tagNo">Unique value identifying the command message</param>
	/// <returns>The stored value</returns>
	public bool? CmndStatus(short scpID, int tagNo)
	{
		lock ( CommandTrackLock )
		{
			ConfigCommandTag node = Fetch(scpID, tagNo);
			if (node != null)
				return node.CmndStatus;
			throw new Exception($"SCPcommandTrack: SCP-{scpID} Tag-{tagNo} NOT found");
		}
	}


	/// <summary>
	/// Add a new Command/Response being tracked. There must not already be an entry for this [scpID,cmndTag]
	/// </summary>
	/// <param name="scpID">Unique Identifier of the SCP/Reader device</param>
	/// <param name="tagNo">Unique value identifying the command message</param>
	/// <param name="commandStr">A description of the command, and potentially include detail values</param>
	/// <param name="logMessage">The associated logged cim message</param>
	public ConfigCommandTag Add(short scpID, int tagNo, string commandStr, string logMessage )
	{
		lock(CommandTrackLock)
		{
			// When the tag is already tracked, Add returns null. Callers must not treat the result
			// as the stored entry.
			ConfigCommandTag tag = Fetch(scpID, tagNo);
			if (tag == null)
			{
				tag = new ConfigCommandTag(scpID, tagNo, commandStr, logMessage);
				ConfigCommandTagList.Add(tag);
				return tag;
			}

			// Incomplete Command, TagNo reused for value update
			tag.CommandStr = tag.CommandStr + " | " + commandStr;
			tag.LogMessage = tag.LogMessage + " | " + logMessage;
			// Setting Sent lets Clear remove this entry 2 seconds later, even though no status has
			// arrived.
			tag.Sent = DateTime.UtcNow;
			return null;
		}
	}

	/// <summary>
	/// Update the command status for a response received
	/// </summary>
	/// <param name="scpID">Unique Identifier of the SCP/Reader device</param>
	/// <param name="tagNo">Unique value identifying the command message</param>
	/// <param name="cmndStatus">Command status - true: accepted - false, rejected</param>
	/// <param name="nakReason">reason for rejection</param>
	/// <param name="nakData">some device specific data</param>
	/// <returns>true if this [scpID,tagno] was being tracked</returns>
	public bool UpdateCmndStatus(short scpID, int tagNo, bool cmndStatus, short? nakReason = null, int? nakData = null)
	{
		lock (CommandTrackLock)
		{
			ConfigCommandTag node = Fetch(scpID, tagNo);
			bool found = (node != null);
			if (!found)
			{
				// Add returns the new entry here, since Fetch just found none. The nested lock is
				// reentrant for the same thread.
				node = Add(scpID, tagNo, null, "-- Untracked CmndStatus --");
			}
			// A later acknowledgement for the same tag overwrites the earlier status and NAK
			// details.
			node.CmndStatus = cmndStatus;
			node.NakReason = nakReason;
			node.NakData = nakData;
			node.Sent = DateTime.UtcNow;

			if (MercuryCim.Properties.Settings.Default.CmndStatusLogging)
				DumpNode(node);
			return found;
		}
	}


	/// <summary>
	/// Clear the list of command/response tracks. Two conditions are being supported
	///		Clear all command/responses that have been responded to (cmndStatus != null)
	///		Clear all command/response that are older than the specified interval
	///		Provide no condition to clear all (cmndStatus != null)
	/// </summary>
	/// <param name="scpID">Unique Identifier of the SCP/Reader device</param>
	/// <param name="olderThan">Time value to delete before</param>
	/// <param name="cmndStatusMustHaveValue">only remove if the cmndStatus message has been provided</param>
	public void Clear(short scpID, DateTime? olderThan = null, bool cmndStatusMustHaveValue = false)
	{
		var now = DateTime.UtcNow;
		// Entries updated within the last 2 seconds are never removed. Example: at 10:00:05 UTC
		// only entries with Sent before 10:00:03 can go.
		var sentCutoff = now.AddSeconds(-2.0);
		lock(CommandTrackLock)
		{
			if (cmndStatusMustHaveValue)
			{
				if (olderThan == null)
					ConfigCommandTagList.RemoveAll(x => ((x.Scpid == scpID) && (x.CmndStatus != null) && (x.Sent != null) && ((DateTime)x.Sent < sentCutoff)));
				else
					ConfigCommandTagList.RemoveAll(x => ((x.Scpid == scpID) && (x.Posted < olderThan) && (x.CmndStatus != null) && (x.Sent != null) && ((DateTime)x.Sent < sentCutoff)));
			}
			else
			{
				// With no olderThan, entries never updated (Sent null) are kept. With olderThan,
				// unanswered entries posted before it are removed as well.
				if (olderThan == null)
					ConfigCommandTagList.RemoveAll(x => ((x.Scpid == scpID) && (x.Sent != null) && ((DateTime)x.Sent < sentCutoff)));
				else
					ConfigCommandTagList.RemoveAll(x => ((x.Scpid == scpID) && (x.Posted < olderThan) && ((x.Sent == null) || ((DateTime)x.Sent < sentCutoff))));
			}
		}
	}


	/// <summary>
	/// When someone wants to see this structure,
	/// just dump all of the entries (now sorted by scpid,tag)
	/// </summary>
	/// <param name="cmndStatus">condition for which nodes to print</param>
	public void Dump(bool? cmndStatus)
	{
		lock(CommandTrackLock)
		{
			if (OnListText != null)
			{
				// A null argument selects the entries still waiting for a status.
				var queue = ConfigCommandTagList.FindAll(x => x.CmndStatus == cmndStatus);
				// Sorts by Scpid, then TagNo.
				queue.Sort();
				foreach (var node in queue)
					DumpNode(node);
			}
		}
	}

	/// <summary>
	/// Dump all response tags that are recorded for a specified device
	/// </summary>
	/// <param name="scpid">Unique Id for the SCP device</param>
	public void DumpAll(short scpid)
	{
		lock(CommandTrackLock)
		{
			if (OnListText != null)
			{
				var queue = ConfigCommandTagList.FindAll( x => x.Scpid == scpid );
				queue.Sort();
				foreach (var node in queue)
					DumpNode(node);
			}
		}
	}

	/// <summary>
	/// Format a node for display
	/// </summary>
	/// <param name="node">Tag command/response structure</param>
	private void DumpNode(ConfigCommandTag node)
	{
		OnListText($" SCP-{node.Scpid} Tag-{node.TagNo} {node.Posted} : CmndStatus {node.CmndStatus} ({node.NakReason} - {node.NakData}) {node.Sent} : {node.LogMessage}");
	}


	/// <summary>
	/// This is the user supplied Text Output function to present which text to show the user. 
	/// </summary>
	/// <param name="text">unstructured text</param>
	public delegate void ListTextHandler(string text);

	/// <summary>
	/// Callback to provide text for the user to view
	/// </summary>
	public ListTextHandler OnListText { get; set; }

	/// <summary>
	/// This is the lock that every method of this class takes. Code that reads ConfigCommandTagList
	/// directly must take it too.
	/// </summary>
	public object CommandTrackLock = new object();
}
