// Stand-in for DockPanel Suite (WeifenLuo.WinFormsUI.Docking), which no package registry serves here.
// A DockPanel with four side areas around a tabbed document area; DockContent forms are shown as
// tabs in an area or as floating tool windows. The layout (area sizes and where each content is)
// is written to and read from XML.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace WeifenLuo.WinFormsUI.Docking
{
    public enum DockState
    {
        Unknown, Float, DockTopAutoHide, DockLeftAutoHide, DockBottomAutoHide, DockRightAutoHide,
        Document, DockTop, DockLeft, DockBottom, DockRight, Hidden
    }

    public interface IDockContent
    {
        DockContent DockHandler { get; }
    }

    public delegate IDockContent DeserializeDockContent(string persistString);

    /// <summary>One area of the panel: a tab control holding the contents docked there.</summary>
    public class DockPane : TabControl
    {
        public DockPane(DockState state)
        {
            DockState = state;
            Dock = DockStyle.Fill;
            SelectedIndexChanged += delegate
            {
                var content = ActiveContent;
                if (content != null && DockPanel != null)
                    DockPanel.OnContentActivated(content);
            };
        }

        public DockState DockState { get; private set; }
        public DockPanel DockPanel { get; internal set; }

        public IList<DockContent> Contents
        {
            get { return TabPages.Cast<TabPage>().Select(p => (DockContent)p.Tag).ToList(); }
        }

        public DockContent ActiveContent
        {
            get { return SelectedTab == null ? null : SelectedTab.Tag as DockContent; }
            set
            {
                foreach (TabPage page in TabPages)
                    if (page.Tag == value)
                        SelectedTab = page;
            }
        }

        internal void AddContent(DockContent content)
        {
            var page = new TabPage(content.TabText) { Tag = content };
            content.TopLevel = false;
            content.FormBorderStyle = FormBorderStyle.None;
            content.Dock = DockStyle.Fill;
            page.Controls.Add(content);
            TabPages.Add(page);
            content.Visible = true;
            SelectedTab = page;
        }

        internal void RemoveContent(DockContent content)
        {
            foreach (TabPage page in TabPages)
                if (page.Tag == content)
                {
                    page.Controls.Remove(content);
                    TabPages.Remove(page);
                    page.Dispose();
                    break;
                }
        }

        internal void UpdateTabText(DockContent content)
        {
            foreach (TabPage page in TabPages)
                if (page.Tag == content)
                    page.Text = content.TabText;
        }
    }

    public class DockPanel : Panel
    {
        private readonly Dictionary<DockState, DockPane> panes = new Dictionary<DockState, DockPane>();
        private readonly Dictionary<DockState, Panel> areas = new Dictionary<DockState, Panel>();
        private readonly List<DockContent> contents = new List<DockContent>();
        private DockContent activeDocument;

        public event EventHandler ActiveDocumentChanged;
        public event EventHandler ActiveContentChanged;

        public DockPanel()
        {
            var documents = new DockPane(DockState.Document) { DockPanel = this };
            panes[DockState.Document] = documents;
            Controls.Add(documents);
            // Added after the document area so that they dock first: top and bottom span the width.
            foreach (var state in new[] { DockState.DockLeft, DockState.DockRight, DockState.DockTop, DockState.DockBottom })
            {
                var pane = new DockPane(state) { DockPanel = this };
                var area = new Panel { Visible = false };
                area.Controls.Add(pane);
                var splitter = new Splitter { Visible = false };
                switch (state)
                {
                    case DockState.DockLeft: area.Dock = splitter.Dock = DockStyle.Left; break;
                    case DockState.DockRight: area.Dock = splitter.Dock = DockStyle.Right; break;
                    case DockState.DockTop: area.Dock = splitter.Dock = DockStyle.Top; break;
                    default: area.Dock = splitter.Dock = DockStyle.Bottom; break;
                }
                area.Tag = splitter;
                Controls.Add(splitter);
                Controls.Add(area);
                panes[state] = pane;
                areas[state] = area;
            }
            DockTopPortion = DockBottomPortion = 150;
            DockLeftPortion = DockRightPortion = 200;
        }

        /// <summary>
        /// Here these values are always pixels, cast to int. In DockPanel Suite a value of 1 or
        /// less is a fraction of the panel's size.
        /// </summary>
        public double DockTopPortion { get { return areas[DockState.DockTop].Height; } set { areas[DockState.DockTop].Height = (int)value; } }
        public double DockBottomPortion { get { return areas[DockState.DockBottom].Height; } set { areas[DockState.DockBottom].Height = (int)value; } }
        public double DockLeftPortion { get { return areas[DockState.DockLeft].Width; } set { areas[DockState.DockLeft].Width = (int)value; } }
        public double DockRightPortion { get { return areas[DockState.DockRight].Width; } set { areas[DockState.DockRight].Width = (int)value; } }

        public IList<DockContent> Contents { get { return contents.AsReadOnly(); } }

        public IEnumerable<DockContent> Documents
        {
            get { return panes[DockState.Document].Contents; }
        }

        public DockContent ActiveDocument { get { return activeDocument; } }

        public DockPane GetPane(DockState state)
        {
            DockPane pane;
            return panes.TryGetValue(state, out pane) ? pane : null;
        }

        internal void Attach(DockContent content, DockState state)
        {
            Detach(content);
            if (!contents.Contains(content))
                contents.Add(content);
            if (state == DockState.Float)
            {
                // The content form itself becomes an owned tool window here, whereas DockPanel
                // Suite hosts floating content in a separate FloatWindow.
                content.TopLevel = true;
                content.FormBorderStyle = FormBorderStyle.SizableToolWindow;
                content.Dock = DockStyle.None;
                content.Owner = FindForm();
                content.Visible = true;
                return;
            }
            var pane = GetPane(state) ?? GetPane(DockState.Document);
            pane.AddContent(content);
            content.Pane = pane;
            UpdateAreas();
            if (state == DockState.Document)
                OnContentActivated(content);
        }

        internal void Detach(DockContent content)
        {
            if (content.Pane != null)
            {
                content.Pane.RemoveContent(content);
                content.Pane = null;
                UpdateAreas();
            }
            if (activeDocument == content)
            {
                activeDocument = panes[DockState.Document].ActiveContent;
                if (ActiveDocumentChanged != null)
                    ActiveDocumentChanged(this, EventArgs.Empty);
            }
        }

        internal void Forget(DockContent content)
        {
            Detach(content);
            contents.Remove(content);
        }

        internal void OnContentActivated(DockContent content)
        {
            if (content.DockState == DockState.Document && activeDocument != content)
            {
                activeDocument = content;
                if (ActiveDocumentChanged != null)
                    ActiveDocumentChanged(this, EventArgs.Empty);
            }
            if (ActiveContentChanged != null)
                ActiveContentChanged(this, EventArgs.Empty);
        }

        private void UpdateAreas()
        {
            foreach (var pair in areas)
            {
                bool used = panes[pair.Key].TabCount > 0;
                pair.Value.Visible = used;
                ((Splitter)pair.Value.Tag).Visible = used;
            }
        }

        /// <summary>Writes the area sizes and each content's place.</summary>
        public void SaveAsXml(Stream stream)
        {
            var settings = new XmlWriterSettings { Indent = true };
            using (var writer = XmlWriter.Create(stream, settings))
            {
                // Only the four sizes and each content's persist string and state are saved here;
                // DockPanel Suite also records panes, float windows and more, so its layout files
                // don't match this format.
                writer.WriteStartElement("DockPanel");
                writer.WriteAttributeString("DockLeftPortion", ((int)DockLeftPortion).ToString());
                writer.WriteAttributeString("DockRightPortion", ((int)DockRightPortion).ToString());
                writer.WriteAttributeString("DockTopPortion", ((int)DockTopPortion).ToString());
                writer.WriteAttributeString("DockBottomPortion", ((int)DockBottomPortion).ToString());
                foreach (var content in contents)
                {
                    string persist = content.GetPersistStringForSave();
                    if (persist == null)
                        continue;
                    writer.WriteStartElement("Content");
                    writer.WriteAttributeString("PersistString", persist);
                    writer.WriteAttributeString("DockState", content.DockState.ToString());
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        public void SaveAsXml(string fileName)
        {
            using (var stream = File.Create(fileName))
                SaveAsXml(stream);
        }

        /// <summary>Reads the area sizes, and shows again each content that the callback gives for its persist string.</summary>
        public void LoadFromXml(Stream stream, DeserializeDockContent deserializeContent)
        {
            var doc = new XmlDocument();
            doc.Load(stream);
            var root = doc.DocumentElement;
            DockLeftPortion = int.Parse(root.GetAttribute("DockLeftPortion"));
            DockRightPortion = int.Parse(root.GetAttribute("DockRightPortion"));
            DockTopPortion = int.Parse(root.GetAttribute("DockTopPortion"));
            DockBottomPortion = int.Parse(root.GetAttribute("DockBottomPortion"));
            if (deserializeContent == null)
                return;
            foreach (XmlElement element in root.GetElementsByTagName("Content"))
            {
                var content = deserializeContent(element.GetAttribute("PersistString"));
                if (content == null)
                    continue;
                var state = (DockState)Enum.Parse(typeof(DockState), element.GetAttribute("DockState"));
                if (state != DockState.Hidden && state != DockState.Unknown)
                    content.DockHandler.Show(this, state);
            }
        }

        public void LoadFromXml(string fileName, DeserializeDockContent deserializeContent)
        {
            using (var stream = File.OpenRead(fileName))
                LoadFromXml(stream, deserializeContent);
        }
    }

    public class DockContent : Form, IDockContent
    {
        private string tabText;

        public DockContent()
        {
            ShowHint = DockState.Document;
            DockState = DockState.Unknown;
        }

        public DockContent DockHandler { get { return this; } }
        public DockPanel DockPanel { get; private set; }
        public DockPane Pane { get; internal set; }
        public DockState DockState { get; private set; }
        public DockState ShowHint { get; set; }
        public bool HideOnClose { get; set; }
        public bool IsHidden { get { return DockState == DockState.Hidden; } }

        public string TabText
        {
            get { return tabText ?? Text; }
            set { tabText = value; if (Pane != null) Pane.UpdateTabText(this); }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (Pane != null)
                Pane.UpdateTabText(this);
        }

        /// <summary>The string that identifies this content in a saved layout; null leaves it out.</summary>
        protected virtual string GetPersistString()
        {
            return GetType().ToString();
        }

        internal string GetPersistStringForSave()
        {
            return GetPersistString();
        }

        public void Show(DockPanel dockPanel)
        {
            Show(dockPanel, DockState == DockState.Unknown || DockState == DockState.Hidden ? ShowHint : DockState);
        }

        public void Show(DockPanel dockPanel, DockState dockState)
        {
            if (dockState == DockState.Unknown || dockState == DockState.Hidden)
                dockState = DockState.Document;
            // Auto-hide states dock the content fully here instead of showing it as an auto-hide
            // tab on the edge, as DockPanel Suite does. For example, DockLeftAutoHide (3) minus
            // DockTopAutoHide (2) plus DockTop (7) gives 8, which is DockLeft.
            if (dockState >= DockState.DockTopAutoHide && dockState <= DockState.DockRightAutoHide)
                dockState = dockState - DockState.DockTopAutoHide + DockState.DockTop;
            DockPanel = dockPanel;
            DockState = dockState;
            dockPanel.Attach(this, dockState);
            Activate();
        }

        public new void Show()
        {
            if (DockPanel != null)
                Show(DockPanel);
            else
                base.Show();
        }

        public new void Hide()
        {
            if (DockPanel != null)
            {
                DockPanel.Detach(this);
                DockState = DockState.Hidden;
            }
            base.Hide();
        }

        public new void Activate()
        {
            if (Pane != null)
            {
                Pane.ActiveContent = this;
                DockPanel.OnContentActivated(this);
            }
            else
                base.Activate();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (!e.Cancel && HideOnClose && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (DockPanel != null)
                DockPanel.Forget(this);
            base.OnFormClosed(e);
        }
    }
}
