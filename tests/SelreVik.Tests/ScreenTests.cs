using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using ServiceStack;
using ServiceStack.Data;
using ServiceStack.OrmLite;
using Xunit;

namespace SelreVik.Tests
{
    /// <summary>
    /// Drives the program's forms on the calling thread: presses their handlers, reads their fields, and answers
    /// every dialog they open. Each form seen is logged as "title: texts"; a modal one is closed with the answer
    /// given for its title (else Cancel), or left to an action that closes it itself.
    /// </summary>
    public sealed class ScreenDriver : IDisposable
    {
        private readonly Timer FTimer = new Timer { Interval = 50 };
        private readonly HashSet<Form> FSeen = new HashSet<Form>();
        private readonly List<string> FLog = new List<string>();
        private readonly Dictionary<string, Func<Form, DialogResult?>> FAnswers = new Dictionary<string, Func<Form, DialogResult?>>();

        public ScreenDriver()
        {
            foreach (Form form in Application.OpenForms) FSeen.Add(form);
            FTimer.Tick += delegate { Watch(); };
            FTimer.Start();
        }

        public ScreenDriver Answer(string title, DialogResult result) { return Answer(title, form => result); }
        public ScreenDriver Answer(string title, Func<Form, DialogResult?> action) { FAnswers[title] = action; return this; }
        public string[] Log { get { lock (FLog) return FLog.ToArray(); } }
        public string LogText { get { return string.Join("\n", Log); } }

        private void Watch()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
            {
                if (!form.Visible || !FSeen.Add(form)) continue;
                lock (FLog) FLog.Add(form.Text + ": " + Texts(form));
                if (!form.Modal) continue;
                Func<Form, DialogResult?> action;
                DialogResult? result = FAnswers.TryGetValue(form.Text, out action) ? action(form) : DialogResult.Cancel;
                if (result != null) form.DialogResult = result.Value;
            }
        }

        public static string Texts(Control control)
        {
            return string.Join(" | ", control.Controls.Cast<Control>().SelectMany(c => new[] { c.Text, Texts(c) }).Where(t => !string.IsNullOrWhiteSpace(t)));
        }

        /// <summary>Pumps this thread's messages until the condition holds (at most 30 s).</summary>
        public static void Pump(Func<bool> until)
        {
            var end = DateTime.UtcNow.AddSeconds(30);
            while (!until() && DateTime.UtcNow < end) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
            Assert.True(until(), "condition not reached");
        }

        public static T Field<T>(object target, string name)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null) return (T)field.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        /// <summary>Calls the form's own event handler (e.g. "btn_save_Click") as its control would.</summary>
        public static void Press(object form, string handler)
        {
            var method = form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            var parameters = method.GetParameters();
            if (parameters.Length == 0) { method.Invoke(form, null); return; }
            object args = parameters.Length > 1 && parameters[1].ParameterType != typeof(EventArgs) ? Activator.CreateInstance(parameters[1].ParameterType, new object[] { null }) : EventArgs.Empty;
            method.Invoke(form, new[] { null, args });
        }

        public void Dispose()
        {
            FTimer.Stop();
            FTimer.Dispose();
        }
    }

    [Collection("Program")]
    public class ScreenTests
    {
        private readonly ProgramFixture FProgram;

        public ScreenTests(ProgramFixture program)
        {
            FProgram = program;
        }

        [Fact]
        public void Connection_setup_shows_the_settings_and_its_connection_test_tells_a_good_from_a_bad_server()
        {
            using (var form = new dwa00060ConfigInfoSetting())
            {
                form.Show();
                var driver = new ScreenDriver();
                ScreenDriver.Pump(() => ScreenDriver.Field<DevExpress.XtraEditors.TextEdit>(form, "txtServerName").Text != "");
                Assert.Equal("127.0.0.1," + FProgram.SqlPort, ScreenDriver.Field<DevExpress.XtraEditors.TextEdit>(form, "txtServerName").Text);
                Assert.Equal("GalsaRo", ScreenDriver.Field<DevExpress.XtraEditors.ComboBoxEdit>(form, "cmbDatabase").Text);
                ScreenDriver.Press(form, "btnTestConnection_Click");
                ScreenDriver.Pump(() => driver.Log.Length == 1);
                Assert.Contains("Connection successful", driver.Log[0]);
                ScreenDriver.Field<DevExpress.XtraEditors.TextEdit>(form, "txtServerName").Text = "127.0.0.1," + ProgramFixture.FreePort();
                ScreenDriver.Press(form, "btnTestConnection_Click");
                ScreenDriver.Pump(() => driver.Log.Length == 2);
                Assert.Contains("Connection failed", driver.Log[1]);
            }
        }
    }
}
