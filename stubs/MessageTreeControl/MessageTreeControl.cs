// Stand-in for the MessageTreeControl library, its control: a thread drawn as a tree of message boxes
// (header lines and the start of the text), depth from left to right, on stripes alternating with the
// depth. The centre message gets a large box over which the first display strategy shows it in full;
// its ancestors share its row, so the path from the root leads straight to it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MessageTreeControl
{
    public class MessageTreeControl : UserControl
    {
        private const int BoxWidth = 230, BoxHeight = 118, GapX = 36, GapY = 14, Edge = 12;

        private readonly LinkedList<MessageDisplayStrategy> displayContext = new LinkedList<MessageDisplayStrategy>();
        private readonly VScrollBar vScroll = new VScrollBar { Dock = DockStyle.Right, Visible = false, SmallChange = 20 };
        private readonly HScrollBar hScroll = new HScrollBar { Dock = DockStyle.Bottom, Visible = false, SmallChange = 20 };
        private readonly Label infoLabel = new Label { Dock = DockStyle.Top, Visible = false, BackColor = SystemColors.Info, ForeColor = SystemColors.InfoText, Padding = new Padding(4) };
        private readonly Control sink = new Control { Size = Size.Empty };
        private readonly HashSet<Control> forwarded = new HashSet<Control>();
        private readonly List<Message> laidOut = new List<Message>();
        private readonly List<KeyValuePair<Message, Message>> edges = new List<KeyValuePair<Message, Message>>();
        private readonly List<Rectangle> columns = new List<Rectangle>();
        private readonly HashSet<IMessageContent> watched = new HashSet<IMessageContent>();
        private Tree<Message> tree;
        private Message center;
        private MessageDisplayStrategy hosted, defaultStrategy;
        private Color stripe1 = Color.FromArgb(246, 246, 246), stripe2 = Color.FromArgb(232, 237, 244);
        private string info;
        private bool showDiff, showRot13, infoShown, hShown, vShown;

        public MessageTreeControl()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
            vScroll.ValueChanged += delegate { Scrolled(); };
            hScroll.ValueChanged += delegate { Scrolled(); };
            // the keyboard focus in navigation mode: its keys are raised on this control
            Controls.AddRange(new Control[] { sink, hScroll, vScroll, infoLabel });
            Forward(sink);
        }

        /// <summary>The strategies that can show the centre message in full; the first one is used.</summary>
        public LinkedList<MessageDisplayStrategy> MessageDisplayContext
        {
            get { return displayContext; }
        }

        protected Control DefaultToolTipControl
        {
            get { return this; }
        }

        public Color StripeColor1
        {
            get { return stripe1; }
            set { stripe1 = value; Invalidate(); }
        }

        public Color StripeColor2
        {
            get { return stripe2; }
            set { stripe2 = value; Invalidate(); }
        }

        /// <summary>A note shown above the tree; null or empty for none.</summary>
        protected string infoMessage
        {
            get { return info; }
            set
            {
                info = value;
                if (InvokeRequired)
                    BeginInvoke(new Action(ShowInfo));
                else
                    ShowInfo();
            }
        }

        public Message CurrentCenterMessage
        {
            get { return center; }
        }

        /// <summary>True while the centre message's text area has the focus (edit mode); false gives the keys to the tree.</summary>
        public bool HasEditFocus
        {
            get { return center != null && hosted != null && hosted.Visible && hosted.HasTextAreaFocus; }
            set
            {
                if (value && center != null && Strategy().Visible)
                    hosted.HasTextAreaFocus = true;
                else
                    sink.Focus();
                Invalidate();
            }
        }

        public bool DisplayDiff
        {
            get { return showDiff; }
            set { showDiff = Strategy().DisplayDiff = value; }
        }

        public bool DisplayRot13
        {
            get { return showRot13; }
            set { showRot13 = Strategy().DisplayRot13 = value; }
        }

        /// <summary>Scrolls the centre message's text a page; false at its end or without a centre message.</summary>
        public bool TryScroll()
        {
            return center != null && Strategy().TryScroll();
        }

        public bool ScrollAtEnd
        {
            get { return center == null || Strategy().ScrollAtEnd; }
        }

        /// <summary>Shows a tree (its root may be a node without value over a forest) centred on one of its messages, or on none.</summary>
        public void SetMessageTree(Tree<Message> messageTree, Message centerMessage)
        {
            tree = messageTree;
            var contents = new HashSet<IMessageContent>(tree == null ? new IMessageContent[0] : tree.Select(m => m.MessageContent).Where(c => c != null));
            foreach (var content in watched.Except(contents))
                content.ContentChanged -= ContentChanged;
            foreach (var content in contents.Except(watched))
                content.ContentChanged += ContentChanged;
            watched.Clear();
            watched.UnionWith(contents);
            Center(centerMessage, true);
        }

        public void SetCenterMessage(Message centerMessage)
        {
            Center(centerMessage, centerMessage != center);
        }

        /// <summary>The message whose box is at a point in client coordinates, or null.</summary>
        public Message GetTouchingMessage(Point location)
        {
            var point = ToVirtual(location);
            return Viewport.Contains(location) ? laidOut.FirstOrDefault(m => m.Box.Contains(point)) : null;
        }

        internal IHeaderLineContent HeaderLineContentAt(Message message, Point location)
        {
            if (message == center && hosted != null && hosted.Visible)
                return hosted.IsHeaderLineContentInside(new Point(location.X - hosted.Left, location.Y - hosted.Top));
            var point = ToVirtual(location);
            return message.HeaderHits.Where(h => h.Value.Contains(point)).Select(h => h.Key).FirstOrDefault();
        }

        private void Center(Message message, bool changed)
        {
            if (changed)
            {
                if (center != null && center.MessageContent != null)
                    center.MessageContent.LoadingDone -= CenterLoaded;
                center = message;
                if (center != null && center.MessageContent != null)
                    center.MessageContent.LoadingDone += CenterLoaded;
                Strategy().SetContent(center == null ? null : center.MessageContent);
            }
            LayoutTree(true);
        }

        private void CenterLoaded(object sender, EventArgs e)
        {
            var message = center;
            if (message != null && message.MessageContent == sender)
                Strategy().SetContent(message.MessageContent);
        }

        private void ContentChanged(object sender, EventArgs e)
        {
            if (IsHandleCreated && !IsDisposed)
                BeginInvoke(new Action(Invalidate));
        }

        // The first strategy of MessageDisplayContext (a plain one while it is empty), hosted as a child.
        private MessageDisplayStrategy Strategy()
        {
            var wanted = displayContext.Count > 0 ? displayContext.First.Value : defaultStrategy ?? (defaultStrategy = new MessageDisplayStrategy());
            if (wanted != hosted)
            {
                if (hosted != null)
                    Controls.Remove(hosted);
                hosted = wanted;
                hosted.Visible = false;
                hosted.Dock = DockStyle.None;
                Controls.Add(hosted);
                hosted.SendToBack();
                Forward(hosted);
                hosted.DisplayDiff = showDiff;
                hosted.DisplayRot13 = showRot13;
                hosted.SetContent(center == null ? null : center.MessageContent);
                Scrolled();
            }
            return hosted;
        }

        private void ShowInfo()
        {
            infoShown = !string.IsNullOrEmpty(info);
            infoLabel.Text = info ?? "";
            infoLabel.Height = TextRenderer.MeasureText(infoLabel.Text, infoLabel.Font, new Size(Math.Max(50, ClientSize.Width - 8), 0), TextFormatFlags.WordBreak).Height + 8;
            infoLabel.Visible = infoShown;
            LayoutTree(false);
        }

        private Rectangle Viewport
        {
            get
            {
                int top = infoShown ? infoLabel.Height : 0;
                return new Rectangle(0, top, ClientSize.Width - (vShown ? vScroll.Width : 0), ClientSize.Height - top - (hShown ? hScroll.Height : 0));
            }
        }

        private Point ToVirtual(Point location)
        {
            return location - (Size)ToClient(Rectangle.Empty).Location;
        }

        private Rectangle ToClient(Rectangle box)
        {
            box.Offset(-hScroll.Value, Viewport.Y - vScroll.Value);
            return box;
        }

        private void LayoutTree(bool recenter)
        {
            laidOut.Clear();
            edges.Clear();
            columns.Clear();
            int rows = 0;
            if (tree != null)
            {
                var centerPath = new HashSet<Tree<Message>>();
                for (var node = tree.Nodes().FirstOrDefault(n => n.Value != null && n.Value == center); node != null; node = node.Parent)
                    centerPath.Add(node);
                Place(tree, 0, ref rows, centerPath);
            }
            int top = infoShown ? infoLabel.Height : 0, depth = laidOut.Count == 0 ? 0 : laidOut.Max(m => m.Column) + 1;
            int centerWidth = Math.Max(320, ClientSize.Width - SystemInformation.VerticalScrollBarWidth - 2 * (BoxWidth + GapX + Edge));
            int centerHeight = Math.Max(220, ClientSize.Height - top - SystemInformation.HorizontalScrollBarHeight - 2 * Edge);
            var widths = Enumerable.Repeat(BoxWidth, depth).ToArray();
            var heights = Enumerable.Repeat(BoxHeight, rows).ToArray();
            bool centered = laidOut.Contains(center);
            if (centered)
            {
                widths[center.Column] = centerWidth;
                heights[center.Row] = centerHeight;
            }
            var x = new int[depth + 1];
            var y = new int[rows + 1];
            x[0] = y[0] = Edge;
            for (int i = 0; i < depth; i++)
            {
                columns.Add(new Rectangle(x[i], 0, widths[i], 0));
                x[i + 1] = x[i] + widths[i] + GapX;
            }
            for (int i = 0; i < rows; i++)
                y[i + 1] = y[i] + heights[i] + GapY;
            foreach (var m in laidOut)
                m.Box = new Rectangle(x[m.Column], y[m.Row], m == center ? centerWidth : BoxWidth, m == center ? centerHeight : BoxHeight);
            var virtualSize = laidOut.Count == 0 ? Size.Empty : new Size(x[depth] - GapX + Edge, y[rows] - GapY + Edge);
            int height = ClientSize.Height - top;
            hShown = virtualSize.Width > ClientSize.Width;
            vShown = virtualSize.Height > height - (hShown ? hScroll.Height : 0);
            hShown = virtualSize.Width > ClientSize.Width - (vShown ? vScroll.Width : 0);
            var viewport = Viewport;
            Configure(hScroll, hShown, virtualSize.Width, viewport.Width, recenter && centered ? center.Box.X + center.Box.Width / 2 - viewport.Width / 2 : hScroll.Value);
            Configure(vScroll, vShown, virtualSize.Height, viewport.Height, recenter && centered ? center.Box.Y - Edge : vScroll.Value);
            Scrolled();
        }

        // Gives every message of the subtree a column (its depth) and a row, and returns the node's row:
        // that of its child on the way to the centre message, else of its first child, else a new one.
        private int Place(Tree<Message> node, int depth, ref int rows, HashSet<Tree<Message>> centerPath)
        {
            bool hasValue = node.Value != null;
            int row = -1, pathRow = -1;
            foreach (var child in node.Children)
            {
                int childRow = Place(child, hasValue ? depth + 1 : depth, ref rows, centerPath);
                if (childRow < 0)
                    continue;
                row = row < 0 ? childRow : row;
                pathRow = centerPath.Contains(child) ? childRow : pathRow;
                if (hasValue && child.Value != null)
                    edges.Add(new KeyValuePair<Message, Message>(node.Value, child.Value));
            }
            if (!hasValue)
                return row;
            var message = node.Value;
            message.Owner = this;
            message.Column = depth;
            message.Row = pathRow >= 0 ? pathRow : row >= 0 ? row : rows++;
            message.HeaderHits.Clear();
            laidOut.Add(message);
            return message.Row;
        }

        private static void Configure(ScrollBar bar, bool shown, int total, int visible, int value)
        {
            bar.Visible = shown;
            bar.Maximum = Math.Max(0, total - 1);
            bar.LargeChange = Math.Max(1, visible);
            SetScroll(bar, shown ? value : 0);
        }

        private static void SetScroll(ScrollBar bar, int value)
        {
            bar.Value = Math.Max(0, Math.Min(bar.Maximum - bar.LargeChange + 1, value));
        }

        private void Scrolled()
        {
            bool show = laidOut.Contains(center);
            if (show)
                Strategy().Bounds = Rectangle.Inflate(ToClient(center.Box), -1, -1);
            if (hosted != null)
                hosted.Visible = show;
            Invalidate();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (infoShown)
                ShowInfo();
            LayoutTree(true);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            ScrollBar bar = (ModifierKeys & Keys.Shift) != 0 || !vShown ? (ScrollBar)hScroll : vScroll;
            if (bar.Visible)
                SetScroll(bar, bar.Value - e.Delta * 3 * bar.SmallChange / 120);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            sink.Focus();
            base.OnMouseDown(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // drawn in the tree's own coordinates, so the header hits are recorded in them
            var g = e.Graphics;
            var viewport = Viewport;
            g.SetClip(viewport);
            g.TranslateTransform(-hScroll.Value, viewport.Y - vScroll.Value);
            for (int i = 0; i < columns.Count; i++)
                using (var brush = new SolidBrush(i % 2 == 0 ? stripe1 : stripe2))
                    g.FillRectangle(brush, columns[i].X - GapX / 2, vScroll.Value, columns[i].Width + GapX, viewport.Height);
            foreach (var edge in edges)
            {
                Rectangle from = edge.Key.Box, to = edge.Value.Box;
                int middle = columns[edge.Key.Column].Right + GapX / 2;
                g.DrawLines(Pens.DimGray, new[] { new Point(from.Right, from.Y + 12), new Point(middle, from.Y + 12), new Point(middle, to.Y + 12), new Point(to.X, to.Y + 12) });
            }
            foreach (var message in laidOut)
            {
                if (message == center && hosted != null && hosted.Visible)
                    using (var pen = new Pen(SystemColors.Highlight, 3))
                        g.DrawRectangle(pen, Rectangle.Inflate(message.Box, 1, 1));
                else if (ToClient(message.Box).IntersectsWith(e.ClipRectangle))
                    DrawBox(g, message, message.Box);
            }
        }

        private void DrawBox(Graphics g, Message message, Rectangle box)
        {
            var content = message.MessageContent;
            using (var brush = new SolidBrush(content == null || content.BackColor.A == 0 ? SystemColors.Window : content.BackColor))
                g.FillRectangle(brush, box);
            g.DrawRectangle(Pens.DarkGray, box);
            if (content == null)
                return;
            if (content.ColorMarker.HasValue)
                using (var brush = new SolidBrush(content.ColorMarker.Value))
                    g.FillRectangle(brush, box.X + 1, box.Y + 1, 5, box.Height - 1);
            float bottom = HeaderPainter.Paint(g, content.HeaderLines, new RectangleF(box.X + 9, box.Y + 3, box.Width - 13, box.Height / 2), Font, message.HeaderHits);
            g.DrawLine(Pens.Silver, box.X + 9, bottom + 1, box.Right - 4, bottom + 1);
            string text = content.MessageText ?? "";
            using (var format = new StringFormat { Trimming = StringTrimming.EllipsisWord })
                g.DrawString(text.Substring(0, Math.Min(600, text.Length)), Font, SystemBrushes.WindowText, RectangleF.FromLTRB(box.X + 9, bottom + 3, box.Right - 4, box.Bottom - 3), format);
        }

        // Raises the mouse and key events of a child (and its children) on this control too, with
        // locations in this control's client coordinates; right clicks on a control with its own menu excepted.
        private void Forward(Control control)
        {
            if (!forwarded.Add(control))
                return;
            control.MouseMove += (s, e) => OnMouseMove(Translate(control, e));
            control.MouseClick += (s, e) =>
            {
                if (e.Button != MouseButtons.Right || (control.ContextMenuStrip == null && control.ContextMenu == null))
                    OnMouseClick(Translate(control, e));
            };
            control.MouseDoubleClick += (s, e) => OnMouseDoubleClick(Translate(control, e));
            control.KeyUp += (s, e) => OnKeyUp(e);
            control.GotFocus += delegate { Invalidate(); };
            control.LostFocus += delegate { Invalidate(); };
            control.ControlAdded += (s, e) => Forward(e.Control);
            foreach (Control child in control.Controls)
                Forward(child);
        }

        private MouseEventArgs Translate(Control control, MouseEventArgs e)
        {
            var point = PointToClient(control.PointToScreen(e.Location));
            return new MouseEventArgs(e.Button, e.Clicks, point.X, point.Y, e.Delta);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (var content in watched)
                    content.ContentChanged -= ContentChanged;
                if (center != null && center.MessageContent != null)
                    center.MessageContent.LoadingDone -= CenterLoaded;
                if (defaultStrategy != null && defaultStrategy != hosted)
                    defaultStrategy.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
