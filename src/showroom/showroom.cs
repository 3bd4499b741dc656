/*
 * Starts the tray application only when no other process with the same name is running and the
 * current Windows user is in the Administrators role; otherwise it shows a message and returns
 * without running the tray.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Security.Principal;

namespace showroom {
    class showroom {
        [STAThread]
        static void Main() {
            int probablyRunningFlag = 0;
            Process[] processes;
            Process currentProc = Process.GetCurrentProcess();
            processes = Process.GetProcesses();
            // Shows one message for each other same-named process found; the flag then stops
            // startup below.
            foreach (Process process in processes) {
                if (process.ProcessName.Equals(currentProc.ProcessName) &&
                        process.Id != currentProc.Id) {
                    MessageBox.Show("Showroom is already running.\n" +
                            "You can double-click the system tray icon or right-click and 'Show'",
                            "Showroom: Already Running", MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk);
                    probablyRunningFlag = 1;
                    Application.Exit();
                }
            }

            if (probablyRunningFlag == 0) {
                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(identity);
                if (principal.IsInRole(WindowsBuiltInRole.Administrator)) {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    systray tray = new systray();
                    // Application.Run blocks until the tray form's message loop ends.
                    Application.Run(tray);
                    tray.Close();
                } else {
                    MessageBox.Show("You must be logged in under an administrator " +
                                    "account for Showroom to operate.",
                                    "Showroom: Administrator Only", MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                    Application.Exit();
                }
            }
        }
    }
}
