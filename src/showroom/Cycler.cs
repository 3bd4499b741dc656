using System;
using System.Threading;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Timers;

namespace showroom
{
    class Cycler
    {
        internal static System.Timers.Timer timer;  //timer mechanism
        /// <summary>
        /// Read as a state flag: 1 while a timer is running, 0 after stop or kill.
        /// </summary>
        internal static int cycleflag = 0; //0-no cycling / 1-good to go
        internal static int cycNum = 0; //stores the type of image file selected
        internal static string direct = ""; //path holder
        internal bool subdir = true; //indicates a user's want to segregate the recursion
        internal static string last = ""; //stores the last image picked to ensure that the same one is not chosen twice in a row
        private static List<string> thelist = new List<string>(); //picture files available for cycling
        private int clr = Color.Black.ToArgb(); //color of the outline
        private int minutes = 15; //time between switching
        private int hours = 0; //push back time between switching
        public double interval; //time between pictures in milliseconds calculated
        public DateTime date; //last date and time that a command was recieved for changing the wallpaper

        //overall setup
        internal void initCycle(string path, int style, bool subdirs, object hour, object mins)
        {
            direct = path;
            cycNum = style;
            subdir = subdirs;
            if (hour == null)
                hours = 0;
            else
                hours = int.Parse(hour.ToString());
            if (mins == null)
                minutes = 0;
            else
                minutes = int.Parse(mins.ToString());
            // An interval of zero is not allowed, so it falls back to 15 minutes.
            if (hours == 0 && minutes == 0)
                minutes = 15;
            cycling();
        }//initCycle
        //overall cycling style
        private void cycling()
        {
            // Dropping and killing the earlier timer, which also clears the list, comes before the
            // rebuild. Without the clear, files from an earlier folder would stay in the list
            // alongside the new ones.
            kill();
            timer = null; //remove the previous one
            cycleflag = 1;
            // For example, hours=1 and minutes=30 give (3600+1800)*1000 = 5,400,000 ms.
            interval = ((double)(hours * 3600) + (double)(minutes * 60)) * 1000; //calculate the number of milliseconds between cycles
            timer = new System.Timers.Timer(interval);
            timer.Enabled = true; //always on
            timer.AutoReset = true; //always repeat
            timer.Elapsed += new System.Timers.ElapsedEventHandler(pickAFile); //upon intervals call pickAFile
            // The list is built once the timer exists, so that an empty folder or a single
            // picture can kill it.
            buildList();
        }//cycling
        //creates the list for the cycler to use
        private void buildList()
        {
            iterateDirs(direct);
            // Changes the wallpaper once straight away instead of waiting for the first interval.
            pickAFile(null, null);
        }//buildList
        //takes a random file from the cycling list
        private void pickAFile(object sender, ElapsedEventArgs e)
        {
            date = DateTime.Now;

            if (thelist.Count > 0) //okay
            {
                // With only one picture, cycling is pointless, so it is shown once and the timer
                // is killed.
                if (thelist.Count == 1)
                {
                    goNext(thelist[0]);
                    kill();
                    return;
                }
                else
                {
                    Random random = new Random(); //random object
                    string img = "";
                    // Draws until it gets an existing file that differs from the last one shown.
                    // A file that is gone empties the list, so that it is built again below.
                    while (img.Equals("") || img.Equals(last))
                    {
                        try
                        {
                            img = thelist[random.Next(thelist.Count)]; //avoid the exception of crossing beyond the boundaries
                            if (!File.Exists(img)) //may have been deleted since the last time it was referenced
                            {
                                thelist.Clear();
                                img = "";
                            }
                        }
                        catch (ArgumentOutOfRangeException oof) //cycling list was changed incidentally
                        {
                            // Rebuilding the list calls pickAFile again, which changes the
                            // wallpaper, so this call ends here.
                            buildList(); //restructure 
                            oof.Data.Clear();
                            return;
                        }
                    }//while
                    goNext(img); 
                }//else
            }//if
            else //list is empty
            {
                MessageBox.Show("Directory is empty.");
                kill();
                return;
            }
        }//pickAFile
        //recursive program to iterate over all the files AND(OR) directories of the given
        //path (method recurses through directories)
        private void iterateDirs(string fp)
        {
             
            try
            {
                String[] x = Directory.GetFiles(fp); //files in the current folder
                foreach (string item in x)
                {
                    isPicFile(item);
                }

                if (subdir)
                {
                    String[] d = Directory.GetDirectories(fp); //directories in the current folder

                    foreach (string theD in d)
                    {
                        iterateDirs(theD);
                    }
                }
            }
            catch (Exception e)
            {
                if (!fp.Equals(direct)) //a subfolder that cannot be read is passed over
                    return;
                string msg = "";
                if(cycNum == 1)
                    msg = "You must choose a directory with picture files.";
                else
                    msg = "You must choose a directory/subdirectory with picture files.";
                MessageBox.Show(msg, "Showroom: Directory Empty");
                kill();
                e.Data.Clear();
            }
            
        }//IterateDirs
        //determines if the file is a picture file
        private void isPicFile(string f)
        {
            FileInfo fi = new FileInfo(f);
            string ext = fi.Extension.ToLower();
            if (ext.Equals(".bmp") || ext.Equals(".jpg") ||
                ext.Equals(".gif") || ext.Equals(".jpeg"))
            {
                thelist.Add(fi.FullName);
            }
        }
        //final determinator in calling the program to switch the background
        private void goNext(string img)
        {   

                if (File.Exists(img))
                {
                    // getPicData sets cycNum and clr from the log before they are used below;
                    // the chosen style and colour are put back afterwards for the pictures with
                    // no entry.
                    int chosen = cycNum;
                    Color chosenClr = ChangeColor.theColor;
                    getPicData(img);
                    ChangePaper.tobe = img;
                    ChangeColor.theColor = Color.FromArgb(clr);
                    ChangePaper cp = new ChangePaper();
                    cp.setWallpaper(img, cp.tobebmp, cycNum, 0);
                    ChangeColor changer = new ChangeColor();
                    changer.doColor(1);
                    cycNum = chosen;
                    ChangeColor.theColor = chosenClr;
                }
            WinAPI.ReduceMemory();
        }//goNext
        //temporary arret
        internal void stop()
        {
            try
            {
                if (timer.Enabled)
                {
                    timer.Stop();
                }
            }
            catch (NullReferenceException exe)
            {
                exe.Data.Clear();
            }
            cycleflag = 0;

        }//stop
        //allow the cycling to continue
        internal void start()
        {
            try
            {
                if (!timer.Enabled)
                {
                    timer.Start();
                }
            }
            catch (ObjectDisposedException oex)
            {
                // A timer that was closed by kill is rebuilt from the stored path and settings.
                cycling();
                oex.Data.Clear();
            }
            catch (NullReferenceException ne)
            {
                ne.Data.Clear();
            }
            cycleflag = 1;
        }//start
        //destroy the cycling settings
        internal void kill()
        {
            try
            {
                if (timer != null)
                {
                    timer.Close();
                    timer.Dispose();
                }
                thelist.Clear();
            }
            catch (NullReferenceException nex)
            {
                MessageBox.Show("Please report this \"Kill Error\" to the author via author@mail.example", "Showroom: Kill Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                nex.Data.Clear();
            }
            cycleflag = 0;

        }//kill
        //reach into the log to find any preserved data about image properties
        private void getPicData(string img)
        {
            String[] ret = CheckLog.findEntry(img);
            if (ret != null)
            {
                // A style stored as a word is read by its first letter, c, t or s, and mapped to
                // 0, 1 or 2. Otherwise the stored text is parsed as the numeric code, and a
                // non-numeric value throws FormatException here.
                char[] style = ret[0].ToLower().ToCharArray();
                if (style[0].Equals('c') || style[0].Equals('s') || style[0].Equals('t'))
                {
                    switch(style[0])
                    {
                        case 'c':
                            cycNum = 0;
                            break;
                        case 't':
                            cycNum = 1;
                            break;
                        case 's':
                            cycNum = 2;
                            break;
                        default: //probably wont' happen due to the previous check
                            cycNum = 0;
                            break;
                    }//switch
                }//if
                else
                    cycNum = int.Parse(ret[0]);

                if (ret[1].ToLower()[0].Equals('c'))
                {
                    clr = LogTab.findColor(ret[1]).ToArgb();
                }
                else
                    clr = int.Parse(ret[1]);
            }//if
            else
            {
                // An image with no log entry uses the colour returned by systray.getColor.
                clr = systray.getColor().ToArgb();
            }
        }//getPicData
        //used to open the cycling from the context menu
        internal void menu_next()
        {
            kill();
            // Short pause between killing the old timer and building the new one.
            Thread.Sleep(137);
            cycling();
        }//menu_next
        public int getHours()
        {
            return this.hours;
        }

        public int getMins()
        {
            return this.minutes;
        }
    }//cycler
}
