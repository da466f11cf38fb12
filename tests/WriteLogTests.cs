/*
 * Checks WriteLog through the day files it writes under the base directory. Static calls queue
 * messages and a background writer writes them later, so each test polls the file until its text
 * appears. The static constructor starts the writer once for the class, and GUID tags keep checks
 * from matching lines left by earlier runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace DbOperate.Tests
{
    public class WriteLogTests
    {
        static WriteLogTests()
        {
            new WriteLog().StartWriteLog();
        }

        private static string DayFile(string log)
        {
            // Rebuilds the expected path: Log, the log name, a year-month folder, then a file
            // named by the full day.
            return Path.Combine(AppContext.BaseDirectory, "Log", log, DateTime.Now.ToString("yyyyMM"), DateTime.Now.ToString("yyyyMMdd") + ".log");
        }

        // Waits up to 5 s for the writer to put the text into the file, then returns what the file holds.
        private static string WaitFor(string file, string text)
        {
            string content = "";
            for (int i = 0; i < 50 && !content.Contains(text); i++)
            {
                Thread.Sleep(100);
                content = File.Exists(file) ? File.ReadAllText(file) : "";
            }
            return content;
        }

        [Fact]
        public void MessagesLandWholeInTheirOwnDayFiles()
        {
            string service = "order #5 sent " + Guid.NewGuid().ToString("N");
            string sync = "synced " + Guid.NewGuid().ToString("N");
            WriteLog.WriteServiceLog(service);
            WriteLog.WriteSyncharoLog(sync);

            string serviceText = WaitFor(DayFile("ServiceLog"), service);
            string emailText = WaitFor(DayFile("EMailLog"), sync);
            // Each line must be hour, minute and second as two digits each with colons, then the
            // message. Carriage returns are dropped so that $ with Multiline matches at line ends.
            Assert.Matches(new Regex(@"^\d\d:\d\d:\d\d:" + Regex.Escape(service) + "$", RegexOptions.Multiline), serviceText.Replace("\r", ""));
            Assert.Contains(sync, emailText);
            Assert.DoesNotContain(sync, serviceText);
            Assert.DoesNotContain(service, emailText);
        }

        [Fact]
        public void MessagesFromManyThreadsAllLand()
        {
            string tag = Guid.NewGuid().ToString("N");
            var threads = Enumerable.Range(0, 4).Select(t => new Thread(() =>
            {
                for (int i = 0; i < 5000; i++)
                {
                    WriteLog.WriteServiceLog(tag + " " + t + "-" + i);
                }
            })).ToList();
            threads.ForEach(t => t.Start());
            threads.ForEach(t => t.Join());

            WriteLog.WriteServiceLog(tag + " end");
            string text = WaitFor(DayFile("ServiceLog"), tag + " end");
            // 4 threads × 5000 messages plus the end marker give 20001. Waiting only for the end
            // marker assumes messages are written in the order they were queued.
            Assert.Equal(20001, Regex.Matches(text, tag).Count);
        }

        [Fact]
        public void WriterGoesOnAfterALogFileCannotBeOpened()
        {
            string file = DayFile("EMailLog");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.Delete(file);
            // A folder in the place of the day file makes opening it fail.
            Directory.CreateDirectory(file);
            string sync = "queued while blocked " + Guid.NewGuid().ToString("N");
            WriteLog.WriteSyncharoLog(sync);
            // The message is queued while the day file cannot be opened, and it must still appear
            // after the folder is removed.
            Thread.Sleep(500);
            Directory.Delete(file);

            Assert.Contains(sync, WaitFor(file, sync));
        }
    }
}
