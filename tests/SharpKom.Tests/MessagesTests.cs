/*
 * Checks what reaches a logged-in reader: a new text in a joined conference raises its shown
 * unread count, and a personal message opens its own window and is written to the message history
 * file. It also checks that the offline cache and remembered connections come back after the main
 * window is closed and opened again. The constructor gives each test fresh preferences, a newly
 * created reader and an admin connection that acts as writer. send_message_1 is a request type
 * declared here so that the writer can send the message.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SharpKom.GUI;
using SharpKom.Requests;
using SharpKom.Types;
using Xunit;

namespace SharpKom.Tests
{
    [Call(53)]
    public class send_message_1 : Request
    {
        public INT16 recipient;
        public HOLLERITH message;
    }

    /// <summary>What arrives while the user reads, and the network options.</summary>
    [Collection("LysKOM server")]
    public class MessagesTests
    {
        readonly LysKomServerFixture kom;
        readonly string readerName = KomTest.UniqueName("Reader");
        readonly Server.Server writer;
        /// <summary>
        /// The fresh preferences folder, where the history and offline cache files are looked for.
        /// </summary>
        readonly string preferences;
        uint conf;

        public MessagesTests(LysKomServerFixture kom)
        {
            this.kom = kom;
            preferences = TestEnvironment.UseFreshPreferences();
            kom.CreatePerson(readerName, "pw");
            writer = kom.Login(LysKomServerFixture.AdminName);
        }

        /// <summary>The main window, logged in as the reader unless the remembered connection does it.</summary>
        MainForm Open(bool login = true)
        {
            // Passing null makes OpenMainForm add no view, so the second window depends on a
            // remembered connection.
            return KomTest.OpenMainForm(login ? kom.InfoFor(readerName, "pw") : null);
        }

        [Fact]
        public void ANewTextRaisesTheCountAndAMessageIsShownAndKept()
        {
            // Set before the window opens, so that incoming messages are written to
            // MessageHistory.txt.
            Options.SaveInstantMessageHistory = true;
            using (var form = Open())
            {
                var view = form.ActiveServerView;
                conf = KomTest.CreateConference(writer, view.Server);
                KomTest.Write(writer, conf, "News\nfresh");
                // ShownConferences pairs a conference number with its displayed unread count, here
                // "1" for the one new text.
                Assert.True(TestEnvironment.WaitFor(() => view.ShownConferences.Contains(new System.Collections.Generic.KeyValuePair<uint, string>(conf, "1"))));

                KomTest.Call(writer, new send_message_1 { recipient = view.Server.MyNumber, message = "Hej på dig" });
                string title = "Personal message from " + LysKomServerFixture.AdminName;
                Assert.True(TestEnvironment.WaitFor(() => Application.OpenForms.Cast<Form>().Any(f => f.Text == title)));
                Application.OpenForms.Cast<Form>().Single(f => f.Text == title).Close();
                string history = File.ReadAllText(Path.Combine(preferences, "MessageHistory.txt"));
                Assert.Contains(title, history);
                Assert.Contains("Hej på dig", history);
            }
        }

        [Fact]
        public void OfflineCacheAndOpenConnectionsComeBackAfterARestart()
        {
            Options.UseOfflineCache = true;
            Options.RememberConnections = true;
            uint text;
            using (var form = Open())
            {
                var server = form.ActiveServerView.Server;
                text = KomTest.Write(writer, KomTest.CreateConference(writer, server), "Kept\nfor later");
                Cache.Text read = null;
                // Fetching the text puts it in the cache. The callback sets read once the text
                // arrives.
                server.GetCompleteTextAsync(text, t => read = t);
                Assert.True(TestEnvironment.WaitFor(() => read != null));
                // Closing with both options on saves the cache and the open connection into the
                // preferences folder, which is what the checks below depend on.
                form.Close();
            }
            // Exactly one OfflineCache*.xml file means the cache was saved for the single
            // connection.
            Assert.Single(Directory.GetFiles(preferences, "OfflineCache*.xml"));
            // No login info is passed, so the view must come from the remembered connection. The
            // text is then checked through CachePeek.
            using (var form = Open(false))
            {
                var server = form.ServerViews.Single().Server;
                Assert.Equal(readerName, server.MyName);
                Assert.Contains(text, server.GetAllCachedTextNumbers());
                Assert.Equal("for later", server.CachePeek.Texts.Peek(text).TextContent);
            }
        }
    }
}
