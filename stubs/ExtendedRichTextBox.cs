// Stand-in for WhelkMud.WindowOutput.ExtendedRichTextBox: a RichTextBox with a visual diff, rot13, links
// with a hidden target, line breaking at 70 while typing, spell checking (hunspell or aspell) and a context
// menu. Mono draws no back colours and has no hidden text (nor mixed font sizes on a line): marks are
// coloured text, and a link target is written in the back colour, invisible but taking its room.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace WhelkMud.WindowOutput
{
    public class ExtendedRichTextBox : RichTextBox
    {
        public enum VisualDiffMode { None, NoCheck, NoDiff, AppendDiff }

        public enum Rot13Mode { NoRot13, Rot13 }

        private const int LineLimit = 70;
        private static readonly Color DiffColor = Color.FromArgb(0, 128, 0);
        private static readonly HashSet<string> SkippedRtfGroups = new HashSet<string> { "fonttbl", "colortbl", "stylesheet", "info", "pict" };

        private sealed class Link
        {
            public int Start, Visible, Length;
            public string Target;
        }

        private readonly List<Link> links = new List<Link>();
        private string lastText = "", compareText;
        private VisualDiffMode diffMode;
        private Rot13Mode rot13Mode;
        private bool marked, internalChange, typed, baseLinkRaised, raisingLink;

        public ExtendedRichTextBox()
        {
            var menu = new ContextMenuStrip();
            var cut = new ToolStripMenuItem("Cut", null, delegate { Cut(); });
            var copy = new ToolStripMenuItem("Copy", null, delegate { Copy(); });
            var paste = new ToolStripMenuItem("Paste", null, delegate { SelectedText = Clipboard.GetText(); });
            var rot13 = new ToolStripMenuItem("Rot13 selected text", null, delegate { Rot13SelectedText(); });
            menu.Items.AddRange(new ToolStripItem[] { cut, copy, paste, new ToolStripMenuItem("Select all", null, delegate { SelectAll(); }), new ToolStripSeparator(), rot13 });
            menu.Opening += delegate
            {
                cut.Enabled = !ReadOnly && SelectionLength > 0;
                copy.Enabled = rot13.Enabled = SelectionLength > 0;
                paste.Enabled = !ReadOnly && Clipboard.ContainsText();
                // an owner that adds its own rot13 item (NewTextControl does) keeps only that one
                rot13.Visible = !menu.Items.OfType<ToolStripMenuItem>().Any(i => i != rot13 && i.Text.Replace("&", "").Equals(rot13.Text, StringComparison.OrdinalIgnoreCase));
            };
            ContextMenuStrip = menu;
        }

        /// <summary>When set, a line that grows past 70 characters while typing is broken at its last space.</summary>
        public bool LimitLineLength { get; set; }

        /// <summary>Result of the last diff check (NoDiff, AppendDiff) or NoCheck/None. Setting AppendDiff shows the marks again, anything else hides them.</summary>
        public VisualDiffMode LastDetectedDiffMode
        {
            get { return diffMode; }
            set
            {
                diffMode = value;
                ClearMarks();
                if (value == VisualDiffMode.AppendDiff && compareText != null)
                    MarkDiff();
            }
        }

        /// <summary>Rot13 shows the whole text rot13-encoded (formatting kept), NoRot13 plain.</summary>
        public Rot13Mode LastRot13Mode
        {
            get { return rot13Mode; }
            set
            {
                if (value == rot13Mode)
                    return;
                rot13Mode = value;
                if (TextLength > 0)
                    Rot13All();
            }
        }

        /// <summary>A new text, shown rot13-encoded while LastRot13Mode is Rot13; it drops the compare text and the links.</summary>
        public override string Text
        {
            get { return base.Text; }
            set
            {
                if (!internalChange)
                {
                    compareText = null;
                    links.Clear();
                    diffMode = VisualDiffMode.None;
                    marked = false;
                    if (rot13Mode == Rot13Mode.Rot13)
                        value = Rot13(value);
                }
                base.Text = value;
            }
        }

        /// <summary>
        /// Compares the shown text with an earlier one. AppendDiff (or NoDiff) colours the part that differs,
        /// usually what was appended, and sets LastDetectedDiffMode to AppendDiff or NoDiff; NoCheck or None clears the marks.
        /// </summary>
        public void SetCompareText(string compareText, VisualDiffMode mode)
        {
            this.compareText = compareText ?? "";
            LastDetectedDiffMode = mode == VisualDiffMode.NoDiff ? VisualDiffMode.AppendDiff : mode;
        }

        public void Rot13SelectedText()
        {
            int start = SelectionStart;
            string selected = SelectedText;
            Internal(() => SelectedText = Rot13(selected));
            Select(start, selected.Length);
        }

        /// <summary>Makes the selection a link (blue, underlined) to its own text, or plain text again.</summary>
        public void SetSelectionLink(bool link)
        {
            int start = SelectionStart, length = SelectionLength;
            links.RemoveAll(l => l.Start < start + length && start < l.Start + l.Length);
            if (link && length > 0)
                links.Add(new Link { Start = start, Visible = length, Length = length });
            else
                Format(start, length, ForeColor, Font);
            RestyleLinks();
            Select(start, length);
        }

        /// <summary>Inserts the text and the hidden "#" + hyperlink; a click on it raises LinkClicked with the hyperlink.</summary>
        public void InsertLink(string text, string hyperlink)
        {
            int start = SelectionStart, length = text.Length + 1 + hyperlink.Length;
            SelectionLength = 0;
            SelectedText = text + "#" + hyperlink;
            links.Add(new Link { Start = start, Visible = text.Length, Length = length, Target = hyperlink });
            RestyleLinks();
            Select(start + length, 0);
            SelectionFont = Font;
            SelectionColor = ForeColor;
        }

        /// <summary>Colours red the words hunspell or aspell does not know; their number, or -1 (told to the user) without a spell checker.</summary>
        public int CheckSpelling(string language)
        {
            string text = base.Text;
            string unknown = RunSpeller("hunspell", "-l -i utf-8 -d " + language, text) ?? RunSpeller("aspell", "--encoding=utf-8 --lang=" + language + " list", text);
            if (unknown == null)
            {
                MessageBox.Show(this, "No spell checker (hunspell or aspell) for \"" + language + "\" is installed.", "Check spelling");
                return -1;
            }
            var words = new HashSet<string>(unknown.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
            int start = SelectionStart, length = SelectionLength, count = 0;
            Restyle();
            foreach (Match m in Regex.Matches(text, @"\w+"))
                if (words.Contains(m.Value))
                {
                    Format(m.Index, m.Length, Color.Red, Font);
                    count++;
                }
            Select(start, length);
            SelectionColor = ForeColor;
            return count;
        }

        private static string RunSpeller(string program, string arguments, string text)
        {
            try
            {
                var info = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, StandardOutputEncoding = Encoding.UTF8 };
                using (var process = Process.Start(info))
                {
                    var output = process.StandardOutput.ReadToEndAsync();
                    process.StandardError.ReadToEndAsync();
                    using (var input = new System.IO.StreamWriter(process.StandardInput.BaseStream, new UTF8Encoding(false)))
                        input.Write(text);
                    return process.WaitForExit(15000) && process.ExitCode == 0 ? output.Result : null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string Rot13(string text)
        {
            return new string(text.Select(Rot13).ToArray());
        }

        private static char Rot13(char c)
        {
            char a = c >= 'a' && c <= 'z' ? 'a' : c >= 'A' && c <= 'Z' ? 'A' : '\0';
            return a == '\0' ? c : (char)(a + (c - a + 13) % 26);
        }

        // Rot13 of the whole text through its RTF, so that colours, fonts and links stay where they are.
        private void Rot13All()
        {
            int start = SelectionStart, length = SelectionLength, textLength = TextLength;
            Internal(() =>
            {
                Rtf = Rot13Rtf(Rtf);
                if (TextLength > textLength)
                {
                    // Mono's RTF round trip adds an empty last paragraph
                    Select(textLength, TextLength - textLength);
                    SelectedText = "";
                }
            });
            Select(start, length);
        }

        private static string Rot13Rtf(string rtf)
        {
            var result = new StringBuilder(rtf.Length);
            var outer = new Stack<bool>();
            bool skip = false, groupStart = false;
            for (int i = 0; i < rtf.Length; i++)
            {
                char c = rtf[i];
                int j = i + 1;
                if (c == '{')
                    outer.Push(skip);
                else if (c == '}')
                    skip = outer.Count > 0 && outer.Pop();
                else if (c == '\\' && j < rtf.Length && char.IsLetter(rtf[j]))
                {
                    while (j < rtf.Length && char.IsLetter(rtf[j]))
                        j++;
                    skip |= groupStart && SkippedRtfGroups.Contains(rtf.Substring(i + 1, j - i - 1));
                    while (j < rtf.Length && (char.IsDigit(rtf[j]) || (rtf[j] == '-' && char.IsLetter(rtf[j - 1]))))
                        j++;
                    if (j < rtf.Length && rtf[j] == ' ')
                        j++;
                }
                else if (c == '\\')
                {
                    skip |= groupStart && j < rtf.Length && rtf[j] == '*';
                    j = Math.Min(rtf.Length, j < rtf.Length && rtf[j] == '\'' ? j + 3 : j + 1);
                }
                else if (!skip)
                    c = Rot13(c);
                result.Append(j == i + 1 ? c.ToString() : rtf.Substring(i, j - i));
                groupStart = c == '{';
                i = j - 1;
            }
            return result.ToString();
        }

        private static void CommonEnds(string a, string b, out int prefix, out int suffix)
        {
            int common = Math.Min(a.Length, b.Length);
            for (prefix = 0; prefix < common && a[prefix] == b[prefix]; prefix++)
            {
            }
            for (suffix = 0; suffix < common - prefix && a[a.Length - 1 - suffix] == b[b.Length - 1 - suffix]; suffix++)
            {
            }
        }

        private void MarkDiff()
        {
            string shown = base.Text, earlier = rot13Mode == Rot13Mode.Rot13 ? Rot13(compareText) : compareText;
            int prefix, suffix;
            CommonEnds(shown, earlier, out prefix, out suffix);
            diffMode = shown == earlier ? VisualDiffMode.NoDiff : VisualDiffMode.AppendDiff;
            if (shown.Length - suffix <= prefix)
                return;
            int start = SelectionStart, length = SelectionLength;
            Select(prefix, shown.Length - suffix - prefix);
            SelectionColor = DiffColor;
            SelectionBackColor = Color.FromArgb(224, 255, 224);
            marked = true;
            RestyleLinks();
            Select(start, length);
        }

        private void ClearMarks()
        {
            if (!marked)
                return;
            marked = false;
            int start = SelectionStart, length = SelectionLength;
            Restyle();
            Select(start, length);
        }

        private void Restyle()
        {
            SelectAll();
            SelectionColor = ForeColor;
            SelectionBackColor = BackColor;
            RestyleLinks();
        }

        private void RestyleLinks()
        {
            var linkFont = new Font(Font, FontStyle.Underline);
            foreach (var link in links)
            {
                Format(link.Start, link.Visible, Color.Blue, linkFont);
                if (link.Length > link.Visible)
                    Format(link.Start + link.Visible, link.Length - link.Visible, BackColor, Font);
            }
        }

        private void Format(int start, int length, Color color, Font font)
        {
            Select(start, length);
            SelectionColor = color;
            SelectionFont = font;
        }

        // A change that keeps every character's place: the links stay as they are.
        private void Internal(Action change)
        {
            internalChange = true;
            try
            {
                change();
            }
            finally
            {
                internalChange = false;
            }
            lastText = base.Text;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            typed = !char.IsControl(e.KeyChar);
            base.OnKeyPress(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            bool wasTyped = typed;
            typed = false;
            if (!internalChange)
            {
                // links before an edit stay, those after it move, edited ones are dropped
                string now = base.Text;
                int prefix, suffix;
                CommonEnds(lastText, now, out prefix, out suffix);
                int end = lastText.Length - suffix;
                links.RemoveAll(l => l.Start + l.Length > prefix && l.Start < end);
                foreach (var link in links.Where(l => l.Start >= end))
                    link.Start += now.Length - lastText.Length;
                lastText = now;
                if (wasTyped && LimitLineLength)
                    BreakLongLine();
            }
            base.OnTextChanged(e);
        }

        private void BreakLongLine()
        {
            string text = base.Text;
            int caret = SelectionStart;
            int start = caret > 0 ? text.LastIndexOf('\n', Math.Min(caret, text.Length) - 1) + 1 : 0;
            for (int end = text.IndexOf('\n', start); (end < 0 ? text.Length : end) - start > LineLimit; end = text.IndexOf('\n', start))
            {
                int space = text.LastIndexOf(' ', start + LineLimit, LineLimit + 1);
                if (space <= start)
                    break;
                Select(space, 1);
                SelectedText = "\n";
                text = base.Text;
                start = space + 1;
            }
            Select(caret, 0);
        }

        private Link LinkAt(Point location)
        {
            if (links.Count == 0 || TextLength == 0)
                return null;
            int index = GetCharIndexFromPosition(location);
            Point at = GetPositionFromCharIndex(index);
            // Mono gives the character whose left edge is nearest, which is the next one for a click on a character's right half
            if (location.X < at.X && index > 0)
                at = GetPositionFromCharIndex(--index);
            Point next = index + 1 < TextLength ? GetPositionFromCharIndex(index + 1) : Point.Empty;
            int right = next.Y == at.Y && next.X > at.X ? next.X : at.X + Font.Height;
            if (location.X < at.X || location.X > right || location.Y < at.Y || location.Y > at.Y + Font.Height)
                return null;
            return links.FirstOrDefault(l => index >= l.Start && index < l.Start + l.Length);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            baseLinkRaised = false;
            base.OnMouseDown(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            var link = e.Button == MouseButtons.Left && SelectionLength == 0 && !baseLinkRaised ? LinkAt(e.Location) : null;
            if (link == null)
                return;
            raisingLink = true;
            OnLinkClicked(new LinkClickedEventArgs(link.Target ?? base.Text.Substring(link.Start, link.Visible)));
            raisingLink = false;
        }

        protected override void OnLinkClicked(LinkClickedEventArgs e)
        {
            // a URL found by DetectUrls is reported by the RichTextBox itself during the click
            baseLinkRaised |= !raisingLink;
            base.OnLinkClicked(e);
        }
    }
}
