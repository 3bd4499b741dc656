/*
 * Runs a tray-resident window that sets the desktop wallpaper, either as a single picture with a
 * style and a background color, or as a timed cycle through a folder. The picture path, style
 * index, color, cycle directory and cycle style all live in static fields on ChangePaper,
 * ChangeColor and Cycler, and the form reads and writes them through small get and set helpers.
 * Apply branches on the selected tab. On the Wallpaper tab it applies the paper, sets the color,
 * asks for confirmation and logs the result. On the Cycle Options tab it builds a new Cycler. The
 * tray menu can show or hide the form and start, stop, step or redirect a cycle. A 900 ms timer
 * redraws the countdown and periodically trims memory, and a close by the user only hides the
 * form, so the Exit menu item is what ends the program.
 */
using System;
using Timer = System.Timers.Timer;
using Thread = System.Threading.Thread;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Timers;

namespace showroom
{
    public class systray : Form
    {
        /// <summary>
        /// Tray icon that keeps the program reachable while the form is hidden; its context menu is
        /// menu_aMain and a double-click toggles the window.
        /// </summary>
        private System.Windows.Forms.NotifyIcon myicon;
        private System.Windows.Forms.ContextMenu menu_aMain;
        private System.Windows.Forms.MenuItem menu_exit;
        private System.Windows.Forms.MenuItem menu_hide;
        private System.Windows.Forms.MenuItem menu_show;
        private System.Windows.Forms.MenuItem menu_random;
        private System.Windows.Forms.MenuItem menu_choose_file;
        /// <summary>
        /// The current Cycler, or null; apply_Click drops it on every apply, and the menu handlers
        /// create one on demand with default settings.
        /// </summary>
        private Cycler cyc = null;
        /// <summary>
        /// Counts clear ticks since the last ReduceMemory call; clearMe resets it after each call.
        /// </summary>
        private int timerFlag = 25;
        /// <summary>
        /// LogTab behind the Edit Log tab; it is replaced on every reload, and logSaveBtn_Click
        /// saves through it.
        /// </summary>
        private LogTab lt = null;
        /// <summary>
        /// Enabled timer whose Elapsed event runs clearMe.
        /// </summary>
        private Timer clear = null;
        /// <summary>
        /// 1 while the countdown label should be redrawn and 0 otherwise; the apply, start and
        /// directory-restart paths set it, and stopping clears it.
        /// </summary>
        private int running = 0;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Its HelpRequest is wired to menu_choose_dir_Click; the directory handlers build their
        /// own FolderBrowserDialog to pick the folder.
        /// </summary>
        private System.Windows.Forms.FolderBrowserDialog openDir;
        private System.Windows.Forms.OpenFileDialog open_file;
        private System.Windows.Forms.Button open_file_button;
        /// <summary>
        /// Holds the picture path; chooseFile fills it and updBtn_Click reads whatever was typed.
        /// </summary>
        private System.Windows.Forms.TextBox what_file;
        /// <summary>
        /// Shows the picture zoomed, and setColor makes its background the chosen wallpaper color.
        /// </summary>
        private System.Windows.Forms.PictureBox Preview;
        private System.Windows.Forms.TabControl tabs;
        private System.Windows.Forms.TabPage tabWallpaper;
        private System.Windows.Forms.TabPage tabAbout;
        private System.Windows.Forms.LinkLabel about_link;
        private System.Windows.Forms.Label about_text;
        private System.Windows.Forms.ToolTip tip;
        private System.Windows.Forms.Button apply;
        /// <summary>
        /// The item order gives the style index stored through setNum.
        /// </summary>
        private System.Windows.Forms.ComboBox wall_style;
        private System.Windows.Forms.Button reset;
        private System.Windows.Forms.TabPage tabTimer;
        /// <summary>
        /// Color dialog for the single-wallpaper color; it keeps its last color between openings.
        /// </summary>
        private System.Windows.Forms.ColorDialog openColors;
        private System.Windows.Forms.Button colorButton;
        /// <summary>
        /// Items are boxed ints, so SelectedItem is passed to initCycle as an object.
        /// </summary>
        private System.Windows.Forms.ComboBox hoursBox;
        private System.Windows.Forms.ComboBox minutesBox;
        /// <summary>
        /// Passed to initCycle as the flag for searching subfolders; it starts checked and reset
        /// clears it.
        /// </summary>
        private System.Windows.Forms.CheckBox cycleDirChkBox;
        private System.Windows.Forms.TextBox cycDirTextBox;
        private System.Windows.Forms.Button cycDirButton;
        private System.Windows.Forms.Button killLogBtn;
        private System.Windows.Forms.Button cancelBtn;
        /// <summary>
        /// Stays hidden until cycClrBtn_Click sets a color.
        /// </summary>
        private System.Windows.Forms.PictureBox cycClrPrv;
        private System.Windows.Forms.Button cycClrBtn;
        private System.Windows.Forms.Label cycDesc;
        private System.Windows.Forms.ComboBox cycStyleBox;
        private System.Windows.Forms.MenuItem menu_Cycle_Options;
        private System.Windows.Forms.MenuItem menu_Cycle_Stop;
        private System.Windows.Forms.MenuItem menu_Cycle_Start;
        private System.Windows.Forms.MenuItem menu_Cycle_ChooseDir;
        private System.Windows.Forms.MenuItem menu_Cycle_Next;
        private System.Windows.Forms.TabPage tabLog;
        private System.Windows.Forms.RichTextBox logTextBox;
        private System.Windows.Forms.Label logDesc;
        private System.Windows.Forms.Button logSaveBtn;
        private System.Windows.Forms.Button logCancelBtn;
        private System.Windows.Forms.Button updBtn;
        /// <summary>
        /// Rewritten by clearMe on every tick and by the start, stop and apply paths.
        /// </summary>
        private System.Windows.Forms.Label showTimer;


