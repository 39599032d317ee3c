/*
 * Draws one text as a header plus a read-only body, redrawing on the UI thread whenever the
 * content object, its loaded text or the font option changes. SetContent moves the change
 * subscription to the new content and posts ShowContent, which does not re-enter and repeats
 * Render until no change arrived during a pass. Render refreshes the header and starts the
 * diff-parent lookup only when the text number changes. It refills the body only when the text or
 * number differs from what was last shown. Clicked links open another text, a person's
 * presentation, or go to the shell.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using MessageTreeControl;
using SharpKom.Requests;
using SharpKom.Server;
using SharpKom.Types;
using WhelkMud.WindowOutput;

namespace SharpKom.GUI
{
    /// <summary>
    /// Shows one text in full: a SharpKomMessageHeader above a read-only ExtendedRichTextBox with the body
    /// (links marked by ExternalProtocolChecker, rot13, the visual diff against the text it comments when
    /// that text has the same author), in a fixed-width font while Options.UseFixedFont is on.
    /// </summary>
    public class SharpKomMessageDisplayStrategy : MessageDisplayStrategy
    {
        /// <summary>
        /// Both fonts are static and shared by every instance; the constructor and the font-change
        /// handler choose between them.
        /// </summary>
        private static readonly Font fixedFont = new Font("Courier New", 10f);
        private static readonly Font variableFont = new Font(FontFamily.GenericSansSerif, 10f);
        /// <summary>
        /// A text-number link is a bare number of six to eight digits: "123456" matches, "12345"
        /// and "123456789" do not.
        /// </summary>
        private static readonly Regex textNoLink = new Regex(@"^\d{6,8}$");
        /// <summary>
        /// The number group may be empty, as in "&lt;person&gt;"; ShowPresentation then finds no
        /// number and does nothing.
        /// </summary>
        private static readonly Regex personLink = new Regex(@"^<person\s*(\d*)>$", RegexOptions.IgnoreCase);
        // only web, mail and spotify addresses go to the shell: a text's link must not start a local file or program
        private static readonly Regex shellLink = new Regex(@"^(https?://|ftp://|mailto:|spotify:|www\.)", RegexOptions.IgnoreCase);

        /// <summary>
        /// Set when the instance is constructed, so Post treats the constructing thread as the UI
        /// thread.
        /// </summary>
        private readonly Thread uiThread = Thread.CurrentThread;
        private readonly SharpKomMessageHeader header = new SharpKomMessageHeader { Dock = DockStyle.Top };
        private readonly ExtendedRichTextBox body = new ExtendedRichTextBox { Dock = DockStyle.Fill, ReadOnly = true, BorderStyle = BorderStyle.None, BackColor = SystemColors.Window };
        private SharpKomMessageContent content;
        private string shownText, compareText;
        /// <summary>
        /// headerNo is what the header shows, shownNo and shownText what the body shows, and
        /// compareNo the text that compareText is the diff parent of.
        /// </summary>
        private uint shownNo, headerNo, compareNo;
        /// <summary>
        /// showing marks a Render in progress; again records that a redraw was asked for during it.
        /// </summary>
        private bool showing, again;

        public SharpKomMessageDisplayStrategy()
        {
            body.Font = Options.UseFixedFont ? fixedFont : variableFont;
            body.LinkClicked += body_LinkClicked;
            Controls.Add(body);
            Controls.Add(header);
            DisplayDiff = Options.ShowDiffmarkersByDefault;
            Options.UseFixedFontChanged += Options_UseFixedFontChanged;
        }

        /// <summary>Shows a SharpKomMessageContent (others show nothing), or nothing for null; any thread.</summary>
        public override void SetContent(IMessageContent newContent)
        {
            var next = newContent as SharpKomMessageContent;
            // Only a different content object is resubscribed, so setting the same content twice
            // adds no second handler.
            if (next != content)
            {
                if (content != null)
                    content.ContentChanged -= content_ContentChanged;
                content = next;
                if (next != null)
                    next.ContentChanged += content_ContentChanged;
            }
            // Posted even for the same content, so setting it again still redraws a text that has
            // changed.
            Post(ShowContent);
        }

        public override Control TextArea
        {
            get { return body; }
        }

        public override IHeaderLineContent IsHeaderLineContentInside(Point location)
        {
            // Moves the point from this control's coordinates into the header's by subtracting the
            // header's offset.
            return header.IsHeaderLineContentInside(new Point(location.X - header.Left, location.Y - header.Top));
        }

        /// <summary>Runs the action on the UI thread: now if on it, else later (at once when the handle comes).</summary>
        private void Post(Action action)
        {
            // Off the UI thread before the handle exists, the action is dropped; OnHandleCreated
            // then draws the current content.
            if (Thread.CurrentThread == uiThread)
                action();
            else if (IsHandleCreated && !IsDisposed)
                BeginInvoke(action);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Clearing shownText makes Render refill the body even when the text is unchanged.
            shownText = null;
            ShowContent();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            body.Focus();
        }

        private void content_ContentChanged(object sender, EventArgs e)
        {
            // Events from content that has since been replaced are ignored.
            if (sender == content)
                Post(ShowContent);
        }

        private void Options_UseFixedFontChanged(object sender, EventArgs e)
        {
            Post(delegate
            {
                body.Font = Options.UseFixedFont ? fixedFont : variableFont;
                shownText = null;
                ShowContent();
            });
        }

        // Reading MessageText may load the text and come back here (LoadingDone): that runs once more after.
        private void ShowContent()
        {
            if (IsDisposed)
                return;
            // A call made while Render runs only sets again, and the loop below then renders once
            // more.
            if (showing)
            {
                again = true;
                return;
            }
            showing = true;
            try
            {
                do
                {
                    again = false;
                    Render();
                }
                while (again);
            }
            finally
            {
                // Cleared in finally so an exception in Render does not block every later redraw.
                showing = false;
            }
        }

        private void Render()
        {
            SharpKomMessageContent c = content;
            uint textNo = c == null ? 0 : c.TextNo;
            // A reload of the same text skips this and only redoes the body.
            if (textNo != headerNo)
            {
                header.SetText(textNo, c == null ? null : c.ServerView);
                if (textNo != 0)
                    FindDiffParent(c.Server, textNo);
                headerNo = textNo;
            }
            // No content, or a text not loaded yet, shows as an empty body.
            string text = c == null ? "" : c.MessageText ?? "";
            if (text == shownText && textNo == shownNo)
                return;
            shownText = text;
            shownNo = textNo;
            // The body is cleared and rot13 turned off first, so the new text is set plainly; the
            // rot13 mode is applied again below.
            body.Text = "";
            body.LastRot13Mode = ExtendedRichTextBox.Rot13Mode.NoRot13;
            body.Text = text;
            // Made only for its effect on the body; the object is not kept.
            new ExternalProtocolChecker(body, new Dictionary<Regex, string>());
            // The diff is added only when the stored parent text belongs to this text; otherwise
            // FindDiffParent's callback adds it when it arrives.
            if (compareNo == textNo && compareText != null)
                body.SetCompareText(compareText, DisplayDiff ? ExtendedRichTextBox.VisualDiffMode.AppendDiff : ExtendedRichTextBox.VisualDiffMode.NoCheck);
            body.LastRot13Mode = DisplayRot13 ? ExtendedRichTextBox.Rot13Mode.Rot13 : ExtendedRichTextBox.Rot13Mode.NoRot13;
            body.Select(0, 0);
        }

        /// <summary>Looks for the text this one comments with the same author: its body is what the diff compares with.</summary>
        private void FindDiffParent(Server.Server server, uint textNo)
        {
            // Reset before the lookup so the previous text's parent is never compared with this
            // text.
            compareNo = 0;
            compareText = null;
            server.GetTextStatAsync(textNo, text => new DiffChecker(server, text, parent => Post(delegate
            {
                // Another text may be shown by the time this runs; the content.TextNo check drops
                // such late answers.
                if (parent.TextContent == null || content == null || content.TextNo != textNo)
                    return;
                compareNo = textNo;
                compareText = parent.TextContent;
                // If the body does not show this text yet, Render adds the diff when it gets to
                // it.
                if (shownNo == textNo && shownText != "")
                    body.SetCompareText(compareText, DisplayDiff ? ExtendedRichTextBox.VisualDiffMode.AppendDiff : ExtendedRichTextBox.VisualDiffMode.NoCheck);
            })));
        }

        // The body has no links of its own (no user-provided patterns), so a link is the text it shows:
        // rot13-encoded while the text is.
        private void body_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            // Rot13 is its own inverse, so applying it again turns the shown link back into the
            // text's own characters.
            string link = DisplayRot13 ? new string(e.LinkText.Select(Rot13).ToArray()) : e.LinkText;
            ServerView serverView = content == null ? null : content.ServerView;
            Match person = personLink.Match(link);
            // Checked in order: text number, then person, then shell; the first two need a server
            // view, and a person link never reaches the shell.
            if (serverView != null && textNoLink.IsMatch(link))
                serverView.SetNewText(uint.Parse(link));
            else if (serverView != null && person.Success)
                ShowPresentation(serverView, person.Groups[1].Value);
            else if (!person.Success && shellLink.IsMatch(link))
            {
                try
                {
                    Process.Start(link);
                }
                catch (Exception ex)
                {
                    SharpKomLog.Log("Could not open " + link + ": " + ex.Message);
                }
            }
        }

        private void ShowPresentation(ServerView serverView, string persNo)
        {
            uint no;
            if (!uint.TryParse(persNo, out no) || no == 0)
                return;
            // The reply comes off the UI thread, so SetNewText is posted back; a presentation of 0
            // opens nothing.
            var request = new get_conf_stat_10 { conf_no = (INT16)no };
            request.Complete += delegate
            {
                if (!request.error.isError && (uint)request.response.presentation != 0)
                    Post(() => serverView.SetNewText(request.response.presentation));
            };
            serverView.Server.Send(request);
        }

        private static char Rot13(char c)
        {
            // a is the base of the letter's case, or '\0' for any other character, which is
            // returned unchanged: 'n' gives 'a'+(13+13)%26 = 'a', and 'Z' gives 'A'+(25+13)%26 =
            // 'M'.
            char a = c >= 'a' && c <= 'z' ? 'a' : c >= 'A' && c <= 'Z' ? 'A' : '\0';
            return a == '\0' ? c : (char)(a + (c - a + 13) % 26);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Options raises a static event, so unsubscribing here keeps it from calling a
                // disposed view.
                Options.UseFixedFontChanged -= Options_UseFixedFontChanged;
                if (content != null)
                    content.ContentChanged -= content_ContentChanged;
                content = null;
            }
            base.Dispose(disposing);
        }
    }
}
