using System.ComponentModel;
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

        [Fact]
        public void WithAnEntryItRunsItsUninstallStringFromUninstallBat()
        {
            using (RegistryKey entry = Registry.LocalMachine.CreateSubKey(Entries + @"\{Showroom}"))
            {
                entry.SetValue("DisplayName", "Showroom");
                entry.SetValue("UninstallString", "MsiExec.exe /X{Showroom}");
            }
            try
            {
                // Here Mono has no Windows command interpreter to start the batch file with.
                TargetInvocationException start = Assert.Throws<TargetInvocationException>(() => Uninstall());
                Assert.IsType<Win32Exception>(start.InnerException);
                Assert.Equal("MsiExec.exe /X{Showroom}", File.ReadAllText(Path.Combine(folder, "Uninstall.bat")));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(Entries + @"\{Showroom}");
            }
        }
    }
}
