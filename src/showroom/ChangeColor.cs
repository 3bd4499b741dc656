using System;
using System.Drawing;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace showroom
{
    class ChangeColor
    {
        internal static Color theColor = Color.Black; //basic color
        internal static Color oldColor = Color.Black; //restore color (default to black)
        int[] COLOR_DESKTOP = { 1 }; //index of the desktop background system color

        //Changes the outline color according to the supplied RGB values
        public void doColor(int flag) //1-change 2-off
        {
            Color cl = Color.Black; //default
            if (flag == 1)
                cl = theColor;
            else
                cl = oldColor;
            // SetSysColors expects a Win32 COLORREF, which is why the colour is converted with
            // ColorTranslator.ToWin32.
            int[] colE = { ColorTranslator.ToWin32(cl) }; //determines the outline color and 
                                                          //prepares it to be sent out according
                                                          //to the rules of Windows
            oldColor = ColorTranslator.FromWin32(WinAPI.GetSysColor(COLOR_DESKTOP[0]));
            WinAPI.SetSysColors(COLOR_DESKTOP.Length, COLOR_DESKTOP, colE);
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"Control Panel\Colors", true);
            // Writing the colour to the registry makes it persist across logons.
            rk.SetValue("Background", string.Format("{0} {1} {2}", cl.R, cl.G, cl.B));
            rk.Close();
        }//doColor
    }//changeColor class

    //program API calls
    public class WinAPI
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int SystemParametersInfo(int action, int param, string lparam, int winini);

        //properly changes the desktop outline color
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool SetSysColors(int cElements, int[] lpaElements, int[] lpaRgbValues);
        //gets the outline color that is currently being used
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetSysColor(int index);

        //glorious API call for a memory management fix
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern bool SetProcessWorkingSetSize(IntPtr proc, int min, int max);

        
        public static void ReduceMemory()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // Passing -1, -1 asks Windows to trim the process working set. This call is only
                // made on NT-family platforms.
                SetProcessWorkingSetSize(System.Diagnostics.Process.GetCurrentProcess().Handle, -1, -1);
            }
        }
    }
}
