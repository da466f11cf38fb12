/*
 * Exercises Cleaner against real folders under the system temp path. Each test builds a fresh
 * tree, calls one Cleaner method, then checks the file system. Folders are left behind unless the
 * call under test removes them.
 */
using System;
using System.IO;
using Xunit;

namespace DbOperate.Tests
{
    public class CleanerTests
    {
        private static string NewFolder()
        {
            // A GUID in "N" form gives a unique 32-character name, so tests never share a folder.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void CleanDeletesNestedTreeAndFile()
        {
            string dir = NewFolder();
            Directory.CreateDirectory(Path.Combine(dir, "a", "b"));
            File.WriteAllText(Path.Combine(dir, "a", "b", "f.txt"), "x");
            File.WriteAllText(Path.Combine(dir, "a", "g.txt"), "x");
            // The same call must remove both a nested tree and a lone file path, with 0 as the
            // second argument in each case.
            Cleaner.Clean(dir, 0);
            Assert.False(Directory.Exists(dir));

            string file = Path.Combine(NewFolder(), "f.txt");
            File.WriteAllText(file, "x");
            Cleaner.Clean(file, 0);
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void CreateDirectoryMakesNestedFoldersAndSwallowsErrors()
        {
            string dir = Path.Combine(NewFolder(), "a", "b");
            Cleaner.CreateDirectory(dir);
            Assert.True(Directory.Exists(dir));

            string file = Path.Combine(dir, "f.txt");
            File.WriteAllText(file, "x");
            // This path runs under an existing file, so creating it fails; CreateDirectory must
            // absorb that without throwing into the test.
            Cleaner.CreateDirectory(Path.Combine(file, "c"));
            Assert.False(Directory.Exists(Path.Combine(file, "c")));
        }

        [Fact]
        public void DeleteOldDataKeepsOnlyNewerDates()
        {
            string dir = NewFolder();
            foreach (string name in new[] { "d20261130", "d20261201", "d20261202" })
            {
                Directory.CreateDirectory(Path.Combine(dir, name, "sub"));
                File.WriteAllText(Path.Combine(dir, name, "sub", "f.txt"), name);
            }
            // The folder whose number equals the cutoff is removed too. Only the one above it
            // stays, with its content untouched.
            Cleaner.DeleteOldData(dir, 20261201);
            Assert.Equal(new[] { Path.Combine(dir, "d20261202") }, Directory.GetDirectories(dir));
            Assert.Equal("d20261202", File.ReadAllText(Path.Combine(dir, "d20261202", "sub", "f.txt")));
        }
    }
}
