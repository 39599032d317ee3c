// Stand-in for the MessageTreeControl library, its display strategy (the control that shows one message
// in full, the centre message of the tree) and the painter of header lines.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WhelkMud.WindowOutput;

namespace MessageTreeControl
{
    /// <summary>
    /// Shows one message in full. A plain instance shows the content's header lines and creation time above a
    /// read-only <see cref="ExtendedRichTextBox"/> with its MessageText; these controls are made on first use.
    /// A derived strategy with controls of its own overrides:
    /// <list type="bullet">
    /// <item><see cref="SetContent"/>: show the content, nothing for null. It may come on any thread (marshal
    /// to the UI thread), and again for the same content once it has loaded; follow its ContentChanged
    /// (raised on any thread) to stay current.</item>
    /// <item><see cref="TextArea"/>: the control holding the text. The defaults of TryScroll, ScrollAtEnd and
    /// HasTextAreaFocus use it when it is a RichTextBox; those of DisplayRot13 (LastRot13Mode) and
    /// DisplayDiff (LastDetectedDiffMode AppendDiff / NoCheck, after the strategy's own SetCompareText)
    /// when it is an ExtendedRichTextBox. Override them for other controls.</item>
    /// <item><see cref="IsHeaderLineContentInside"/>: what its header shows at a point.</item>
    /// </list>
    /// </summary>
    public class MessageDisplayStrategy : UserControl
    {
        private readonly List<KeyValuePair<IHeaderLineContent, RectangleF>> headerHits = new List<KeyValuePair<IHeaderLineContent, RectangleF>>();
        private Panel header;
        private ExtendedRichTextBox view;
        private IMessageContent content;
        private string shownText;
        private bool displayDiff, displayRot13;

