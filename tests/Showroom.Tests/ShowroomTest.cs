using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace showroom.Tests
{
    /// <summary>
    /// Each test runs in a Showroom folder of its own (the current directory), on the Windows
    /// profile that stubs/windows.sh made for the test run, with Showroom's shared choices cleared
    /// and a desktop with no wallpaper.
    /// </summary>
    public abstract class ShowroomTest : IDisposable
    {
        protected readonly string folder;
        protected readonly List<systray> forms = new List<systray>();

        protected ShowroomTest()
        {
            folder = Path.Combine(Path.GetTempPath(), "showroom-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.CurrentDirectory = folder;
            ChangePaper.tobe = "";
            ChangePaper.num = 0;
            ChangeColor.theColor = Color.Black;
            Cycler.direct = "";
            Cycler.last = "";
            Cycler.cycNum = 0;
            Cycler.timer = null;
            File.Delete(ShowroomBmp);
            File.Delete(Wallpaper1);
            File.WriteAllText(DesktopState, "wallpaper=\ncolour=0\n");
        }

        public void Dispose()
        {
            if (Cycler.timer != null)
                Cycler.timer.Dispose();
            foreach (systray form in forms)
            {
                Field<System.Timers.Timer>(form, "clear").Dispose();
                form.Dispose();
            }
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.Delete(folder, true);
        }

        /// <summary>Showroom's window as Main makes it, shown or not.</summary>
        protected systray Showroom(bool shown)
        {
            systray form = new systray();
            forms.Add(form);
            if (shown)
                form.Show();
            return form;
        }

        protected static string Windir { get { return Environment.GetEnvironmentVariable("WINDIR"); } }
        protected static string ShowroomBmp { get { return Path.Combine(Windir, "Web", "Wallpaper", "Showroom.bmp"); } }
        protected static string DesktopState { get { return Path.Combine(Windir, "desktop.state"); } }
        protected static string MyPictures { get { return Environment.GetFolderPath(Environment.SpecialFolder.MyPictures); } }
        protected static string Wallpaper1
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Microsoft", "Wallpaper1.bmp"); }
        }
        protected string Log { get { return Path.Combine(folder, "log.txt"); } }

        /// <summary>The wallpaper as the user32 stand-in keeps it.</summary>
        protected static string Wallpaper { get { return State("wallpaper="); } }
        /// <summary>The desktop colour as the user32 stand-in keeps it.</summary>
        protected static Color DesktopColour { get { return ColorTranslator.FromWin32(int.Parse(State("colour="))); } }

        static string State(string key)
        {
            return File.ReadAllLines(DesktopState).Single(line => line.StartsWith(key)).Substring(key.Length);
        }

        protected static string RegistryValue(string key, string name)
        {
            using (RegistryKey k = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key))
                return (string)k.GetValue(name);
        }

        /// <summary>A small picture of one colour, its format taken from its name's extension.</summary>
        protected string Picture(string name, Color colour)
        {
            string path = Path.Combine(folder, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (Bitmap bitmap = new Bitmap(8, 6))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(colour);
                bitmap.Save(path, name.EndsWith(".jpg") ? ImageFormat.Jpeg : ImageFormat.Bmp);
            }
            return path;
        }

        /// <summary>The colour of a wallpaper bitmap.</summary>
        protected static Color Pixel(string bitmapFile)
        {
            using (Bitmap bitmap = new Bitmap(new MemoryStream(File.ReadAllBytes(bitmapFile))))
                return bitmap.GetPixel(1, 1);
        }

        protected static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        protected static void Call(object owner, string method, params object[] arguments)
        {
            owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, arguments);
        }

        /// <summary>Lets the window system's messages through, as a running program's loop does.</summary>
        protected static void Settle()
        {
            for (int i = 0; i < 5; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(40);
            }
        }

        protected static void Click(systray form, string button)
        {
            Field<Button>(form, button).PerformClick();
        }

        protected static void Tab(systray form, string page)
        {
            TabControl tabs = Field<TabControl>(form, "tabs");
            tabs.SelectedTab = tabs.TabPages[page];
        }

        /// <summary>
        /// Does what the user does, then answers the dialogs that it opens, in turn, as the user
        /// would; returns their captions. A dialog with no answer left, or still open after its
        /// answer, is closed.
        /// </summary>
        protected static List<string> Answering(Action does, params Action<Form>[] answers)
        {
            List<string> captions = new List<string>();
            Queue<Action<Form>> left = new Queue<Action<Form>>(answers);
            Dictionary<Form, int> answered = new Dictionary<Form, int>();
            using (Timer timer = new Timer { Interval = 150 })
            {
                timer.Tick += delegate
                {
                    Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Modal && form.Visible);
                    if (dialog == null)
                        return;
                    if (answered.ContainsKey(dialog))
                    {
                        if (++answered[dialog] > 20)
                            dialog.Close();
                        return;
                    }
                    answered[dialog] = 0;
                    captions.Add(dialog.Text);
                    if (left.Count > 0)
                        left.Dequeue()(dialog);
                    else
                        dialog.Close();
                };
                timer.Start();
                does();
            }
            Assert.Empty(left);
            return captions;
        }

        protected static Action<Form> Press(string button)
        {
            return dialog => Buttons(dialog).First(b => b.Text.Replace("&", "") == button).PerformClick();
        }

        /// <summary>Types the picture's path as the file name of the file dialog, then opens it.</summary>
        protected static Action<Form> Open(string path)
        {
            return dialog =>
            {
                Label label = dialog.Controls.OfType<Label>().First(l => l.Text == "File name:");
                dialog.Controls.OfType<ComboBox>().OrderBy(box => Math.Abs(box.Top - label.Top)).First().Text = path;
                Press("Open")(dialog);
            };
        }

        static IEnumerable<Button> Buttons(Control control)
        {
            return control.Controls.OfType<Button>().Concat(control.Controls.Cast<Control>().SelectMany(Buttons));
        }
    }
}
