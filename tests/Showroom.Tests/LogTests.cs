/*
 * Checks the log tab and the log's clear button of a shown Showroom window, reaching its private
 * controls by reflection, and where the About link and F1 help lead. WithLog writes a log of
 * three-line entries (path, style number, colour as an ARGB integer) and opens the log tab. The
 * tests then compare the tab's text, the files on disk and the dialogs' captions.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace showroom.Tests
{
    public class LogTests : ShowroomTest
    {
        /// <summary>
        /// The text Color.ToString gives for the logged blue: the tab shows the colour this way,
        /// and Save also writes it back this way.
        /// </summary>
        const string colour = "Color [A=255, R=10, G=20, B=200]";
        string picture, written;

        /// <summary>A log of two entries, the first for a picture that is gone.</summary>
        systray WithLog()
        {
            picture = Picture("sea.bmp", Color.Blue);
            // gone.bmp is never created, so the tab must leave out that whole entry; the other
            // entry's style 2 shows as Stretched.
            written = Path.Combine(folder, "gone.bmp") + "\n1\n-16777216\n" +
                    picture + "\n2\n" + Color.FromArgb(10, 20, 200).ToArgb() + "\n";
            File.WriteAllText(Log, written);
            systray form = Showroom(true);
            Tab(form, "tabLog");
            return form;
        }

        [Fact]
        public void TheLogTabShowsTheEntriesWhosePicturesAreThere()
        {
            systray form = WithLog();
            Assert.Equal(picture + "\n\tStretched\n\t" + colour + "\n", Field<RichTextBox>(form, "logTextBox").Text);
        }

        [Fact]
        public void SaveWritesTheEditedLogAndKeepsTheOldOneAndCancelReloads()
        {
            systray form = WithLog();
            RichTextBox box = Field<RichTextBox>(form, "logTextBox");
            string shown = box.Text;
            // Cancel must discard this edit and reload the tab from the file.
            box.Text = shown.Replace("Stretched", "Tiled");
            Click(form, "logCancelBtn");
            Assert.Equal(shown, box.Text);

            // The user also adds a picture of their own, with no style or colour lines.
            string added = Picture("added.bmp", Color.Red);
            box.Text = shown.Replace("Stretched", "Tiled") + added;
            Assert.Equal(new[] { "Showroom: Warning!" }, Answering(() => Click(form, "logSaveBtn"), Press("Yes")));

            string black = Color.FromArgb(255, 0, 0, 0).ToString();
            // Tiled is saved as 1, and the added path gets style 0 and black. The missing
            // picture's entry is dropped, while the old log is kept verbatim as logold.txt.
            Assert.Equal(picture + "\n1\n" + colour + "\n" + added + "\n0\n" + black + "\n", File.ReadAllText(Log));
            Assert.Equal(written, File.ReadAllText(Path.Combine(folder, "logold.txt")));
            Assert.Equal(picture + "\n\tTiled\n\t" + colour + "\n" + added + "\n\tCentered\n\t" + black + "\n", box.Text);
        }

        [Fact]
        public void ClearLogDeletesTheLogAfterItsQuestionAndSaysWhenThereIsNone()
        {
            systray form = WithLog();
            // The clear button is on the timer tab.
            Tab(form, "tabTimer");
            Button clear = Field<Button>(form, "killLogBtn");
            ToolTip tip = Field<ToolTip>(form, "tip");
            Assert.Equal("This will permanently delete the Log file.", tip.GetToolTip(clear));

            Assert.Equal(new[] { "Showroom: Kill Log" }, Answering(() => clear.PerformClick(), Press("Yes")));
            Assert.False(File.Exists(Log));
            Assert.Equal("The Log file does not currently exist.", tip.GetToolTip(clear));

            // Without a log, a click shows a dialog with the same caption that takes only OK.
            Assert.Equal(new[] { "Showroom: Kill Log" }, Answering(() => clear.PerformClick(), Press("OK")));
        }

        [Fact]
        public void TheAboutLinkAndF1HelpGoToTheShell()
        {
            systray form = Showroom(true);
            LinkLabel link = Field<LinkLabel>(form, "about_link");
            // Both handlers are protected, so reflection calls them; invoking OnHelpRequested on
            // the form runs its help handling as F1 would.
            MethodInfo linkClicked = typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance);
            MethodInfo helpRequested = typeof(Control).GetMethod("OnHelpRequested", BindingFlags.NonPublic | BindingFlags.Instance);
            object[] f1 = { new HelpEventArgs(Point.Empty) };

            // Here Mono hands no page or document to a shell: the link says so in its message.
            Assert.Equal(new[] { "Showroom: Launch Browser" }, Answering(
                    () => linkClicked.Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) }), Press("OK")));

            Assert.Equal(new[] { "Showroom: Help" }, Answering(() => helpRequested.Invoke(form, f1), Press("OK")));

            Directory.CreateDirectory(Path.Combine(folder, "help"));
            File.Copy(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "help", "help.html"),
                    Path.Combine(folder, "help", "help.html"));
            // With help/help.html present, F1 tries to open the page instead of showing a dialog,
            // and that attempt's Win32Exception arrives wrapped by reflection in
            // TargetInvocationException.
            TargetInvocationException shell = Assert.Throws<TargetInvocationException>(() => helpRequested.Invoke(form, f1));
            Assert.IsType<Win32Exception>(shell.InnerException);
        }
    }
}
