/*
 * Tests Form1's actions end to end through the Ui helpers. Clicks, key presses, timer ticks, the
 * command line and raw window messages drive the form. Results are read from the user32 log, the
 * form's disposal, its private controls and the tray icon. Arm and Fire build on Ui.Start, and
 * Fire answers the Form2 confirmation while its tick is still running.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

namespace PowerDialog.Tests
{
    public class PowerTests
    {
        [Fact]
        public void PowerOffByClickAndRestartByKeyReachUser32AndClose()
        {
            Form1 form = Ui.Start();
            Ui.Click(form, "picTurnOff");
            // 0x8 and 0x2 are the ExitWindowsEx power-off and reboot flags. The form is disposed
            // after the call, so each half needs a fresh Ui.Start.
            Assert.Contains("ExitWindowsEx: power off (flags 0x8, reason 0)", Ui.User32Log());
            Assert.True(form.IsDisposed);

            form = Ui.Start();
            Ui.Key(form, Keys.R);
            Assert.Contains("ExitWindowsEx: restart (flags 0x2, reason 0)", Ui.User32Log());
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void StandbyByClickAndHibernateByKeyClose()
        {
            Form1 form = Ui.Start();
            Ui.Click(form, "picStandBy");
            Assert.True(form.IsDisposed);

            form = Ui.Start();
            Ui.Key(form, Keys.H);
            Assert.True(form.IsDisposed);
            // Standby and hibernate close the form without an ExitWindowsEx call, so the second
            // start's fresh log stays empty.
            Assert.Equal("", Ui.User32Log());
        }

        /// <summary>
        /// Opens Form1 in English, sets the time and the comboBox1 index (0 power off to 3
        /// hibernate), then clicks the timer button. The form is left armed when the time is not
        /// the current minute.
        /// </summary>
        static Form1 Arm(int action, DateTime at)
        {
            Form1 form = Ui.Start("en-US");
            Ui.Get<DateTimePicker>(form, "dateTimePicker1").Value = at;
            Ui.Get<ComboBox>(form, "comboBox1").SelectedIndex = action;
            Ui.Click(form, "picTurnOffTimer");
            return form;
        }

        [Fact]
        public void TimerButtonArmsThenDisarms()
        {
            // Two minutes ahead keeps the set time out of the current minute, which the timer
            // button refuses.
            DateTime at = DateTime.Now.AddMinutes(2);
            using (Form1 form = Arm(1, at))
            {
                Assert.True(Ui.Get<Timer>(form, "timer1").Enabled);
                Assert.False(Ui.Get<DateTimePicker>(form, "dateTimePicker1").Enabled);
                Assert.False(Ui.Get<ComboBox>(form, "comboBox1").Enabled);
                Assert.False(form.ShowInTaskbar);
                NotifyIcon tray = Ui.Get<NotifyIcon>(form, "notifyIcon1");
                Assert.True(tray.Visible);
                // The tray text pads the minute but not the hour: 9:05 gives "Restart at 9:05" and
                // 14:30 gives "Restart at 14:30".
                Assert.Equal("Restart at " + at.Hour + ":" + at.Minute.ToString("00"), tray.Text);

                Ui.Click(form, "picTurnOffTimer");
                Assert.False(Ui.Get<Timer>(form, "timer1").Enabled);
                Assert.True(Ui.Get<ComboBox>(form, "comboBox1").Enabled);
                Assert.False(tray.Visible);
            }
        }

        [Fact]
        public void TimerRefusesTheCurrentMinute()
        {
            DateTime now = DateTime.Now;
            Form1 form = Ui.Start("ja-JP");
            Ui.Get<DateTimePicker>(form, "dateTimePicker1").Value = now;
            using (form)
            {
                // Here the message joins hour and minute without padding, so at 9:05 the expected
                // text carries "9:5". The refused click leaves the timer off.
                Assert.Equal("すでに " + now.Hour + ":" + now.Minute + " です", Ui.MessageOf(() => Ui.Click(form, "picTurnOffTimer")));
                Assert.False(Ui.Get<Timer>(form, "timer1").Enabled);
            }
        }

        /// <summary>Arms the timer, then ticks it in the set minute with Form2 answered by that button.</summary>
        static Form1 Fire(int action, string button)
        {
            // Arming needs a future minute, so the picker is moved back to now only afterwards,
            // letting the next tick land in the set minute.
            Form1 form = Arm(action, DateTime.Now.AddMinutes(2));
            Ui.Get<DateTimePicker>(form, "dateTimePicker1").Value = DateTime.Now;
            string asked = null;
            // The tick opens Form2 modally, so Answer's 50 ms timer finds it while OnTick is still
            // blocked, records the label and clicks the chosen button.
            Assert.True(Ui.Answer("Form2", confirm =>
            {
                asked = Ui.Get<Label>(confirm, "lblMessage").Text;
                Ui.Get<Button>(confirm, button).PerformClick();
            }, () => Ui.Raise(Ui.Get<Timer>(form, "timer1"), "OnTick", EventArgs.Empty)));
            // Arm starts in en-US, so the action index picks the English name the label must
            // contain; for example, 1 gives Restart.
            Assert.Contains(new[] { "Power off", "Restart", "Standby", "Hibernate" }[action], asked);
            return form;
        }

        [Fact]
        public void TimerInTheSetMinuteRunsTheActionOnOk()
        {
            Form1 form = Fire(0, "btnOK");
            Assert.Contains("ExitWindowsEx: power off (flags 0x8, reason 0)", Ui.User32Log());
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void TimerInTheSetMinuteCancelledBringsTheWindowBack()
        {
            using (Form1 form = Fire(1, "btnCancel"))
            {
                // Cancel skips ExitWindowsEx, disarms the timer and restores the window to the
                // taskbar.
                Assert.Equal("", Ui.User32Log());
                Assert.False(form.IsDisposed);
                Assert.False(Ui.Get<Timer>(form, "timer1").Enabled);
                Assert.Equal(FormWindowState.Normal, form.WindowState);
                Assert.True(form.ShowInTaskbar);
            }
        }

        [Fact]
        public void CommandLineArmsTheTimerAndOtherArgumentsDoNot()
        {
            DateTime at = DateTime.Now.AddHours(2);
            Form1 form = null;
            // The time argument arms the timer at start. The last argument is one more than the
            // comboBox1 index, so "3" selects 2. The armed form opens 212 pixels high with its
            // timer row shown.
            Ui.WithCommandLine(new[] { "PowerDialog.exe", at.ToString("HH:mm"), "3" }, () => form = Ui.Start());
            using (form)
            {
                Assert.True(Ui.Get<Timer>(form, "timer1").Enabled);
                Assert.Equal(2, Ui.Get<ComboBox>(form, "comboBox1").SelectedIndex);
                Assert.Equal(at.ToString("HH:mm"), Ui.Get<DateTimePicker>(form, "dateTimePicker1").Value.ToString("HH:mm"));
                Assert.Equal(212, form.Height);
            }
            // "24:00" is no valid time, so nothing is armed and the form keeps the collapsed
            // height of 120.
            Ui.WithCommandLine(new[] { "PowerDialog.exe", "24:00", "3" }, () => form = Ui.Start());
            using (form)
            {
                Assert.False(Ui.Get<Timer>(form, "timer1").Enabled);
                Assert.Equal(120, form.Height);
            }
        }

        [Fact]
        public void TrayMenuShowKeepsTheTimerAndStopDisarms()
        {
            using (Form1 form = Arm(2, DateTime.Now.AddMinutes(2)))
            {
                // 設定画面表示ToolStripMenuItem only brings the window back; the timer and the selected
                // action stay as armed.
                Ui.Get<ToolStripMenuItem>(form, "設定画面表示ToolStripMenuItem").PerformClick();
                Assert.True(form.ShowInTaskbar);
                Assert.True(Ui.Get<Timer>(form, "timer1").Enabled);
                Assert.Equal(2, Ui.Get<ComboBox>(form, "comboBox1").SelectedIndex);

                Ui.Get<ToolStripMenuItem>(form, "タイマー停止ToolStripMenuItem").PerformClick();
                Assert.False(Ui.Get<Timer>(form, "timer1").Enabled);
                Assert.Equal(FormWindowState.Normal, form.WindowState);
                Assert.True(form.ShowInTaskbar);
            }
        }

        [Fact]
        public void ClosingWhileArmedHidesInstead()
        {
            using (Form1 form = Arm(3, DateTime.Now.AddMinutes(2)))
            {
                // While armed, Close leaves the form undisposed and out of the taskbar, with the
                // timer still running.
                form.Close();
                Assert.False(form.IsDisposed);
                Assert.True(Ui.Get<Timer>(form, "timer1").Enabled);
                Assert.False(form.ShowInTaskbar);
            }
        }

        /// <summary>
        /// Same field order as the Win32 COPYDATASTRUCT that WM_COPYDATA's lParam points to.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct CopyData
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        [Fact]
        public void WmUserRestoresAndWmCopyDataShowsTheText()
        {
            using (Form1 form = Ui.Start())
            {
                form.WindowState = FormWindowState.Minimized;
                form.ShowInTaskbar = false;
                Ui.Send(form, Form1.WM_USER, IntPtr.Zero);
                Assert.Equal(FormWindowState.Normal, form.WindowState);
                Assert.True(form.ShowInTaskbar);

                const string text = "from another process";
                // cbData counts UTF-16 bytes with the closing null: 20 characters give (20 + 1) *
                // 2 = 42.
                CopyData data = new CopyData { cbData = (text.Length + 1) * 2, lpData = Marshal.StringToHGlobalUni(text) };
                IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(data));
                Marshal.StructureToPtr(data, lParam, false);
                try
                {
                    Assert.Equal(text, Ui.MessageOf(() => Ui.Send(form, Form1.WM_COPYDATA, lParam)));
                }
                finally
                {
                    // Both unmanaged blocks are freed even when the assertion fails.
                    Marshal.FreeHGlobal(lParam);
                    Marshal.FreeHGlobal(data.lpData);
                }
            }
        }
    }
}
