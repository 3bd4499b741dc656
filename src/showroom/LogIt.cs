using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace showroom
{
    //writes a log of the image file, the method of displaying(stretched / tiled / centered)
    //and the color of the image as an RGB value
    class LogIt
    {
        public void logging(string img, int type, Color clr)
        {
            string directL = Path.Combine(Environment.CurrentDirectory, "log.txt");
            string logFile = Path.Combine(Environment.CurrentDirectory, "log2.txt");
            createIfMissing(directL);
            string text = "";
            if (!clr.IsEmpty)
            {
                text = clr.ToArgb().ToString();
            }
            else
            {
                text = Color.Black.ToArgb().ToString();
            }
            // Each entry is always three lines: path, numeric style and ARGB integer.
            string Contents = img + "\n" + type + "\n" + text + "\n";
            writeCheck(img, directL, logFile, Contents); //for speed and efficiency sake, reads in the log and writes a different version based on this contents
            if (File.Exists(directL) && File.Exists(logFile))
            {
                File.Delete(directL);
                File.Move(logFile, directL);
            }
        }//logging
        //used to convert converts the string supplied into a byte[]
        public static byte[] StrToByteArray(string str)
        {
            System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
            return encoding.GetBytes(str);
        }
        //makes sure the log file exists for writing purposes
        private void createIfMissing(string file)
        {
            if (!File.Exists(file))
            {
                FileStream f = File.Open(file, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                f.Close();
            }
        }//createIfMissing
        //helper method to iterate over the entire log file, copying every entry
        //except the img's previous appearance to a temporary file and
        //appending the new entry
        private void writeCheck(string img, string log, string log2, string conts)
        {
            StreamReader sr = new StreamReader(log); //original log
            FileStream newFile = new FileStream(log2, FileMode.Create, FileAccess.Write); //temporary log
            while (!sr.EndOfStream)
            {
                string line1 = sr.ReadLine();
                // Only the entry that matches img is dropped, so the new entry replaces it at the
                // end of the file.
                if (img.Equals(line1)) //found a match
                {
                    sr.ReadLine();
                    sr.ReadLine();
                }
                else
                {
                    // ASCII encoding gives one byte per character, so Length + 1 counts the line
                    // plus its '\n'. Non-ASCII characters are written as '?'.
                    newFile.Write(StrToByteArray(line1+"\n"), 0, line1.Length + 1);
                        line1 = sr.ReadLine();
                    newFile.Write(StrToByteArray(line1+"\n"), 0, line1.Length + 1);
                        line1 = sr.ReadLine();
                    newFile.Write(StrToByteArray(line1+"\n"), 0, line1.Length + 1);
                }
            }//while
            newFile.Write(StrToByteArray(conts), 0, conts.Length);
            newFile.Flush();
            sr.Close();
            newFile.Close();
        }//writeCheck
    }

}
