/*
 * Runs the program's WinForms screens on one shared STA thread through ScreenDriver.OnUiThread.
 * The tests type into the screens' private text boxes by reflection and call their click handlers
 * with Press. They then check the driver's log of shown forms, rows read with Scalar, the
 * clipboard and the web API. A ScreenDriver made before a handler is pressed polls open forms on a
 * timer on that same thread. Modal dialogs opened inside a handler are therefore logged and
 * answered while the dialog's own loop pumps messages. Answers are keyed by form title and can be
 * replaced mid-test, as the delete test does.
 */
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
        /// <summary>
        /// With System.Windows.Forms imported this is the WinForms timer, so ticks run on the
        /// thread that made the driver and only while that thread pumps messages, which a modal
        /// dialog's loop does.
        /// </summary>
        private readonly Timer FTimer = new Timer { Interval = 50 };
        /// <summary>
        /// The constructor seeds this with forms already open, so those are never logged or
        /// answered; any later form is handled once, on the first tick it is visible.
        /// </summary>
        private readonly HashSet<Form> FSeen = new HashSet<Form>();
        private readonly List<string> FLog = new List<string>();
        /// <summary>
        /// Keyed by exact form title; Answer for a title already present replaces the old action,
        /// which lets a test change its answer between presses.
        /// </summary>
        private readonly Dictionary<string, Func<Form, DialogResult?>> FAnswers = new Dictionary<string, Func<Form, DialogResult?>>();

        public ScreenDriver()
        {
            foreach (Form form in Application.OpenForms) FSeen.Add(form);
            FTimer.Tick += delegate { Watch(); };
            FTimer.Start();
        }

        public ScreenDriver Answer(string title, DialogResult result) { return Answer(title, form => result); }
        public ScreenDriver Answer(string title, Func<Form, DialogResult?> action) { FAnswers[title] = action; return this; }
        /// <summary>
        /// Returns a copy taken under the same lock Watch uses when adding, so callers can
        /// enumerate it while ticks keep logging.
        /// </summary>
        public string[] Log { get { lock (FLog) return FLog.ToArray(); } }
        public string LogText { get { return string.Join("\n", Log); } }

        private void Watch()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
            {
                // Invisible forms are skipped before Add, so they are retried on later ticks; once
                // added, a form is never handled again.
                if (!form.Visible || !FSeen.Add(form)) continue;
                // Mono's MessageBox draws its text itself and keeps it in msgbox_text.
                var message = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(form);
                // An entry is the title, then every nested control text joined by " | ", then the
                // drawn message; tests only search LogText for a phrase, so the exact layout does
                // not matter.
                lock (FLog) FLog.Add(form.Text + ": " + Texts(form) + (message == null ? "" : " | " + message));
                if (!form.Modal) continue;
                Func<Form, DialogResult?> action;
                // With no answer for the title, a modal form holding a button anywhere in its
                // control tree is cancelled, and one with no button is left open.
                if (!FAnswers.TryGetValue(form.Text, out action)) action = f => HasButton(f) ? DialogResult.Cancel : (DialogResult?)null;
                // Acted on after this tick: Mono fires no tick while one runs, and an action may open a dialog.
                var dialog = form;
                form.BeginInvoke(new Action(() =>
                {
                    DialogResult? result = action(dialog);
                    // A null result, or a form the action already closed and disposed (as
                    // FillNewUser's save can do), leaves DialogResult alone; setting it ends that
                    // form's ShowDialog with the result.
                    if (result != null && !dialog.IsDisposed) dialog.DialogResult = result.Value;
                }));
            }
        }

        private static bool HasButton(Control control)
        {
            // Recurses depth-first through all descendants, stopping at the first ButtonBase
            // found.
            return control.Controls.Cast<Control>().Any(c => c is ButtonBase || HasButton(c));
        }

        public static string Texts(Control control)
        {
            // Each child contributes its own text followed by its descendants' texts, depth-first,
            // with blank ones dropped; the given control's own Text is not included, which is why
            // Watch prepends form.Text.
            return string.Join(" | ", control.Controls.Cast<Control>().SelectMany(c => new[] { c.Text, Texts(c) }).Where(t => !string.IsNullOrWhiteSpace(t)));
        }

        /// <summary>Pumps this thread's messages until the condition holds (at most 30 s).</summary>
        public static void Pump(Func<bool> until, Func<string> shown = null)
        {
            var end = DateTime.UtcNow.AddSeconds(30);
            // Polls every 20 ms, processing queued messages between checks, until the condition
            // holds or 30 s pass; the assert then checks the condition once more.
            while (!until() && DateTime.UtcNow < end) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
            Assert.True(until(), "condition not reached; shown: " + shown?.Invoke());
        }

        public static T Field<T>(object target, string name)
        {
            // Walks up through base types because GetField on a derived type does not return
            // private fields declared on its bases; the first field with the name wins.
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
            // A handler whose second parameter is declared as EventArgs gets EventArgs.Empty; for
            // any other declared type, one instance is built by passing a single null to its
            // constructor. The sender is always null.
            object args = parameters.Length > 1 && parameters[1].ParameterType != typeof(EventArgs) ? Activator.CreateInstance(parameters[1].ParameterType, new object[] { null }) : EventArgs.Empty;
            method.Invoke(form, new[] { null, args });
        }

        /// <summary>
        /// One static queue and one thread serve every test; the thread is made lazily by the first
        /// OnUiThread call.
        /// </summary>
        private static readonly System.Collections.Concurrent.BlockingCollection<Action> FWork = new System.Collections.Concurrent.BlockingCollection<Action>();
        private static System.Threading.Thread FUiThread;

        /// <summary>Runs the action on the one UI thread the screen tests share (Mono's X11 driver wants one).</summary>
        public static void OnUiThread(Action action)
        {
            // The lock keeps two tests calling at once from each starting a thread.
            lock (FWork)
                if (FUiThread == null)
                {
                    // Runs queued actions one at a time for the life of the process; being a
                    // background thread, it does not keep the test run alive.
                    FUiThread = new System.Threading.Thread(() => { foreach (var work in FWork.GetConsumingEnumerable()) work(); }) { IsBackground = true };
                    // WinForms and the clipboard calls in the copy test need a single-threaded
                    // apartment.
                    FUiThread.SetApartmentState(System.Threading.ApartmentState.STA);
                    FUiThread.Start();
                }
            Exception failure = null;
            using (var done = new System.Threading.ManualResetEventSlim())
            {
                // A fresh context each time: Mono leaves a modal loop's spent one behind, where awaits never resume.
                FWork.Add(() => { try { System.Threading.SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext()); action(); } catch (Exception ex) { failure = ex; } done.Set(); });
                // The caller blocks until the action has finished on the UI thread, so OnUiThread
                // is synchronous from the test's point of view.
                done.Wait();
            }
            // Rethrows the UI thread's exception on the calling thread with its original stack, so
            // xUnit reports the failing assertion itself.
            if (failure != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
        }

        public void Dispose()
        {
            FTimer.Stop();
            FTimer.Dispose();
        }
    }

    /// <summary>
    /// Shares ProgramFixture with the other classes of the "Program" collection; xUnit does not run
    /// tests of one collection in parallel.
    /// </summary>
    [Collection("Program")]
    public class ScreenTests
    {
        private readonly ProgramFixture FProgram;

        public ScreenTests(ProgramFixture program)
        {
            FProgram = program;
        }

        private string Scalar(string sql, object arg = null, object name = null)
        {
            using (var connection = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["GalsaRo"].ConnectionString))
            using (var command = new System.Data.SqlClient.SqlCommand(sql, connection))
            {
                command.Parameters.AddWithValue("@p", arg ?? DBNull.Value);
                if (name != null) command.Parameters.AddWithValue("@n", name);
                connection.Open();
                return Convert.ToString(command.ExecuteScalar());
            }
        }

        private static void Type(Form form, string field, string text) { ScreenDriver.Field<TextBox>(form, field).Text = text; }

        /// <summary>
        /// Serves both as a driver answer and as a direct call. Any modal that is not the add-user
        /// form, such as the message box the save raises, gets OK. Otherwise the fields are filled
        /// and saved. If the save closed or hid the form, null leaves it alone; if it stays open,
        /// Cancel closes it when used as an answer.
        /// </summary>
        private static DialogResult? FillNewUser(Form form, string name, string password, string confirm)
        {
            if (!(form is dwa00030AddUser)) return DialogResult.OK;
            Type(form, "tb_Username", name);
            Type(form, "tb_Password", password);
            Type(form, "tb_ConfirmPassword", confirm);
            ScreenDriver.Press(form, "btn_SaveUser_Click");
            return form.IsDisposed || !form.Visible ? (DialogResult?)null : DialogResult.Cancel;
        }

        /// <summary>A new user through the add-user screen, as the program's user makes one.</summary>
        private string NewUser(string password = "pass-1")
        {
            // The random ten-character suffix keeps names unique across runs sharing one database.
            var name = "screen" + Guid.NewGuid().ToString("N").Substring(0, 10);
            // The form is shown non-modally, so the driver only logs it; the OK answer dismisses
            // the modal message boxes the save opens under that title.
            using (var driver = new ScreenDriver().Answer("Add New User", DialogResult.OK))
            using (var form = new dwa00030AddUser())
            {
                form.Show();
                FillNewUser(form, name, password, password);
            }
            return name;
        }

        private static HttpStatusCode SignIn(ProgramFixture program, string user, string password)
        {
            // An unauthenticated client posts to the credentials sign-in; only the status code is
            // kept, so OK means the name and password were accepted.
            return ProgramFixture.Send(program.Client(null), HttpMethod.Post, "auth/credentials", new { UserName = user, Password = password }).StatusCode;
        }

        /// <summary>The user-management screen with the user selected.</summary>
        private static dwa00020UserManagement Users(string name)
        {
            var form = new dwa00020UserManagement();
            form.Show();
            Select(form, name);
            return form;
        }

        private static void Select(dwa00020UserManagement form, string name)
        {
            var users = ScreenDriver.Field<BindingSource>(form, "bs_UserAuth");
            // Moving the binding source's position makes that user the current row; the assert
            // checks the bound txtUsername followed, which proves the user is listed.
            users.Position = users.Find("UserName", name);
            Assert.Equal(name, ScreenDriver.Field<DevExpress.XtraEditors.TextEdit>(form, "txtUsername").Text);
        }

        [Fact]
        public void Add_user_button_saves_the_user_with_its_key_and_the_list_shows_it()
        {
            ScreenDriver.OnUiThread(() =>
            {
                var name = "screen" + Guid.NewGuid().ToString("N").Substring(0, 10);
                using (var form = new dwa00020UserManagement())
                using (var driver = new ScreenDriver().Answer("Add New User", f => FillNewUser(f, name, "pass-1", "pass-1")))
                {
                    form.Show();
                    // The handler opens the add-user dialog modally. A driver tick fills and saves
                    // it inside that modal loop, and the following message box is dismissed by
                    // FillNewUser's OK branch, all before Press returns.
                    ScreenDriver.Press(form, "btn_AddUser_Click");
                    Assert.Contains("Successfully added new user: " + name, driver.LogText);
                    var id = Scalar("SELECT Id FROM UserAuth WHERE UserName=@p", name);
                    // The save must write both stores: a UserAuth row and exactly one
                    // SmartUserAuth row for the name, plus at least one ApiKey for its id.
                    Assert.Equal("1", Scalar("SELECT COUNT(*) FROM SmartUserAuth WHERE Username=@p", name));
                    Assert.NotEqual("0", Scalar("SELECT COUNT(*) FROM ApiKey WHERE UserAuthId=@p", id));
                    // The screen's own data set must already hold the new user, without a manual
                    // refresh.
                    Assert.Contains(ScreenDriver.Field<DataSet>(form, "dsUserAuth").Tables["UserAuth"].Rows.Cast<DataRow>(), r => (string)r["UserName"] == name);
                }
                // Signing in with the typed password proves the stored credentials work through
                // the API.
                Assert.Equal(HttpStatusCode.OK, SignIn(FProgram, name, "pass-1"));
            });
        }

        [Theory]
        [InlineData("pass-1", "pass-2", "Password and confirm password is not same.")]
        [InlineData("", "", "Username can not be empty.")]
        public void Add_user_refuses_a_mismatched_confirmation_or_an_empty_name(string password, string confirm, string message)
        {
            ScreenDriver.OnUiThread(() =>
            {
                // For the empty-name row a single space is typed, so the screen must treat
                // whitespace as empty; the final count trims it and looks for an empty name.
                var name = password == "" ? " " : "screen" + Guid.NewGuid().ToString("N").Substring(0, 10);
                using (var driver = new ScreenDriver())
                using (var form = new dwa00030AddUser())
                {
                    form.Show();
                    // Reads the height of the TableLayoutPanel row holding each of the three
                    // boxes; the next line requires all three rows to be the same height.
                    var rows = new[] { "tb_Username", "tb_Password", "tb_ConfirmPassword" }.Select(f => ScreenDriver.Field<TextBox>(form, f)).Select(f => ((TableLayoutPanel)f.Parent).GetRowHeights()[((TableLayoutPanel)f.Parent).GetRow(f)]).ToArray();
                    Assert.All(rows, h => Assert.Equal(rows[0], h));
                    // Called directly on the non-modal form; the validation message box it raises
                    // is modal, so the driver logs it and, having a button, cancels it.
                    FillNewUser(form, name, password, confirm);
                    Assert.Contains(message, driver.LogText);
                    Assert.False(form.IsDisposed);
                }
                Assert.Equal("0", Scalar("SELECT COUNT(*) FROM UserAuth WHERE UserName=@p", name.Trim()));
            });
        }

        [Fact]
        public void Delete_user_after_confirming_removes_the_user_its_stored_password_and_its_keys()
        {
            ScreenDriver.OnUiThread(() =>
            {
                var name = NewUser();
                var id = Scalar("SELECT Id FROM UserAuth WHERE UserName=@p", name);
                using (var form = Users(name))
                using (var driver = new ScreenDriver().Answer("Delete confirmation", DialogResult.No))
                {
                    // The first answer is No, so the count that follows must still find the user.
                    ScreenDriver.Press(form, "btn_deleteUser_Click");
                    Assert.Equal("1", Scalar("SELECT COUNT(*) FROM UserAuth WHERE Id=@p", id));
                    driver.Answer("Delete confirmation", DialogResult.Yes);
                    // Selects again before the second press, which also checks the user is still
                    // listed after the refused delete.
                    Select(form, name);
                    ScreenDriver.Press(form, "btn_deleteUser_Click");
                    Assert.Contains("The account '" + name + "' was removed successfully.", driver.LogText);
                }
                // Three counts join into one string, "0 0 0" when UserAuth, SmartUserAuth and
                // ApiKey all lost the user; @p carries the id and @n the name.
                Assert.Equal("0 0 0", Scalar("SELECT CAST((SELECT COUNT(*) FROM UserAuth WHERE Id=@p) AS nvarchar) + ' ' + CAST((SELECT COUNT(*) FROM SmartUserAuth WHERE Username=@n) AS nvarchar) + ' ' + CAST((SELECT COUNT(*) FROM ApiKey WHERE UserAuthId=@p) AS nvarchar)", id, name));
            });
        }

        [Fact]
        public void Copy_buttons_put_the_basic_auth_key_and_the_api_key_on_the_clipboard()
        {
            ScreenDriver.OnUiThread(() =>
            {
                var name = NewUser("pass-3");
                var key = Scalar("SELECT Id FROM ApiKey WHERE UserAuthId=@p", Scalar("SELECT Id FROM UserAuth WHERE UserName=@p", name));
                using (var form = Users(name))
                using (var driver = new ScreenDriver())
                {
                    ScreenDriver.Press(form, "btn_CopyBasicAuth_Click");
                    // The basic-auth key is Base64 of UTF-8 "name:password", e.g.
                    // "screenab12:pass-3" for a user screenab12 made with pass-3.
                    Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes(name + ":pass-3")), Clipboard.GetText());
                    ScreenDriver.Press(form, "btn_CopyApiKey_Click");
                    // Compared with the ApiKey Id read from the database, i.e. the first key row
                    // returned for the user.
                    Assert.Equal(key, Clipboard.GetText());
                }
            });
        }

        [Fact]
        public void Access_rights_show_the_module_tree_and_allow_all_or_disallow_all_decides_what_the_api_lets_the_user_do()
        {
            ScreenDriver.OnUiThread(() =>
            {
                var name = NewUser();
                var id = Scalar("SELECT Id FROM UserAuth WHERE UserName=@p", name);
                var client = FProgram.Client(name, "pass-1");
                // A freshly made user has no rights yet, so the API refuses it.
                Assert.Equal(HttpStatusCode.Forbidden, ProgramFixture.Send(client, HttpMethod.Get, "hello/x").StatusCode);
                using (var driver = new ScreenDriver())
                using (var form = new dwa00040AccessRightMaintenance(id))
                {
                    form.Show();
                    var tree = ScreenDriver.Field<DevExpress.XtraTreeList.TreeList>(form, "tl_ModuleAccessRight");
                    Assert.NotEmpty(tree.Nodes);
                    ScreenDriver.Press(form, "btn_CollapseAll_Click");
                    Assert.All(tree.Nodes.Cast<TreeNode>(), n => Assert.False(n.IsExpanded));
                    ScreenDriver.Press(form, "btn_ExpandAll_Click");
                    Assert.Contains(tree.Nodes.Cast<TreeNode>(), n => n.IsExpanded);
                    ScreenDriver.Press(form, "btn_AllowAll_Click");
                    ScreenDriver.Press(form, "btn_SaveUserAccessRight_Click");
                    Assert.Contains("User access right save!", driver.LogText);
                    // After Allow all and save, no stored right for the user may be anything but
                    // 'Y'.
                    Assert.Equal("0", Scalar("SELECT COUNT(*) FROM AcWebApiUserSecurityAs WHERE AcWebApiUserID=@p AND IsAllow<>'Y'", id));
                    // The same client, made before the change, now gets OK, so rights take effect
                    // without signing in again.
                    Assert.Equal(HttpStatusCode.OK, ProgramFixture.Send(client, HttpMethod.Get, "hello/x").StatusCode);
                    ScreenDriver.Press(form, "btn_DisallowAll_Click");
                    ScreenDriver.Press(form, "btn_SaveUserAccessRight_Click");
                }
                // Checked after the form is disposed: Disallow all plus save must leave no 'Y'
                // right and the API must refuse again.
                Assert.Equal("0", Scalar("SELECT COUNT(*) FROM AcWebApiUserSecurityAs WHERE AcWebApiUserID=@p AND IsAllow='Y'", id));
                Assert.Equal(HttpStatusCode.Forbidden, ProgramFixture.Send(client, HttpMethod.Get, "hello/x").StatusCode);
            });
        }

        [Theory]
        [InlineData("wrong")]
        [InlineData("smart123")] // the WebAPIPassword setting is not another user's old password
        public void Change_password_refuses_a_wrong_old_password_and_the_new_one_then_signs_in(string wrongPassword)
        {
            ScreenDriver.OnUiThread(() =>
            {
                var name = NewUser();
                using (var driver = new ScreenDriver())
                using (var form = new dwa00070ChangePassword(name))
                {
                    form.Show();
                    // The new and confirm fields stay typed; only the old password is corrected
                    // before the second press.
                    Type(form, "tb_OldPassword", wrongPassword);
                    Type(form, "tb_NewPassword", "pass-9");
                    Type(form, "tb_ConfirmPassword", "pass-9");
                    ScreenDriver.Press(form, "btn_ChangePassword_Click");
                    Assert.Contains("Current password is incorrect", driver.LogText);
                    Type(form, "tb_OldPassword", "pass-1");
                    ScreenDriver.Press(form, "btn_ChangePassword_Click");
                    Assert.Contains("Password updated", driver.LogText);
                }
                Assert.Equal(HttpStatusCode.OK, SignIn(FProgram, name, "pass-9"));
                // The old password must stop working once the new one is saved.
                Assert.NotEqual(HttpStatusCode.OK, SignIn(FProgram, name, "pass-1"));
            });
        }
    }
}
