/*
 * Shows the picture log in a RichTextBox, lets the user edit it there, and writes the edited text
 * back as the log. tabLogTextGeneration reads three-line entries (image path, display style,
 * colour) and shows each entry whose image still exists: the folder part in regular type, the file
 * name in bold, then the style and the colour drawn in its own colour. It keeps the box so that
 * save, once the user says Yes, can hand the edited text to writeLog. writeLog turns that text
 * back into entries of path, numeric style and colour text, which Cycler.getPicData reads through
 * findColor. tabLogTextGeneration must therefore run before save.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;

namespace showroom
{
    //This class is used to display the contents of the log
    //file to the user in a more presentable way as well as
    //to allow the user to change associated values
    class LogTab
    {
        /// <summary>
        /// Null until tabLogTextGeneration runs; writeLog reads its Text.
        /// </summary>
        private RichTextBox logBox; //temporary holder to hold onto the reference of the log box
        /// <summary>
        /// Gets the cleaned log before it replaces log.txt.
        /// </summary>
        private string logtemp = Path.Combine(Environment.CurrentDirectory, "logtemp.txt");
        private string log = Path.Combine(Environment.CurrentDirectory, "log.txt");
        /// <summary>
        /// Holds the log as it was before the last save.
        /// </summary>
        private string logold = Path.Combine(Environment.CurrentDirectory, "logold.txt");
        /// <summary>
        /// LogIt also uses this name as its scratch file; here it holds the raw text of the box.
        /// </summary>
        private string log2 = Path.Combine(Environment.CurrentDirectory, "log2.txt");
        //Method generates an output of the contents of the
        //log file and displays it in a richtextbox. Entries
        //whose image file no longer exists are skipped
        internal void tabLogTextGeneration(RichTextBox logTextBox)
        {
            logTextBox.ResetText();
            // OpenOrCreate turns a missing log into an empty one, so the loop below does not run.
            FileStream fs = new FileStream(log, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            StreamReader logReader = new StreamReader(fs);
            string imagefile;
            string style;
            string color;
            while (!logReader.EndOfStream)
            {
                // Formatting is reset for each entry so that the black background set for a light
                // colour does not carry over to the next entry.
                logTextBox.SelectionFont = new Font("Verdana", 10F, FontStyle.Regular);
                logTextBox.SelectionColor = Color.Black;
                logTextBox.SelectionBackColor = logTextBox.BackColor;
                imagefile = logReader.ReadLine();
                while ((imagefile.Equals("") || imagefile.Equals("\n")) && !logReader.EndOfStream)
                {
                    imagefile = logReader.ReadLine();
                }
                // A path read at the end of the file has no style or colour after it, so reading
                // stops there.
                if (logReader.EndOfStream)
                    break;
                // For a missing image its style and colour lines are not consumed here; later
                // passes read them as paths, and they fail this same check.
                if (File.Exists(imagefile))
                {
                    style = logReader.ReadLine();
                    while ((style.Equals("") || style.Equals("\n")) && !logReader.EndOfStream)
                    {
                        style = logReader.ReadLine();
                    }
                    if (logReader.EndOfStream)
                        break;
                    color = logReader.ReadLine();
                    while ((color.Equals("") || color.Equals("\n")) && !logReader.EndOfStream)
                    {
                        color = logReader.ReadLine();
                    }
                    // Splits the path after its last backslash. For "C:\pics\cat.jpg", rep is 7,
                    // so str1 is "C:\pics\" and str2 is "cat.jpg". With no backslash rep is -1, so
                    // the whole name goes to str2.
                    int pos = imagefile.Length;
                    int rep = imagefile.LastIndexOf('\\');
                    string str1 = "", str2 = "";
                    int i = 0;
                    while (i <= rep)
                    {
                        str1 += imagefile[i];
                        i++;
                    }
                    while (i <= pos - 1)
                    {
                        str2 += imagefile[i];
                        i++;
                    }
                    logTextBox.AppendText(str1);
                    logTextBox.SelectionFont = new Font("Verdana", 10F, FontStyle.Bold);
                    logTextBox.AppendText(str2 + "\n\t");
                    logTextBox.SelectionFont = new Font("Verdana", 10F, FontStyle.Regular);
                    if (!style.ToLower().Equals("stretched") && !style.ToLower().Equals("centered") && !style.ToLower().Equals("tiled"))
                    {
                        try
                        {
                            // Maps the numeric codes 1 to Tiled and 2 to Stretched, and every
                            // other number to Centered. writeLog writes the reverse mapping, so
                            // the two must change together.
                            if (int.Parse(style) == 1)
                                style = "Tiled";
                            else if (int.Parse(style) == 2)
                                style = "Stretched";
                            else
                                style = "Centered";
                            logTextBox.AppendText(style + "\n\t");
                        }
                        catch (FormatException fe)
                        {
                            // A style that is not a number is shown as Centered.
                            fe.Data.Clear();
                            logTextBox.AppendText("Centered" + "\n\t");
                        }
                    }

                    Color rgb = findColor(color);
                    logTextBox.SelectionColor = rgb;
                    // Light colours, for example R=230 G=220 B=180, get a black background so the
                    // text can be read.
                    if (logTextBox.SelectionColor.Name.Equals("White") || (rgb.R >= 200 && rgb.G >= 200 && rgb.B >= 150))
                        logTextBox.SelectionBackColor = Color.Black;
                    // This text is the "Color [A=.., R=.., G=.., B=..]" form that findColor and
                    // parseArgb read back when the log is saved.
                    logTextBox.AppendText(rgb.ToString() + "\n");
                }

            }//while
            fs.Flush();
            logReader.Close();
            fs.Close();
            // Keeps a reference to the box so that writeLog later writes back exactly the text the
            // user sees and edits.
            logBox = logTextBox;
        }//tabLogGenerator
        //used to remove "A", "R", "G", "B" characters from the log and to retreive their values as integers
        private static int[] parseArgb(string col)
        {
            // If the text has no '=', every channel stays "0", so "Color [Black]" gives ARGB
            // 0,0,0,0.
            string a = "0";
            string r = "0";
            string g = "0";
            string b = "0";
            int[] ret;
            for (int i = 0; i < col.Length; i++)
            {
                char char1 = col[i];
                if (char1.Equals('='))
                {
                    // The letter just before each '=' names the channel. In "Color [A=255, R=12,
                    // G=0, B=7]" this gives 255, 12, 0 and 7.
                    switch (col.ToLower()[i-1])
                    {
                        case 'a':
                            {
                                a = readChannel(a, col, i);
                                break;
                            }
                        case 'r':
                            {
                                r = readChannel(r, col, i);
                                break;
                            }
                        case 'g':
                            {
                                g = readChannel(g, col, i);
                                break;
                            }
                        case 'b':
                            {
                                b = readChannel(b, col, i);
                                break;
                            }
                    }//switch
                }//if
            }//for
            // These defaults last only if parsing fails at the first channel. Channels parsed
            // before a failure keep their values.
            ret = new int[] { 255, 0, 0, 0 };
            try
            {
                ret[0] = int.Parse(a);
                ret[1] = int.Parse(r);
                ret[2] = int.Parse(g);
                ret[3] = int.Parse(b);
            }
            catch (FormatException fe)
            {
                fe.Data.Clear();
            }
            return ret;
        }
        //stitches together values found in parseArgb
        private static string readChannel(string col, string info, int pos)
        {
            // The incoming col value is dropped. At most three characters are taken after the '=',
            // stopping at ',' or ']'.
            col = info[pos + 1].ToString();
            try
            {
                if (!info[pos + 2].Equals(',') && !info[pos + 2].Equals(']')) //checks the following characters to see if there's a reason to stop
                {
                    col += info[pos + 2];
                    if (!info[pos + 3].Equals(',') && !info[pos + 3].Equals(']'))
                    {
                        col += info[pos + 3];
                    }
                }
            }
            catch (IndexOutOfRangeException ex)
            {
                ex.Data.Clear();
                // The text ended early, so the digits read so far are returned.
                return col;
            }
            return col;
        }

        //returns a RGBA color from a string
        internal static Color findColor(string str)
        {
            try
            {
                // A leading 'c' means the Color text form. Any other text is read as one ARGB
                // integer. An empty string throws IndexOutOfRangeException here, which gives
                // opaque black below.
                if (str.ToLower()[0].Equals('c'))
                {
                    int[] rgb = parseArgb(str);
                    // A channel can come back as large as 999, so each channel is clamped to 0 to
                    // 255 before Color.FromArgb, which rejects values outside that range.
                    for (var i = 0; i < rgb.Length; i++)
                    {
                        if (rgb[i] > 255)
                            rgb[i] = 255;
                        else if (rgb[i] < 0)
                            rgb[i] = 0;
                    }
                    return Color.FromArgb(rgb[0], rgb[1], rgb[2], rgb[3]);
                }
                else
                {
                    Color colR = Color.FromArgb(255, 0, 0, 0);
                    try
                    {
                        // For example, "-16777216" is 0xFF000000, which is opaque black. Text that
                        // is not a number also leaves opaque black.
                        colR = Color.FromArgb(int.Parse(str));
                    }
                    catch (FormatException fe)
                    {
                        fe.Data.Clear();
                    }
                    return colR;
                }
            }
            catch (IndexOutOfRangeException ie)
            {
                ie.Data.Clear();
                return Color.FromArgb(255, 0, 0, 0);
            }
        }
        //determines if the user wants to save the changes made to the log or not
        internal void save()
        {
            // The default button is No, and only Yes writes. No and Cancel leave the log as it is.
            DialogResult dr = MessageBox.Show("Any change that did not directly match the format\nwill result in a loss of the entire log that cannot be undone.", "Showroom: Warning!", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
            if (dr.Equals(DialogResult.Yes))
            {
                writeLog();
            }
        }//save()
        //writes it back to the harddrive if the user says so
        private void writeLog()
        {
            // Removes the tab and spaces that the display adds in front of the style and colour
            // lines.
            char[] indent = { '\t', ' ' }; //special characters to remove

            if (File.Exists(logtemp))
                File.Delete(logtemp);
            // The box text is first written whole to log2 so that it can be read back line by
            // line.
            FileStream fs = new FileStream(log2, FileMode.Create, FileAccess.Write);
            StreamWriter sw = new StreamWriter(fs);
            sw.Write(logBox.Text);
            fs.Flush();
            sw.Flush();
            sw.Close();
            fs.Close();

            FileStream fs2 = new FileStream(logtemp, FileMode.Create, FileAccess.Write);
            StreamWriter writer = new StreamWriter(fs2);
            fs = new FileStream(log2, FileMode.Open, FileAccess.Read);
            StreamReader reader = new StreamReader(fs);

            //clean up the log
            while (!reader.EndOfStream)
            {
                string line = reader.ReadLine();
                // Skips blank lines. At the end of the file the line may stay blank; it then fails
                // File.Exists and goes to the skip branch.
                while (line.Equals("") || line.Equals("\0"))
                {
                    line = reader.ReadLine();
                    if (reader.EndOfStream)
                        break;
                }
                // Only entries whose path names an existing file are kept, each written as three
                // lines.
                if (File.Exists(line))
                {
                    writer.WriteLine(line);
                    // At the end of the file this gives null; ToLower then throws, and the catch
                    // writes style 0.
                    line = reader.ReadLine()?.TrimStart(indent);

                    try
                    {
                        // Stretched becomes 2 and Tiled becomes 1. Anything else, Centered
                        // included, becomes 0, which tabLogTextGeneration shows as Centered.
                        if (line.ToLower().Equals("stretched"))
                            line = "2";
                        else if (line.ToLower().Equals("tiled"))
                            line = "1";
                        else
                            line = "0";
                        writer.WriteLine(line);
                    }//try
                    catch (NullReferenceException ne)
                    {
                        writer.WriteLine(0);
                        ne.Data.Clear();
                    }//catch
                    try
                    {
                        // The colour is read through findColor and written with Color.ToString, so
                        // text that cannot be read is saved as opaque black.
                        line = reader.ReadLine().TrimStart(indent);
                        Color rgb = findColor(line);
                        writer.WriteLine(rgb.ToString());
                    }//try
                    catch (NullReferenceException ne)
                    {
                        writer.WriteLine(Color.FromArgb(255, 0, 0, 0).ToString());
                        ne.Data.Clear();
                    }//catch
                }
                else
                {
                    // Assumes three-line entries and drops the style and colour lines of the
                    // rejected path.
                    reader.ReadLine();
                    reader.ReadLine();
                }
            }

            writer.Flush();
            writer.Close();
            fs2.Close();
            reader.Close();
            fs.Close();
            // logold is removed first because File.Move throws when the target already exists; the
            // current log then becomes logold.
            if (File.Exists(logold))
                File.Delete(logold);
            if (File.Exists(log))
                File.Move(log, logold);
            // The cleaned file becomes the new log.
            File.Move(logtemp, log);
            // Removes the scratch copy of the raw box text.
            if(File.Exists(log2))
                File.Delete(log2);
        }
    }//LogTab

}
