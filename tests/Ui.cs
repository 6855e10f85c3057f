using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PowerDialog.Tests
{
    /// <summary>
    /// Drives the program's forms as its own wiring does: events are raised through the controls'
    /// protected On... methods, and the modal dialogs the program opens are answered while shown.
    /// </summary>
    static class Ui
    {
        /// <summary>The file Form1 and Form3 use: the executable's name with ".ini", in the working folder.</summary>
        public static readonly string IniFile = Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ".ini";

        /// <summary>Opens Form1 in a new working folder, with an ini holding these values unless language is null.</summary>
        public static Form1 Start(string language = "ja-JP", string formSize = "Normal")
        {
            NewFolder();
            if (language != null)
            {
                new Ini { Language = language, FormSize = formSize }.SaveXml(IniFile);
            }
            Form1 form = new Form1();
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>Makes a new, empty working folder, where the user32 stand-in also writes its log.</summary>
        public static void NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "PowerDialogTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Directory.SetCurrentDirectory(dir);
            Environment.SetEnvironmentVariable("POWERDIALOG_USER32_LOG", Path.Combine(dir, "user32.log"));
        }

        /// <summary>What the user32 stand-in wrote for this test.</summary>
        public static string User32Log()
        {
            return File.Exists("user32.log") ? File.ReadAllText("user32.log") : "";
        }

        public static T Get<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static void Raise(object target, string method, EventArgs e)
        {
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null)
                .Invoke(target, new object[] { e });
        }

        public static void Click(object owner, string control)
        {
            Raise(Get<Control>(owner, control), "OnClick", EventArgs.Empty);
        }

        public static void Key(Form1 form, Keys key)
        {
            Raise(form, "OnKeyDown", new KeyEventArgs(key));
        }

        /// <summary>Sends a window message to Form1's own WndProc.</summary>
        public static void Send(Form1 form, int msg, IntPtr lParam)
        {
            Message m = Message.Create(form.Handle, msg, IntPtr.Zero, lParam);
            typeof(Form1).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { m });
        }

        /// <summary>
        /// Runs action; when it opens a form whose type is named typeName, answer gets that form
        /// while it is shown. Returns whether it was shown.
        /// </summary>
        public static bool Answer(string typeName, Action<Form> answer, Action action)
        {
            bool shown = false;
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == typeName);
                    if (form != null && !shown)
                    {
                        shown = true;
                        timer.Stop();
                        answer(form);
                    }
                };
                timer.Start();
                action();
            }
            return shown;
        }

        /// <summary>Runs action and returns the text of the message box it showed, closing it; null when none.</summary>
        public static string MessageOf(Action action)
        {
            string text = null;
            Answer("MessageBoxForm", box => { text = Get<string>(box, "msgbox_text"); box.Close(); }, action);
            return text;
        }

        [DllImport("__Internal")]
        static extern int mono_runtime_set_main_args(int argc, string[] argv);

        /// <summary>Runs action with these as the process's command line, as Environment.GetCommandLineArgs returns it.</summary>
        public static void WithCommandLine(string[] args, Action action)
        {
            string[] saved = Environment.GetCommandLineArgs();
            mono_runtime_set_main_args(args.Length, args);
            try
            {
                action();
            }
            finally
            {
                mono_runtime_set_main_args(saved.Length, saved);
            }
        }
    }
}
