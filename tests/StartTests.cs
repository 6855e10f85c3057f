/*
 * Tests Form1's start-up from its ini file, its language and size settings, the two arrow toggles
 * and the Form3 settings round trip. It also covers Ini's binary and XML save and load. Each test
 * starts in a new working folder, so no ini file carries over between tests.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PowerDialog.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartWithoutIniWritesDefaultsAndFollowsUiCulture()
        {
            // With no ini, Form1 saves Language as Default, so its texts follow this UI culture.
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
            using (Form1 form = Ui.Start(language: null))
            {
                string saved = File.ReadAllText(Ui.IniFile);
                Assert.Contains("<Language>Default</Language>", saved);
                Assert.Contains("<FormSize>Normal</FormSize>", saved);
                Assert.Equal("PowerDialog v2.0", Ui.Get<Label>(form, "labelAppVer").Text);
                Assert.Equal("Power off (U)", Ui.Get<Label>(form, "lblTrunOff").Text);
                // 340 is the Normal width; Large gives 440.
                Assert.Equal(340, form.Width);
            }
        }

        [Fact]
        public void StartWithBrokenIniShowsErrorAndUsesDefaults()
        {
            // Start would write a valid ini, so the folder is made here and the broken file
            // written first. Form1 is then built inside MessageOf, which closes the error box its
            // constructor shows.
            Ui.NewFolder();
            File.WriteAllText(Ui.IniFile, "not xml");
            Form1 form = null;
            string message = Ui.MessageOf(() => form = new Form1());
            using (form)
            {
                // The box names the exception, and the form still opens with the Normal width and
                // the collapsed height.
                Assert.Contains("InvalidOperationException", message);
                Assert.Equal(340, form.Width);
                Assert.Equal(120, form.Height);
            }
        }

        [Fact]
        public void JapaneseTextsByDefaultEnglishAndWideWithEnUsLarge()
        {
            int right;
            using (Form1 form = Ui.Start("ja-JP", "Normal"))
            {
                Assert.Equal("電源オフ(U)", Ui.Get<Label>(form, "lblTrunOff").Text);
                Assert.Equal("電源オフ", Ui.Get<ComboBox>(form, "comboBox1").Items[0]);
                // Kept so the Large form can be checked to widen leftward from the same right
                // edge.
                right = form.Right;
            }
            using (Form1 form = Ui.Start("en-US", "Large"))
            {
                Assert.Equal("Power off (U)", Ui.Get<Label>(form, "lblTrunOff").Text);
                Assert.Equal("Hibernate", Ui.Get<ComboBox>(form, "comboBox1").Items[3]);
                Assert.Equal(440, form.Width);
                Assert.Equal(right, form.Right);
            }
        }

        [Fact]
        public void UpDownArrowTogglesTheTimerRow()
        {
            using (Form1 form = Ui.Start())
            {
                // Each click flips the height between 120 and 212, showing or hiding the timer
                // row.
                Ui.Click(form, "picUpDownArrow");
                Assert.Equal(212, form.Height);
                Ui.Click(form, "picUpDownArrow");
                Assert.Equal(120, form.Height);
            }
        }

        [Fact]
        public void LeftRightArrowTogglesTheWidthKeepingTheRightEdge()
        {
            using (Form1 form = Ui.Start())
            {
                int right = form.Right;
                // Width goes from 340 to 440 and back while Right stays put, so Left moves by 100
                // each time.
                Ui.Click(form, "picLeftRightArrow");
                Assert.Equal(440, form.Width);
                Assert.Equal(right, form.Right);
                Ui.Click(form, "picLeftRightArrow");
                Assert.Equal(340, form.Width);
                Assert.Equal(right, form.Right);
            }
        }

        [Fact]
        public void SettingsOkSavesTheIniAndCancelLeavesIt()
        {
            using (Form1 form = Ui.Start("ja-JP", "Normal"))
            {
                string before = File.ReadAllText(Ui.IniFile);
                // Cancel leaves the file byte for byte; OK then writes the choices Choose made.
                Assert.True(Ui.Answer("Form3", settings => Choose(settings, "btnCancel"), () => Ui.Click(form, "btnSettings")));
                Assert.Equal(before, File.ReadAllText(Ui.IniFile));

                Assert.True(Ui.Answer("Form3", settings => Choose(settings, "btnOK"), () => Ui.Click(form, "btnSettings")));
                Ini saved = new Ini().LoadXml(Ui.IniFile);
                Assert.Equal("en-US", saved.Language);
                Assert.Equal("Large", saved.FormSize);
            }
        }

        static void Choose(Form settings, string button)
        {
            // Form3 preselects the language read from the ini that Ui.Start wrote.
            Assert.Equal("ja-JP", Ui.Get<ComboBox>(settings, "cmbLanguage").SelectedItem);
            Ui.Get<ComboBox>(settings, "cmbLanguage").SelectedItem = "en-US";
            Ui.Get<ComboBox>(settings, "cmbFormSize").SelectedItem = "Large";
            Ui.Get<Button>(settings, button).PerformClick();
        }

        [Fact]
        public void IniSaveBinAndLoadBinKeepTheXmlAndFallBack()
        {
            Ui.NewFolder();
            // SaveBin's output is still readable by LoadXml, and LoadBin reads it back too.
            new Ini { Language = "en-US", FormSize = "Large" }.SaveBin("a.ini");
            Ini read = new Ini().LoadXml("a.ini");
            Assert.Equal("en-US", read.Language);
            Assert.Equal("Large", read.FormSize);
            Assert.Equal("Large", new Ini().LoadBin("a.ini").FormSize);

            // A missing file gives default values and is written out, and SaveXml reports false
            // when the folder does not exist.
            Ini missing = new Ini().LoadBin("b.ini");
            Assert.Equal("Default", missing.Language);
            Assert.True(File.Exists("b.ini"));
            Assert.False(new Ini().SaveXml(Path.Combine("no-such-folder", "c.ini")));
        }
    }
}
