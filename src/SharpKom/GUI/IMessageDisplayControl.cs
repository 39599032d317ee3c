using System;
using SharpKom.Cache;

namespace SharpKom.GUI
{
    /// <summary>
    /// A control that shows the current text of a server view: the classic view (ClassicMessageView) or the
    /// thread tree (MessageTreeControlWrapper). The host answers RequestServerView by setting e.Item to its
    /// ServerView, feeds it the cache's updates (Server.TextUpdated → TextCollection_TextUpdated), shows the
    /// text it asks for (NewSelectedText) and walks the text tree for it (RequestWalk).
    /// </summary>
    public interface IMessageDisplayControl
    {
        /// <summary>Scrolls the text a page; false when its end was already in view.</summary>
        bool TryScroll();

        /// <summary>Whether the end of the text is in view.</summary>
        bool ScrollAtEnd { get; }

        /// <summary>Shows the marks of the visual diff against the text it comments (same author).</summary>
        bool DisplayDiff { get; set; }

        /// <summary>Shows the text rot13-encoded.</summary>
        bool DisplayRot13 { get; set; }

        /// <summary>Shows a text (0 for none), with a note above it when infoMessage is not null.</summary>
        void SetCurrentText(uint textNo, string infoMessage);

        /// <summary>A text's status or body changed in the cache; any thread.</summary>
        void TextCollection_TextUpdated(Text text);

        /// <summary>The user picked another text to show.</summary>
        event EventHandler<EventArgs<uint>> NewSelectedText;

        /// <summary>Asks the host for its ServerView: the handler sets e.Item.</summary>
        event EventHandler<EventArgs<ServerView>> RequestServerView;

        /// <summary>The user asked to walk the text tree from the current text.</summary>
        event EventHandler<EventArgs<TextWalker.SearchMode>> RequestWalk;

        /// <summary>True while keys navigate (no text area has the focus); false puts the focus in the text.</summary>
        bool IsInNavigationMode { get; set; }

        event EventHandler IsInNavigationModeChanged;
    }
}
