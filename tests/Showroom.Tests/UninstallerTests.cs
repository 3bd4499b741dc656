/*
 * Runs the Uninstaller assembly's entry point and checks its dialogs, the files it removes and the
 * batch file it writes. The tests run both with and without a Showroom entry under the local
 * machine's Uninstall registry key.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

namespace showroom.Tests
{
    public class UninstallerTests : ShowroomTest
    {
        const string Entries = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        static void Uninstall()
        {
            Assembly.Load("Uninstaller").EntryPoint.Invoke(null, new object[] { new string[0] });
        }

        [Fact]
        public void WithoutAnEntryItSaysSoAndStillRemovesTheWallpaper()
        {
            File.WriteAllText(ShowroomBmp, "BM");

            Assert.Equal(new[] { "Showroom: Uninstall" }, Answering(Uninstall, Press("OK")));

            Assert.False(File.Exists(ShowroomBmp));
        }

        static void Entry()
        {
            // The uninstaller copies this UninstallString into Uninstall.bat.
            using (RegistryKey entry = Registry.LocalMachine.CreateSubKey(Entries + @"\{Showroom}"))
            {
                entry.SetValue("DisplayName", "Showroom");
                entry.SetValue("UninstallString", "MsiExec.exe /X{Showroom}");
            }
        }

        [Fact]
        public void WithAnEntryItRunsItsUninstallStringFromUninstallBat()
        {
            Entry();
            try
            {
                // Here Mono has no Windows command interpreter to start the batch file with.
                TargetInvocationException start = Assert.Throws<TargetInvocationException>(() => Uninstall());
                Assert.IsType<Win32Exception>(start.InnerException);
                // The batch file is written into the current folder before the failed start.
                Assert.Equal("MsiExec.exe /X{Showroom}", File.ReadAllText(Path.Combine(folder, "Uninstall.bat")));
            }
            finally
            {
                // Deleting the key keeps it from reaching tests that expect no entry, since the
                // registry outlives each test's folder.
                Registry.LocalMachine.DeleteSubKeyTree(Entries + @"\{Showroom}");
            }
        }

        [Fact]
        public void YesToDeletingTheLogFilesDeletesThemAlone()
        {
            Entry();
            string bat = Path.Combine(folder, "Uninstall.bat");
            File.WriteAllText(bat, "");
            Process.Start("chmod", "+x " + bat).WaitForExit(); // a batch file that this host can start
            File.WriteAllText(Log, "");
            File.WriteAllText(Path.Combine(folder, "logold.txt"), "");
            // A file named showroom.exe must survive the Yes answer.
            File.WriteAllText(Path.Combine(folder, "showroom.exe"), "");
            try
            {
                Assert.Equal(new[] { "Showroom: Uninstall" }, Answering(Uninstall, Press("Yes")));

                // Yes removes both log files, and Uninstall.bat does not remain either; only
                // showroom.exe is left.
                Assert.Equal(new[] { Path.Combine(folder, "showroom.exe") }, Directory.GetFiles(folder));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(Entries + @"\{Showroom}");
            }
        }
    }
}
