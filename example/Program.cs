// An example caller of the DbOperate library, standing in for the program that uses it:
// it clears old dated subfolders of a folder and logs what it did.
using System;
using System.IO;
using System.Threading;
using DbOperate;

namespace Example
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: dotnet run --project example -- FOLDER OLDDATE(yyyyMMdd) [clean]");
                return;
            }
            string dir = args[0];
            int olddate = Convert.ToInt32(args[1]);

            new WriteLog().StartWriteLog();
            Cleaner.CreateDirectory(dir);
            Cleaner.DeleteOldData(dir, olddate);
            WriteLog.WriteServiceLog(string.Format("deleted the data up to {0} in {1}", olddate, dir));
            foreach (string sub in Directory.GetDirectories(dir))
            {
                WriteLog.WriteSyncharoLog("kept " + sub);
                Console.WriteLine("kept " + sub);
            }
            if (args.Length > 2 && args[2] == "clean")
            {
                Cleaner.Clean(dir, olddate);
                WriteLog.WriteServiceLog("cleaned " + dir);
                Console.WriteLine("cleaned " + dir);
            }
            Console.WriteLine("logs: " + Path.Combine(AppContext.BaseDirectory, "Log"));
            // Gives the background writer time to write the queued lines.
            Thread.Sleep(1000);
        }
    }
}
