using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace DbOperate.Tests
{
    public class WriteLogTests
    {
        [Fact]
        public void MessagesLandWholeInTheirOwnDayFiles()
        {
            new WriteLog().StartWriteLog();
            string service = "order #5 sent " + Guid.NewGuid().ToString("N");
            string sync = "synced " + Guid.NewGuid().ToString("N");
            WriteLog.WriteServiceLog(service);
            WriteLog.WriteSyncharoLog(sync);

            string month = DateTime.Now.ToString("yyyyMM");
            string day = DateTime.Now.ToString("yyyyMMdd") + ".log";
            string serviceFile = Path.Combine(AppContext.BaseDirectory, "Log", "ServiceLog", month, day);
            string emailFile = Path.Combine(AppContext.BaseDirectory, "Log", "EMailLog", month, day);
            string serviceText = "";
            string emailText = "";
            for (int i = 0; i < 50; i++)
            {
                Thread.Sleep(100);
                serviceText = File.Exists(serviceFile) ? File.ReadAllText(serviceFile) : "";
                emailText = File.Exists(emailFile) ? File.ReadAllText(emailFile) : "";
                if (serviceText.Contains(service) && emailText.Contains(sync))
                    break;
            }
            Assert.Matches(new Regex(@"^\d\d:\d\d:\d\d:" + Regex.Escape(service) + "$", RegexOptions.Multiline), serviceText.Replace("\r", ""));
            Assert.Contains(sync, emailText);
            Assert.DoesNotContain(sync, serviceText);
            Assert.DoesNotContain(service, emailText);
        }
    }
}