        /// <summary>Shows a message, or nothing for null; may be called on any thread.</summary>
        public virtual void SetContent(IMessageContent newContent)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<IMessageContent>(SetContent), newContent);
                return;
            }
            if (content != null)
                content.ContentChanged -= ContentChanged;
            content = newContent;
            if (content != null)
                content.ContentChanged += ContentChanged;
            ShowContent();
        }

        public virtual Control TextArea
        {
            get
            {
                if (view == null)
                {
                    view = new ExtendedRichTextBox { Dock = DockStyle.Fill, ReadOnly = true, BackColor = SystemColors.Window, BorderStyle = BorderStyle.None, Font = new Font(FontFamily.GenericMonospace, 9.75f) };
                    view.LastRot13Mode = displayRot13 ? ExtendedRichTextBox.Rot13Mode.Rot13 : ExtendedRichTextBox.Rot13Mode.NoRot13;
                    header = new Panel { Dock = DockStyle.Top };
                    header.Paint += PaintHeader;
                    Controls.AddRange(new Control[] { view, header });
                }
                return view;
            }
        }

        /// <summary>Scrolls the text down a page (the last line shown becomes the first); false when its end is in view.</summary>
        public virtual bool TryScroll()
        {
            var box = TextArea as RichTextBox;
            if (box == null || ScrollAtEnd)
                return false;
            int top = box.GetLineFromCharIndex(box.GetCharIndexFromPosition(new Point(1, 1)));
            int line = box.GetLineFromCharIndex(box.GetCharIndexFromPosition(new Point(1, box.ClientSize.Height - 2)));
            box.Select(box.TextLength, 0);
            box.ScrollToCaret();
            box.Select(Math.Max(0, box.GetFirstCharIndexFromLine(Math.Max(line, top + 1))), 0);
            box.ScrollToCaret();
            return true;
        }

        public virtual bool ScrollAtEnd
        {
            get
            {
                var box = TextArea as RichTextBox;
                return box == null || box.TextLength == 0 || box.GetPositionFromCharIndex(box.TextLength - 1).Y + box.Font.Height <= box.ClientSize.Height;
            }
        }

        /// <summary>Shows or hides the marks of the visual diff.</summary>
        public virtual bool DisplayDiff
        {
            get { return displayDiff; }
            set
            {
                displayDiff = value;
                var box = TextArea as ExtendedRichTextBox;
                if (box != null)
                    box.LastDetectedDiffMode = value ? ExtendedRichTextBox.VisualDiffMode.AppendDiff : ExtendedRichTextBox.VisualDiffMode.NoCheck;
            }
        }

        public virtual bool DisplayRot13
        {
            get { return displayRot13; }
            set
            {
                displayRot13 = value;
                var box = TextArea as ExtendedRichTextBox;
                if (box != null)
                    box.LastRot13Mode = value ? ExtendedRichTextBox.Rot13Mode.Rot13 : ExtendedRichTextBox.Rot13Mode.NoRot13;
            }
        }

        /// <summary>Whether the text area has the focus; true focuses it, false takes the focus from it.</summary>
        public virtual bool HasTextAreaFocus
        {
            get { return TextArea.ContainsFocus; }
            set
            {
                if (value)
                    TextArea.Focus();
                else if (TextArea.ContainsFocus && FindForm() != null)
                    FindForm().ActiveControl = null;
            }
        }

        /// <summary>The header line content shown at a point in this control's client coordinates, or null.</summary>
        public virtual IHeaderLineContent IsHeaderLineContentInside(Point location)
        {
            var point = header == null ? Point.Empty : header.PointToClient(PointToScreen(location));
            return headerHits.Where(h => h.Value.Contains(point)).Select(h => h.Key).FirstOrDefault();
        }

        private void ContentChanged(object sender, EventArgs e)
        {
            if (IsHandleCreated && !IsDisposed)
                BeginInvoke(new Action(ShowContent));
        }

        private void ShowContent()
        {
            if (TextArea != view)
                return;
            string text = content == null ? "" : content.MessageText ?? "";
            if (text != shownText)
                view.Text = shownText = text;
            header.Invalidate();
        }

        private void PaintHeader(object sender, PaintEventArgs e)
        {
            headerHits.Clear();
            if (content == null)
                return;
            string time = content.CreationTime == default(DateTime) ? "" : content.CreationTime.ToString("yyyy-MM-dd HH:mm");
            float timeWidth = e.Graphics.MeasureString(time, Font).Width;
            e.Graphics.DrawString(time, Font, SystemBrushes.ControlText, header.Width - timeWidth - 4, 4);
            float bottom = HeaderPainter.Paint(e.Graphics, content.HeaderLines, new RectangleF(4, 4, Math.Max(20, header.Width - timeWidth - 16), 10000), Font, headerHits);
            header.Height = (int)bottom + 5;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && content != null)
                content.ContentChanged -= ContentChanged;
            base.Dispose(disposing);
        }
    }

    /// <summary>Draws header lines: the caption, then the contents side by side, wrapping to more rows.</summary>
    internal static class HeaderPainter
    {
        internal static float Paint(Graphics g, ReadOnlyCollection<IHeaderLine> lines, RectangleF area, Font font, List<KeyValuePair<IHeaderLineContent, RectangleF>> hits)
        {
            hits.Clear();
            float y = area.Top, rowHeight = font.GetHeight(g);
            if (lines == null || lines.Count == 0)
                return y;
            float left = area.Left + 4 + Math.Min(area.Width / 3, lines.Max(l => g.MeasureString(l.LineCaption ?? "", font).Width));
            using (var linkFont = new Font(font, FontStyle.Underline))
            using (var italicFont = new Font(font, FontStyle.Underline | FontStyle.Italic))
            using (var noWrap = new StringFormat(StringFormatFlags.NoWrap) { Trimming = StringTrimming.EllipsisCharacter })
            {
                foreach (var line in lines.TakeWhile(l => y + rowHeight <= area.Bottom))
                {
                    g.DrawString(line.LineCaption, font, SystemBrushes.GrayText, new RectangleF(area.Left, y, left - area.Left - 4, rowHeight), noWrap);
                    bool link = line.ShowContentAsLinks || line.ShowContentAsItalicLinks;
                    Font contentFont = line.ShowContentAsItalicLinks ? italicFont : link ? linkFont : font;
                    float x = left;
                    foreach (var item in line.LineContents)
                    {
                        float width = g.MeasureString(item.Content, contentFont).Width;
                        if (x + width > area.Right && x > left && y + 2 * rowHeight <= area.Bottom)
                        {
                            x = left;
                            y += rowHeight;
                        }
                        var bounds = new RectangleF(x, y, Math.Max(0, Math.Min(width, area.Right - x)), rowHeight);
                        g.DrawString(item.Content, contentFont, item.SpecialTextColor ?? (link ? Brushes.Blue : SystemBrushes.ControlText), bounds, noWrap);
                        hits.Add(new KeyValuePair<IHeaderLineContent, RectangleF>(item, bounds));
                        x += width + 6;
                    }
                    y += rowHeight;
                }
            }
            return y;
        }
    }
}
