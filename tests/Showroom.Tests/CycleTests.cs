/*
 * Tests wallpaper cycling end to end: the Cycle tab's Apply, timer ticks, an empty folder, and the
 * tray menu's random, next, choose-file, choose-folder, stop and start items. Each test writes
 * pictures and a log entry first, then builds the form and drives it. State is shared through
 * Cycler's static fields (last, timer, direct), the log file and the registry. AssertShows then
 * checks that shared state, the copied bitmap and the desktop settings.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace showroom.Tests
{
    public class CycleTests : ShowroomTest
    {
        /// <summary>
        /// Differs from Black, so an assertion can tell a colour taken from the log from the colour
        /// used when a picture has no entry.
        /// </summary>
        static readonly Color logged = Color.FromArgb(30, 40, 50);
        string red, blue;

        /// <summary>
        /// Two pictures, blue in a subfolder and logged as tiled in its own colour. Blue was shown
        /// last, so red comes next.
        /// </summary>
        void Pictures(string place)
        {
            red = Picture(Path.Combine(place, "red.bmp"), Color.Red);
            blue = Picture(Path.Combine(place, "more", "blue.bmp"), Color.Blue);
            // Log entry for blue: its path, a line holding 1, then the colour's ToString text.
            // Later assertions expect style "1", tile "1" and this colour whenever blue is shown.
            File.WriteAllText(Log, blue + "\n1\n" + logged + "\n");
            // Marks blue as last shown, so with two pictures the next pick is predictable.
            Cycler.last = blue;
        }

        /// <summary>
        /// Checks that the picture's bytes were copied to ShowroomBmp and that file became the
        /// wallpaper. Colours are compared by ToArgb because Color equality also compares names, so
        /// Color.Black would not equal an unnamed colour with the same value.
        /// </summary>
        static void AssertShows(string picture, string style, string tile, Color colour)
        {
            Assert.Equal(picture, Cycler.last);
            Assert.Equal(ShowroomBmp, Wallpaper);
            Assert.Equal(File.ReadAllBytes(picture), File.ReadAllBytes(ShowroomBmp));
            Assert.Equal(style, RegistryValue(@"Control Panel\Desktop", "WallpaperStyle"));
            Assert.Equal(tile, RegistryValue(@"Control Panel\Desktop", "TileWallpaper"));
            Assert.Equal(colour.ToArgb(), DesktopColour.ToArgb());
        }

        [Fact]
        public void ApplyOnTheCycleTabChangesNowThenOnEachTickAndCountsDown()
        {
            Pictures("pictures");
            systray form = Showroom(true);
            Tab(form, "tabTimer");
            Field<TextBox>(form, "cycDirTextBox").Text = Path.Combine(folder, "pictures");
            Field<ComboBox>(form, "minutesBox").SelectedItem = 1;
            Field<ComboBox>(form, "cycStyleBox").SelectedIndex = 2;
            // An empty list means no dialog opened during Apply.
            Assert.Empty(Answering(() => Click(form, "apply")));

            Assert.True(Cycler.timer.Enabled);
            // 1 minute from minutesBox, in milliseconds: 1 × 60000.
            Assert.Equal(60000, Cycler.timer.Interval);
            // Red has no log entry, so style index 2 gives WallpaperStyle "2" with tiling off.
            AssertShows(red, "2", "0", Color.Black);

            Cycler cyc = Field<Cycler>(form, "cyc");
            // Null sender and arguments, as passed to the timer's handler.
            Call(cyc, "pickAFile", null, null); // the timer's tick
            AssertShows(blue, "1", "1", logged);
            Call(cyc, "pickAFile", null, null); // a picture with no entry takes the chosen style and colour
            AssertShows(red, "2", "0", Color.Black);

            Field<MenuItem>(form, "menu_show").PerformClick();
            Call(form, "clearMe", null, null);
            // Only the prefix is checked, since the seconds left vary from run to run.
            Assert.StartsWith("The Timer is currently set for:\n0 hours and 1 minutes.\n\nTime left until next change:\nSeconds: ",
                    Field<Label>(form, "showTimer").Text);

            File.Delete(red);
            File.Delete(blue);
            // With both files gone, one untitled message box appears, it is answered with OK, and
            // cycling stops.
            Assert.Equal(new[] { "" }, Answering(() => Call(cyc, "pickAFile", null, null), Press("OK"))); // "Directory is empty."
            Assert.False(Cycler.timer.Enabled);
        }

        [Fact]
        public void AFolderWithoutPicturesSaysSoAndSetsNoTimer()
        {
            Directory.CreateDirectory(Path.Combine(folder, "empty"));
            systray form = Showroom(true);
            Tab(form, "tabTimer");
            Field<TextBox>(form, "cycDirTextBox").Text = Path.Combine(folder, "empty");

            Assert.Equal(new[] { "" }, Answering(() => Click(form, "apply"), Press("OK"))); // "Directory is empty."

            Assert.False(Cycler.timer.Enabled);
            // An empty value shows no wallpaper was set.
            Assert.Equal("", Wallpaper);
        }

        [Fact]
        public void TrayRandomAndNextChangeToAnotherPictureOfMyPictures()
        {
            Pictures(MyPictures);
            try
            {
                systray form = Showroom(false);
                Field<MenuItem>(form, "menu_random").PerformClick();
                // Random ignores the log's style for this untiled picture and leaves the timer
                // off, while Next below starts it.
                AssertShows(red, "1", "0", Color.Black);
                Assert.False(Cycler.timer.Enabled);

                Field<MenuItem>(form, "menu_Cycle_Next").PerformClick();
                AssertShows(blue, "1", "1", logged);
                Assert.True(Cycler.timer.Enabled);

                Field<MenuItem>(form, "menu_random").PerformClick();
                // Only red is left after blue, so even a random pick is known.
                Assert.Equal(red, Cycler.last);
                Assert.False(Cycler.timer.Enabled);
            }
            finally
            {
                // Recreates My Pictures empty so later tests start from a clean folder.
                Directory.Delete(MyPictures, true);
                Directory.CreateDirectory(MyPictures);
            }
        }

        [Fact]
        public void TrayChooseAWallpaperAppliesItWithItsLoggedStyleAndColour()
        {
            Pictures("pictures");
            systray form = Showroom(false);

            // Dialog captions in the order they appear: the file picker, then the confirmation.
            Assert.Equal(new[] { "Open", "Showroom: Final Decision" },
                    Answering(() => Field<MenuItem>(form, "menu_choose_file").PerformClick(), Open(blue), Press("Yes")));

            AssertShows(blue, "1", "1", logged);
        }

        [Fact]
        public void TrayCycleOptionsChooseADirectoryStopAndStart()
        {
            Pictures("pictures");
            systray form = Showroom(false);
            // Preselected, so pressing OK in the folder browser accepts it.
            Cycler.direct = Path.Combine(folder, "pictures"); // the folder used last

            Assert.Equal(new[] { "Browse For Folder" },
                    Answering(() => Field<MenuItem>(form, "menu_Cycle_ChooseDir").PerformClick(), Press("OK")));
            AssertShows(red, "1", "0", Color.Black);
            Assert.True(Cycler.timer.Enabled);
            // Without a chosen interval the cycle runs every 15 minutes.
            Assert.Equal(15 * 60000, Cycler.timer.Interval);

            Field<MenuItem>(form, "menu_Cycle_Stop").PerformClick();
            Assert.False(Cycler.timer.Enabled);
            Assert.StartsWith("Timer is currently stopped.", Field<Label>(form, "showTimer").Text);
            Field<MenuItem>(form, "menu_Cycle_Start").PerformClick();
            Assert.True(Cycler.timer.Enabled);
        }

        [Fact]
        public void TrayStartWithNoCycleBeginsTheGenericCycleOfMyPictures()
        {
            string mine = Picture(Path.Combine(MyPictures, "mine.bmp"), Color.Green);
            try
            {
                // Nothing was configured, so Start falls back to cycling My Pictures.
                Field<MenuItem>(Showroom(false), "menu_Cycle_Start").PerformClick();
                AssertShows(mine, "1", "0", Color.Black);
                Assert.Equal(15 * 60000, Cycler.timer.Interval);
            }
            finally
            {
                File.Delete(mine);
            }
        }
    }
}
