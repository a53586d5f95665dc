/*
 * Runs the built updater under mono as a separate process against a one-request local server, then
 * checks its output and the folders. The zip case expects host files replaced, subfolders created,
 * Hmi.exe restarted in the host folder, and the autoupload folder removed without its stray file
 * reaching the host. The exe case expects the downloaded program to run in the updater's own
 * folder. CopyDirectory is tested directly on a form instance.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Ionic.Zip;
using Xunit;

namespace UpadateSoft.Tests
{
    public class UpdateFrmTests
    {
        /// <summary>
        /// The trailing separator is trimmed so that the folder matches the current-directory text
        /// printed by Hmi.exe, which has none.
        /// </summary>
        static readonly string ProgramFolder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);

        /// <summary>Runs the updater as the host does: from the host folder, with the url and that folder.</summary>
        static string RunUpdater(string url, string hostFolder)
        {
            // Both paths are quoted so that folders with spaces stay single arguments; the url
            // goes in unquoted.
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(ProgramFolder, "UpadateSoft.exe") + "\" " + url + " \"" + hostFolder + "\"")
            {
                WorkingDirectory = hostFolder,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (Process updater = Process.Start(start))
            {
                // Output is read before waiting, so a full pipe cannot stall the child while the
                // test waits on it.
                Task<string> output = updater.StandardOutput.ReadToEndAsync();
                if (!updater.WaitForExit(60000))
                {
                    updater.Kill();
                }
                // After a kill this still returns whatever the updater printed before it was
                // stopped.
                return output.Result;
            }
        }

        [Fact]
        public void ZipUpdateReplacesTheHostFilesAndStartsHmiAgain()
        {
            string package = TestServer.NewFolder(), host = TestServer.NewFolder();
            Directory.CreateDirectory(Path.Combine(package, "sub"));
            File.WriteAllText(Path.Combine(package, "sub", "b.txt"), "sub");
            File.WriteAllText(Path.Combine(package, "a.txt"), "new");
            File.Copy(Path.Combine(ProgramFolder, "Hmi.exe"), Path.Combine(package, "Hmi.exe"));
            File.WriteAllText(Path.Combine(host, "a.txt"), "old");
            Directory.CreateDirectory(Path.Combine(ProgramFolder, "autoupload"));
            // This stray file sits in the updater's own autoupload folder; the assertions require
            // that folder to be gone and the file to be absent from the host.
            File.WriteAllText(Path.Combine(ProgramFolder, "autoupload", "stray.txt"), "stray");
            string zipPath = Path.Combine(TestServer.NewFolder(), "update.zip");
            using (var zip = new ZipFile())
            {
                zip.AddDirectory(package);
                zip.Save(zipPath);
            }

            string output = RunUpdater(TestServer.Serve("update.zip", File.ReadAllBytes(zipPath)), host);

            Assert.Contains("Hmi.exe runs in " + host, output);
            Assert.Equal("new", File.ReadAllText(Path.Combine(host, "a.txt")));
            Assert.Equal("sub", File.ReadAllText(Path.Combine(host, "sub", "b.txt")));
            Assert.False(File.Exists(Path.Combine(host, "stray.txt")));
            Assert.False(Directory.Exists(Path.Combine(ProgramFolder, "autoupload")));
        }

        [Fact]
        public void ExeUpdateRunsTheDownloadedProgram()
        {
            // The Hmi.exe build is served under the name Setup.exe; its printed folder shows where
            // the updater ran it.
            string output = RunUpdater(TestServer.Serve("Setup.exe", File.ReadAllBytes(Path.Combine(ProgramFolder, "Hmi.exe"))), TestServer.NewFolder());

            Assert.Contains("Hmi.exe runs in " + ProgramFolder, output);
        }

        [Fact]
        public void CopyDirectoryCopiesATreeAndOverwritesFiles()
        {
            string source = TestServer.NewFolder(), destination = TestServer.NewFolder();
            // Two nested levels check that the copy recurses below the first subfolder.
            Directory.CreateDirectory(Path.Combine(source, "sub", "deeper"));
            File.WriteAllText(Path.Combine(source, "sub", "deeper", "c.txt"), "deep");
            File.WriteAllText(Path.Combine(source, "a.txt"), "new");
            File.WriteAllText(Path.Combine(destination, "a.txt"), "old");

            // The parameterless constructor takes no url, so only the copy routine is exercised.
            using (var frm = new UpdateFrm())
            {
                frm.CopyDirectory(source, destination);
            }

            Assert.Equal("new", File.ReadAllText(Path.Combine(destination, "a.txt")));
            Assert.Equal("deep", File.ReadAllText(Path.Combine(destination, "sub", "deeper", "c.txt")));
        }
    }
}
