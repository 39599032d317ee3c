// Stand-in for the MessageTreeControl library, its model: the tree of messages, a message, its content
// and header lines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;

namespace MessageTreeControl
{
    public interface IHeaderLineContent
    {
        string Content { get; }
        Brush SpecialTextColor { get; }
    }

    public class HeaderLineContent : IHeaderLineContent
    {
        public HeaderLineContent(string content)
        {
            Content = content;
        }

        public string Content { get; private set; }

        public virtual Brush SpecialTextColor
        {
            get { return null; }
        }
    }

    public interface IHeaderLine
    {
        string LineCaption { get; }
        ReadOnlyCollection<IHeaderLineContent> LineContents { get; }
        bool ShowContentAsLinks { get; }
        bool ShowContentAsItalicLinks { get; }
    }

    public class HeaderLine : IHeaderLine
    {
        private ReadOnlyCollection<IHeaderLineContent> contents = new List<IHeaderLineContent>().AsReadOnly();

        public HeaderLine(string lineCaption, bool showContentAsLinks, bool showContentAsItalicLinks)
        {
            LineCaption = lineCaption;
            ShowContentAsLinks = showContentAsLinks;
            ShowContentAsItalicLinks = showContentAsItalicLinks;
        }

        public string LineCaption { get; private set; }
        public bool ShowContentAsLinks { get; private set; }
        public bool ShowContentAsItalicLinks { get; private set; }

        public ReadOnlyCollection<IHeaderLineContent> LineContents
        {
            get { return contents; }
            set { contents = value ?? new List<IHeaderLineContent>().AsReadOnly(); }
        }

        internal static ReadOnlyCollection<IHeaderLineContent> One(string content)
        {
            return new List<IHeaderLineContent> { new HeaderLineContent(content ?? "") }.AsReadOnly();
        }
    }

    /// <summary>The author line, shown as links; without contents it shows the sender's name.</summary>
    public class SenderLine : HeaderLine
    {
        public SenderLine(string senderName, ReadOnlyCollection<IHeaderLineContent> contents)
            : base("Author", true, false)
        {
            LineContents = contents ?? One(senderName);
        }
    }

    public class SubjectLine : HeaderLine
    {
        public SubjectLine(string subject)
            : base("Subject", false, false)
        {
            LineContents = One(subject);
        }
    }

    /// <summary>What a message shows. Events may be raised on any thread.</summary>
    public interface IMessageContent
    {
        ReadOnlyCollection<IHeaderLine> HeaderLines { get; }
        Color BackColor { get; }
        Color? ColorMarker { get; }
        string MessageText { get; }
        string Subject { get; }
        string Sender { get; }
        Image SenderImage { get; }
        DateTime CreationTime { get; }
        bool IsFootnoteTo { get; }
        event EventHandler ContentChanged;
        event EventHandler LoadingDone;
    }

    public class Message
    {
        private readonly int id;
        internal MessageTreeControl Owner;
        internal Rectangle Box;
        internal int Column, Row;
        internal readonly List<KeyValuePair<IHeaderLineContent, RectangleF>> HeaderHits = new List<KeyValuePair<IHeaderLineContent, RectangleF>>();

        public Message(int id, IMessageContent content)
        {
            this.id = id;
            MessageContent = content;
        }

        public IMessageContent MessageContent { get; private set; }

        /// <summary>The header line content at a point in the client coordinates of the tree control showing this message, or null.</summary>
        public IHeaderLineContent IsHeaderLineContentInside(Point location)
        {
            return Owner == null ? null : Owner.HeaderLineContentAt(this, location);
        }

        public override string ToString()
        {
            return "Message " + id;
        }
    }

    /// <summary>A node; enumerating it yields the non-null values of the whole subtree, this node first.</summary>
    public class Tree<T> : IEnumerable<T>
    {
        private readonly List<Tree<T>> children = new List<Tree<T>>();

        public T Value { get; set; }
        public Tree<T> Parent { get; private set; }

        public ReadOnlyCollection<Tree<T>> Children
        {
            get { return children.AsReadOnly(); }
        }

        /// <summary>The number of descendants, this node not counted.</summary>
        public int RecursiveCount
        {
            get { return children.Sum(c => 1 + c.RecursiveCount); }
        }

        public void AddChild(Tree<T> child)
        {
            for (var node = this; node != null; node = node.Parent)
                if (node == child)
                    throw new InvalidOperationException("A node cannot become a child of its own subtree.");
            child.RemoveThis();
            child.Parent = this;
            children.Add(child);
        }

        public void RemoveChild(Tree<T> child)
        {
            if (children.Remove(child))
                child.Parent = null;
        }

        public void RemoveThis()
        {
            if (Parent != null)
                Parent.RemoveChild(this);
        }

        public void SortEachLevel(Comparison<T> comparison)
        {
            children.Sort((a, b) => comparison(a.Value, b.Value));
            foreach (var child in children)
                child.SortEachLevel(comparison);
        }

        internal IEnumerable<Tree<T>> Nodes()
        {
            yield return this;
            foreach (var child in children)
                foreach (var node in child.Nodes())
                    yield return node;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Nodes().Where(n => n.Value != null).Select(n => n.Value).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
