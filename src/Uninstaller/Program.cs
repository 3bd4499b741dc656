/*
 * Finds every installed program whose uninstall registry entry is named Showroom and runs each
 * recorded uninstall command in turn. For each match, the command is written to a batch file in
 * the current directory, run to completion and deleted. After at least one run, the user may
 * choose to delete the log files. The Showroom wallpaper bitmap under the Windows directory is
 * removed in every case.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Win32;
using System.Windows.Forms;

namespace Uninstaller
{
    class Uninstall
    {
        static void Main(string[] args)
        {
            string regkeypath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
            // Subkeys here are read from the local machine hive only.
            RegistryKey regkey = Registry.LocalMachine.OpenSubKey(regkeypath);
            string[] keys = regkey.GetSubKeyNames();
            List<string> UninstallStrings = new List<string>();

            foreach (string subkey in keys)
            {
                regkeypath = regkey.Name + "\\" + subkey;
                string name;
                // The empty default stands in for a missing DisplayName, so such entries fail the
                // name check below.
                name = Registry.GetValue(regkeypath, "DisplayName", "").ToString();
                // Lowercasing makes the match case-insensitive, so "ShowRoom" also matches.
                if (name != null && !name.Equals("") && name.ToLower().Equals("showroom"))
                {
                    UninstallStrings.Add(Registry.GetValue(regkeypath, "UninstallString", "").ToString());
                }
            }

            if (UninstallStrings.Count > 0)
            {
                string uninstallbat = Path.Combine(System.Environment.CurrentDirectory, "Uninstall.bat");

                foreach(string arg in UninstallStrings)
                {
                    // FileMode.Create truncates the file, so each batch holds only the current
                    // uninstall command.
                    FileStream filestream = new FileStream(uninstallbat, FileMode.Create, FileAccess.Write);
                    // ASCII encoding turns any character outside ASCII into '?'.
                    byte[] data = strToByteArray(arg);
                    filestream.Write(data, 0, data.Length);
                    filestream.Close();
                    var psInfo = new ProcessStartInfo(uninstallbat);
                    var process = new Process();
                    process.StartInfo = psInfo;
                    process.Start();
                    // Waiting keeps the batch file from being deleted or overwritten while it
                    // still runs.
                    process.WaitForExit();
                    if (File.Exists(uninstallbat))
                    {
                        File.Delete(uninstallbat);
                    }
                }
                try
                {
                    // Only log.txt decides whether to ask, and No is the default button.
                    if (File.Exists(System.Environment.CurrentDirectory + "\\log.txt"))
                    {
                        DialogResult result = MessageBox.Show("Do you wish to delete your log files?\nNote: This cannot be undone.",
                               "Showroom: Uninstall", MessageBoxButtons.YesNo,
                               MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                        if (result == DialogResult.Yes)
                        {
                            // File.Delete does not throw when logold.txt is absent.
                            foreach (string logfile in new string[] { "log.txt", "logold.txt" })
                                File.Delete(Path.Combine(System.Environment.CurrentDirectory, logfile));
                        }
                    }
                }
                catch (IOException ex)
                {
                    // The IOException is swallowed, so the wallpaper cleanup below still runs.
                    ex.Data.Clear();
                }
            }
            else
            {
                MessageBox.Show("Showroom did not find the valid registry information to uninstall.\nTry Control Panel - Add/Remove Programs, to uninstall Showroom.", "Showroom: Uninstall",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            {
                // This block runs whether or not any uninstall entry was found.
                string windir = System.Environment.GetEnvironmentVariable("WINDIR");
                string path = System.IO.Path.Combine(windir, @"Web\Wallpaper\Showroom.bmp");

                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }
            }
        }
        public static byte[] strToByteArray(string str)
        {
            System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
            return encoding.GetBytes(str);
        }
    }
}