        /// <summary>
        /// Builds the controls, then fills the log tab only when log.txt exists in the working
        /// directory; the logExist check also sets the Clear Log tooltip.
        /// </summary>
        public systray()
        {
           InitializeComponent();
            if (logExist())
            {
                // The null arguments are not used by LogTextGeneration.
                LogTextGeneration(null, null);
            }
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(systray));
            this.openDir = new System.Windows.Forms.FolderBrowserDialog();
            this.open_file = new System.Windows.Forms.OpenFileDialog();
            this.open_file_button = new System.Windows.Forms.Button();
            this.what_file = new System.Windows.Forms.TextBox();
            this.Preview = new System.Windows.Forms.PictureBox();
            this.tabs = new System.Windows.Forms.TabControl();
            this.tabWallpaper = new System.Windows.Forms.TabPage();
            this.updBtn = new System.Windows.Forms.Button();
            this.colorButton = new System.Windows.Forms.Button();
            this.wall_style = new System.Windows.Forms.ComboBox();
            this.tabTimer = new System.Windows.Forms.TabPage();
            this.showTimer = new System.Windows.Forms.Label();
            this.cycStyleBox = new System.Windows.Forms.ComboBox();
            this.cycDesc = new System.Windows.Forms.Label();
            this.cycClrPrv = new System.Windows.Forms.PictureBox();
            this.cycClrBtn = new System.Windows.Forms.Button();
            this.killLogBtn = new System.Windows.Forms.Button();
            this.cycDirTextBox = new System.Windows.Forms.TextBox();
            this.cycDirButton = new System.Windows.Forms.Button();
            this.cycleDirChkBox = new System.Windows.Forms.CheckBox();
            this.minutesBox = new System.Windows.Forms.ComboBox();
            this.hoursBox = new System.Windows.Forms.ComboBox();
            this.tabLog = new System.Windows.Forms.TabPage();
            this.logSaveBtn = new System.Windows.Forms.Button();
            this.logCancelBtn = new System.Windows.Forms.Button();
            this.logDesc = new System.Windows.Forms.Label();
            this.logTextBox = new System.Windows.Forms.RichTextBox();
            this.tabAbout = new System.Windows.Forms.TabPage();
            this.about_link = new System.Windows.Forms.LinkLabel();
            this.about_text = new System.Windows.Forms.Label();
            this.reset = new System.Windows.Forms.Button();
            this.apply = new System.Windows.Forms.Button();
            this.tip = new System.Windows.Forms.ToolTip(this.components);
            this.openColors = new System.Windows.Forms.ColorDialog();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.myicon = new System.Windows.Forms.NotifyIcon(this.components);
            this.menu_aMain = new System.Windows.Forms.ContextMenu();
            this.menu_exit = new System.Windows.Forms.MenuItem();
            this.menu_hide = new System.Windows.Forms.MenuItem();
            this.menu_show = new System.Windows.Forms.MenuItem();
            this.menu_random = new System.Windows.Forms.MenuItem();
            this.menu_choose_file = new System.Windows.Forms.MenuItem();
            this.menu_Cycle_Options = new System.Windows.Forms.MenuItem();
            this.menu_Cycle_Stop = new System.Windows.Forms.MenuItem();
            this.menu_Cycle_Start = new System.Windows.Forms.MenuItem();
            this.menu_Cycle_ChooseDir = new System.Windows.Forms.MenuItem();
            this.menu_Cycle_Next = new System.Windows.Forms.MenuItem();
            this.clear = new System.Timers.Timer();
            ((System.ComponentModel.ISupportInitialize)(this.Preview)).BeginInit();
            this.tabs.SuspendLayout();
            this.tabWallpaper.SuspendLayout();
            this.tabTimer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cycClrPrv)).BeginInit();
            this.tabLog.SuspendLayout();
            this.tabAbout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.clear)).BeginInit();
            this.SuspendLayout();
            // 
            // openDir
            // 
            this.openDir.Description = "testwodir";
            this.openDir.RootFolder = System.Environment.SpecialFolder.DesktopDirectory;
            this.openDir.Tag = "testdir";
            this.openDir.HelpRequest += new System.EventHandler(this.menu_choose_dir_Click);
            // 
            // open_file_button
            // 
            this.open_file_button.Location = new System.Drawing.Point(6, 10);
            this.open_file_button.Name = "open_file_button";
            this.open_file_button.Size = new System.Drawing.Size(160, 24);
            this.open_file_button.TabIndex = 0;
            this.open_file_button.Text = "Find a New Wallpaper";
            this.open_file_button.UseVisualStyleBackColor = true;
            this.open_file_button.Click += new System.EventHandler(this.open_file_button_Click);
            // 
            // what_file
            // 
            this.what_file.Location = new System.Drawing.Point(6, 49);
            this.what_file.Name = "what_file";
            this.what_file.Size = new System.Drawing.Size(281, 22);
            this.what_file.TabIndex = 1;
            // 
            // Preview
            // 
            this.Preview.BackColor = System.Drawing.Color.Black;
            this.Preview.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.Preview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Preview.Location = new System.Drawing.Point(45, 80);
            this.Preview.Name = "Preview";
            this.Preview.Size = new System.Drawing.Size(368, 254);
            this.Preview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.Preview.TabIndex = 2;
            this.Preview.TabStop = false;
            // 
            // tabs
            // 
            this.tabs.Controls.Add(this.tabWallpaper);
            this.tabs.Controls.Add(this.tabTimer);
            this.tabs.Controls.Add(this.tabLog);
            this.tabs.Controls.Add(this.tabAbout);
            this.tabs.Location = new System.Drawing.Point(-2, 0);
            this.tabs.Name = "tabs";
            this.tabs.SelectedIndex = 0;
            this.tabs.Size = new System.Drawing.Size(472, 369);
            this.tabs.TabIndex = 5;
            // 
            // tabWallpaper
            // 
            this.tabWallpaper.Controls.Add(this.updBtn);
            this.tabWallpaper.Controls.Add(this.colorButton);
            this.tabWallpaper.Controls.Add(this.wall_style);
            this.tabWallpaper.Controls.Add(this.open_file_button);
            this.tabWallpaper.Controls.Add(this.Preview);
            this.tabWallpaper.Controls.Add(this.what_file);
            this.tabWallpaper.Location = new System.Drawing.Point(4, 25);
            this.tabWallpaper.Name = "tabWallpaper";
            this.tabWallpaper.Padding = new System.Windows.Forms.Padding(3);
            this.tabWallpaper.Size = new System.Drawing.Size(464, 340);
            this.tabWallpaper.TabIndex = 0;
            this.tabWallpaper.Text = "Wallpaper Controls";
            this.tabWallpaper.UseVisualStyleBackColor = true;
            // 
            // updBtn
            // 
            this.updBtn.Location = new System.Drawing.Point(212, 10);
            this.updBtn.Name = "updBtn";
            this.updBtn.Size = new System.Drawing.Size(75, 24);
            this.updBtn.TabIndex = 6;
            this.updBtn.Text = "Update";
            this.updBtn.UseVisualStyleBackColor = true;
            this.updBtn.Click += new System.EventHandler(this.updBtn_Click);
            // 
            // colorButton
            // 
            this.colorButton.Location = new System.Drawing.Point(330, 10);
            this.colorButton.Name = "colorButton";
            this.colorButton.Size = new System.Drawing.Size(128, 24);
            this.colorButton.TabIndex = 0;
            this.colorButton.Text = "Choose a Color";
            this.colorButton.UseVisualStyleBackColor = true;
            this.colorButton.Click += new System.EventHandler(this.colorButton_Click);
            // 
            // wall_style
            // 
            this.wall_style.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.wall_style.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.wall_style.FormattingEnabled = true;
            this.wall_style.Items.AddRange(new object[] {
            "Centered",
            "Tiled",
            "Stretched"});
            this.wall_style.Location = new System.Drawing.Point(330, 47);
            this.wall_style.Name = "wall_style";
            this.wall_style.Size = new System.Drawing.Size(128, 24);
            this.wall_style.TabIndex = 5;
            this.wall_style.Text = "Choose a Style";
            this.tip.SetToolTip(this.wall_style, "Choose how you want the Wallpaper.  Centered is Default.");
            this.wall_style.SelectedIndexChanged += new System.EventHandler(this.wall_style_SelectedIndexChanged);
            // 
            // tabTimer
            // 
            this.tabTimer.Controls.Add(this.showTimer);
            this.tabTimer.Controls.Add(this.cycStyleBox);
            this.tabTimer.Controls.Add(this.cycDesc);
            this.tabTimer.Controls.Add(this.cycClrPrv);
            this.tabTimer.Controls.Add(this.cycClrBtn);
            this.tabTimer.Controls.Add(this.killLogBtn);
            this.tabTimer.Controls.Add(this.cycDirTextBox);
            this.tabTimer.Controls.Add(this.cycDirButton);
            this.tabTimer.Controls.Add(this.cycleDirChkBox);
            this.tabTimer.Controls.Add(this.minutesBox);
            this.tabTimer.Controls.Add(this.hoursBox);
            this.tabTimer.Location = new System.Drawing.Point(4, 25);
            this.tabTimer.Name = "tabTimer";
            this.tabTimer.Padding = new System.Windows.Forms.Padding(3);
            this.tabTimer.Size = new System.Drawing.Size(464, 340);
            this.tabTimer.TabIndex = 1;
            this.tabTimer.Text = "Cycle Options";
            this.tabTimer.UseVisualStyleBackColor = true;
            // 
            // showTimer
            // 
            this.showTimer.Location = new System.Drawing.Point(178, 102);
            this.showTimer.Name = "showTimer";
            this.showTimer.Size = new System.Drawing.Size(235, 134);
            this.showTimer.TabIndex = 14;
            this.showTimer.Text = "No Timer set.";
            this.showTimer.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // cycStyleBox
            // 
            this.cycStyleBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cycStyleBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cycStyleBox.FormattingEnabled = true;
            this.cycStyleBox.Items.AddRange(new object[] {
            "Centered",
            "Tiled",
            "Stretched"});
            this.cycStyleBox.Location = new System.Drawing.Point(10, 169);
            this.cycStyleBox.Name = "cycStyleBox";
            this.cycStyleBox.Size = new System.Drawing.Size(99, 24);
            this.cycStyleBox.TabIndex = 13;
            this.cycStyleBox.Text = "Style";
            this.tip.SetToolTip(this.cycStyleBox, "Choose how you want the Wallpaper.  Centered is Default.");
            this.cycStyleBox.SelectedIndexChanged += new System.EventHandler(this.cycStyleBox_SelectedIndexChanged);
            // 
            // cycDesc
            // 
            this.cycDesc.AutoSize = true;
            this.cycDesc.Location = new System.Drawing.Point(126, 6);
            this.cycDesc.Name = "cycDesc";
            this.cycDesc.Size = new System.Drawing.Size(326, 85);
            this.cycDesc.TabIndex = 12;
            this.cycDesc.Text = "You can have Showroom automatically\r\nchange your desktop by clicking apply here.\r" +
    "\nDefaults: 15minutes; Centered, Black; My Pictures\\\r\n\r\nBelow is the current Time" +
    "r information.";
            // 
            // cycClrPrv
            // 
            this.cycClrPrv.Location = new System.Drawing.Point(10, 239);
            this.cycClrPrv.Name = "cycClrPrv";
            this.cycClrPrv.Size = new System.Drawing.Size(99, 65);
            this.cycClrPrv.TabIndex = 11;
            this.cycClrPrv.TabStop = false;
            this.cycClrPrv.Visible = false;
            // 
            // cycClrBtn
            // 
            this.cycClrBtn.Location = new System.Drawing.Point(10, 310);
            this.cycClrBtn.Name = "cycClrBtn";
            this.cycClrBtn.Size = new System.Drawing.Size(99, 24);
            this.cycClrBtn.TabIndex = 10;
            this.cycClrBtn.Text = "Cycle Color";
            this.cycClrBtn.UseVisualStyleBackColor = true;
            this.cycClrBtn.Click += new System.EventHandler(this.cycClrBtn_Click);
            // 
            // killLogBtn
            // 
            this.killLogBtn.Location = new System.Drawing.Point(10, 16);
            this.killLogBtn.Name = "killLogBtn";
            this.killLogBtn.Size = new System.Drawing.Size(99, 23);
            this.killLogBtn.TabIndex = 9;
            this.killLogBtn.Text = "Clear Log";
            this.killLogBtn.UseVisualStyleBackColor = true;
            this.killLogBtn.Click += new System.EventHandler(this.killLogBtn_Click);
            // 
            // cycDirTextBox
            // 
            this.cycDirTextBox.Location = new System.Drawing.Point(207, 268);
            this.cycDirTextBox.Name = "cycDirTextBox";
            this.cycDirTextBox.Size = new System.Drawing.Size(206, 22);
            this.cycDirTextBox.TabIndex = 8;
            // 
            // cycDirButton
            // 
            this.cycDirButton.Location = new System.Drawing.Point(236, 239);
            this.cycDirButton.Name = "cycDirButton";
            this.cycDirButton.Size = new System.Drawing.Size(148, 23);
            this.cycDirButton.TabIndex = 7;
            this.cycDirButton.Text = "Choose a Directory";
            this.cycDirButton.UseVisualStyleBackColor = true;
            this.cycDirButton.Click += new System.EventHandler(this.cycDirButton_Click);
            // 
            // cycleDirChkBox
            // 
            this.cycleDirChkBox.AutoSize = true;
            this.cycleDirChkBox.Checked = true;
            this.cycleDirChkBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cycleDirChkBox.Location = new System.Drawing.Point(207, 296);
            this.cycleDirChkBox.Name = "cycleDirChkBox";
            this.cycleDirChkBox.Size = new System.Drawing.Size(206, 38);
            this.cycleDirChkBox.TabIndex = 6;
            this.cycleDirChkBox.Text = "Extend Showroom to search\r\nall folders within this folder?";
            this.cycleDirChkBox.UseVisualStyleBackColor = true;
            // 
            // minutesBox
            // 
            this.minutesBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.minutesBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.minutesBox.Items.AddRange(new object[] {
            0,
            1,
            5,
            10,
            15,
            20,
            30,
            45});
            this.minutesBox.Location = new System.Drawing.Point(10, 85);
            this.minutesBox.Name = "minutesBox";
            this.minutesBox.Size = new System.Drawing.Size(99, 24);
            this.minutesBox.TabIndex = 5;
            this.minutesBox.Text = "Minutes";
            // 
            // hoursBox
            // 
            this.hoursBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.hoursBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.hoursBox.Items.AddRange(new object[] {
            0,
            1,
            2,
            3,
            4,
            5,
            6,
            8,
            12,
            24});
            this.hoursBox.Location = new System.Drawing.Point(10, 113);
            this.hoursBox.Name = "hoursBox";
            this.hoursBox.Size = new System.Drawing.Size(99, 24);
            this.hoursBox.TabIndex = 4;
            this.hoursBox.Text = "Hours";
            // 
            // tabLog
            // 
            this.tabLog.Controls.Add(this.logSaveBtn);
            this.tabLog.Controls.Add(this.logCancelBtn);
            this.tabLog.Controls.Add(this.logDesc);
            this.tabLog.Controls.Add(this.logTextBox);
            this.tabLog.Location = new System.Drawing.Point(4, 25);
            this.tabLog.Name = "tabLog";
            this.tabLog.Size = new System.Drawing.Size(464, 340);
            this.tabLog.TabIndex = 3;
            this.tabLog.Text = "Edit Log";
            this.tabLog.UseVisualStyleBackColor = true;
            // 
            // logSaveBtn
            // 
            this.logSaveBtn.Location = new System.Drawing.Point(285, 292);
            this.logSaveBtn.Name = "logSaveBtn";
            this.logSaveBtn.Size = new System.Drawing.Size(128, 45);
            this.logSaveBtn.TabIndex = 3;
            this.logSaveBtn.Text = "Save Changes\r\nto Log\r\n";
            this.logSaveBtn.UseVisualStyleBackColor = true;
            this.logSaveBtn.Click += new System.EventHandler(this.logSaveBtn_Click);
            // 
            // logCancelBtn
            // 
            this.logCancelBtn.Location = new System.Drawing.Point(45, 292);
            this.logCancelBtn.Name = "logCancelBtn";
            this.logCancelBtn.Size = new System.Drawing.Size(128, 45);
            this.logCancelBtn.TabIndex = 2;
            this.logCancelBtn.Text = "Cancel Changes /\r\nGet Latest Log";
            this.logCancelBtn.UseVisualStyleBackColor = true;
            this.logCancelBtn.Click += new System.EventHandler(this.logCancelBtn_Click);
            // 
            // logDesc
            // 
            this.logDesc.AutoSize = true;
            this.logDesc.Location = new System.Drawing.Point(10, 12);
            this.logDesc.Name = "logDesc";
            this.logDesc.Size = new System.Drawing.Size(357, 17);
            this.logDesc.TabIndex = 1;
            this.logDesc.Text = "For detailed information about the log press the F1 key.";
            // 
            // logTextBox
            // 
            this.logTextBox.AllowDrop = true;
            this.logTextBox.DetectUrls = false;
            this.logTextBox.Location = new System.Drawing.Point(11, 43);
            this.logTextBox.Name = "logTextBox";
            this.logTextBox.Size = new System.Drawing.Size(440, 243);
            this.logTextBox.TabIndex = 0;
            this.logTextBox.Text = "";
            // 
            // tabAbout
            // 
            this.tabAbout.Controls.Add(this.about_link);
            this.tabAbout.Controls.Add(this.about_text);
            this.tabAbout.Location = new System.Drawing.Point(4, 25);
            this.tabAbout.Name = "tabAbout";
            this.tabAbout.Padding = new System.Windows.Forms.Padding(3);
            this.tabAbout.Size = new System.Drawing.Size(464, 340);
            this.tabAbout.TabIndex = 2;
            this.tabAbout.Text = "About";
            this.tabAbout.UseVisualStyleBackColor = true;
            // 
            // about_link
            // 
            this.about_link.AutoSize = true;
            this.about_link.Location = new System.Drawing.Point(117, 295);
            this.about_link.Name = "about_link";
            this.about_link.Size = new System.Drawing.Size(240, 17);
            this.about_link.TabIndex = 1;
            this.about_link.TabStop = true;
            this.about_link.Text = "More about the Program and Author.";
            this.about_link.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.about_link_LinkClicked);
            // 
            // about_text
            // 
            this.about_text.AutoSize = true;
            this.about_text.Location = new System.Drawing.Point(12, 9);
            this.about_text.Name = "about_text";
            this.about_text.Size = new System.Drawing.Size(436, 272);
            this.about_text.TabIndex = 0;
            this.about_text.Text = resources.GetString("about_text.Text");
            // 
            // reset
            // 
            this.reset.Location = new System.Drawing.Point(47, 381);
            this.reset.Name = "reset";
            this.reset.Size = new System.Drawing.Size(97, 27);
            this.reset.TabIndex = 6;
            this.reset.Text = "Reset";
            this.reset.UseVisualStyleBackColor = true;
            this.reset.Click += new System.EventHandler(this.reset_Click);
            // 
            // apply
            // 
            this.apply.Location = new System.Drawing.Point(318, 381);
            this.apply.Name = "apply";
            this.apply.Size = new System.Drawing.Size(97, 27);
            this.apply.TabIndex = 4;
            this.apply.Text = "Apply";
            this.apply.UseVisualStyleBackColor = true;
            this.apply.Click += new System.EventHandler(this.apply_Click);
            // 
            // tip
            // 
            this.tip.AutomaticDelay = 5000;
            this.tip.AutoPopDelay = 10000;
            this.tip.InitialDelay = 1000;
            this.tip.ReshowDelay = 0;
            this.tip.UseAnimation = false;
            // 
            // openColors
            // 
            this.openColors.AnyColor = true;
            this.openColors.FullOpen = true;
            this.openColors.ShowHelp = true;
            // 
            // cancelBtn
            // 
            this.cancelBtn.Location = new System.Drawing.Point(180, 375);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(97, 27);
            this.cancelBtn.TabIndex = 7;
            this.cancelBtn.Text = "Cancel";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // myicon
            // 
            this.myicon.ContextMenu = this.menu_aMain;
            this.myicon.Icon = ((System.Drawing.Icon)(resources.GetObject("myicon.Icon")));
            this.myicon.Text = "Showroom";
            this.myicon.Visible = true;
            this.myicon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.myicon_MouseDoubleClick);
            // 
            // menu_aMain
            // 
            this.menu_aMain.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menu_exit,
            this.menu_hide,
            this.menu_show,
            this.menu_random,
            this.menu_choose_file,
            this.menu_Cycle_Options});
            this.menu_aMain.Popup += new System.EventHandler(this.menu_aMain_Popup);
            // 
            // menu_exit
            // 
            this.menu_exit.Index = 0;
            this.menu_exit.Text = "Exit";
            this.menu_exit.Click += new System.EventHandler(this.menu_exit_Click);
            // 
            // menu_hide
            // 
            this.menu_hide.Index = 1;
            this.menu_hide.Text = "Hide";
            this.menu_hide.Click += new System.EventHandler(this.menu_hide_Click);
            // 
            // menu_show
            // 
            this.menu_show.Index = 2;
            this.menu_show.Text = "Show";
            this.menu_show.Click += new System.EventHandler(this.menu_show_Click);
            // 
            // menu_random
            // 
            this.menu_random.Index = 3;
            this.menu_random.Text = "Random";
            this.menu_random.Click += new System.EventHandler(this.menu_random_Click);
            // 
            // menu_choose_file
            // 
            this.menu_choose_file.Index = 4;
            this.menu_choose_file.Text = "Choose a Wallpaper";
            this.menu_choose_file.Click += new System.EventHandler(this.menu_choose_file_Click);
            // 
            // menu_Cycle_Options
            // 
            this.menu_Cycle_Options.Index = 5;
            this.menu_Cycle_Options.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menu_Cycle_Stop,
            this.menu_Cycle_Start,
            this.menu_Cycle_ChooseDir,
            this.menu_Cycle_Next});
            this.menu_Cycle_Options.Text = "Cycle Options";
            // 
            // menu_Cycle_Stop
            // 
            this.menu_Cycle_Stop.Index = 0;
            this.menu_Cycle_Stop.Text = "Stop Current Cycle";
            this.menu_Cycle_Stop.Click += new System.EventHandler(this.menu_stop_cycle_Click);
            // 
            // menu_Cycle_Start
            // 
            this.menu_Cycle_Start.Index = 1;
            this.menu_Cycle_Start.Text = "Start Last/Generic Cycle";
            this.menu_Cycle_Start.Click += new System.EventHandler(this.menu_start_cycle_Click);
            // 
            // menu_Cycle_ChooseDir
            // 
            this.menu_Cycle_ChooseDir.Index = 2;
            this.menu_Cycle_ChooseDir.Text = "Choose a Directory";
            this.menu_Cycle_ChooseDir.Click += new System.EventHandler(this.menu_cyc_opendir);
            // 
            // menu_Cycle_Next
            // 
            this.menu_Cycle_Next.Index = 3;
            this.menu_Cycle_Next.Text = "Next";
            this.menu_Cycle_Next.Click += new System.EventHandler(this.menu_next_Click);
            // 
            // clear
            // 
            this.clear.Enabled = true;
            this.clear.Interval = 900D;
            this.clear.SynchronizingObject = this;
            this.clear.Elapsed += new System.Timers.ElapsedEventHandler(this.clearMe);
            // 
            // systray
            // 
            this.AcceptButton = this.apply;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(475, 420);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.reset);
            this.Controls.Add(this.apply);
            this.Controls.Add(this.tabs);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new System.Drawing.Size(500, 500);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(483, 460);
            this.Name = "systray";
            this.Text = "Change Wallpaper";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.dontclosemebro);
            this.Resize += new System.EventHandler(this.miniclose);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.log_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.Preview)).EndInit();
            this.tabs.ResumeLayout(false);
            this.tabWallpaper.ResumeLayout(false);
            this.tabWallpaper.PerformLayout();
            this.tabTimer.ResumeLayout(false);
            this.tabTimer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cycClrPrv)).EndInit();
            this.tabLog.ResumeLayout(false);
            this.tabLog.PerformLayout();
            this.tabAbout.ResumeLayout(false);
            this.tabAbout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.clear)).EndInit();
            this.ResumeLayout(false);

        }

        #region label showTimes clear
        private void clearMe(object sender, ElapsedEventArgs e)
        {
            // Runs on every tick of the clear timer, about every 900 ms, on the form's thread
            // because SynchronizingObject is the form. The countdown is only redrawn while a cycle
            // is marked running, the form is visible and the timer tab is selected.
            if ((running == 1) && (this.Visible && tabs.SelectedTab.Name.Equals("tabTimer")))
            {
                // cyc can be null while running is 1, because apply_Click sets running after every
                // branch and clears cyc; the exception is caught below and the label keeps its
                // last text.
                try
                {
                    DateTime dnow = DateTime.Now;
                    DateTime dd = cyc.date ;
                    TimeSpan minst = new TimeSpan(cyc.getHours(), cyc.getMins(), 0);
                    // Remaining time is the interval plus the signed gap between cyc.date and now.
                    // For example, with 0 hours 15 minutes and cyc.date 6 min 30 s before now,
                    // 15:00 + (-6:30) gives 8:30, shown as "Minutes: 8" and "Seconds: 30".
                    TimeSpan toGo = minst+ (dd-dnow);

                    // TotalHours is truncated toward zero, and Minutes and Seconds are the
                    // components of the span, e.g. 1:05:10 gives 1, 5 and 10. Once the deadline
                    // has passed they turn negative, e.g. -0:00:30 gives Seconds -30.
                    int togoHours = (int)toGo.TotalHours;
                    int togoMin = toGo.Minutes;
                    int togoSec = toGo.Seconds;
                    // The whole text is rebuilt on each tick so that lines do not pile up.
                    showTimer.ResetText();
                    showTimer.Text = "The Timer is currently set for:\n" + cyc.getHours() + " hours and " + cyc.getMins() + " minutes.";
                    showTimer.Text += "\n\nTime left until next change:";
                    // Zero parts are left out, so at exactly zero only the heading lines remain.
                    if (togoHours != 0)
                        showTimer.Text += "\nHours: " + togoHours;
                    if (togoMin != 0)
                        showTimer.Text += "\nMinutes: " + togoMin;
                    if (togoSec != 0)
                        showTimer.Text += "\nSeconds: " + togoSec;

                    // Forces an immediate repaint instead of waiting for the next paint message.
                    showTimer.Refresh();
                }
                catch (Exception m) { m.Data.Clear(); }
            }

            // timerFlag counts up to 31 and then resets to 0, so ReduceMemory runs once every 32
            // ticks (about 28.8 s). Starting at 25, the first call comes on the seventh tick
            // (about 6.3 s).
            if (timerFlag > 30)
            {
                // ReduceMemory is also called when the form hides and at the end of every apply.
                WinAPI.ReduceMemory();
                timerFlag = 0;
            }
            else
                timerFlag++;
        }

      #endregion label showTimes clear
        #region Events HelpRequested resize formClose doubleclick showhide nextmenu
        /// <summary>
        /// F1 key brings up help requested on form open.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="hlpevent"></param>
        private void log_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // The path is resolved against the current working directory, not the folder of the
            // executable.
            string help = Path.Combine(Environment.CurrentDirectory, "help\\help.html");

            // Handled is set only when the file was opened, so a missing file leaves the help
            // request unhandled after the message box.
            if (File.Exists(help))
            {
                // Opening an .html path with Process.Start hands it to the program associated with
                // that file type.
                System.Diagnostics.Process.Start(help);
                hlpevent.Handled = true;
            }
            else
                MessageBox.Show("Showroom was unable to find the file 'help.html'\nYou can find Showroom's help documentation at http://<INSERT_LINK>", "Showroom: Help", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }


        /// <summary>
        /// Resize handler; together with MinimizeBox being false, it makes a minimized form leave
        /// only the tray icon.
        /// </summary>
        private void miniclose(object sender, EventArgs e)
        {
            if (FormWindowState.Minimized == this.WindowState)
            {
                // menu_hide_Click sets WindowState to Minimized, which raises Resize and leads
                // here again, so Hide runs a second time.
                this.Hide();
            }
        }

        /// <summary>
        /// Do not allow the form to close, just hide it.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dontclosemebro(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Only a close started by the user is turned into a hide. Application.Exit and system
            // shutdown still close the form.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                // Cancelling first keeps the form and its timers alive, and the hide that follows
                // puts it in the tray.
                e.Cancel = true;
                menu_hide_Click(null, null);
            }
        }

        /** This is to show again the form after the minimize.
         * **/
        #region open and close form methods
        private void myicon_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Double-clicking the tray icon toggles between hidden and shown.
            if (WindowState == FormWindowState.Normal)
            {
                // The toggle reads WindowState rather than Visible; menu_hide_Click leaves a
                // hidden form Minimized, so the next double-click shows it.
                menu_hide_Click(null, null);
            }
            else
                menu_show_Click(null, null);
        }

        /// <summary>
        /// Order matters. The form is hidden before being set to Minimized, and that state is what
        /// myicon_MouseDoubleClick later reads.
        /// </summary>
        private void menu_hide_Click(object sender, System.EventArgs e)
        {
            this.Visible = false;
            this.Hide();
            this.WindowState = FormWindowState.Minimized;
            WinAPI.ReduceMemory();
        }

        /// <summary>
        /// WindowState is set to Normal last, so the next double-click hides the form again.
        /// </summary>
        private void menu_show_Click(object sender, System.EventArgs e)
        {
            this.Visible = true;
            this.Show();
            this.WindowState = FormWindowState.Normal;
        }
        #endregion open and close form methods
        #region menu cycling options

        private void menu_stop_cycle_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Cycler.timer is static, so this stops whatever cycle it holds. If there is none,
                // the NullReferenceException branch reports it.
                Cycler.timer.Stop();
                // This line reads cyc, so with a stopped timer but no cyc it still ends in the
                // NullReferenceException branch.
                showTimer.Text = "Timer is currently stopped.\nLast timer was set for:\n" + cyc.getHours() + " hours and " + cyc.getMins() + " minutes.";
                myicon.ShowBalloonTip(5000, "Showroom", "Cycle has been stopped.", ToolTipIcon.Info);
            }
            catch (NullReferenceException ex)
            {
                // The balloon title is the name of the method that threw.
                myicon.ShowBalloonTip(5000, ex.TargetSite.Name, "You must have a Cycle running to stop one.", ToolTipIcon.Error);
                showTimer.Text = "No Timer set.";
            }
            catch (Exception ex) { showTimer.Text = "No Timer set."; ex.Data.Clear(); }
            // The countdown is switched off even when stopping failed.
            running = 0;
        }

        /// <summary>
        /// Resumes the existing Cycler, or starts a generic one if none exists. After any apply,
        /// cyc is null, so this always builds a new generic cycle.
        /// </summary>
        private void menu_start_cycle_Click(object sender, System.EventArgs e)
        {
            try
            {
                // With no Cycler yet, a fixed 0 hours 15 minutes is used instead of the hour and
                // minute boxes. Otherwise the existing cycle is resumed with its own settings.
                if (cyc == null)
                {
                    cyc = new Cycler();
                    // getDir substitutes My Pictures when no directory is stored, and getCycNum
                    // supplies the cycle style index.
                    cyc.initCycle(getDir(), getCycNum(), cycleDirChkBox.Checked, 0, 15);
                    myicon.ShowBalloonTip(5000, "Showroom", "Cycle has begun the generic cycle.\nMyPictures, Centered, Black, 15mins", ToolTipIcon.Info);
                }
                else
                {
                    cyc.start();

                    myicon.ShowBalloonTip(5000, "Showroom", "Cycle has restarted.", ToolTipIcon.Info);
                }

                // Runs after either branch, so the label shows the interval the Cycler reports.
                showTimer.Text = "The Timer is currently set for:\n" + cyc.getHours() + " hours and " + cyc.getMins() + " minutes.";
                running = 1;
            }
            catch (NullReferenceException ex)
            {
                // Only a NullReferenceException is caught here. Other exceptions propagate out of
                // the menu handler.
                myicon.ShowBalloonTip(5000, ex.TargetSite.Name, "You must have had a Cycle stopped to start one.", ToolTipIcon.Error);
            }
        }
        #endregion menu cycling options
        #region Exit Menu Items
        //exit stuff, menu stuff
        private void menu_aMain_Popup(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// The default button is No, so pressing Enter in the dialog keeps the program running.
        /// </summary>
        private void menu_exit_Click(object sender, EventArgs e)
        {
            // Closes the form, which closes the application.
            DialogResult ddd = MessageBox.Show("Are you sure you wish to close Showroom?", "Showroom: Goodbye", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
            if (DialogResult.Yes == ddd)
            {
                // This is the only path in this form that actually ends the application, because a
                // user close is cancelled in dontclosemebro.
                Application.Exit();
            }
        }

        /// <summary>
        /// With no Cycler, this starts a 15-minute cycle that uses the single-wallpaper style from
        /// getNum rather than the cycle style; otherwise it advances the existing one. running is
        /// not changed here.
        /// </summary>
        private void menu_next_Click(object sender, System.EventArgs e)
        {
            if (cyc == null)
            {
                cyc = new Cycler();
                cyc.initCycle(getDir(), getNum(), cycleDirChkBox.Checked, 0, 15);
            }
            else
                cyc.menu_next();

        }

        /// <summary>
        /// Creates or advances a Cycler, blocks the UI thread for a short sleep, then calls kill.
        /// </summary>
        private void menu_random_Click(object sender, EventArgs e)
        {
            if (cyc == null)
            {
                cyc = new Cycler();
                // The UI thread sleeps before kill. cyc stays assigned afterwards, so the next
                // Random or Next takes the else branch and steps that same Cycler.
                cyc.initCycle(getDir(), getNum(), cycleDirChkBox.Checked, 10, 10);
                Thread.Sleep(432);
                cyc.kill();
            }
            else {
                cyc.menu_next();
                Thread.Sleep(486);
                cyc.kill();
            }
        }

        /// <summary>
        /// Shared by the tray's Choose a Directory item, cycDirButton and openDir's HelpRequest.
        /// </summary>
        private void menu_choose_dir_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog d = new FolderBrowserDialog();

            // getDir never returns empty here because it substitutes My Pictures first.
            if (getDir().Equals(""))
                d.ShowDialog();
            else
            {
                d.SelectedPath = getDir();
                d.ShowDialog();
            }

            // The result is stored even when the dialog is cancelled. The preset path survives a
            // cancel, but in the first branch a cancel stores "", which getDir later turns back
            // into My Pictures.
            setDir(d.SelectedPath);
            // The text box only mirrors the choice while the timer tab has focus.
            if (tabTimer.ContainsFocus)
                cycDirTextBox.Text = d.SelectedPath;           
        }

        /// <summary>
        /// Picks a folder, then starts a new Cycler or restarts the existing one on it; only the
        /// restart branch sets running.
        /// </summary>
        private void menu_cyc_opendir(object sender, EventArgs e)
        {
            menu_choose_dir_Click(sender, e);

            if (cyc == null)
            {
                cyc = new Cycler();
                cyc.initCycle(getDir(), getCycNum(), cycleDirChkBox.Checked, 0, 15);
            }
            else
            {
                // The directory is static, so the cycle is stopped before it changes and started
                // again afterwards.
                cyc.stop();
                // getDir has already stored this value; the assignment also picks up the My
                // Pictures fallback.
                Cycler.direct = getDir();
                cyc.start();
                running = 1;
            }
        }       
        #endregion Exit Menu Items
        #endregion Events HelpRequested resize formClose doubleclick showhide nextmenu

        /// <summary>
        /// This is the base open a new file and open the log from this picture.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menu_choose_file_Click(object sender, System.EventArgs e)
        {
            // Only continues when a file was actually chosen; a cancelled dialog changes nothing.
            if (chooseFile())
            {
                // A log hit supplies the style index as text in log[0] and the logged color in
                // log[1]. A non-numeric index throws from Int32.Parse.
                string[] log = CheckLog.findEntry(getImgLoc());
                if (log != null)
                {
                    // The logged style and color replace the current ones, so the picture is
                    // applied as it was logged before.
                    setNum(Int32.Parse(log[0]));
                    setColor(LogTab.findColor(log[1]));
                }

                // apply_Click still branches on the selected tab, so the picture is applied only
                // when the Wallpaper tab is selected.
                apply_Click(null, null);
            }
        }

        /// <summary>
        /// Grab a file to look at so the user can preview the picture in the box and set this as the wallpaper
        /// </summary>
        /// <param name="sender">This is the button press</param>
        /// <param name="e">This would be an event_handler</param>
        private void open_file_button_Click(object sender, System.EventArgs e)
        {
            // The result is ignored; the button only fills the path, the preview and the folder,
            // and Apply does the rest.
            chooseFile();
        }

        public bool chooseFile()
        {
            // A new dialog is built on each call with its own filter: pictures by extension, or
            // all files.
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Multiselect = false;
            ofd.ValidateNames = true;
            ofd.CheckFileExists = true;
            ofd.DereferenceLinks = true;
            ofd.Filter = "Pictures (*.jpg,*.jpeg,*.bmp,*.gif,*.png)|*.bmp; *.jpeg; *.gif; *.jpg; *.png;|All files|*.*";
            ofd.RestoreDirectory = true;
            // The DialogResult is ignored; a cancel is detected through FileName below.
            ofd.ShowDialog();

            // CheckFileExists was set true above, so this test rests only on FileName, which stays
            // "" when the dialog is cancelled.
            if (ofd.CheckFileExists && ofd.FileName != "")
            {
                // The same path goes to the text box, the shared picture location and the preview.
                what_file.Text = ofd.FileName;
                setImgLoc(what_file.Text);
                Preview.ImageLocation = what_file.Text;
                // The picture's folder becomes the folder to cycle.
                setDir(Path.GetDirectoryName(ofd.FileName));
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Communicates with picture_style so that the proper style will be chosen from the composite menu.
        /// This is the groundwork for making a cycling.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void wall_style_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Indexes follow the item order: 0 Centered, 1 Tiled, 2 Stretched. The index is -1
            // when nothing is selected.
            setNum(wall_style.SelectedIndex);
        }

        /// <summary>
        /// Stores the cycle style, which is kept apart from the single-wallpaper style in
        /// ChangePaper.num.
        /// </summary>
        private void cycStyleBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            setCycNum(cycStyleBox.SelectedIndex);
        }

        /// <summary>
        /// Reset buttons
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void reset_Click(object sender, System.EventArgs e)
        {
            // Restores every control and shared static value to its default.
            what_file.ResetText();
            Preview.Image = null;
            wall_style.ResetText();
            wall_style.Text = "Pick an option";
            cycDirTextBox.Text = "";
            // The directory is cleared twice, here and through setDir below; getDir later turns
            // the empty value back into My Pictures.
            Cycler.direct = "";
            cycleDirChkBox.Checked = false;
            // The boxed int matches the int items. The text is then set back to the placeholder.
            hoursBox.SelectedItem = 0;
            hoursBox.Text = "Hours";
            minutesBox.SelectedItem = 15;
            minutesBox.Text = "Minutes";
            cycClrPrv.Visible = false;
            
            setColor(Color.Black);
            setDir("");
            setImgLoc("");
            // 0 is the Centered index.
            setNum(0);
            // Setting SelectedIndex raises cycStyleBox_SelectedIndexChanged, which writes 0 to
            // Cycler.cycNum.
            cycStyleBox.SelectedIndex = 0;
            cycStyleBox.Text = "Style";
            // Reset also discards unsaved log edits by reloading the log tab.
            logCancelBtn_Click(sender, e);
        }

        #region about
        /// <summary>
        /// Opens the project page in the browser.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void about_link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Appended to both error messages so the user still has somewhere to go.
            string msg = "To learn more about the Software and Author visit press F1 to see the help.html file or visit http://project-site.example/";
            try
            {
                // Starting a URL opens the default browser; a Win32Exception means no browser
                // could be started.
                System.Diagnostics.Process.Start("http://project-site.example/");
            }
            catch (Win32Exception we)
            {
                MessageBox.Show("Error: " + we.ErrorCode + "\nYour default internet browser could not be started.\n" + msg, "Showroom: Launch Browser", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (WarningException qw)
            {
                MessageBox.Show("Error: " + qw.InnerException + "\nUnknown error occurred.\n" + msg, "Showroom: Launch Browser", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion about
        #region Log


        /// <summary>
        /// Reloads the log from disk and discards whatever was edited in the box.
        /// </summary>
        private void logCancelBtn_Click(object sender, EventArgs e)
        {
            this.LogTextGeneration(sender, e);
        }

        /// <summary>
        /// Saving is skipped when no LogTab was ever built; the reload then shows what is actually
        /// on disk.
        /// </summary>
        private void logSaveBtn_Click(object sender, EventArgs e)
        {
            if (lt != null)
                lt.save();
            logCancelBtn_Click(sender, e);
        }

        /// <summary>
        /// Each call builds a new LogTab from the file on disk, so any text edited in the box and
        /// not saved is lost.
        /// </summary>
        private void LogTextGeneration(object sender, System.EventArgs e)
        {
            // The box is emptied before the old LogTab is dropped, so stale text never sits next
            // to new text.
            logTextBox.Clear();
            if (lt != null)
            {
                lt = null;
                // Forces a collection of the dropped LogTab before the next one is built.
                GC.Collect();
            }

            lt = new LogTab();
            // LogTab fills the given box itself.
            lt.tabLogTextGeneration(logTextBox);
        }
        #endregion
        #region buttons apply colorButton cycDirButton killLog
        /// <summary>
        /// This method does the action of selecting it all.
        /// </summary>
        /// <param name="sender">button</param>
        /// <param name="e">default on a button</param>
        public void apply_Click(object sender, System.EventArgs e)
        {
            // Any running cycle is killed and dropped first, so a single wallpaper replaces it and
            // the timer tab always starts a fresh Cycler.
            if (cyc != null)
                cyc.kill();

            cyc = null;

            // Dispatch depends on the designer Name of the selected tab. Renaming a tab page sends
            // Apply to the tooltip branch.
            if (tabs.SelectedTab.Name.Equals("tabWallpaper"))
            {
                // Both an empty and a null path count as "no picture".
                if (getImgLoc() == "" || getImgLoc() == null)
                {
                    MessageBox.Show("Unable to process your request.\nYou must select a valid picture.", "Showroom: No Picture", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    // apply reports success as a bool; on failure ChangePaper.errmsg may carry a
                    // message.
                    ChangePaper cp = new ChangePaper();
                    if (cp.apply())
                    {
                        ChangeColor cc = new ChangeColor();
                        // The color is set before the paper is confirmed. If cp.yesno() returns
                        // false, doColor(0) runs instead of logging.
                        cc.doColor(1);
                        // The form is hidden while cp.yesno() runs and shown again after it
                        // returns.
                        menu_hide_Click(null, null);
                        if (cp.yesno())
                        {
                            LogIt li = new LogIt();
                            // The log records the path, the style index and the color as they
                            // stand after the apply.
                            li.logging(getImgLoc(), getNum(), getColor());
                        }
                        else
                            cc.doColor(0);
                        menu_show_Click(null, null);
                    }
                    else
                    {
                        // errmsg is static and shared. It is cleared after being shown so a later
                        // failure without a message gets the generic text.
                        if (ChangePaper.errmsg.Equals(""))
                            MessageBox.Show("Unable to process your request.\nPlease check that you selected a valid file/folder or None.", "Showroom: No Picture.", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        else
                        {
                            MessageBox.Show( ChangePaper.errmsg , "Showroom: No Picture", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            ChangePaper.errmsg = "";
                        }
                    }
                }
                
                // This only refreshes the Clear Log tooltip. The return value is not used.
                logExist();

            }
            else if (tabs.SelectedTab.Name.Equals("tabTimer"))
            {
                // A fresh Cycler is built, and the directory is taken from the text box, so an
                // empty box falls back to My Pictures through getDir.
                cyc = new Cycler();
                setDir(cycDirTextBox.Text);
                // SelectedItem is passed as an object and is null when the user typed text instead
                // of picking an item.
                cyc.initCycle(getDir(), getCycNum(), cycleDirChkBox.Checked, hoursBox.SelectedItem, minutesBox.SelectedItem);
                // The form hides as soon as the cycle starts.
                menu_hide_Click(null, null);
                showTimeLeft();
                showTimer.Text = "The Timer is currently set for:\n" + cyc.getHours() + " hours and " + cyc.getMins() + " minutes.";
            }
            else {
                // Shown for 4000 ms at an offset of 10, 30 from the Apply button.
                tip.Show("I cannot tell what you want to do.\nPlease ensure you are choosing a specific wallpaper or cycling.", apply, 10, 30, 4000);
            }
            WinAPI.ReduceMemory();
            // This is set after every branch, including failed or unrecognised applies, and
            // enables the countdown in clearMe.
            running = 1;
        }

        /// <summary>
        /// Sets the single-wallpaper color used by the next apply from the Wallpaper tab.
        /// </summary>
        private void colorButton_Click(object sender, EventArgs e)
        {
            openColors.ShowDialog();
            // Color is read even if the dialog was cancelled, in which case it keeps its previous
            // value.
            Color c = openColors.Color;
            setColor(c);
        }

        /// <summary>
        /// Same behaviour as the tray's directory item; the text box only updates when the Cycle
        /// Options tab has focus.
        /// </summary>
        private void cycDirButton_Click(object sender, EventArgs e)
        {
            menu_choose_dir_Click(sender, e);
        }

        private void killLogBtn_Click(object sender, EventArgs e)
        {
            // The log file is looked up relative to the current working directory.
            if (File.Exists(Path.Combine(Environment.CurrentDirectory, "log.txt")))
            {
                DialogResult dr = MessageBox.Show("This cannot be undone.\nAre you sure you wish to delete the log file?", "Showroom: Kill Log", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                // Deleting follows only a Yes; the file is removed permanently, and the text
                // already in the log tab stays until it is reloaded.
                if (DialogResult.Yes == dr)
                    File.Delete(Path.Combine(Environment.CurrentDirectory, "log.txt"));
            }
            else
                MessageBox.Show("The log file does not exist in the current directory.\nIf you have moved showroom.exe you may still have the log file in the old location.", "Showroom: Kill Log", MessageBoxButtons.OK, MessageBoxIcon.Information);

            // Brings the Clear Log tooltip up to date after a deletion or a missing file.
            logExist();
        }

        /// <summary>
        /// Besides answering whether log.txt exists, this keeps the Clear Log tooltip in step with
        /// the file.
        /// </summary>
        private bool logExist()
        {
            if (!File.Exists(Path.Combine(Environment.CurrentDirectory, "log.txt")))
            {
                tip.SetToolTip(killLogBtn, "The Log file does not currently exist.");
                return false;
            }
            else
            {
                tip.SetToolTip(killLogBtn, "This will permanently delete the Log file.");
                return true;
            }
        }

        /// <summary>
        /// Cancel discards every setting and unsaved log edit, then sends the form to the tray.
        /// </summary>
        private void cancelBtn_Click(object sender, EventArgs e)
        {
            reset_Click(sender, e);
            menu_hide_Click(sender, e);            
        }

        private void cycClrBtn_Click(object sender, EventArgs e)
        {
            // Unlike colorButton_Click, a cancelled dialog here leaves the color untouched.
            ColorDialog a = new ColorDialog();
            a.AllowFullOpen = true;
            if (a.ShowDialog() != DialogResult.OK)
                return;
            cycClrPrv.Visible = true;
            cycClrPrv.BackColor = a.Color;
            // The cycle color and the single-wallpaper color share ChangeColor.theColor, so
            // choosing one overwrites the other.
            setColor(a.Color);
        }
        #endregion buttons apply colorButton cycDirButton

        #region superchanger

        /// <summary>
        /// The typed text is stored as the picture path without any check, so the next apply uses
        /// it exactly as typed.
        /// </summary>
        void updBtn_Click(object sender, EventArgs e)
        {
            setImgLoc(what_file.Text);
            Preview.ImageLocation = what_file.Text;
            Preview.Refresh();

        }
        #endregion superchanger
        #region easy variable manipulations

        private void setImgLoc( string loc )
        {
            // Picture, style, color and directory all live in static fields of other classes.
            // These helpers only read and write that shared state.
            ChangePaper.tobe = loc;
        }

        internal static string getImgLoc()
        {
            return ChangePaper.tobe;
        }

        /// <summary>
        /// Stores the single-wallpaper style index that ChangePaper and the log use.
        /// </summary>
        private void setNum(int val)
        {
            ChangePaper.num = val;
        }

        internal static int getNum()
        {
            return ChangePaper.num;
        }

        /// <summary>
        /// Stores the cycle style index read by getCycNum when a Cycler is built.
        /// </summary>
        private void setCycNum(int val)
        {
            Cycler.cycNum = val;
        }

        internal int getCycNum()
        {
            return Cycler.cycNum;
        }

        /// <summary>
        /// The screen size is divided by val and truncated, e.g. 1920 / 2.0 gives 960, and 1920 /
        /// 7.0 gives 274.
        /// </summary>
        private int xscreen(double val) { return (int)(Screen.PrimaryScreen.Bounds.Width / val); }
        /// <summary>
        /// Same truncating division as xscreen, applied to the height of the primary screen.
        /// </summary>
        internal int yscreen(double val) { return (int)(Screen.PrimaryScreen.Bounds.Height / val); }

        /// <summary>
        /// Writes the shared color and mirrors it in the preview.
        /// </summary>
        private void setColor( Color col )
        {
            ChangeColor.theColor = col;
            // The preview's background shows the chosen color around the zoomed picture.
            Preview.BackColor = col;
        }

        internal static Color getColor()
        {
            return ChangeColor.theColor;
        }

        /// <summary>
        /// Stores the cycle directory; getDir replaces an empty value with My Pictures when it is
        /// next read.
        /// </summary>
        private void setDir( String path )
        {
            Cycler.direct = path;
        }

        internal String getDir()
        {
            // Cycler.direct must not be null, since Equals is called on it. When it is empty, My
            // Pictures is stored and returned.
            if (Cycler.direct.Equals(""))
            {
                setDir( Environment.GetFolderPath(Environment.SpecialFolder.MyPictures));
                return Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            }
            else
                return Cycler.direct;
        }
        #endregion easy variable manipulations
        #region timer label
        /// <summary>
        /// Writes the interval of the current Cycler to the label, or a no-timer message when cyc
        /// is null.
        /// </summary>
        private void showTimeLeft()
        {
            try
            {
                int hh = cyc.getHours();
                int mm = cyc.getMins();
                showTimer.Text = "Current Timer is set at " + hh + " hours and " + mm + " minutes.";
            }
            catch (NullReferenceException ez) { ez.Data.Clear(); showTimer.Text = "No Timer currently running."; }

        }

        #endregion
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed cleanup runs here; components owns the tooltip and the tray icon.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
