/*
 * Shows a small always-on-top window with buttons for power-off, restart, standby and hibernate,
 * plus a time-of-day timer that runs one of those four actions when the clock reaches the chosen
 * hour and minute. The constructor loads settings from an XML file and applies the UI culture and
 * width around the designer layout. Arming the timer hides the window to a tray icon. timer1_Tick
 * checks once a second, asks for confirmation through Form2, then dispatches on
 * comboBox1.SelectedIndex to the same handlers the buttons use.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace PowerDialog
{
    public class Form1 : System.Windows.Forms.Form
    {
        private static String appName = "PowerDialog";
        private static String appVer = "v2.0";
        /// <summary>
        /// Window sizes in pixels: WSX and WLX are the narrow and wide widths, WSY and WLY the
        /// collapsed and expanded heights. The arrow handlers compare Width and Height against WSX
        /// and WSY exactly, so any other size is treated as the wide or expanded state.
        /// </summary>
        private static int WSX = 340;
        private static int WSY = 120;
        private static int WLX = 440;
        private static int WLY = 212;
        /// <summary>
        /// Flags for ExitWindowsEx. The handlers here pass EWX_POWEROFF or EWX_REBOOT alone, with
        /// no force bit combined in.
        /// </summary>
        public enum ExitWindows : uint {
            EWX_LOGOFF = 0x00000000,
            EWX_SHUTDOWN = 0x00000001,
            EWX_REBOOT = 0x00000002,
            EWX_POWEROFF = 0x00000008,
            EWX_RESTARTAPPS = 0x00000040,
            EWX_FORCE = 0x00000004,
            EWX_FORCEIFHUNG = 0x00000010,
        }
        [DllImport("user32.dll", EntryPoint = "ExitWindowsEx", SetLastError = true)]
        public static extern bool ExitWindowsEx(ExitWindows uFlags, Int32 dwReason);

        [DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess", SetLastError = true)]
        private static extern System.IntPtr GetCurrentProcess();

        [DllImport("advapi32.dll", EntryPoint = "OpenProcessToken", SetLastError = true)]
        private static extern bool OpenProcessToken(System.IntPtr ProcessHandle, UInt32 DesiredAccess, out System.IntPtr TokenHandle);

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
        private static extern bool CloseHandle(System.IntPtr hObject);

        [DllImport("advapi32.dll", EntryPoint = "LookupPrivilegeValue", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        private static extern bool LookupPrivilegeValue(string lpSystemName, string lpName, out long lpLuid);

        /// <summary>
        /// With Pack = 1 the fields sit back to back (4 + 8 + 4 bytes), describing exactly one
        /// privilege entry whose Luid is filled by LookupPrivilegeValue.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct TOKEN_PRIVILEGES
        {
            public int PrivilegeCount;
            public long Luid;
            public int Attributes;
        }

        /// <summary>
        /// What the lParam of WM_COPYDATA points to; lpData carries the sender's Unicode text.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpData;
        }

        [DllImport("advapi32.dll", EntryPoint = "AdjustTokenPrivileges", SetLastError = true)]
        private static extern bool AdjustTokenPrivileges(System.IntPtr TokenHandle, bool DisableAllPrivileges, ref TOKEN_PRIVILEGES NewState, int BufferLength, IntPtr PreviousState, IntPtr ReturnLength);

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox picStandBy;
        private System.Windows.Forms.PictureBox picTurnOff;
        private System.Windows.Forms.PictureBox picReStart;
        private System.Windows.Forms.Label lblStandBy;
        private System.Windows.Forms.Label lblTrunOff;
        private System.Windows.Forms.Label lblReStart;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblTimerReservation;
        private DateTimePicker dateTimePicker1;
        private PictureBox picTurnOffTimer;
        private Label lblHibernate;
        private PictureBox picHibernate;
        private Timer timer1;
        private PictureBox picLeftRightArrow;
        private PictureBox picUpDownArrow;
        private NotifyIcon notifyIcon1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem タイマー停止ToolStripMenuItem;
        private ToolStripMenuItem 設定画面表示ToolStripMenuItem;
        private LinkLabel linkLabel1;
        private Label labelAppVer;
        private ComboBox comboBox1;
        private Button btnSettings;
        /// <summary>
        /// Replaced in the constructor by the instance LoadXml returns.
        /// </summary>
        private Ini myIni = new Ini();

        public Form1()
        {
            string appLoc = Application.ExecutablePath;
            // Only the file name is kept, e.g. "PowerDialog.ini" for a PowerDialog.exe, so the
            // file is resolved against the current working directory rather than the executable's
            // folder.
            string iniFile = System.IO.Path.GetFileNameWithoutExtension(appLoc) + ".ini";
            myIni = myIni.LoadXml(iniFile);
            // The setting "Default" is replaced by the running UI culture's name, so later checks
            // such as TurnOffTimer's comparison with "en-US" see a real culture name.
            if (myIni.Language == "Default")
            {
                myIni.Language = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
            }
            // Must precede InitializeComponent, because ApplyResources there picks localized texts
            // and layout for the current UI culture.
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo(myIni.Language);
            InitializeComponent();
            // The form always starts collapsed. Any FormSize other than "Normal" gives the wide
            // layout.
            this.Height = WSY;
            if (myIni.FormSize == "Normal")
            {
                this.Width = WSX;
            }
            else
            {
                // The wide layout grows leftward: Left moves by WLX - WSX = 440 - 340 = 100 pixels
                // so the right edge stays put, and the arrow image is mirrored so it matches what
                // picLeftRightArrow_Click expects.
                int ofs = WLX - WSX;
                this.Left = this.Left - ofs;
                this.Width = WLX;
                this.picLeftRightArrow.Image.RotateFlip(RotateFlipType.RotateNoneFlipX);
                this.picLeftRightArrow.Refresh();
            }
            // Lets Form1_KeyDown see key presses even when a child control has focus.
            this.KeyPreview = true;
            this.labelAppVer.Text = appName + " " + appVer;
        }


        /// <summary>
        /// The components container owns timer1, notifyIcon1 and contextMenuStrip1, so disposing it
        /// also stops the timer and removes the tray icon.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Designer layout: every event handler is wired here, and each ApplyResources call reads
        /// sizes, positions and texts for the culture set in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.picStandBy = new System.Windows.Forms.PictureBox();
            this.picTurnOff = new System.Windows.Forms.PictureBox();
            this.picReStart = new System.Windows.Forms.PictureBox();
            this.lblStandBy = new System.Windows.Forms.Label();
            this.lblTrunOff = new System.Windows.Forms.Label();
            this.lblReStart = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnSettings = new System.Windows.Forms.Button();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.labelAppVer = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.picUpDownArrow = new System.Windows.Forms.PictureBox();
            this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
            this.lblTimerReservation = new System.Windows.Forms.Label();
            this.lblHibernate = new System.Windows.Forms.Label();
            this.picTurnOffTimer = new System.Windows.Forms.PictureBox();
            this.picHibernate = new System.Windows.Forms.PictureBox();
            this.picLeftRightArrow = new System.Windows.Forms.PictureBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.タイマー停止ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.設定画面表示ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.picStandBy)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTurnOff)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picReStart)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picUpDownArrow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTurnOffTimer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHibernate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picLeftRightArrow)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // picStandBy
            // 
            this.picStandBy.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picStandBy.Image = global::PowerDialog.Properties.Resources.yello48;
            resources.ApplyResources(this.picStandBy, "picStandBy");
            this.picStandBy.Name = "picStandBy";
            this.picStandBy.TabStop = false;
            this.picStandBy.Click += new System.EventHandler(this.picStandBy_Click);
            // 
            // picTurnOff
            // 
            this.picTurnOff.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picTurnOff.Image = global::PowerDialog.Properties.Resources.red48;
            resources.ApplyResources(this.picTurnOff, "picTurnOff");
            this.picTurnOff.Name = "picTurnOff";
            this.picTurnOff.TabStop = false;
            this.picTurnOff.Click += new System.EventHandler(this.picTurnOff_Click);
            // 
            // picReStart
            // 
            this.picReStart.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picReStart.Image = global::PowerDialog.Properties.Resources.green48;
            resources.ApplyResources(this.picReStart, "picReStart");
            this.picReStart.Name = "picReStart";
            this.picReStart.TabStop = false;
            this.picReStart.Click += new System.EventHandler(this.picReStart_Click);
            // 
            // lblStandBy
            // 
            resources.ApplyResources(this.lblStandBy, "lblStandBy");
            this.lblStandBy.Name = "lblStandBy";
            // 
            // lblTrunOff
            // 
            resources.ApplyResources(this.lblTrunOff, "lblTrunOff");
            this.lblTrunOff.Name = "lblTrunOff";
            // 
            // lblReStart
            // 
            resources.ApplyResources(this.lblReStart, "lblReStart");
            this.lblReStart.Name = "lblReStart";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnSettings);
            this.panel1.Controls.Add(this.comboBox1);
            this.panel1.Controls.Add(this.labelAppVer);
            this.panel1.Controls.Add(this.linkLabel1);
            this.panel1.Controls.Add(this.picUpDownArrow);
            this.panel1.Controls.Add(this.dateTimePicker1);
            this.panel1.Controls.Add(this.lblReStart);
            this.panel1.Controls.Add(this.lblTimerReservation);
            this.panel1.Controls.Add(this.lblTrunOff);
            this.panel1.Controls.Add(this.lblHibernate);
            this.panel1.Controls.Add(this.lblStandBy);
            this.panel1.Controls.Add(this.picReStart);
            this.panel1.Controls.Add(this.picTurnOffTimer);
            this.panel1.Controls.Add(this.picTurnOff);
            this.panel1.Controls.Add(this.picHibernate);
            this.panel1.Controls.Add(this.picStandBy);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // btnSettings
            // 
            resources.ApplyResources(this.btnSettings, "btnSettings");
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.UseVisualStyleBackColor = true;
            this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBox1, "comboBox1");
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
            resources.GetString("comboBox1.Items"),
            resources.GetString("comboBox1.Items1"),
            resources.GetString("comboBox1.Items2"),
            resources.GetString("comboBox1.Items3")});
            this.comboBox1.Name = "comboBox1";
            // 
            // labelAppVer
            // 
            resources.ApplyResources(this.labelAppVer, "labelAppVer");
            this.labelAppVer.Name = "labelAppVer";
            // 
            // linkLabel1
            // 
            resources.ApplyResources(this.linkLabel1, "linkLabel1");
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.TabStop = true;
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // picUpDownArrow
            // 
            resources.ApplyResources(this.picUpDownArrow, "picUpDownArrow");
            this.picUpDownArrow.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picUpDownArrow.Image = global::PowerDialog.Properties.Resources.arrow_down12;
            this.picUpDownArrow.Name = "picUpDownArrow";
            this.picUpDownArrow.TabStop = false;
            this.picUpDownArrow.Click += new System.EventHandler(this.picUpDownArrow_Click);
            // 
            // dateTimePicker1
            // 
            resources.ApplyResources(this.dateTimePicker1, "dateTimePicker1");
            this.dateTimePicker1.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.ShowUpDown = true;
            // 
            // lblTimerReservation
            // 
            resources.ApplyResources(this.lblTimerReservation, "lblTimerReservation");
            this.lblTimerReservation.Name = "lblTimerReservation";
            // 
            // lblHibernate
            // 
            resources.ApplyResources(this.lblHibernate, "lblHibernate");
            this.lblHibernate.Name = "lblHibernate";
            // 
            // picTurnOffTimer
            // 
            this.picTurnOffTimer.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picTurnOffTimer.Image = global::PowerDialog.Properties.Resources.blue48;
            resources.ApplyResources(this.picTurnOffTimer, "picTurnOffTimer");
            this.picTurnOffTimer.Name = "picTurnOffTimer";
            this.picTurnOffTimer.TabStop = false;
            this.picTurnOffTimer.Click += new System.EventHandler(this.picTurnOffTimer_Click);
            // 
            // picHibernate
            // 
            this.picHibernate.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picHibernate.Image = global::PowerDialog.Properties.Resources.yello48;
            resources.ApplyResources(this.picHibernate, "picHibernate");
            this.picHibernate.Name = "picHibernate";
            this.picHibernate.TabStop = false;
            this.picHibernate.Click += new System.EventHandler(this.picHibernate_Click);
            // 
            // picLeftRightArrow
            // 
            this.picLeftRightArrow.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picLeftRightArrow.Image = global::PowerDialog.Properties.Resources.arrow_left12;
            resources.ApplyResources(this.picLeftRightArrow, "picLeftRightArrow");
            this.picLeftRightArrow.Name = "picLeftRightArrow";
            this.picLeftRightArrow.TabStop = false;
            this.picLeftRightArrow.Click += new System.EventHandler(this.picLeftRightArrow_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.notifyIcon1, "notifyIcon1");
            this.notifyIcon1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseUp);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.タイマー停止ToolStripMenuItem,
            this.設定画面表示ToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // タイマー停止ToolStripMenuItem
            // 
            this.タイマー停止ToolStripMenuItem.Name = "タイマー停止ToolStripMenuItem";
            resources.ApplyResources(this.タイマー停止ToolStripMenuItem, "タイマー停止ToolStripMenuItem");
            this.タイマー停止ToolStripMenuItem.Click += new System.EventHandler(this.タイマー停止ToolStripMenuItem_Click);
            // 
            // 設定画面表示ToolStripMenuItem
            // 
            this.設定画面表示ToolStripMenuItem.Name = "設定画面表示ToolStripMenuItem";
            resources.ApplyResources(this.設定画面表示ToolStripMenuItem, "設定画面表示ToolStripMenuItem");
            this.設定画面表示ToolStripMenuItem.Click += new System.EventHandler(this.設定画面表示ToolStripMenuItem_Click);
            // 
            // Form1
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.picLeftRightArrow);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form1";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form1_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.picStandBy)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTurnOff)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picReStart)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picUpDownArrow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTurnOffTimer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHibernate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picLeftRightArrow)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private void Form1_Load(object sender, System.EventArgs e)
        {
            // Once only: Mono raises Load again whenever the window is re-created, as when
            // ShowInTaskbar turns true, which would reset the action and re-toggle the timer.
            this.Load -= new System.EventHandler(this.Form1_Load);
            // Switching to "HH:mm" hides seconds, matching the hour-and-minute comparisons in
            // TurnOffTimer and timer1_Tick.
            dateTimePicker1.Format = DateTimePickerFormat.Custom;
            dateTimePicker1.CustomFormat = "HH:mm";
            // Index 0 is power-off in timer1_Tick's dispatch.
            comboBox1.SelectedIndex = 0;

            // Element 0 is the executable, so more than two elements means a time and an action
            // were given. For example "PowerDialog 23:30 2" sets 23:30 and index 1, which
            // timer1_Tick maps to restart.
            String[] arg = System.Environment.GetCommandLineArgs();
            if (arg.Length > 2)
            {
                // Accepts only two-digit 24-hour times and actions 1 to 4. Input such as "7:05" or
                // "24:00" fails, and the form then opens normally with no timer.
                if (System.Text.RegularExpressions.Regex.IsMatch(arg[1], "^([0-1][0-9]|2[0-3]):([0-5][0-9])$")
                && System.Text.RegularExpressions.Regex.IsMatch(arg[2], "^[1-4]$"))
                {
                    // Parsing a time alone yields today's date at that time. Only Hour and Minute
                    // are read later, so the date part has no effect.
                    this.dateTimePicker1.Value = DateTime.Parse(arg[1]);
                    this.comboBox1.SelectedIndex = int.Parse(arg[2]) - 1;
                    // Expanded so the time picker and action list are in view.
                    this.Height = WLY;
                    // The down arrow is flipped because the panel is expanded, keeping the image
                    // in step with the toggle in picUpDownArrow_Click.
                    this.picUpDownArrow.Image.RotateFlip(RotateFlipType.Rotate180FlipX);
                    this.picUpDownArrow.Refresh();
                    // Armed once the window is up: hiding it from the taskbar while Load still
                    // runs re-creates the window inside its own creation, which hangs under Mono.
                    this.BeginInvoke(new MethodInvoker(TurnOffTimer));
                }
            }


        }

        /// <summary>
        /// Toggles between WSY and WLY. The image turns 180 degrees each time, so two clicks bring
        /// it back to its first orientation.
        /// </summary>
        private void picUpDownArrow_Click(object sender, System.EventArgs e)
        {
            if (this.Height == WSY)
            {
                this.Height = WLY;
                this.picUpDownArrow.Image.RotateFlip(RotateFlipType.Rotate180FlipX);
                this.picUpDownArrow.Refresh();
            }
            else
            {
                this.Height = WSY;
                this.picUpDownArrow.Image.RotateFlip(RotateFlipType.Rotate180FlipX);
                this.picUpDownArrow.Refresh();
            }
        }

        /// <summary>
        /// Shifts Left by the 100-pixel width difference in the opposite direction to the resize,
        /// keeping the right edge fixed in both directions.
        /// </summary>
        private void picLeftRightArrow_Click(object sender, System.EventArgs e)
        {
            int ofs = WLX - WSX;
            if (this.Width == WSX)
            {
                this.Left = this.Left - ofs;
                this.Width = WLX;
                this.picLeftRightArrow.Image.RotateFlip(RotateFlipType.RotateNoneFlipX);
                this.picLeftRightArrow.Refresh();
            }
            else
            {
                this.Left = this.Left + ofs;
                this.Width = WSX;
                this.picLeftRightArrow.Image.RotateFlip(RotateFlipType.RotateNoneFlipX);
                this.picLeftRightArrow.Refresh();
            }
        }

        private void picHibernate_Click(object sender, System.EventArgs e)
        {
            // delTimer comes first: Form1_FormClosing cancels Close while timer1 is enabled, so
            // without it the form would stay open after a timer-driven action.
            delTimer();
            // Neither forcing nor disabling wake events. The form closes whatever the call
            // returns.
            Application.SetSuspendState(PowerState.Hibernate, false, false);
            this.Close();
        }

        private void picStandBy_Click(object sender, System.EventArgs e)
        {
            delTimer();
            Application.SetSuspendState(PowerState.Suspend, false, false);
            this.Close();
        }

        private void picTurnOff_Click(object sender, System.EventArgs e)
        {
            delTimer();
            // Enables the shutdown privilege in this process's token, which ExitWindowsEx needs on
            // NT-based Windows. It has to run before the call.
            AdjustToken();
            ExitWindowsEx(ExitWindows.EWX_POWEROFF, 0);
            Close();
        }

        private void picReStart_Click(object sender, System.EventArgs e)
        {
            delTimer();
            AdjustToken();
            ExitWindowsEx(ExitWindows.EWX_REBOOT, 0);
            Close();
        }

        private void picTurnOffTimer_Click(object sender, System.EventArgs e)
        {
            // The same button arms and cancels, depending on whether timer1 is running.
            TurnOffTimer();
        }

        private void TurnOffTimer()
        {
            DateTime nowTime = DateTime.Now;
            DateTime setTime = dateTimePicker1.Value;
            // A time equal to the current minute is refused, since the first tick would act within
            // a second. The message is English only when Language is exactly "en-US".
            if (nowTime.Hour == setTime.Hour && nowTime.Minute == setTime.Minute)
            {
                if (myIni.Language == "en-US")
                {
                    MessageBox.Show("Already at " + nowTime.Hour.ToString() + ":" + nowTime.Minute.ToString());
                }
                else
                {
                    MessageBox.Show("すでに " + nowTime.Hour.ToString() + ":" + nowTime.Minute.ToString() + " です");
                }
            }
            else
            {
                if (this.timer1.Enabled == true)
                {
                    delTimer();
                }
                else
                {
                    // Locking the picker and the list freezes the time and action that timer1_Tick
                    // reads on every tick.
                    this.dateTimePicker1.Enabled = false;
                    this.comboBox1.Enabled = false;
                    this.timer1.Enabled = true;
                    this.WindowState = FormWindowState.Minimized;
                    this.ShowInTaskbar = false;
                    this.notifyIcon1.Icon = global::PowerDialog.Properties.Resources.blue16;
                    this.notifyIcon1.Visible = true;
                    // The minute is padded and the hour is not, e.g. 7:05 shows as "7:05" rather
                    // than "7:5".
                    this.notifyIcon1.Text = comboBox1.SelectedItem + " at " + setTime.Hour.ToString() + ":" + setTime.Minute.ToString("00");
                    this.notifyIcon1.BalloonTipText = comboBox1.SelectedItem + " at " + setTime.Hour.ToString() + ":" + setTime.Minute.ToString("00");
                    this.notifyIcon1.ShowBalloonTip(2000);
                    // The "off" image marks the timer as armed. delTimer restores the normal one.
                    this.picTurnOffTimer.Image = global::PowerDialog.Properties.Resources.blue48off;
                }
            }
        }

        /// <summary>
        /// Runs every 1000 ms. Because only hour and minute are compared, it acts on the first tick
        /// inside the target minute.
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            DateTime nowTime = DateTime.Now;
            DateTime setTime = dateTimePicker1.Value;
            if (nowTime.Hour == setTime.Hour && nowTime.Minute == setTime.Minute)
            {
                // Stopping the timer before the modal Form2 keeps further ticks in the same minute
                // from opening more dialogs while ShowDialog pumps messages.
                delTimer();
                DialogResult result;
                Form2 frm2 = new Form2(comboBox1.SelectedIndex);
                result = frm2.ShowDialog(this);
                frm2.Dispose();
                // On any result other than OK, the window is restored with the timer already off,
                // so the user has to arm it again.
                if (result == DialogResult.OK)
                {
                    timer1.Enabled = false;
                    // Index order 0 power-off, 1 restart, 2 standby, 3 hibernate, which is the
                    // command-line action number minus one.
                    if (comboBox1.SelectedIndex == 0)
                    {
                        picTurnOff_Click(sender, e);
          }
                    if (comboBox1.SelectedIndex == 1)
                    {
                        picReStart_Click(sender, e);
                    }
                    if (comboBox1.SelectedIndex == 2)
                    {
                        picStandBy_Click(sender, e);
                    }
                    if (comboBox1.SelectedIndex == 3)
                    {
                        picHibernate_Click(sender, e);
                    }
                    this.Close();
                }
                else
                {
                    this.WindowState = FormWindowState.Normal;
                    this.ShowInTaskbar = true;
                }
            }
        }
        private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://software.example");
        }

        /// <summary>
        /// Tray menu item: cancels the armed timer and brings the window back.
        /// </summary>
        private void タイマー停止ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            delTimer();
            this.WindowState = FormWindowState.Normal;
            this.ShowInTaskbar = true;
            this.notifyIcon1.Visible = false;
        }

        /// <summary>
        /// Tray menu item: restores the window but leaves the timer running.
        /// </summary>
        private void 設定画面表示ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Normal;
            this.ShowInTaskbar = true;
        }

        private void notifyIcon1_MouseUp(object sender, MouseEventArgs e)
        {
            // Only the left button restores the window. The right button is left to the
            // ContextMenuStrip attached to the icon.
            if (e.Button == MouseButtons.Left)
            {
                this.WindowState = FormWindowState.Normal;
                this.ShowInTaskbar = true;
            }
        }

        /// <summary>
        /// Undoes what TurnOffTimer armed, except the window state and taskbar entry, which each
        /// caller restores itself. When nothing is armed it only re-sets the same values.
        /// </summary>
        private void delTimer()
        {
            timer1.Enabled = false;
            dateTimePicker1.Enabled = true;
            comboBox1.Enabled = true;
            picTurnOffTimer.Image = global::PowerDialog.Properties.Resources.blue48;
            notifyIcon1.Visible = false;
        }

        private void Form1_KeyDown(object sender, KeyEventArgs e)
        {
            Console.Write(e.KeyCode.ToString());
            // U, R, S and H run power-off, restart, standby and hibernate at once, with no
            // confirmation. T and every other key do nothing.
            switch (e.KeyCode)
            {
                case Keys.U:
                    picTurnOff_Click(sender, e);
                    break;
                case Keys.R:
                    picReStart_Click(sender, e);
                    break;
                case Keys.S:
                    picStandBy_Click(sender, e);
                    break;
                case Keys.H:
                    picHibernate_Click(sender, e);
                    break;
                case Keys.T:
                    break;
                default:
                    break;
            }
        }


        public static void AdjustToken()
        {
            // On any platform other than Win32NT no token adjustment is attempted.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return;
            }
        
            IntPtr ThisProcess = GetCurrentProcess();
            IntPtr Token;
            const UInt32 TOKEN_ADJUST_PRIVILEGES = 0x00000020;
            const UInt32 TOKEN_QUERY = 0x00000008;
            // Opens this process's own token with rights to query and change privileges.
            // GetCurrentProcess returns a pseudo-handle, so only Token is closed afterwards.
            OpenProcessToken(ThisProcess, TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, out Token);
            TOKEN_PRIVILEGES tp;
            tp = new TOKEN_PRIVILEGES();
            tp.Attributes = 0x02;
            tp.PrivilegeCount = 1;

            // Fills the single entry's Luid for "SeShutdownPrivilege" on the local system (null
            // system name).
            LookupPrivilegeValue(null, "SeShutdownPrivilege", out tp.Luid);

            // Buffer length 0 with null PreviousState and ReturnLength means the prior privilege
            // state is not returned.
            AdjustTokenPrivileges(Token, false, ref tp, 0, IntPtr.Zero, IntPtr.Zero);

            CloseHandle(Token);
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // While the timer is armed, closing minimizes to the tray instead and keeps the timer
            // running. Paths that really close must turn timer1 off first, as delTimer does.
            if (timer1.Enabled == true)
            {
                this.WindowState = FormWindowState.Minimized;
                this.ShowInTaskbar = false;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Message numbers handled in WndProc for messages sent to this window's handle.
        /// </summary>
        public const Int32 WM_COPYDATA = 74;
        public const Int32 WM_USER = 1024;

        /// <summary>
        /// Same restore steps the tray handlers use, triggered by WM_USER.
        /// </summary>
        private void MyShowDialog()
        {
            this.WindowState = FormWindowState.Normal;
            this.ShowInTaskbar = true;
        }

        private void btnSettings_Click(object sender, EventArgs e)
        {
            // Form3 receives the same Ini instance, so changes it makes to myIni are seen here.
            // The culture and width are applied from it only in the constructor, while
            // TurnOffTimer reads Language on each call.
            Form3 frm3 = new Form3(this.myIni);
            frm3.ShowDialog(this);
            frm3.Dispose();
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_COPYDATA:
                    // The COPYDATASTRUCT is marshalled from lParam and its lpData read as a
                    // Unicode string, which is shown in a message box.
                    System.Windows.Forms.MessageBox.Show(((COPYDATASTRUCT)m.GetLParam(typeof(COPYDATASTRUCT))).lpData);
                    break;
                case WM_USER:
                    MyShowDialog();
                    break;
                default:
                    break;
            }
            // Every message, including the two handled above, still goes to the base handler.
            base.WndProc(ref m);
        }
    }
}
