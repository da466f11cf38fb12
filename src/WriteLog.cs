/*
 * Gathers timestamped log lines from any thread into one shared queue and writes them to day files
 * from a background thread. WriteSyncharoLog and WriteServiceLog tag each line with a D or S
 * prefix. WriteAllLog, started by StartWriteLog, polls the queue, opens both day files and sends
 * each line to the file that matches its prefix. Lines reach disk only after StartWriteLog has
 * run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO;
using System.Collections;

namespace DbOperate
{
    class WriteLog
    {

        private Thread MyThread = null;

        //创建Log写入器
        private StreamWriter SW_D = null;
        private StreamWriter SW_S = null;

        /// <summary>
        /// Static, so every instance and both writer methods share one queue; Queue.Synchronized
        /// lets callers enqueue while the logging thread dequeues.
        /// </summary>
        private static System.Collections.Queue LogQueue = Queue.Synchronized(new Queue());

        public void StartWriteLog()
        {
            MyThread = new Thread(this.WriteAllLog);
            // A background thread does not keep the process running when the other threads finish.
            MyThread.IsBackground = true;
            MyThread.Start();

        }

        public static void WriteSyncharoLog(string Msg)
        {
            string time = System.DateTime.Now.ToString("HH:mm:ss");
            LogQueue.Enqueue(string.Format("D#{0}:{1}", time, Msg));
        }

        public static void WriteServiceLog(string Msg)
        {
            string time = System.DateTime.Now.ToString("HH:mm:ss");
            LogQueue.Enqueue(string.Format("S#{0}:{1}", time, Msg));
        }

        /// <summary>
        /// 写出日志
        /// </summary>
        private void WriteAllLog()
        {
            while (true)
            {
                try
                {
                    if (LogQueue.Count > 0)
                    {
                        // Folder and file names are recomputed for every batch, so the clock picks
                        // a new month folder or day file; D lines go to
                        // Log/EMailLog/<yyyyMM>/<yyyyMMdd>.log under the application base.
                        string month = System.DateTime.Now.ToString("yyyyMM");
                        string dayFile = System.DateTime.Now.ToString("yyyyMMdd") + ".log";
                        var ServiceLogPath = new FileInfo(string.Format("{0}/Log/ServiceLog/{1}", AppDomain.CurrentDomain.SetupInformation.ApplicationBase, month)).FullName;
                        var EMailLogPath = new FileInfo(string.Format("{0}/Log/EMailLog/{1}", AppDomain.CurrentDomain.SetupInformation.ApplicationBase, month)).FullName;
                        if (!Directory.Exists(ServiceLogPath))
                        {
                            Directory.CreateDirectory(ServiceLogPath);
                        }
                        if (!Directory.Exists(EMailLogPath))
                        {
                            Directory.CreateDirectory(EMailLogPath);
                        }

                        //创建日志文件流
                        // An error in an earlier batch can leave a writer open; Close on a closed
                        // writer does nothing.
                        SW_S?.Close();
                        SW_D?.Close();
                        // The true argument opens the file for appending, so reopening the same
                        // day file in each batch keeps its earlier lines.
                        SW_S = new StreamWriter(Path.Combine(ServiceLogPath, dayFile), true);
                        SW_D = new StreamWriter(Path.Combine(EMailLogPath, dayFile), true);

                        int i = 0;

                        while (i < LogQueue.Count)
                        {
                            var Msg = LogQueue.Dequeue().ToString();
                            // For D#12:00:01:done the type is D and the written line is
                            // 12:00:01:done; only the text before the first # is cut away, so a #
                            // inside the message stays.
                            var msgType = Msg.Split('#')[0];
                            Msg = Msg.Substring(Msg.IndexOf('#') + 1);
                            if (msgType == "D")
                            {
                                SW_D.WriteLine(Msg);
                            }
                            else if (msgType == "S")
                            {
                                SW_S.WriteLine(Msg);
                            }

                            i++;
                        }
                        SW_D.Close();
                        SW_S.Close();

                    }
                }
                catch (Exception ex)
                {
                    // The loop goes on, so a later batch writes the error to the service log.
                    WriteServiceLog(ex.Message);

                }
                // Waits 90 ms between polls, so an empty queue does not keep the CPU busy.
                Thread.Sleep(90);
            }
        }

    }
}
