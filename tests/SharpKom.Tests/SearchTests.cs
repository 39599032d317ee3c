/*
 * Runs searches in the Find texts window, opened from a server view logged in as Alice. The
 * constructor builds the data: Alice and Bob share one conference, and Alice alone is in another.
 * A random word appears in t1's subject, in upper case in t2's body, in t4 in the other
 * conference, and in the body of t5, which is a comment to t1; t3 lacks the word. Tests set
 * pickers, checkboxes and radio buttons by control name, click Find and compare the sorted text
 * numbers in the result list.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SharpKom.GUI;
using Xunit;

namespace SharpKom.Tests
{
    /// <summary>Find texts, opened through the Commands menu of a server view, on texts the test writes.</summary>
    [Collection("LysKOM server")]
    public class SearchTests
    {
        readonly LysKomServerFixture kom;
        /// <summary>
        /// A random word, so matches can only come from the texts this class writes.
        /// </summary>
        readonly string word = "zq" + Guid.NewGuid().ToString("N").Substring(0, 8);
        readonly string aliceName = KomTest.UniqueName("Alice");
        /// <summary>
        /// bob is Bob's person number, used as the author and user filter.
        /// </summary>
        readonly uint bob, conf, t1, t2, t3, t4, t5;

        public SearchTests(LysKomServerFixture kom)
        {
            this.kom = kom;
            TestEnvironment.UseFreshPreferences();
            kom.CreatePerson(aliceName, "pw");
            string bobName = KomTest.UniqueName("Bob");
            bob = kom.CreatePerson(bobName, "pw");
            var alice = kom.Login(aliceName, "pw");
            var bobServer = kom.Login(bobName, "pw");
            conf = KomTest.CreateConference(alice, alice, bobServer);
            uint other = KomTest.CreateConference(alice, alice);
            t1 = KomTest.Write(alice, conf, word + " in the subject\nbody");
            // The word is written in upper case here, yet the lower-case search still finds t2.
            t2 = KomTest.Write(bobServer, conf, "Second\nhas " + word.ToUpper() + " in the body");
            t3 = KomTest.Write(bobServer, conf, "Third\nnothing here");
            t4 = KomTest.Write(alice, other, word + "\nin another conference");
            t5 = KomTest.Write(bobServer, conf, "Re\n" + word, t1);
        }

        static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true).Single();
        }

        static uint[] Found(ListView list)
        {
            // Sorted, so the comparison does not depend on the order in which results arrive.
            return list.Items.Cast<SearchResultLVI>().Select(i => i.TextNo).OrderBy(n => n).ToArray();
        }

        /// <summary>Clicks Find and waits for exactly these texts (and a while more, for any late extra ones).</summary>
        static void AssertFinds(SearchTextsControl search, params uint[] expected)
        {
            var list = Find<ListView>(search, "lstSearchResponse");
            Find<Button>(search, "btnFind").PerformClick();
            // The first wait ends once the expected set appears. The second condition is never
            // true, so it simply waits 500 ms, and any later extra result would then fail the
            // final assert.
            TestEnvironment.WaitFor(() => Found(list).SequenceEqual(expected));
            TestEnvironment.WaitFor(() => false, 500);
            Assert.Equal(expected, Found(list));
        }

        static void Pick(SearchTextsControl search, string picker, uint confNo)
        {
            var p = Find<ConferencePicker>(search, picker);
            // Setting Conference starts a name lookup in the background, and validation is awaited
            // before the search uses the picker.
            p.Conference = confNo;
            Assert.True(TestEnvironment.WaitFor(() => p.IsAllValidated));
        }

        MainForm OpenSearch(out SearchTextsControl search)
        {
            var form = new MainForm();
            form.Show();
            form.AddServerView(kom.InfoFor(aliceName, "pw"));
            Assert.True(TestEnvironment.WaitFor(() => form.ActiveServerView != null));
            var commands = (ToolStripMenuItem)form.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "&Commands");
            commands.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "Find texts").PerformClick();
            // The Find window is the only dock content that is not a server view.
            var window = form.dockPanel.Contents.Single(c => !(c is ServerView));
            search = window.Controls.OfType<SearchTextsControl>().Single();
            return form;
        }

        [Fact]
        public void AConferenceSearchFindsTheTextsWithTheWordTheAuthorFilterNarrowsItAndAResultOpens()
        {
            SearchTextsControl search;
            using (var form = OpenSearch(out search))
            {
                Pick(search, "rcptConfPicker", conf);
                // Picking a recipient conference switches the search scope to that conference.
                Assert.True(Find<RadioButton>(search, "radioSpecificConference").Checked);
                Find<TextBox>(search, "txtFindText").Text = word;
                // t4 is excluded because it is in the other conference, and t3 because it lacks
                // the word.
                AssertFinds(search, t1, t2, t5);
                // Unchecking chkText leaves a subject-only search. t1 has the word in its subject,
                // while t2 and t5 have it only in the body.
                Find<CheckBox>(search, "chkText").Checked = false;
                AssertFinds(search, t1);

                Find<CheckBox>(search, "chkText").Checked = true;
                Pick(search, "authConfPicker", bob);
                Assert.True(Find<CheckBox>(search, "chkAuthor").Checked);
                // The author filter keeps Bob's two texts that contain the word.
                AssertFinds(search, t2, t5);
                var list = Find<ListView>(search, "lstSearchResponse");
                list.Items[1].Selected = true;
                // OnItemActivate is protected. Invoking it acts like activating the selected
                // result, which makes the server view show that text.
                typeof(ListView).GetMethod("OnItemActivate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { EventArgs.Empty });
                Assert.Equal(((SearchResultLVI)list.Items[1]).TextNo, form.ActiveServerView.CurrentTextNo);
            }
        }

        [Fact]
        public void TheLastTextsOfAUserAndOfTheServerAreTheNewestOnes()
        {
            SearchTextsControl search;
            using (var form = OpenSearch(out search))
            {
                var last = Find<NumericUpDown>(search, "numericLastNumberOfTexts");
                // With a limit of 2 and Bob as user, the two newest of Bob's texts t2, t3 and t5
                // are t3 and t5.
                last.Value = 2;
                Pick(search, "fromUserConfPicker", bob);
                Assert.True(Find<RadioButton>(search, "radioSpecificUser").Checked);
                AssertFinds(search, t3, t5);

                Find<TextBox>(search, "txtFindText").Text = word;
                // At the maximum, the limit cuts nothing, so every text with the word is found
                // server-wide, including t4 in the other conference.
                last.Value = last.Maximum;
                Find<RadioButton>(search, "radioAllTexts").Checked = true;
                AssertFinds(search, t1, t2, t4, t5);
            }
        }
    }
}
