/*
 * Places a ClassicMessageView alone on a form, backed by a ServerView for a newly created person,
 * and checks what it shows for texts written on the private lyskomd. A single test takes a parent
 * text, its comment and a footnote through header and body display, the comments and commented
 * panels, rot13 and diff toggles, link colouring, the fixed-font option and the switch between
 * navigation and text mode. HeaderContents finds the header's drawn items by hit-testing a grid of
 * points, and ColorAt reads the colour of the first character of a substring in the body.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SharpKom.GUI;
using SharpKom.Requests;
using SharpKom.Server;
using SharpKom.Types;
using WhelkMud.WindowOutput;
using Xunit;

namespace SharpKom.Tests
{
    /// <summary>The classic text view on a private lyskomd: header, body, comments and footnotes, rot13, diff, links.</summary>
    [Collection("LysKOM server")]
    public class TextViewTests
    {
        readonly LysKomServerFixture kom;

        public TextViewTests(LysKomServerFixture kom)
        {
            this.kom = kom;
            TestEnvironment.UseFreshPreferences();
        }

        /// <summary>What the header drew (its contents found by hit-testing the last paint).</summary>
        static HashSet<string> HeaderContents(SharpKomMessageHeader header)
        {
            // Refresh repaints at once so the hit-test sees the current layout.
            header.Refresh();
            var found = new HashSet<string>();
            // Probes every 4 pixels across and 2 down, adding each hit once; a 200 by 20 header
            // takes 50 by 10 probes.
            for (int y = 0; y < header.Height; y += 2)
                for (int x = 0; x < header.Width; x += 4)
                {
                    var content = header.IsHeaderLineContentInside(new Point(x, y));
                    if (content != null)
                        found.Add(content.Content);
                }
            return found;
        }

        static int ColorAt(ExtendedRichTextBox body, string what)
        {
            // Selects a single character at the first occurrence; IndexOf returns -1 when the text
            // is absent, so callers wait until the body contains it.
            body.Select(body.Text.IndexOf(what), 1);
            return body.SelectionColor.ToArgb();
        }

        [Fact]
        public void ClassicViewShowsHeaderBodyCommentsRot13DiffLinksAndFootnotes()
        {
            // A random suffix keeps the person and conference names unique on the shared server.
            string id = Guid.NewGuid().ToString("N").Substring(0, 8), writerName = "Writer " + id, confName = "Conf " + id;
            kom.CreatePerson(writerName, "pw");
            var writer = kom.Login(writerName, "pw");
            uint conf = KomTest.Call(writer, new create_conf_10 { name = confName }).response;
            uint parent = KomTest.Write(writer, conf, "Subject line\nFirst paragraph.\n");
            // The comment repeats the parent's paragraph and adds a line containing a number, used
            // below for the link and diff colours.
            uint comment = KomTest.Write(writer, conf, "Re: Subject line\nFirst paragraph.\nSee 1234567 for more.\n", parent);

            // A separate login serves the view, apart from the writer session used for setup.
            var server = kom.Login(writerName, "pw");
            using (var mainForm = new MainForm())
            using (var form = new Form { Size = new Size(800, 600) })
            {
                var serverView = new ServerView(mainForm, server);
                var view = new ClassicMessageView { Dock = DockStyle.Fill };
                // The view asks for its server view through this event, and the handler supplies
                // the one built above.
                view.RequestServerView += (s, e) => e.Item = serverView;
                form.Controls.Add(view);
                form.Show();
                var strategy = view.Controls.OfType<SharpKomMessageDisplayStrategy>().Single();
                var header = strategy.Controls.OfType<SharpKomMessageHeader>().Single();
                var body = (ExtendedRichTextBox)strategy.TextArea;
                var comments = (Panel)view.Controls.Find("commentsPanel", false).Single();

                view.SetCurrentText(parent, null);
                // The first line is the subject and goes to the header, so the body holds only the
                // rest.
                Assert.True(TestEnvironment.WaitFor(() => body.Text == "First paragraph.\n"), "[" + body.Text + "]");
                Assert.True(TestEnvironment.WaitFor(() => HeaderContents(header).IsSupersetOf(new[] { writerName, confName, "Subject line" })), string.Join("|", HeaderContents(header)));
                // The comment appears as a mini display starting with K, its number and the
                // author, and includes its body text.
                Assert.True(TestEnvironment.WaitFor(() => comments.Controls.OfType<MiniTextDisplay>().Any(m => m.TextNo == comment
                    && m.Text.StartsWith("K" + comment + " by " + writerName) && m.Text.Contains("See 1234567"))), string.Join("|", comments.Controls.OfType<MiniTextDisplay>().Select(m => m.TextNo + ":" + m.Text)));

                view.DisplayRot13 = true;
                // Rot13 shifts each letter by 13 places and leaves the full stop and newline
                // alone.
                Assert.Equal("Svefg cnentencu.\n", body.Text);
                view.DisplayRot13 = false;
                Assert.Equal("First paragraph.\n", body.Text);

                view.SetCurrentText(comment, null);
                Assert.True(TestEnvironment.WaitFor(() => body.Text.Contains("See 1234567 for more.")), body.Text);
                // Only the number is coloured as a link, blue and underlined; the words around it
                // keep the body colour.
                Assert.Equal(body.ForeColor.ToArgb(), ColorAt(body, "See"));
                Assert.Equal(Color.Blue.ToArgb(), ColorAt(body, "1234567"));
                Assert.True(body.SelectionFont.Underline);
                Assert.NotEqual(Color.Blue.ToArgb(), ColorAt(body, "for more"));

                view.DisplayDiff = true;
                // With diff on, the line the comment adds to its parent turns green while the
                // repeated paragraph keeps the normal colour.
                Assert.True(TestEnvironment.WaitFor(() => ColorAt(body, "See") == Color.FromArgb(0, 128, 0).ToArgb()));
                Assert.Equal(body.ForeColor.ToArgb(), ColorAt(body, "First"));
                view.DisplayDiff = false;
                Assert.Equal(body.ForeColor.ToArgb(), ColorAt(body, "See"));

                string variable = body.Font.Name;
                Options.UseFixedFont = true;
                // Turning on the fixed font switches the body's font at once and keeps its text.
                Assert.NotEqual(variable, body.Font.Name);
                Assert.Contains("See 1234567 for more.", body.Text);
                Options.UseFixedFont = false;

                // after F2 (text mode) the arrows and Home are the text area's; after Escape they walk the texts again
                var processCmdKey = typeof(ClassicMessageView).GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic);
                var onKeyUp = typeof(Control).GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic);
                onKeyUp.Invoke(view, new object[] { new KeyEventArgs(Keys.F2) });
                Assert.True(TestEnvironment.WaitFor(() => !view.IsInNavigationMode));
                // In text mode ProcessCmdKey returns false for Right, leaving the key to the text
                // area; after Escape it handles the key again.
                Assert.False((bool)processCmdKey.Invoke(view, new object[] { new Message(), Keys.Right }));
                onKeyUp.Invoke(view, new object[] { new KeyEventArgs(Keys.Escape) });
                Assert.True(TestEnvironment.WaitFor(() => view.IsInNavigationMode));
                Assert.True((bool)processCmdKey.Invoke(view, new object[] { new Message(), Keys.Right }));

                // The footnote points at the parent through footnote_to, so the parent appears in
                // its commented panel.
                uint footnote = KomTest.Call(writer, new create_text_10
                {
                    text = "Note\nA footnote.",
                    misc_info = new[] { new Misc_Info_1 { Item = new Misc_Info_1.recipient { Item = conf } }, new Misc_Info_1 { Item = new Misc_Info_1.footnote_to { Item = parent } } },
                    aux_items = new Aux_Item_Input_10[0],
                }).response;
                var commented = (Panel)view.Controls.Find("commentedPanel", false).Single();
                // Both the footnote and the comment show the parent in the commented panel, marked
                // F for a footnote link and K for a comment link.
                foreach (var shown in new[] { Tuple.Create(footnote, "F"), Tuple.Create(comment, "K") })
                {
                    view.SetCurrentText(shown.Item1, null);
                    Assert.True(TestEnvironment.WaitFor(() => commented.Controls.OfType<MiniTextDisplay>().Any(m => m.Text.StartsWith(shown.Item2 + parent + " by "))));
                }
                view.Dispose();
                serverView.Dispose();
            }
        }
    }
}
