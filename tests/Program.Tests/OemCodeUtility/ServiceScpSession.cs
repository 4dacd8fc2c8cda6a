using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Mercury.ScpdNet.Wrapper;
using OEMCodeUtility;
using Xunit;

namespace Program.Tests.OemCodeUtility
{
    // Tests that drive the in-process Mercury driver stand-in run one at a time.
    [CollectionDefinition("Mercury driver stand-in")]
    public class MercuryDriverCollection { }

    /// <summary>
    /// ServiceSCP as Form1 joins it, without the window: the reply loop (DoWork) on a worker thread, every event recorded,
    /// the driver stand-in reading its files from a fresh folder (SCP 1 has the utility's OEM code, SCP 2 another one).
    /// </summary>
    public sealed class ServiceScpSession : IDisposable
    {
        /// <summary>
        /// A fresh folder per session keeps one test's driver files and licence file from being
        /// seen by the next.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "oemcodeutility-" + Guid.NewGuid().ToString("N"));
        public readonly ServiceSCP Service;
        public readonly ConcurrentQueue<string> Messages = new ConcurrentQueue<string>();
        public readonly ConcurrentQueue<string> Events = new ConcurrentQueue<string>();
        private readonly Thread worker;

        public ServiceScpSession()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, "scpd_sim_controllers.txt"), "1 123456 2 7 11264 1.29.120\n2 654321 2 7 5 1.29.120\n");
            // Must be set before the driver is restarted on the next line, or the restart would
            // not read this folder.
            Environment.SetEnvironmentVariable("SCPD_SIM_DIR", Folder);
            SCPDLL.scpConfigCommand("203");     // whatever ran before: the driver starts afresh with this folder
            SynchronizationContext.SetSynchronizationContext(null);     // no UI thread here: events are raised on the worker
            Service = new ServiceSCP();
            // Only the folder changes and the file name is kept, so the licence file the service
            // uses is the one Dispose deletes with the folder.
            Service.scpIdList.OemCodeConversionLicenseFilename = Path.Combine(Folder, Path.GetFileName(Service.scpIdList.OemCodeConversionLicenseFilename));
            Service.NewMessage += (s, e) => Messages.Enqueue(e.Message);
            Service.NAKMessage += (s, e) => Messages.Enqueue(e.Message);
            Service.CommStatusChanged += (s, e) => Events.Enqueue(String.Format("comm {0} {1}", e.ScpId, e.Status == SCPDLL.COMM_ONLINE ? "online" : "offline"));
            Service.changeScpId += (s, e) => Events.Enqueue("scp " + e.Message);
            Service.CommandTag += (s, e) => Events.Enqueue(String.Format("tag {0} {1}", e.Tag, e.Status));
            Service.ReportingStatusChanged += (s, e) => Events.Enqueue("reporting " + e.Value);
            Service.ShowProgressBar += (s, e) => Events.Enqueue("progress " + e.Value);
            Service.IncrementProgressBar += (s, e) => Events.Enqueue("progress step");
            // As a background thread, a reply loop that outlasts the 5 s Join in Dispose cannot
            // keep the test process alive.
            worker = new Thread(Service.DoWork) { IsBackground = true };
            worker.Start();
        }

        /// <summary>Driver setup, one channel, SCP 1 (and 2) created and attached, as the system commands of a command file do.</summary>
        public void ConnectControllers(params int[] scps)
        {
            // System commands go first, then each SCP's two commands in turn; a refused command
            // fails the test with that command as the message.
            foreach (string command in new[] { "11 1 32 255 255", "12 1 4 0 0 2000" }
                .Concat(scps.SelectMany(scp => new[] { "1013 " + scp + " 0 0 5", "207 " + scp + " 1" })))
                Assert.True(Service.SendSCPConfigCommand(command), command);
            // Waits only after every command is sent, one message per SCP.
            foreach (int scp in scps)
                WaitFor("SCP-" + scp + ", ID=");
        }

        public string WaitFor(string text, int timeoutMs = 15000)
        {
            return WaitFor(Messages, text, timeoutMs);
        }

        /// <summary>
        /// Polls every 20 ms for the first entry containing text. Entries from before the call also
        /// match. On timeout the error lists everything seen.
        /// </summary>
        public static string WaitFor(IEnumerable<string> queue, string text, int timeoutMs = 15000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (DateTime.Now < end)
            {
                string found = queue.FirstOrDefault(m => m.Contains(text));
                if (found != null)
                    return found;
                Thread.Sleep(20);
            }
            throw new Xunit.Sdk.XunitException("Not seen within " + timeoutMs + " ms: " + text + "\n" + String.Join("\n", queue));
        }

        public void FeedEvent(string line)
        {
            // Each line is newline-terminated and appended, so earlier events stay in the file.
            File.AppendAllText(Path.Combine(Folder, "scpd_sim_events.txt"), line + "\n");
        }

        public string CommandLog
        {
            get { return File.ReadAllText(Path.Combine(Folder, "scpd_sim_commands.log")); }
        }

        public void Dispose()
        {
            // Auto commands stop before the loop is asked to stop. The driver then gets the same
            // restart as in the constructor, so the next session starts free of this folder.
            Service.StopAutoCommand();
            Service.RequestStop();
            worker.Join(5000);
            SCPDLL.scpConfigCommand("203");
            Environment.SetEnvironmentVariable("SCPD_SIM_DIR", null);
            // A file still held open may block the delete; that IOException does not fail the
            // test.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
