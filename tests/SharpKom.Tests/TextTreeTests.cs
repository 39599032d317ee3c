/*
 * Checks navigation through a comment thread in a server view logged in to the private lyskomd:
 * the arrow and Home keys and the menu commands in the classic view, and the thread tree view
 * built around the current text. The constructor writes a thread of six texts plus a second
 * two-text thread into a new conference, so each test starts from a fixed shape. Open adds a
 * server view to a shown main form, Key delivers key releases through Control.OnKeyUp by
 * reflection, and WalksTo and Stays wait for the view's current text or status message.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MessageTreeControl;
using SharpKom.GUI;
using Xunit;

namespace SharpKom.Tests
{
    /// <summary>Walking the comment tree and the thread tree view, in a server view on the private lyskomd.</summary>
    [Collection("LysKOM server")]
    public class TextTreeTests
    {
        readonly LysKomServerFixture kom;
        /// <summary>
        /// Text numbers of the thread drawn below, assigned by the server in the order the texts
        /// are written.
        /// </summary>
        readonly uint root, a, a1, a2, b, b1, other;

        // root ─┬─ a ─┬─ a1
        //       │     └─ a2
        //       └─ b ─── b1        (and another thread in the same conference)
        public TextTreeTests(LysKomServerFixture kom)
        {
            this.kom = kom;
            TestEnvironment.UseFreshPreferences();
            var writer = kom.Login(LysKomServerFixture.AdminName);
            uint conf = KomTest.CreateConference(writer);
            root = KomTest.Write(writer, conf, "Root\nthe first text");
            a = KomTest.Write(writer, conf, "A\ncomment a", root);
            b = KomTest.Write(writer, conf, "B\ncomment b", root);
            // The writing order interleaves the branches, so b1 gets a lower number than a2; tree
            // order comes from the comment links, not from the numbers.
            a1 = KomTest.Write(writer, conf, "A1\ncomment a1", a);
            b1 = KomTest.Write(writer, conf, "B1\ncomment b1", b);
            a2 = KomTest.Write(writer, conf, "A2\ncomment a2", a);
            other = KomTest.Write(writer, conf, "Other\nanother thread");
            KomTest.Write(writer, conf, "Re: Other\nits comment", other);
        }

        MainForm Open()
        {
            var form = new MainForm { Size = new System.Drawing.Size(1000, 700) };
            form.Show();
            form.AddServerView(kom.InfoFor(LysKomServerFixture.AdminName, LysKomServerFixture.AdminPassword));
            // The wait ends once the form reports an active server view.
            Assert.True(TestEnvironment.WaitFor(() => form.ActiveServerView != null));
            return form;
        }

        static void Click(MainForm form, string text)
        {
            // The Commands menu and its items are found by their English captions, which relies on
            // UseFreshPreferences setting en-US.
            var commands = (ToolStripMenuItem)form.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "&Commands");
            commands.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == text).PerformClick();
        }

        /// <summary>A key released in a text view, as the view gets it in navigation mode.</summary>
        static void Key(Control view, Keys key)
        {
            // OnKeyUp is protected on Control, so it is invoked by reflection to raise KeyUp the
            // way a real key release would.
            typeof(Control).GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, new object[] { new KeyEventArgs(key) });
        }

        static void WalksTo(ServerView view, uint expected)
        {
            // On timeout the failure message shows the text reached and the one expected.
            Assert.True(TestEnvironment.WaitFor(() => view.CurrentTextNo == expected), "at " + view.CurrentTextNo + ", not " + expected);
        }

        static void Stays(ServerView view, string status)
        {
            // The current text is recorded first; the status format receives its number, and the
            // text must not change.
            uint at = view.CurrentTextNo;
            Assert.True(TestEnvironment.WaitFor(() => view.Status == string.Format(status, at)), view.Status);
            Assert.Equal(at, view.CurrentTextNo);
        }

        [Fact]
        public void TheKeysAndGoToRootWalkTheTreeAndStayWhenThereIsNoSuchText()
        {
            using (var form = Open())
            {
                var view = form.ActiveServerView;
                var classic = view.Controls.Find("ClassicMessageView", true).Cast<ClassicMessageView>().Single(c => c.Visible);
                view.SetNewText(a2);
                // Right goes to the next text at the same depth across branches: the depth-two
                // texts in tree order are a1, a2, b1, so from a2 it reaches b1.
                Key(classic, Keys.Right);
                WalksTo(view, b1);
                Key(classic, Keys.Right);
                // b1 is the last text at depth two, so the view stays and reports that.
                Stays(view, "No text comes after {0} at its depth in the thread.");
                // Left walks the same depth backwards: b1 to a2, then a2 to a1.
                Key(classic, Keys.Left);
                WalksTo(view, a2);
                Key(classic, Keys.Left);
                WalksTo(view, a1);
                Key(classic, Keys.Left);
                Stays(view, "No text comes before {0} at its depth in the thread.");
                // Up goes to the text a1 comments.
                Key(classic, Keys.Up);
                WalksTo(view, a);
                // At depth one, Right from a reaches its sibling b.
                Key(classic, Keys.Right);
                WalksTo(view, b);
                // Down goes to the first comment of b.
                Key(classic, Keys.Down);
                WalksTo(view, b1);
                Key(classic, Keys.Down);
                Stays(view, "Text {0} has no comments.");
                // The menu command jumps straight from b1 to the thread's root.
                Click(form, "Go to root text");
                WalksTo(view, root);
                Key(classic, Keys.Home);
                Stays(view, "Text {0} is the root of its thread.");
                // At the root, Home and Up both stay, each with its own status message.
                Key(classic, Keys.Up);
                Stays(view, "Text {0} comments no text.");
                // History goes back to b1, the text shown before the jump to the root.
                view.NavigateBackTextHistory();
                Assert.Equal(b1, view.CurrentTextNo);
            }
        }

        static uint No(Tree<MessageTreeControl.Message> node)
        {
            // Each tree node carries a SharpKomMessageContent holding the text number.
            return ((SharpKomMessageContent)node.Value.MessageContent).TextNo;
        }

        static string Shape(Tree<MessageTreeControl.Message> node)
        {
            // Renders a subtree as number(children...): with root 5, a 6, b 7, a1 8, b1 9 and a2
            // 10 the thread gives 5(6(8 10) 7(9)).
            return No(node) + (node.Children.Count == 0 ? "" : "(" + string.Join(" ", node.Children.Select(Shape)) + ")");
        }

        [Fact]
        public void TheTreeViewBuildsTheThreadAroundTheCurrentTextAndWalksWithItsKeys()
        {
            using (var form = Open())
            {
                var view = form.ActiveServerView;
                view.SetNewText(a2);
                Click(form, "Thread tree view");
                Assert.True(view.IsTreeViewShown);
                var tree = view.Controls.Find("MessageTreeControlWrapper", true).Cast<MessageTreeControlWrapper>().Single();
                // rootNode is the wrapper's private model, read by reflection to see the tree it
                // built.
                var model = typeof(MessageTreeControlWrapper).GetField("rootNode", BindingFlags.Instance | BindingFlags.NonPublic);
                string expected = string.Format("{0}({1}({2} {3}) {4}({5}))", root, a, a1, a2, b, b1);
                System.Func<string> shown = () =>
                {
                    var top = (Tree<MessageTreeControl.Message>)model.GetValue(tree);
                    // The model's top node must hold exactly one child, the thread's root;
                    // anything else yields an empty string so the wait keeps polling.
                    return top == null || top.Children.Count != 1 ? "" : Shape(top.Children[0]);
                };
                Assert.True(TestEnvironment.WaitFor(() => shown() == expected), shown());
                // The tree is centred on the text that was current when it opened.
                Assert.Equal(a2, ((SharpKomMessageContent)tree.CurrentCenterMessage.MessageContent).TextNo);

                // In the tree, Left moves from a2 to its parent a and Down then moves from a to
                // its sibling b; the server view's current text follows each move.
                Key(tree, Keys.Left);
                WalksTo(view, a);
                Assert.True(TestEnvironment.WaitFor(() => ((SharpKomMessageContent)tree.CurrentCenterMessage.MessageContent).TextNo == a));
                Key(tree, Keys.Down);
                WalksTo(view, b);

                // Switching to a text of the other thread rebuilds the tree around it.
                view.SetNewText(other);
                Assert.True(TestEnvironment.WaitFor(() => shown().StartsWith(other + "(")), shown());
                // The same menu command toggles the tree view off again.
                Click(form, "Thread tree view");
                Assert.False(view.IsTreeViewShown);
                Assert.False(tree.Visible);
            }
        }
    }
}
