/*
 * Exercises ServiceSCP and ParseCommand through a ServiceScpSession against the driver: bringing
 * controllers online, card events, command acknowledgements, auto commands, reporting pauses,
 * firmware loads, OEM code refusal and Linux mode over TCP. Most tests connect controller 1 first,
 * then act and wait for a specific message or recorded event. Commands are tied to their replies
 * through SCPDLL.scpGetTagLastPosted: each post moves the tag on by one, which the tests use to
 * predict the next acknowledgement.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Mercury.ScpdNet.Wrapper;
using OEMCodeUtility;
using OEMCodeUtility.Properties;
using Program.Tests.MercuryCimService;
using Xunit;

namespace Program.Tests.OemCodeUtility
{
    // OEMCodeUtility's jobs through ServiceSCP and ParseCommand as Form1 joins them, against the Mercury driver stand-in.
    [Collection("Mercury driver stand-in")]
    public class ServiceScpJobTests
    {
        [Fact]
        public void ControllerComesOnlineAndItsIdReportShows()
        {
            using (var s = new ServiceScpSession())
            {
                s.ConnectControllers(1);
                s.WaitFor("Communication restored: SCP-1 on Channel-1");
                // WaitFor returns the matching message, so its serial number and OEM code can be
                // checked too.
                Assert.Contains("s/n=0.0123456, OEM=11264", s.WaitFor("SCP-1, ID=2, ver= 7. 1. 29"));
                s.WaitFor(" EP2500: 123456 ...clock=");
                // The static WaitFor searches the session's recorded events instead of its
                // messages.
                ServiceScpSession.WaitFor(s.Events, "comm 1 online");
                ServiceScpSession.WaitFor(s.Events, "scp 1");
            }
        }

        [Fact]
        public void CardReadShowsAsTransaction()
        {
            using (var s = new ServiceScpSession())
            {
                s.ConnectControllers(1);
                s.FeedEvent("1 card 0 4242");
                // The card event fed in must appear as an access transaction on reader 0 with the
                // fed ID.
                Assert.Contains("SCP-1:1 ACCESS READER-0, [6:13]", s.WaitFor("ID = 4242"));
            }
        }

        [Fact]
        public void TypedCommandsGetTheirAckInStringAndStructMode()
        {
            using (var s = new ServiceScpSession())
            {
                s.ConnectControllers(1);
                Assert.True(s.Service.SendSCPConfigCommand("401 1"));
                int tag = SCPDLL.scpGetTagLastPosted(1);
                s.WaitFor("Command delivery: SCP-1, tag = " + tag + ", ok");
                Assert.True(new ParseCommand().scpParseCommand("407 1 0 1"));
                // A struct-mode post moves the same tag counter on by one, so its acknowledgement
                // can be predicted.
                Assert.Equal(tag + 1, SCPDLL.scpGetTagLastPosted(1));
                s.WaitFor("Command delivery: SCP-1, tag = " + (tag + 1) + ", ok");
                s.WaitFor("(SCPReplySrAcr) ACR-0");
                // The event record carries the tag together with the numeric value of SEQ_STS_OK.
                ServiceScpSession.WaitFor(s.Events, "tag " + (tag + 1) + " " + SCPDLL.SEQ_STS_OK);
            }
        }

        [Fact]
        public void AutoCommandRepeatsUntilStopped()
        {
            using (var s = new ServiceScpSession())
            {
                s.ConnectControllers(1);
                // Each run is counted by its "Executing Autocommand" message.
                Func<int> runs = () => s.Messages.Count(m => m == "Executing Autocommand: 407 1 0 1");
                int tag = SCPDLL.scpGetTagLastPosted(1);
                s.Service.StartAutoCommand("407 1 0 1", 200);
                // Starting from tag T, runs post T+1, T+2 and T+3, so waiting for T+3 means at
                // least three runs have been delivered.
                s.WaitFor("Command delivery: SCP-1, tag = " + (tag + 3) + ", ok");
                s.Service.StopAutoCommand();
                int stoppedAt = runs();
                Assert.True(stoppedAt >= 3);
                // Over a two-second window, at most one more run may appear, namely the run
                // already in progress when the stop was requested.
                Assert.False(MercuryCimRun.WaitFor(() => runs() > stoppedAt + 1, 2));     // at most the run already under way
            }
        }

        [Fact]
        public void CheckScpReportsTheDriverState()
        {
            using (var s = new ServiceScpSession())
            {
                s.ConnectControllers(1);
                s.Service.RequestCheckSCP();
                // The expected text contains the driver state as its integer value, not the enum
                // name.
                Assert.Contains("LastTagPosted:", s.WaitFor("Driver State = " + (int)DLL_DRIVER_STATUS.DRVR_ACTIVE));
            }
        }

        [Fact]
        public void PausedReportingHidesMessagesUntilResumed()
        {
            using (var s = new ServiceScpSession())
            {
                s.ConnectControllers(1);
                s.Service.SetReportingMode(false);
                s.FeedEvent("1 card 0 1111");
                // Waits until the driver has logged the card event, so it is handled while
                // reporting is paused.
                Assert.True(MercuryCimRun.WaitFor(() => s.CommandLog.Contains("event: 1 card 0 1111")));
                Assert.True(s.Service.SendSCPConfigCommand("401 1"));     // its status comes after the card read: both handled while paused
                // The trailing space keeps a short tag from matching a longer one, so tag 5 does
                // not match "tag 51".
                ServiceScpSession.WaitFor(s.Events, "tag " + SCPDLL.scpGetTagLastPosted(1) + " ");
                s.Service.SetReportingMode(true);
                s.FeedEvent("1 card 0 2222");
                s.WaitFor("ID = 2222");
                Assert.DoesNotContain(s.Messages, m => m.Contains("ID = 1111"));
                // The pause itself must have been reported as an event.
                ServiceScpSession.WaitFor(s.Events, "reporting False");
            }
        }

        [Fact]
        public void FirmwareLoadsRestartTheScpAndShowSioProgress()
        {
            using (var s = new ServiceScpSession())
            {
                s.ConnectControllers(1);
                string scpFirmware = Path.Combine(s.Folder, "scp_fw.hex"), sioFirmware = Path.Combine(s.Folder, "sio_fw.hex");
                File.WriteAllText(scpFirmware, ":00000001FF\n");
                // The SIO firmware file holds 250 identical data records, and the expected
                // progress sequence below has exactly two steps.
                File.WriteAllLines(sioFirmware, Enumerable.Repeat(":10000000000000000000000000000000000000F0", 250));
                Assert.True(s.Service.SendSCPConfigCommand("206 1 " + scpFirmware));
                int tag = SCPDLL.scpGetTagLastPosted(1);
                s.WaitFor("Command delivery: SCP-1, tag = " + tag + ", ok");
                s.WaitFor("Communication failed: SCP-1: Timeout");
                DateTime end = DateTime.Now.AddSeconds(10);
                // Waits up to 10 seconds for a second "restored" message: the first comes from the
                // initial connection and the second from the SCP coming back after the firmware
                // restart.
                while (s.Messages.Count(m => m.StartsWith("Communication restored: SCP-1")) < 2 && DateTime.Now < end)
                    Thread.Sleep(20);
                Assert.Equal(2, s.Messages.Count(m => m.StartsWith("Communication restored: SCP-1")));

                Assert.True(new ParseCommand().scpParseCommand("328 1 0 " + sioFirmware));
                s.WaitFor("Command delivery: SCP-1, tag = " + SCPDLL.scpGetTagLastPosted(1) + ", ok");
                // Skips everything up to "progress True" so that only a "progress False" arriving
                // after the load started ends the wait.
                ServiceScpSession.WaitFor(s.Events.SkipWhile(e => e != "progress True").Skip(1), "progress False");
                Assert.Equal(new[] { "progress True", "progress step", "progress step", "progress False" },
                    s.Events.Where(e => e.StartsWith("progress")).SkipWhile(e => e != "progress True").ToArray());
            }
        }

        [Fact]
        public void ForeignOemCodeIsRefusedWithoutALicence()
        {
            using (var s = new ServiceScpSession())
            {
                // The licence file name is read before connecting, because it appears in the
                // refusal message.
                string licence = s.Service.scpIdList.OemCodeConversionLicenseFilename;
                // Controller 2 reports OEM code 5 and must be refused.
                s.ConnectControllers(1, 2);
                s.WaitFor("SCP-2  ( DeviceVer 2, SerialNo 654321 ) has unauthorized OEM Code 5");
                s.WaitFor("OEM Code Conversion: Unable to locate OEM Code Conversion License file " + licence);
                // The spaces on both sides make 330 and 301 match only as whole command tokens.
                Assert.DoesNotContain(" 330 ", s.CommandLog);
                Assert.DoesNotContain(" 301 ", s.CommandLog);
            }
        }

        [Fact]
        public void LinuxTestTalksToThePeerUntilStopped()
        {
            // The listener is started before StartLinux, so the utility's connection to loopback
            // port 4001 has something to accept it.
            var listener = new TcpListener(IPAddress.Loopback, 4001);
            listener.Start();
            // The server name is saved so that finally can restore it.
            string server = Settings.Default.LinuxServerName;
            Settings.Default.LinuxServerName = "127.0.0.1";
            try
            {
                using (var s = new ServiceScpSession())
                {
                    s.ConnectControllers(1);
                    Assert.True(s.Service.StartLinux());
                    using (TcpClient peer = listener.AcceptTcpClient())
                    {
                        var stream = peer.GetStream();
                        stream.ReadTimeout = 15000;
                        DateTime end = DateTime.Now.AddSeconds(10);
                        // Sends localTest every 200 ms for up to 10 seconds, until the peer has
                        // bytes to read.
                        while (peer.Available == 0 && DateTime.Now < end)     // test codes reach the peer once the utility is in Linux mode
                        {
                            s.Service.SendSCPConfigCommand((int)commandTestCodes.localTest);
                            Thread.Sleep(200);
                        }
                        Assert.Equal(new byte[] { 1, 2, 3, 200, 0, 0, 0 }, Read(stream, 7));
                        Assert.True(s.Service.SendSCPConfigCommand("401 1"));
                        // The typed command reaches the peer as its characters followed by the two
                        // trailing bytes shown here.
                        Assert.Equal(new byte[] { (byte)'4', (byte)'0', (byte)'1', (byte)' ', (byte)'1', 0, 0x0D }, Read(stream, 7));

                        Assert.True(s.Service.StopLinux());
                        Assert.Equal(new byte[] { 1, 2, 3, 203, 0, 0, 0 }, Read(stream, 7));
                        // A read that returns 0 shows that the utility closed the connection after
                        // StopLinux.
                        Assert.Equal(0, stream.Read(new byte[1], 0, 1));
                    }
                    // Once Linux mode stops, commands go to the driver again and get a normal
                    // acknowledgement.
                    Assert.True(s.Service.SendSCPConfigCommand("401 1"));     // back to the driver
                    s.WaitFor("Command delivery: SCP-1, tag = " + SCPDLL.scpGetTagLastPosted(1) + ", ok");
                }
            }
            finally
            {
                Settings.Default.LinuxServerName = server;
                listener.Stop();
            }
        }

        /// <summary>
        /// Stream.Read can return fewer bytes than requested, so it loops until count bytes have
        /// arrived. A return of 0 means the connection closed early, and the assertion then fails
        /// instead of the loop spinning.
        /// </summary>
        private static byte[] Read(Stream stream, int count)
        {
            var buffer = new byte[count];
            for (int read = 0, n; read < count; read += n)
                Assert.NotEqual(0, n = stream.Read(buffer, read, count - read));
            return buffer;
        }
    }
}
