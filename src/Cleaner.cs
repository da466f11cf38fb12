/*
 * Deletes directory trees and creates directories while ignoring any failure. Clean and
 * DeleteOldData both pass their targets to the recursive CleanFiles, which empties a directory
 * before it removes that directory.
 */
using System;
using System.IO;

namespace DbOperate
{
    public class Cleaner
    {
        public static void Clean(string dir, int olddate)
        {
            CleanFiles(dir);
            return;
        }

        /// <summary>
        /// Recurses into each subdirectory first, then deletes this directory's files and finally
        /// the directory itself, because Directory.Delete without the recursive flag needs the
        /// directory to be empty.
        /// </summary>
        private static void CleanFiles(string dir)
        {
            // A path that is not an existing directory is passed to File.Delete instead.
            if (!Directory.Exists(dir))
            {
                File.Delete(dir);
                return;
            }
            string[] dirs = Directory.GetDirectories(dir);
            string[] files = Directory.GetFiles(dir);
            if (0 != dirs.Length)
            {
                foreach (string sub in dirs)
                {
                    if (null == Directory.GetFiles(sub))
                    {
                        Directory.Delete(sub);
                        return;
                    }
                    CleanFiles(sub);
                }
            }
            foreach (string f in files)
            {
                File.Delete(f);
            }

            Directory.Delete(dir);
            return;


        }
        public static void CreateDirectory(string dir)
        {
            try
            {
                if (Directory.Exists(dir))
                    return;
                Directory.CreateDirectory(dir);
            }
            catch (Exception)
            {
            }
        }
        public static void DeleteOldData(string dir, int olddate)
        {
            string[] dirs = Directory.GetDirectories(dir);
            foreach (string sub in dirs)
            {
                // The last eight characters of each subdirectory name are read as an integer; a
                // name ending in 00000100 with olddate 100 is removed, while a name shorter than
                // eight characters or ending in non-digits makes this throw.
                if (Convert.ToInt32(sub.Substring(sub.Length - 8, 8)) <= olddate)
                    CleanFiles(sub);

            }

            return;
        }
    }
}
