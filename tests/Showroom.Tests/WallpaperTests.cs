/*
 * Drives the Wallpaper tab of a shown Showroom window. Choose types a picture path, clicks Update,
 * picks a style index and sets a colour through the colour dialog. The tests then press Apply and
 * read the result from the desktop state file, the registry, the bitmaps written and the log.
 * Apply answered Yes keeps the choices, No restores the previous ones, and Reset clears the typed
 * choices.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace showroom.Tests
{
    public class WallpaperTests : ShowroomTest
    {
        /// <summary>
        /// Checked as an ARGB integer in the log and desktop colour, and as the text 10 20 200 in
        /// the registry.
        /// </summary>
        static readonly Color blue = Color.FromArgb(10, 20, 200);

        /// <summary>The user's choices on the Wallpaper tab: a typed path and Update, a style, a colour.</summary>
        static void Choose(systray form, string picture, int style, Color colour)
        {
            Field<TextBox>(form, "what_file").Text = picture;
            Click(form, "updBtn");
            Field<ComboBox>(form, "wall_style").SelectedIndex = style;
            Field<ColorDialog>(form, "openColors").Color = colour; // the colour the user picks in the dialog
            Answering(() => Click(form, "colorButton"), Press("OK"));
        }

        [Fact]
        public void ApplyYesSetsTheWallpaperStyleAndColourAndLogsThem()
        {
            string picture = Picture("beach.jpg", Color.Red);
            systray form = Showroom(true);
            Choose(form, picture, 2, blue);
            // Update loads the typed path into the preview.
            Assert.Equal(picture, Field<PictureBox>(form, "Preview").ImageLocation);

            Assert.Equal(new[] { "Showroom: Final Decision" }, Answering(() => Click(form, "apply"), Press("Yes")));

            Assert.Equal(ShowroomBmp, Wallpaper);
            Color pixel = Pixel(ShowroomBmp);
            // The JPEG is re-saved as Showroom.bmp, and lossy JPEG compression can shift the red
            // slightly, so the pixel is compared with a tolerance.
            Assert.True(pixel.R > 200 && pixel.G < 50 && pixel.B < 50, pixel.ToString());
            Assert.Equal(blue.ToArgb(), DesktopColour.ToArgb());
            // Style 2 is written as WallpaperStyle 2 with TileWallpaper 0.
            Assert.Equal("2", RegistryValue(@"Control Panel\Desktop", "WallpaperStyle"));
            Assert.Equal("0", RegistryValue(@"Control Panel\Desktop", "TileWallpaper"));
            Assert.Equal("10 20 200", RegistryValue(@"Control Panel\Colors", "Background"));
            // One log entry: path, style index, colour as an ARGB integer.
            Assert.Equal(picture + "\n2\n" + blue.ToArgb() + "\n", File.ReadAllText(Log));
            Assert.Equal(File.ReadAllBytes(ShowroomBmp), File.ReadAllBytes(Wallpaper1));
            Assert.True(form.Visible);
        }

        [Fact]
        public void ApplyNoPutsThePreviousWallpaperAndColourBack()
        {
            string kept = Picture("kept.bmp", Color.Green);
            systray form = Showroom(true);
            Choose(form, kept, 1, blue);
            Answering(() => Click(form, "apply"), Press("Yes"));
            // Style 1 sets TileWallpaper to 1.
            Assert.Equal("1", RegistryValue(@"Control Panel\Desktop", "TileWallpaper"));
            Choose(form, Picture("tried.bmp", Color.Yellow), 0, Color.White);

            Assert.Equal(new[] { "Showroom: Final Decision" }, Answering(() => Click(form, "apply"), Press("No")));

            // The wallpaper kept before comes back through its copy, Wallpaper0.bmp, which the
            // desktop keeps a copy of in turn.
            Assert.Equal(Path.Combine(Path.GetDirectoryName(Wallpaper1), "Wallpaper0.bmp"), Wallpaper);
            // desktop.bmp holds the restored picture; green rather than yellow shows that the kept
            // one came back.
            Color pixel = Pixel(Path.Combine(Windir, "desktop.bmp"));
            Assert.True(pixel.G > 100 && pixel.R < 50 && pixel.B < 50, pixel.ToString());
            Assert.Equal(blue.ToArgb(), DesktopColour.ToArgb());
            // The rejected choice is never logged; only the kept entry remains.
            Assert.Equal(kept + "\n1\n" + blue.ToArgb() + "\n", File.ReadAllText(Log));
        }

        [Fact]
        public void ApplyWithoutAPictureSaysSoAndLeavesTheDesktop()
        {
            systray form = Showroom(true);
            Assert.Equal(new[] { "Showroom: No Picture" }, Answering(() => Click(form, "apply"), Press("OK")));
            // The wallpaper stays the empty value the fixture started with, and no log is created.
            Assert.Equal("", Wallpaper);
            Assert.False(File.Exists(Log));
        }

        [Fact]
        public void ResetClearsTheChoicesOnEveryTabAndCancelAlsoHides()
        {
            string picture = Picture("a.bmp", Color.Green);
            systray form = Showroom(true);
            Choose(form, picture, 1, blue);
            Field<TextBox>(form, "cycDirTextBox").Text = folder;
            Field<ComboBox>(form, "hoursBox").SelectedItem = 2;

            Click(form, "reset");

            Assert.Equal("", Field<TextBox>(form, "what_file").Text);
            Assert.Equal("Pick an option", Field<ComboBox>(form, "wall_style").Text);
            Assert.Equal("", Field<TextBox>(form, "cycDirTextBox").Text);
            Assert.Equal("Hours", Field<ComboBox>(form, "hoursBox").Text);
            // Reset also blacks out the preview and leaves no picture, so Apply again answers No
            // Picture.
            Assert.Equal(Color.Black, Field<PictureBox>(form, "Preview").BackColor);
            Assert.Equal(new[] { "Showroom: No Picture" }, Answering(() => Click(form, "apply"), Press("OK")));

            Choose(form, picture, 1, blue);
            Click(form, "cancelBtn");
            // Settle lets the hide take effect before Visible is read; Cancel also clears the
            // typed path.
            Settle();
            Assert.False(form.Visible);
            Assert.Equal("", Field<TextBox>(form, "what_file").Text);
        }
    }
}
