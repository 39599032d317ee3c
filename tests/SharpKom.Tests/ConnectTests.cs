/*
 * Drives MainForm and a ConferencePicker against the shared private lyskomd fixture, which xUnit
 * injects because of the collection name. One test logs two people in through MainForm, then
 * checks the views, the status line, switching between views and closing one. The other types part
 * of a name into a picker and waits for the asynchronous completion to resolve it. Both tests
 * first reset preferences so remembered state from other tests does not leak in.
 */
using System.Linq;
using System.Windows.Forms;
using SharpKom.GUI;
using SharpKom.Server;
using Xunit;

namespace SharpKom.Tests
{
    [Collection("LysKOM server")]
    public class ConnectTests
    {
        readonly LysKomServerFixture kom;

        public ConnectTests(LysKomServerFixture kom)
        {
            this.kom = kom;
        }

        [Fact]
        public void AddServerViewLogsInAndOpensAViewPerServer()
        {
            TestEnvironment.UseFreshPreferences();
            // The second person must exist before the GUI logs in as them.
            kom.CreatePerson("Connect Tester", "pw");
            using (var form = new MainForm())
            {
                form.Show();
                form.AddServerView(kom.InfoFor(LysKomServerFixture.AdminName, LysKomServerFixture.AdminPassword));
                // AddServerView connects in the background, so the view count is polled rather
                // than checked at once.
                Assert.True(TestEnvironment.WaitFor(() => form.ServerViews.Count() == 1));
                var admin = form.ServerViews.Single();
                Assert.Equal("localhost", admin.Text);
                Assert.Equal(LysKomServerFixture.AdminNumber, admin.Server.MyNumber);
                Assert.Equal("Logged in as " + LysKomServerFixture.AdminName + " on localhost", form.StatusText);

                form.AddServerView(kom.InfoFor("Connect Tester", "pw"));
                Assert.True(TestEnvironment.WaitFor(() => form.ServerViews.Count() == 2));
                // The status line follows the latest login, so it now names the second person.
                Assert.Equal("Logged in as Connect Tester on localhost", form.StatusText);
                // With two views, NextLysKOM leaves the newest view and lands on the admin view.
                form.NextLysKOM();
                Assert.Same(admin, form.ActiveServerView);

                // Closing a view removes it from ServerViews and leaves its server inactive, so
                // only the second person's view remains.
                admin.Close();
                Assert.Equal("Connect Tester", form.ServerViews.Single().Server.MyName);
                Assert.False(admin.Server.IsActive());
            }
        }

        [Fact]
        public void ConferencePickerCompletesAPartialName()
        {
            TestEnvironment.UseFreshPreferences();
            var server = kom.Login(LysKomServerFixture.AdminName);
            using (var form = new Form())
            {
                var picker = new ConferencePicker(server, true, false, false);
                form.Controls.Add(picker);
                form.Show();
                picker.SetText("Admin");
                // The KomCompl lookup runs in the background. IsAllValidated becomes true once
                // "Admin" has resolved to the administrator, whose number and full name then
                // replace the typed text.
                picker.DoCompletion(NameLookup.LookupTypes.KomCompl);
                Assert.True(TestEnvironment.WaitFor(() => picker.IsAllValidated));
                Assert.Equal(LysKomServerFixture.AdminNumber, picker.Conference);
                Assert.Equal(LysKomServerFixture.AdminName, picker.Text);
            }
        }
    }
}
