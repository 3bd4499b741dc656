using System;
using System.IO;

namespace showroom
{
    //checks the log file for a previous logging of the image file, returns
    //its image type and color if found
    class CheckLog
    {
        /// <summary>
        /// Returns {style, colour} as the raw lines of the first matching entry, or null when there
        /// is no log or no match. It assumes every entry has exactly three lines.
        /// </summary>
        internal static String[] findEntry(string img)
        {
            String dirL = Path.Combine(Environment.CurrentDirectory, "log.txt");
            if (!File.Exists(dirL))
                return null;
            else
            {
                StreamReader log = new StreamReader(dirL);
                while (!log.EndOfStream)
                {
                    String line = log.ReadLine();
                    if (line.Equals(img))
                    {
                        string[] holder = new string[2];
                        holder[0] = log.ReadLine();
                        holder[1] = log.ReadLine();
                        log.Close();
                        return holder;
                    }
                    log.ReadLine();
                    log.ReadLine(); //ignores the next two lines for type and color
                }//while
                log.Close();
                return null;
            }//else
        }//findEntry
    }
}
