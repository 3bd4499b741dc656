/*
 * Swaps the Windows desktop wallpaper for the image in tobe and lets the user keep or undo the
 * change. apply first backs up the current wallpaper into wall0 through paths. setWallpaper then
 * has choose put a bitmap at tobebmp, either by copying a .bmp or by converting other formats in
 * make_bmp, and alter writes the style registry values and asks Windows to show tobebmp. yesno
 * comes last: No restores wall0, then Bliss, then null, while Yes drops the backup and keeps a
 * copy in wall1, which later paths calls fall back on.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace showroom {
    using Microsoft.Win32;

    internal class ChangePaper {
        private const int SPI_SETDESKWALLPAPER = 20;
        private const int SPIF_UPDATEINIFILE = 0x1;
        private const int SPIF_SENDWININICHANGE = 0x2;
        private const int SPI_GETDESKWALLPAPER = 0x73;
        /// <summary>
        /// Holds the WallpaperStyle value read by alter just before alter overwrites it.
        /// </summary>
        private int oldnum;
        internal static string errmsg = "";
        /// <summary>
        /// Instance initializers run after all static ones, so windir and homedir are already set
        /// here even though they are declared below.
        /// </summary>
        internal string tobebmp = Path.Combine(windir, "Web\\Wallpaper\\Showroom.bmp");
        internal static string tobe = "";
        private static string windir = Environment.GetEnvironmentVariable("WINDIR");
        private static string homedir =
                            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        private string wall1 = Path.Combine(homedir, "Microsoft\\Wallpaper1.bmp");
        private string wall0 = Path.Combine(homedir, "Microsoft\\Wallpaper0.bmp");
        private string bliss = Path.Combine(windir, "Web\\Wallpaper\\Bliss.bmp");
        /// <summary>
        /// Selects the registry style case in alter: 2, 1, or anything else.
        /// </summary>
        internal static int num;

        public bool apply() {
            // While tobe is empty, apply does nothing and returns false, so no backup is taken
            // either.
            if (string.IsNullOrEmpty(tobe)) { return false; }
            paths();
            if (setWallpaper(tobe, tobebmp, num, 1))
                return true;
            return false;
        }
        public bool setWallpaper(string img1, string img2, int numb, int flag) {
            if (choose(img1) && alter(img2, numb) != 0) {
                WinAPI.ReduceMemory();
                return true;
            } else
                return false;
        }
        private void paths() {
            // The 1024-NUL buffer is later read as text up to its first NUL.
            string currentImage = new string('\0', 1024);
            WinAPI.SystemParametersInfo(SPI_GETDESKWALLPAPER, 1024, currentImage, 0);
            if (string.IsNullOrEmpty(currentImage) || currentImage.Equals("") ||
                            currentImage.Equals('\0')) {
                // With no current wallpaper, the last kept Showroom image in wall1 becomes the
                // backup; without it wall0 is emptied, so File.Exists fails in yesno and it falls
                // back to Bliss.
                if (File.Exists(wall1)) {
                    File.Copy(wall1, wall0, true);
                } else
                    wall0 = "";
            } else {
                // Removing the old backup first lets the copy from wall1 below, which does not
                // overwrite, succeed.
                if (File.Exists(wall0))
                    File.Delete(wall0);
                char[] array = currentImage.ToCharArray();
                int index = 0;
                // Stops at the first NUL; a 30-character path leaves index at 30, and with no NUL
                // all 1024 characters are kept.
                while (index < 1024) {
                    if (array[index].Equals('\0'))
                        break;
                    else
                        ++index;
                }
                string str = new string(array, 0, index);
                // The backup prefers the live wallpaper file and uses wall1 only when that file is
                // gone; if neither exists, no backup is made.
                if (File.Exists(str)) {
                    File.Copy(str, wall0, true);
                } else if (File.Exists(wall1)) {
                    File.Copy(wall1, wall0);
                }
            }
        }
        private int alter(string img, int num) {
            RegistryKey key = Registry.CurrentUser.OpenSubKey("Control Panel\\Desktop", true);
            // Int32.Parse throws if WallpaperStyle is missing or not numeric, so the style values
            // below are never written in that case.
            oldnum = Int32.Parse((string)key.GetValue("WallpaperStyle",
                null, RegistryValueOptions.DoNotExpandEnvironmentNames));
            // num 2 writes style 2 with tiling off, 1 writes style 1 with tiling on, and 0 or any
            // other value writes style 1 with tiling off.
            switch (num) {
                case 2:
                    key.SetValue("WallpaperStyle", "2");
                    key.SetValue("TileWallpaper", "0");
                    break;
                case 1:
                    key.SetValue("WallpaperStyle", "1");
                    key.SetValue("TileWallpaper", "1");
                    break;
                case 0:
                default:
                    key.SetValue("WallpaperStyle", "1");
                    key.SetValue("TileWallpaper", "0");
                    break;
            }
            key.Close();
            // With these flags the change persists and other windows are notified.
            return WinAPI.SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, tobebmp, SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);
        }
        private bool choose(string loc) {
            if (!File.Exists(loc)) { return false; }
            // Cycler.last records loc before the format check, so it is set even when conversion
            // later fails.
            Cycler.last = loc;
            FileInfo fileinfo = new FileInfo(loc);
            // Lower-casing lets .JPG or .Png match the checks below.
            string ext = fileinfo.Extension.ToLower();
            if (ext.Equals(".bmp")) { // if bmp just copy
                GC.Collect(); System.Threading.Thread.Sleep(513);
                File.Copy(tobe, tobebmp, true);
                return true;
            } // if it needs to become a bmp
            if (ext.Equals(".jpg") || ext.Equals(".png") ||
                        ext.Equals(".jpeg") || ext.Equals(".gif")) {
                return make_bmp(loc);
            } else {
                MessageBox.Show("File is not a .bmp or failed to be converted into one.\n",
                        "Showroom: Picture to Bitmap Failure");
                return false;
            }
        }
        /// <summary>
        /// Tries the save twice; success is judged only by tobebmp existing afterwards, so a
        /// second failure removes it.
        /// </summary>
        private bool make_bmp(string loc) {
            // Image.FromFile keeps loc open until Dispose below; an exception from FromFile itself
            // is not caught here and leaves choose.
            Image pic = Image.FromFile(loc, false);
            GC.Collect(); System.Threading.Thread.Sleep(192);
            try { pic.Save(tobebmp, ImageFormat.Bmp); } catch (ExternalException ex) {
                GC.Collect(); System.Threading.Thread.Sleep(118); ex.Data.Clear();
                try { pic.Save(tobebmp, ImageFormat.Bmp); } catch (ExternalException eitherwayitfailed) {
                    eitherwayitfailed.Data.Clear();
                    File.Delete(tobebmp);
                    // The message is stored only when Cycler.cycleflag is 0; otherwise the failure
                    // is silent apart from the false return.
                    if (Cycler.cycleflag == 0) errmsg = "The following file cannot be" +
                            " converted into a bitmap file most likely due to its encoding.\n" + loc;
                }
            }
            pic.Dispose();
            System.Threading.Thread.Sleep(147);
            if (File.Exists(tobebmp)) { return true; }
            return false;
        }
        internal bool yesno() {
            DialogResult result1 = MessageBox.Show("Do you wish to keep this background?",
                            "Showroom: Final Decision", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (result1 == DialogResult.No) {
                // Restores the backup from paths and deletes it, so a later No with no new backup
                // falls through to Bliss.
                if (File.Exists(wall0)) {
                    tobebmp = wall0;
                    WinAPI.SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, wall0, SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);
                    File.Delete(wall0);
                } else if (File.Exists(bliss)) {
                    WinAPI.SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, bliss,
                            SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);
                } else {
                    WinAPI.SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, null, SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);
                }
                return false;
            }
            // On Yes the backup is no longer needed, and the applied bitmap is copied to wall1 for
            // paths to use next time.
            if (File.Exists(wall0))
                File.Delete(wall0);
            if (File.Exists(tobebmp))
                File.Copy(tobebmp, wall1, true);

            return true;
        }
        /// <summary>
        /// Ends the whole process at once with exit code x.
        /// </summary>
        public static void peace(int x) {
            Environment.Exit(x);
        }
    }
}
