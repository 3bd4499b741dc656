/*
 * Starts Showroom through its entry point, acts as the user from inside its message loop to read
 * the tray form's tabs, tray menu and About text, and answers its exit questions. The second test
 * makes the window directly and checks how hiding, showing and closing leave it.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace showroom.Tests
{
    public class StartTests : ShowroomTest
    {
        [Fact]
        public void MainOpensTheTrayFormAndExitAsksThenEndsIt()
        {
            string[] tabs = null, menu = null, cycleMenu = null;
            string about = null;
            bool shownAfterNo = false;
            System.Collections.Generic.List<string> captions = null;
            // A WinForms timer started before Main ticks inside Main's own message loop, so its
            // tick can play the user while the program runs; it stops itself first so it fires
            // only once.
            Timer user = new Timer { Interval = 300 };
            user.Tick += delegate
            {
                user.Stop();
                systray form = Application.OpenForms.OfType<systray>().Single();
                // Registering the form lets the fixture's Dispose release it and its clear timer.
                forms.Add(form);
                tabs = Field<TabControl>(form, "tabs").TabPages.Cast<TabPage>().Select(page => page.Text).ToArray();
                ContextMenu tray = Field<NotifyIcon>(form, "myicon").ContextMenu;
                menu = tray.MenuItems.Cast<MenuItem>().Select(item => item.Text).ToArray();
                // Item 5 is Cycle Options, whose submenu is read.
                cycleMenu = tray.MenuItems[5].MenuItems.Cast<MenuItem>().Select(item => item.Text).ToArray();
                about = Field<Label>(form, "about_text").Text;
                MenuItem exit = Field<MenuItem>(form, "menu_exit");
                // The first exit is answered No and the form must still be visible; the second is
                // answered Yes, which ends Main and lets the Invoke below return.
                captions = Answering(delegate { exit.PerformClick(); shownAfterNo = form.Visible; exit.PerformClick(); },
                        Press("No"), Press("Yes"));
            };
            user.Start();

            typeof(systray).Assembly.EntryPoint.Invoke(null, null); // returns when Showroom ends

            Assert.Equal(new[] { "Wallpaper Controls", "Cycle Options", "Edit Log", "About" }, tabs);
            Assert.Equal(new[] { "Exit", "Hide", "Show", "Random", "Choose a Wallpaper", "Cycle Options" }, menu);
            Assert.Equal(new[] { "Stop Current Cycle", "Start Last/Generic Cycle", "Choose a Directory", "Next" }, cycleMenu);
            Assert.StartsWith("Showroom changes your desktop wallpaper.", about);
            Assert.Equal(new[] { "Showroom: Goodbye", "Showroom: Goodbye" }, captions);
            Assert.True(shownAfterNo);
        }

        [Fact]
        public void TheWindowHidesAndShowsButDoesNotClose()
        {
            systray form = Showroom(true);
            Settle();
            NotifyIcon icon = Field<NotifyIcon>(form, "myicon");
            MethodInfo doubleClick = typeof(NotifyIcon).GetMethod("OnMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance);

            Field<MenuItem>(form, "menu_hide").PerformClick();
            Settle();
            Assert.False(form.Visible);
            Field<MenuItem>(form, "menu_show").PerformClick();
            Settle();
            Assert.True(form.Visible);
            // Double-clicking the tray icon while the window is shown hides it.
            doubleClick.Invoke(icon, new object[] { new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0) });
            Settle();
            Assert.False(form.Visible);
            Field<MenuItem>(form, "menu_show").PerformClick();
            Settle();
            // Closing only hides the window, which stays undisposed.
            form.Close();
            Settle();
            Assert.False(form.Visible);
            Assert.False(form.IsDisposed);
        }
    }
}
