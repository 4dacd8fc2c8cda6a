/*
 * Sends command lines through ParseCommand (struct mode) and ServiceSCP (string mode), then reads
 * the driver's command log to check that each argument arrived intact or that nothing was sent.
 * Every ParseCommand call runs on a worker task with a timeout.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Mercury.ScpdNet.Wrapper;
using OEMCodeUtility;
using Xunit;

namespace Program.Tests.OemCodeUtility
{
    // Struct mode (ParseCommand) and string mode on lines the driver must get whole, or not at all.
    [Collection("Mercury driver stand-in")]
    public class ParseCommandTests
    {
        // ParseCommand shows a message box on an exception: a line that throws fails here instead of waiting for a click
        private static bool Parse(string command)
        {
            // Running the parse on a pool thread lets a message box block that thread instead of
            // the test. If that happens, the task is abandoned.
            var parse = Task.Run(() => new ParseCommand().scpParseCommand(command));
            Assert.True(parse.Wait(10000), "ParseCommand did not return (message box?): " + command);
            return parse.Result;
        }

        [Fact]
        public void SystemCommandsInStructModeCarryEveryArgument()
        {
            using (var s = new ServiceScpSession())
            {
                // The log must show all ten arguments of this 11 command, followed by "-> ok".
                Assert.True(Parse("11 1 32 255 255 0 1 7 8 9 10"));
                Assert.True(Parse("12 1 6 0 115200 2000"));
                Assert.True(Parse("1013 1 0 0 5 1000 " + new string('c', 80) + " " + new string('p', 40)));
                Assert.True(Parse("207 1 1"));
                // The remaining commands are sent only after the controller's ID report has
                // arrived.
                s.WaitFor("SCP-1, ID=");
                // The line has 8 leading fields, then 127 zeros, then 8 fields, then 8 zeros, for
                // 151 tokens in all. The test checks that the fields between the two runs of zeros
                // appear in the log.
                Assert.True(Parse("6304 0 1 0 4242 0 1234 1" + String.Concat(Enumerable.Repeat(" 0", 127)) + " 0 0 1700000000 1800000000 0 0 0 0" + String.Concat(Enumerable.Repeat(" 0", 8))));
                Assert.True(Parse("212 1 1 0x4142434445464748494A4B4C4D4E4F50"));
                string log = s.CommandLog;
                Assert.Contains(" 0 0 1700000000 1800000000 0 0 0 0 ", log);   // the card's activation and deactivation times
                Assert.Contains("212 1 1 \"ABCDEFGHIJKLMNOP\"", log);
                Assert.Contains("11 1 32 255 255 0 1 7 8 9 10 -> ok", log);
                Assert.Contains(" 115200 ", log);
                // The 80-character and 40-character arguments must appear in the log cut to 64 and
                // 32 characters.
                Assert.Contains("\"" + new string('c', 64) + "\" \"" + new string('p', 32) + "\"", log);
            }
        }

        [Fact]
        public void MalformedCommandLinesAreNotSent()
        {
            using (var s = new ServiceScpSession())
            {
                s.ConnectControllers(1);
                int tag = SCPDLL.scpGetTagLastPosted(1);
                // A non-numeric command and a 401 with no controller argument must both be
                // rejected. A line starting with "#" returns true, but the log check below
                // confirms it was never sent.
                Assert.False(Parse("abc 1 0 1"));
                Assert.False(Parse("401"));
                Assert.True(Parse("# 401 1"));
                Assert.False(s.Service.SendSCPConfigCommand("abc 1"));
                s.WaitFor("Bad Command: abc 1");
                // An unchanged last-posted tag proves that none of the rejected lines reached the
                // controller.
                Assert.Equal(tag, SCPDLL.scpGetTagLastPosted(1));
                Assert.DoesNotContain("# 401 1", s.CommandLog);
            }
        }
    }
}
