/*
 * Shows a tree of conference texts around one current text, fetches their data from the server in
 * the background, and drives hover tooltips, context menus and keyboard walking over that tree.
 * SetCurrentText starts a request for the current text. Each reply goes through TryAddNewText,
 * which keeps a text only if it is the current one or references a text already kept, then
 * requests every text it references in turn. Each kept text is queued on RepaintQueue, whose
 * handler rebuilds the display in DisplayMessages on the UI thread. currentTextTree is the shared
 * state; it is locked by both the request callbacks and the UI thread, and DisplayMessages works
 * on a copy of it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;


using System.Threading;

using SharpKom.Types;
using SharpKom.Requests;
using SharpKom.Cache;

using MessageTreeControl;

namespace SharpKom.GUI
{
    public class MessageTreeControlWrapper : MessageTreeControl.MessageTreeControl, IMessageDisplayControl
    {
        /// <summary>
        /// Creates the tooltip, puts the SharpKom display strategy in front of the existing ones,
        /// and hooks the repaint queue before applying the stripe colors.
        /// </summary>
        public MessageTreeControlWrapper()
        {
            InitializeComponent();
            toolTip1.SetToolTip(DefaultToolTipControl, "...loading...");

            MessageDisplayContext.AddFirst(new SharpKomMessageDisplayStrategy());

            // Reading Handle forces the window handle to be created, which InvokeRequired and
            // Invoke need when replies arrive on other threads before the control is shown.
            IntPtr handle = this.Handle;


            RepaintQueue.ReceivedData += RepaintQueue_ReceivedData;

            this.SetCustomColors();
        }

        /// <summary>
        /// Copies the two stripe shades from the color options, and can be called again to reapply
        /// them.
        /// </summary>
        public void SetCustomColors()
        {
            this.StripeColor1 = Options.Colors.SwoschViewShade1;
            this.StripeColor2 = Options.Colors.SwoschViewShade2;
        }

        /// <summary>
        /// Server of the current view, found through serverView, so every read raises
        /// RequestServerView again.
        /// </summary>
        SharpKom.Server.Server server
        {
            get { return serverView.Server; }
        }

        private ServerView serverView
        {
            // Asks the host for the view by raising RequestServerView with an empty argument; the
            // handler is expected to fill in Item, which is returned as-is.
            get {
                EventArgs<ServerView> serverView = new EventArgs<ServerView>(null);
                RequestServerView(this, serverView);
                return serverView.Item;
            }
        }

        /// <summary>
        /// Text numbers and stats of the texts kept for the current thread; also the lock object
        /// for itself and for checks against rootNode.
        /// </summary>
        Dictionary<uint, Text_Stat_10> currentTextTree = new Dictionary<uint, Text_Stat_10>();
        /// <summary>
        /// Caches one Message per text number across rebuilds, so a text keeps the same Message
        /// object and the reference comparisons in DisplayMessages and the click handlers still
        /// match; entries are added here, not removed.
        /// </summary>
        Dictionary<uint, MessageTreeControl.Message> messageMap = new Dictionary<uint, MessageTreeControl.Message>();
        /// <summary>
        /// Text number to tree node from the latest rebuild; OrderCommentsInTree moves these nodes
        /// to link comments to what they comment.
        /// </summary>
        SortedDictionary<uint, MessageTreeControl.Tree<MessageTreeControl.Message>> textNodes;
        /// <summary>
        /// After a rebuild this holds only the displayed thread, so its RecursiveCount can differ
        /// from currentTextTree.Count when other threads were dropped.
        /// </summary>
        MessageTreeControl.Tree<MessageTreeControl.Message> rootNode;

        object suspendUpdateLock = new object();

        uint currentText;

        // --- wird von aussen gesetzt, MTC saugt die Informationen auf, als waere es der Server
        public void TextCollection_TextUpdated(SharpKom.Cache.Text text)
        {
            // Texts without a stat cannot be placed in the tree, so they are ignored.
            if (text.TextStat != null) TryAddNewText(text.TextNo, text.TextStat);
        }

        /// <summary>
        /// Switches the display to textNo; 0 empties the tree and redraws at once.
        /// </summary>
        public void SetCurrentText(uint textNo, string infoMessage)
        {
            this.infoMessage = infoMessage;

            lock (currentTextTree)
            {
                currentText = textNo;

                // IsCurrentTextIsInTree also centers the view on the text, so a text already
                // inside the drawn tree keeps its collected texts; any other text starts over from
                // an empty set.
                if (rootNode != null && IsCurrentTextIsInTree())
                {
                    //display has been updated already, IsCurrent does that
                }
                else
                {
                    currentTextTree.Clear();
                }

                if (textNo == 0) currentTextTree.Clear();
            }

            if (textNo == 0)
            {
                DisplayMessages();
                Invalidate();
                return;
            }

            // While suspendUpdate is set, any DisplayMessages call made while the requests are
            // being sent returns early; the single call at the end then draws.
            lock (suspendUpdateLock)
            {
                suspendUpdate = true;
            }

            // The full text comes back through TextCollection_TextUpdated and its stat through the
            // get_text_stat_10 request below; TryAddNewText ignores whichever arrives second.
            server.GetCompleteTextAsync(currentText, TextCollection_TextUpdated);

            TryGetMoreTexts(textNo);

            lock (suspendUpdateLock)
            {
                suspendUpdate = false;
            }

            DisplayMessages();
        }

        /// <summary>
        /// Sends a stat request for textNo unless it is already kept; the check and the send are
        /// not under one lock, so a duplicate reply can still come back and is dropped by
        /// TryAddNewText.
        /// </summary>
        private void TryGetMoreTexts(uint textNo)
        {
            lock (currentTextTree)
            {
                if (currentTextTree.ContainsKey(textNo)) return; //we already have it
            }

            get_text_stat_10 textStatReq = new get_text_stat_10();
            textStatReq.text_no = textNo;
            textStatReq.Complete += textStatReq_Complete;
            server.Send(textStatReq);
        }

        /// <summary>
        /// Unhooks itself first so the request object holds no reference back to this control; on a
        /// server error the text is simply not added.
        /// </summary>
        void textStatReq_Complete(Request request)
        {
            request.Complete -= textStatReq_Complete;

            if (request.error.isError)
                return;

            get_text_stat_10 textStatReq = request as get_text_stat_10;

            TryAddNewText(textStatReq.text_no, textStatReq.response);
        }

        /// <summary>
        /// Keeps a text if it references a kept text or is the current text, then requests every
        /// text it references, so the set spreads along reference links. For example, with current
        /// text 200 commenting 199 and commented by 201, 200 is kept because it is current, 199 and
        /// 201 are requested and kept because they reference 200, and their own references are then
        /// requested. A reply that references nothing kept yet is dropped, and its references are
        /// not followed.
        /// </summary>
        void TryAddNewText(uint newTextNo, Text_Stat_10 newTextStat)
        {
            bool textDropped = false;

            bool newTextFitsInCurrentTree;

            lock (currentTextTree)
            {
                if (currentTextTree.ContainsKey(newTextNo))
                    return; //no news

                //no idea if it's relevent, but we have something new
                newTextFitsInCurrentTree = CheckIfTextFitsInCurrentTree(newTextStat);
                // The current text is always kept, so a new thread has a first node for later
                // replies to attach to.
                if (newTextFitsInCurrentTree || newTextNo == currentText)
                {
                    currentTextTree.Add(newTextNo, newTextStat);
                }
                else
                {
                    //we dropped that text => we dropped the reference
                    textDropped = true;
                }
            }

            if (!textDropped)
            {
                // get missing referenced texts
                foreach (Misc_Info_1 misc in newTextStat.misc_info)
                {
                    Misc_Info_1.IReferencingText refText = misc.Item as Misc_Info_1.IReferencingText;
                    if (refText != null)
                        TryGetMoreTexts(refText.Item);
                }

                // Repainting goes through a queue instead of calling DisplayMessages directly, so
                // a burst of replies can be handled together.
                RepaintQueue.Add(newTextNo);
            }
        }

        BufferedQueue<uint> RepaintQueue = new BufferedQueue<uint>("MessageTreeControlWrapper.RepaintQueue");
        /// <summary>
        /// Ignores which text numbers arrived and rebuilds the whole tree.
        /// </summary>
        void RepaintQueue_ReceivedData(object sender, EventArgs<uint[]> e)
        {
            DisplayMessages();
        }

        /// <summary>
        /// True if any referencing misc item of the stat points at a text already in
        /// currentTextTree; the caller holds the lock on that dictionary.
        /// </summary>
        private bool CheckIfTextFitsInCurrentTree(Text_Stat_10 textStat)
        {
            bool isRelated = false;

            foreach (Misc_Info_1 misc in textStat.misc_info)
            {
                Misc_Info_1.IReferencingText refText = misc.Item as Misc_Info_1.IReferencingText;
                if (refText != null)
                {
                    if (currentTextTree.ContainsKey(refText.Item))
                    {
                        isRelated = true;
                        break;
                    }
                }
            }

            return isRelated;
        }

        /// <summary>
        /// Rebuilds the drawn tree from a copy of currentTextTree and centers it on the current
        /// text. Each kept text first becomes a flat child of a new root; OrderCommentsInTree then
        /// moves comments under the texts they comment, leaving one root child per separate thread.
        /// Only the thread that contains the current text is shown.
        /// </summary>
        private void DisplayMessages()
        {
            // Returns early while SetCurrentText is still sending its requests.
            lock (suspendUpdateLock) if (suspendUpdate) return;

            // Called from request threads as well; reruns itself on the UI thread and blocks the
            // caller until it finishes.
            if (InvokeRequired) { Invoke(new Action(DisplayMessages)); return; }

            try
            {

                //copy our data
                List<KeyValuePair<uint, Text_Stat_10>> nodesList = new List<KeyValuePair<uint, Text_Stat_10>>();
                lock (currentTextTree)
                {
                    // If the drawn tree already holds every kept text and the current one, only
                    // the center changes and no rebuild is needed.
                    if (rootNode != null && IsCurrentTextIsInTree())
                        return; //nothing to do;

                    foreach (KeyValuePair<uint, Text_Stat_10> textStat in currentTextTree)
                        nodesList.Add(new KeyValuePair<uint, Text_Stat_10>(textStat.Key, textStat.Value));
                }


                rootNode = new MessageTreeControl.Tree<MessageTreeControl.Message>();

                textNodes = new SortedDictionary<uint, MessageTreeControl.Tree<MessageTreeControl.Message>>();
                MessageTreeControl.Message centerMessage = null;

                lock (messageMap) //just protect messagMap, all other stuff is locally copied
                {
                    //create all message nodes
                    foreach (KeyValuePair<uint, Text_Stat_10> textStatById in nodesList)
                    {
                        uint textNo = textStatById.Key;
                        // Reuses the cached Message so the same text keeps its object identity
                        // across rebuilds, which the centerMessage comparison below depends on.
                        if (!messageMap.ContainsKey(textNo))
                            messageMap[textNo] = new MessageTreeControl.Message((int)textNo, new SharpKomMessageContent(serverView, textNo));

                        MessageTreeControl.Message newMessage = messageMap[textNo];

                        MessageTreeControl.Tree<MessageTreeControl.Message> messageNode = new MessageTreeControl.Tree<MessageTreeControl.Message>();
                        messageNode.Value = newMessage;
                        rootNode.AddChild(messageNode);

                        textNodes.Add(textNo, messageNode);

                        if (textNo == currentText)
                            centerMessage = newMessage;
                    }
                }

                OrderCommentsInTree(rootNode, nodesList);


                // No kept texts, for example after SetCurrentText(0), so an empty tree with no
                // center is shown.
                if (rootNode.Children.Count == 0)
                {
                    SetMessageTree(new MessageTreeControl.Tree<MessageTreeControl.Message>(), null);
                }
                else
                {
                    //find the sub root message of our message in the node tree containing the center message
                    MessageTreeControl.Tree<MessageTreeControl.Message> centerTextRoot = null;
                    foreach (MessageTreeControl.Tree<MessageTreeControl.Message> t in rootNode.Children)
                    {
                        // Enumerating a subtree yields its messages, so this finds the thread root
                        // whose subtree contains the current text's Message.
                        foreach (MessageTreeControl.Message m in t)
                        {
                            if (m == centerMessage)
                            {
                                centerTextRoot = t;
                                break;
                            }
                        }

                        if (centerTextRoot != null) break;
                    }

                    // The catch below logs this and rethrows it.
                    if (centerTextRoot == null) throw new ApplicationException("Could not find subtree containing center message.");

                    MessageTreeControl.Tree<MessageTreeControl.Message> messageTree = new MessageTreeControl.Tree<MessageTreeControl.Message>();

                    // The chosen thread is cut from the rebuild root, copied into fresh nodes for
                    // display, and left alone under a new root so that IsCurrentTextIsInTree
                    // counts only the displayed texts.
                    rootNode.RemoveChild(centerTextRoot);
                    TransferTree(centerTextRoot, messageTree);
                    rootNode = new MessageTreeControl.Tree<MessageTreeControl.Message>();
                    rootNode.AddChild(centerTextRoot);

                    SetMessageTree(messageTree, centerMessage);
                }
            }
            catch (Exception e)
            {
                SharpKom.Server.SharpKomLog.Log(e.ToString());
                throw;
            }
        }

        /// <summary>
        /// True when the kept text count equals rootNode.RecursiveCount and the current text has a
        /// node; in that case it also centers the view on that text, a side effect both callers
        /// depend on.
        /// </summary>
        private bool IsCurrentTextIsInTree()
        {
            int visibleMsgCount;
            lock (currentTextTree) visibleMsgCount = currentTextTree.Count;

            if (visibleMsgCount == rootNode.RecursiveCount && textNodes.ContainsKey(currentText))
            {
                SetCenterMessage(textNodes[currentText].Value);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies the shape of fromTree into new nodes under toTree, sharing the Message values; a
        /// node with two children becomes a new node with two new children holding the same two
        /// messages.
        /// </summary>
        private void TransferTree(MessageTreeControl.Tree<MessageTreeControl.Message> fromTree, MessageTreeControl.Tree<MessageTreeControl.Message> toTree)
        {
            toTree.Value = fromTree.Value;
            foreach (MessageTreeControl.Tree<MessageTreeControl.Message> childNode in fromTree.Children)
            {
                MessageTreeControl.Tree<MessageTreeControl.Message> child = new MessageTreeControl.Tree<MessageTreeControl.Message>();
                TransferTree(childNode, child);
                
                toTree.AddChild(child);
            }
        }

        /// <summary>
        /// Links comments to their targets and then sorts siblings. Texts are handled from the
        /// highest number to the lowest; for each comment-to reference pointing at another kept
        /// text, the text's node is moved under that text unless the move would form a cycle. For
        /// example, with 101 commenting 100 and 102 commenting 101, 102 moves under 101 and then
        /// 101 under 100, giving 100, 101, 102 in one line. If a text has several such references,
        /// each move replaces the one before, so the last one handled decides its parent.
        /// </summary>
        private void OrderCommentsInTree(MessageTreeControl.Tree<MessageTreeControl.Message> tree, List<KeyValuePair<uint, Text_Stat_10>> nodesList)
        {
            //sort nodes by their creation time
            nodesList.Sort(delegate(KeyValuePair<uint, Text_Stat_10> x, KeyValuePair<uint, Text_Stat_10> y)
            {
                return x.Key.CompareTo(y.Key);
            });
            // The sort above is ascending by text number, so reversing it makes the highest
            // numbers come first.
            nodesList.Reverse();

            //foreach node search for a Misc_Item that connects it to one of the already existing nodes
            foreach (KeyValuePair<uint, Text_Stat_10> textStat in nodesList)
            {
                uint newTextNo = textStat.Key;
                Text_Stat_10 stat = textStat.Value;

                foreach (Misc_Info_1 misc in stat.misc_info)
                {
                    uint referencingNo = 0;
                    Misc_Info_1.IReferencingText_to referringItem = misc.Item as Misc_Info_1.IReferencingText_to;
                    if (referringItem != null) referencingNo = referringItem.Item;

                    Tree<MessageTreeControl.Message> referencedNode;
                    // Skips references to unkept texts, self-references and links that already
                    // exist the other way round.
                    if (referencingNo != 0 && referencingNo != newTextNo
                            && textNodes.TryGetValue(referencingNo, out referencedNode)
                            && referencedNode.Parent != textNodes[newTextNo])
                    {
                        //we have found another message that the current textNo could be connected to,
                        //unless there's already a connection the other way (we don't want loops)

                        bool foundLoop = false;
                        // Walks up from the target's parent; if the text being moved is found
                        // there, moving it under the target would make it its own ancestor. The
                        // tested set ends the walk if a parent chain repeats.
                        Tree<MessageTreeControl.Message> ancestorNode = referencedNode.Parent;
                        Dictionary<Tree<MessageTreeControl.Message>, bool> tested = new Dictionary<Tree<MessageTreeControl.Message>, bool>();
                        while (ancestorNode != null)
                        {
                            if (ancestorNode == textNodes[newTextNo])
                            {
                                foundLoop = true;
                                break;
                            }

                            //stop at nodes we've tested before
                            if (tested.ContainsKey(ancestorNode)) break;

                            //remember that we tested this node
                            tested[ancestorNode] = true;

                            //move up the tree
                            ancestorNode = ancestorNode.Parent;
                        }

                        if (!foundLoop)
                        {
                            // Detaches the node from its current parent before adding it under the
                            // target, so it is never in two places.
                            textNodes[newTextNo].RemoveThis();
                            referencedNode.AddChild(textNodes[newTextNo]);
                        }
                    }
                }
            }

            //Order all siblings by TextNo
            tree.SortEachLevel(delegate(MessageTreeControl.Message x, MessageTreeControl.Message y)
            {
                // Every Message built here holds a SharpKomMessageContent, so the cast gives its
                // text number for the sort.
                return (x.MessageContent as SharpKomMessageContent).TextNo.CompareTo((y.MessageContent as SharpKomMessageContent).TextNo);
            });
        }


        //EventHandlers for the form
        public event EventHandler<EventArgs<uint>> NewSelectedText;

        /// <summary>
        /// Reports a chosen text to the host; does nothing when there are no subscribers.
        /// </summary>
        private void FireTextSelected(uint nextText)
        {
            if (NewSelectedText != null)
                NewSelectedText(this, new EventArgs<uint>(nextText));
        }

        /// <summary>
        /// The host must answer this by setting Item to the current ServerView; the server lookups
        /// and menus depend on it.
        /// </summary>
        public event EventHandler<EventArgs<ServerView>> RequestServerView;

        public event EventHandler<EventArgs<TextWalker.SearchMode>> RequestWalk;

        /// <summary>
        /// Asks the host to walk the text tree in the given direction; the key handlers below are
        /// its callers.
        /// </summary>
        private void FireRequestWalk(TextWalker.SearchMode searchMode)
        {
            if (RequestWalk != null)
                RequestWalk(this, new EventArgs<TextWalker.SearchMode>(searchMode));
        }


        private System.ComponentModel.IContainer components;
        private ToolTip toolTip1;


        /// <summary>
        /// Text and conference under the mouse as of the last move; 0 means none.
        /// </summary>
        private uint mouseoverTextNo=0, mouseoverConfNo=0;
        private uint tooltipDisplayTextNo = 0;
        /// <summary>
        /// Greater than zero while this control is changing the tooltip, so Popup events raised by
        /// those changes do not start another load.
        /// </summary>
        private int tooltipUpdateCount = 0;

        /// <summary>
        /// Guarded by suspendUpdateLock; set only around the request sending in SetCurrentText.
        /// </summary>
        private bool suspendUpdate = false;

        /// <summary>
        /// A double click on a message selects that text through NewSelectedText.
        /// </summary>
        void messageTreeControl1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            MessageTreeControl.Message msg = (sender as MessageTreeControl.MessageTreeControl).GetTouchingMessage(e.Location);
            if (msg != null)
                FireTextSelected((msg.MessageContent as SharpKomMessageContent).TextNo);
        }

        /// <summary>
        /// Records the hovered text and, for the current text only, the conference or author of the
        /// header line under the mouse. The tooltip is hidden when the hovered text changes, or
        /// when on the same text the header item changes, so the next popup loads fresh content.
        /// </summary>
        void messageTreeControl1_MouseMove(object sender, MouseEventArgs e)
        {
            MessageTreeControl.Message msg = (sender as MessageTreeControl.MessageTreeControl).GetTouchingMessage(e.Location);

            uint textNo;
            uint confNo = 0;

            if (msg != null)
            {
                textNo = (msg.MessageContent as SharpKomMessageContent).TextNo;

                if (textNo == currentText)
                {
                    //only show RCP line content details for current text
                    //(connecting lines are to expensive)
                    IHeaderLineContent contentInside = msg.IsHeaderLineContentInside(e.Location);

                    if (contentInside != null)
                    {
                        if (contentInside is SharpkomRcpHeaderContent)
                            confNo = (contentInside as SharpkomRcpHeaderContent).ConfNo;
                        else if (contentInside is SharpKomSenderHeaderContent)
                            confNo = (contentInside as SharpKomSenderHeaderContent).AuthorNo;
                    }
                }
            }
            else
            {
                textNo = 0;
            }

            if (mouseoverTextNo != textNo)
                toolTip1.Hide(DefaultToolTipControl);
            else
                if ((textNo != 0) && (confNo != mouseoverConfNo))
                    toolTip1.Hide(DefaultToolTipControl);

            mouseoverConfNo = confNo;

            mouseoverTextNo = textNo;
            // toolTip1_Popup reads this to know which text to show.
            tooltipDisplayTextNo = mouseoverTextNo;
        }

        /// <summary>
        /// The side mouse buttons move through the text history; a right click opens a menu for the
        /// clicked text or header line.
        /// </summary>
        void MessageTreeControlWrapper_MouseClick(object sender, MouseEventArgs e)
        {
            switch (e.Button)
            {
                case MouseButtons.XButton1:
                    //navigate back
                    serverView.NavigateBackTextHistory();
                    break;
                case MouseButtons.XButton2:
                    //navigate forward
                    serverView.NavigateForwardTextHistory();
                    break;
                case MouseButtons.Right:
                    {
                        MessageTreeControl.Message msg = (sender as MessageTreeControl.MessageTreeControl).GetTouchingMessage(e.Location);

                        if (msg != null)
                        {
                            // Header lines are only checked on the centered message; a click on
                            // any other part falls through to the text menu.
                            if (msg == CurrentCenterMessage)
                            {
                                IHeaderLineContent contentInside = msg.IsHeaderLineContentInside(e.Location);
                                if (contentInside != null)
                                {
                                    Console.WriteLine("Click on header " + contentInside.Content);
                                    if (contentInside is SharpkomRcpHeaderContent)
                                    {
                                        uint confNo = (contentInside as SharpkomRcpHeaderContent).ConfNo;

                                        // The recipient menu is always opened with membership set
                                        // to true.
                                        serverView.GetMainForm.ShowConfContextMenu(
                                            this,
                                            e.Location,
                                            confNo,
                                            true);

                                        return;
                                    }
                                    else if (contentInside is SharpKomSenderHeaderContent)
                                    {
                                        uint authorNo = (contentInside as SharpKomSenderHeaderContent).AuthorNo;
                                        // For an author, membership comes from the server's member
                                        // conference list, indexed by the author number.
                                        bool isMember = server.MemberConferences[authorNo].IsMember;

                                        serverView.GetMainForm.ShowConfContextMenu(
                                            this,
                                            e.Location,
                                            authorNo,
                                            isMember);

                                        return;
                                    }
                                }
                            }

                            // The text menu is shown for the sender, which is the inner tree
                            // control, and includes whether the text is suspended.
                            MainForm m = GetMainForm;
                            m.ShowTextContextMenu(
                                sender, 
                                e.Location, 
                                (msg.MessageContent as SharpKomMessageContent).TextNo,
                                server.IsTextSuspended((msg.MessageContent as SharpKomMessageContent).TextNo));
                        }

                    }
                    break;
            }
        }

        /// <summary>
        /// First open MainForm in the application, or null when none is open.
        /// </summary>
        static MainForm GetMainForm
        {
            get
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f is MainForm)
                        return f as MainForm;
                }

                return null;
            }
        }


        /// <summary>
        /// Before the tooltip shows, this starts the async load of the hovered text, and of its
        /// author when the mouse is not over a header line. A popup with nothing to show is
        /// cancelled.
        /// </summary>
        void toolTip1_Popup(object sender, PopupEventArgs e)
        {
            if (tooltipUpdateCount > 0) return;

            bool stillValid = GetToolTipText();

            if (!stillValid)
            {
                e.Cancel = true;
                return;
            }

            if (mouseoverConfNo == 0)
                RequestTooltipAuthor();
        }

        /// <summary>
        /// Fetches the hovered text's stat to find its author; the name then arrives through two
        /// chained callbacks.
        /// </summary>
        private void RequestTooltipAuthor()
        {
            get_text_stat_10 textReq = new get_text_stat_10();
            textReq.text_no = tooltipDisplayTextNo;
            textReq.Complete += new Request.OnComplete(reqTooltipAuthorTextStat_Complete);
            server.Send(textReq);
        }

        /// <summary>
        /// An error or an anonymous author (number 0) ends the chain here with that as the title;
        /// otherwise the author's conference stat is requested.
        /// </summary>
        void reqTooltipAuthorTextStat_Complete(Request request)
        {
            request.Complete -= reqTooltipAuthorTextStat_Complete;

            if (request.error.isError)
            {
                UpdateTooltipAuthor("Error " + request.error.ErrorCodeAsEnum.ToString());
                return;
            }

            get_text_stat_10 textReq = request as get_text_stat_10;

            if ((uint)textReq.response.author == 0)
            {
                UpdateTooltipAuthor(LanguageManager.GetString("Anonymous"));
                return;
            }

            get_uconf_stat_8 confStatReq = new get_uconf_stat_8();
            confStatReq.conference = textReq.response.author;
            confStatReq.Complete += new Request.OnComplete(reqTooltipAuthor_Complete);
            server.Send(confStatReq);
        }

        /// <summary>
        /// The author's conference name becomes the tooltip title; an error code is shown instead
        /// if the request fails.
        /// </summary>
        void reqTooltipAuthor_Complete(Request request)
        {
            request.Complete -= reqTooltipAuthor_Complete;

            if (request.error.isError)
            {
                UpdateTooltipAuthor("Error " + request.error.ErrorCodeAsEnum.ToString());
                return;
            }

            get_uconf_stat_8 confStatReq = request as get_uconf_stat_8;
            UpdateTooltipAuthor(confStatReq.response.name);
        }

        /// <summary>
        /// Runs on the UI thread and only sets the title when it differs, with tooltipUpdateCount
        /// raised while it does so.
        /// </summary>
        void UpdateTooltipAuthor(String authorName)
        {
            if (InvokeRequired) { Invoke(new Action<string>(UpdateTooltipAuthor), authorName); return; }

            try
            {
                Interlocked.Increment(ref tooltipUpdateCount);
                if (toolTip1.ToolTipTitle != authorName)
                {
                    toolTip1.ToolTipTitle = authorName;
                }
                Interlocked.Decrement(ref tooltipUpdateCount);
            }
            catch (Exception e)
            {
                SharpKom.Server.SharpKomLog.Log(e.ToString());
                throw;
            }
        }

        /// <summary>
        /// Sets the tooltip text on the UI thread, shortened to at most 2000 characters and then to
        /// 20 lines. The line loop scans for newlines; once the twentieth is found, everything
        /// after it is cut. For example, 25 lines keep the first 20. Any cut appends a marker, and
        /// the tooltip is only reset when the text differs.
        /// </summary>
        void UpdateTooltipText(string ttText)
        {
            if (InvokeRequired) { Invoke(new Action<string>(UpdateTooltipText), ttText); return; }

            try
            {
                Interlocked.Increment(ref tooltipUpdateCount);

                // Empty text leaves the current tooltip as it is.
                if (ttText==null || ttText.Length==0) {
                    Interlocked.Decrement(ref tooltipUpdateCount);
                    return;
                }

                bool stringChanged = false;

                //trim string: by number of characters
                if (ttText.Length > 2000)
                {
                    ttText = ttText.Substring(0, 2000);
                    stringChanged = true;
                }

                //trim string: by number of lines
                int pos = 0;
                for (int i = 0; i < 20; i++)
                {
                    int newpos = ttText.IndexOf('\n', pos);
                    if (newpos < 0 || newpos == ttText.Length) break;
                    pos = newpos+1;
                    
                    if (i == 19) {
                        ttText = ttText.Substring(0, pos);
                        stringChanged = true;
                    }
                }

                if (stringChanged)
                    ttText += Environment.NewLine + Environment.NewLine + "...   8<   ...";

                if (toolTip1.GetToolTip(DefaultToolTipControl) != ttText)
                {
                    toolTip1.SetToolTip(DefaultToolTipControl, ttText);
                }
            }
            catch (Exception e)
            {
                SharpKom.Server.SharpKomLog.Log(e.ToString());
                throw;
            }
            finally
            {
                Interlocked.Decrement(ref tooltipUpdateCount);
            }
        }

        /// <summary>
        /// False, which cancels the popup, when no text is current or none is hovered; otherwise
        /// starts loading the hovered text.
        /// </summary>
        private bool GetToolTipText()
        {
            if (currentText == 0 || tooltipDisplayTextNo == 0)
                return false;

            GetTooltipTextData(tooltipDisplayTextNo);

            return true;
        }

        /// <summary>
        /// Shows a loading line with the text number at once and replaces it when the full text
        /// arrives.
        /// </summary>
        void GetTooltipTextData(uint textNo)
        {
            if (textNo == 0) return;

            UpdateTooltipText("[" + textNo + "]\n" + "...loading...");

            server.GetCompleteTextAsync(textNo, OnGetTooltipTextAsync);
        }

        /// <summary>
        /// Image texts show only their creation time and a placeholder; other texts show their
        /// creation time and content.
        /// </summary>
        void OnGetTooltipTextAsync(SharpKom.Cache.Text text)
        {
            if (text.ContentType != null && text.ContentType.ToLower().StartsWith("image"))
            {
                UpdateTooltipText(text.Creation_time.ToString() + Environment.NewLine + Environment.NewLine + "[Image]");
            }
            else
            {
                UpdateTooltipText(text.Creation_time.ToString() + Environment.NewLine + Environment.NewLine + text.TextContent);
            }
        }

        /// <summary>
        /// Each of these Fire methods raises its event with a conference number and does nothing
        /// when there are no subscribers.
        /// </summary>
        public event EventHandler<EventArgs<uint>> RequestConfProperties;

        private void FireRequestConfProperties(uint confNo)
        {
            if (RequestConfProperties != null)
                RequestConfProperties(this, new EventArgs<uint>(confNo));
        }

        public event EventHandler<EventArgs<uint>> RequestGetPresentation;

        private void FireRequestGetPresentation(uint confNo)
        {
            if (RequestGetPresentation != null)
                RequestGetPresentation(this, new EventArgs<uint>(confNo));
        }

        public event EventHandler<EventArgs<uint>> RequestSetUnreadInConference;
        
        private void FireSetUnreadInConference(uint newConfNo)
        {
            if (RequestSetUnreadInConference != null)
                RequestSetUnreadInConference(this, new EventArgs<uint>(newConfNo));
        }

        public event EventHandler<EventArgs<uint>> RequestGotoConference;

        private void FireGotoConference(uint newConfNo)
        {
            if (RequestGotoConference != null)
                RequestGotoConference(this, new EventArgs<uint>(newConfNo));
        }


        /// <summary>
        /// Returning true marks these keys handled on key-down, so child controls do not act on
        /// them; the navigation itself happens on key release in MessageTreeControlWrapper_KeyUp.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
        {
            switch (keyData)
            {
                //prevent cursors from beeing eaten by buttons
                case Keys.Home:
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Keys pressed with modifiers are ignored. Arrow and Home keys walk the tree only outside
        /// edit mode, Escape leaves edit mode, and F2 enters it.
        /// </summary>
        private void MessageTreeControlWrapper_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Modifiers == Keys.None)
            {
                if (!HasEditFocus)
                    switch (e.KeyCode)
                    {
                        case Keys.Left:
                            NavigateLeft();
                            break;
                        case Keys.Right:
                            NavigateRight();
                            break;
                        case Keys.Up:
                            NavigateUp();
                            break;
                        case Keys.Down:
                            NavigateDown();
                            break;
                        case Keys.Home:
                            NavigateRoot();
                            break;
                    }

                if (e.KeyCode == Keys.Escape && HasEditFocus)
                    HasEditFocus = false;

                if (e.KeyCode == Keys.F2 && !HasEditFocus)
                    HasEditFocus = true;
            }
        }

        /// <summary>
        /// Each navigation key maps to one walk mode; the host performs the walk and then sets a
        /// new current text.
        /// </summary>
        void NavigateRoot()
        {
            FireRequestWalk(TextWalker.SearchMode.Root);
        }

        void NavigateLeft()
        {
            FireRequestWalk(TextWalker.SearchMode.Parent);
        }

        void NavigateRight()
        {
            FireRequestWalk(TextWalker.SearchMode.FirstChild);
        }

        void NavigateUp()
        {
            FireRequestWalk(TextWalker.SearchMode.PreviousGlobalSibling);
        }

        void NavigateDown()
        {
            FireRequestWalk(TextWalker.SearchMode.NextGlobalSibling);
        }


        /// <summary>
        /// Navigation mode is the opposite of HasEditFocus; the setter raises the change event
        /// right away.
        /// </summary>
        public bool IsInNavigationMode
        {
            get { return !HasEditFocus; }
            set
            {
                HasEditFocus = !value;

                if (IsInNavigationModeChanged != null)
                    IsInNavigationModeChanged(this, new EventArgs());
            }
        }

        public event EventHandler IsInNavigationModeChanged;

        /// <summary>
        /// Value seen at the last paint, used to find changes made straight to HasEditFocus, as the
        /// key handler does.
        /// </summary>
        private bool lastIsInNavigationMode = false;

        /// <summary>
        /// Raises IsInNavigationModeChanged after painting when the mode differs from the last
        /// paint, catching changes that did not go through the property setter.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Calling the base class OnPaint
            base.OnPaint(e);

            // Raise event if IsInNavigationMode changed
            if (lastIsInNavigationMode != IsInNavigationMode)
            {
                lastIsInNavigationMode = IsInNavigationMode;

                if (IsInNavigationModeChanged != null)
                    IsInNavigationModeChanged(this, new EventArgs());
            }
        }

        #region IMessageDisplayControl Members

        /// <summary>
        /// The IMessageDisplayControl members pass straight through to the base control.
        /// </summary>
        bool IMessageDisplayControl.TryScroll()
        {
            return base.TryScroll();
        }

        bool IMessageDisplayControl.ScrollAtEnd
        {
            get { return base.ScrollAtEnd; }
        }

        bool IMessageDisplayControl.DisplayDiff
        {
            get
            {
                return base.DisplayDiff;
            }
            set
            {
                base.DisplayDiff = value;
            }
        }

        bool IMessageDisplayControl.DisplayRot13
        {
            get
            {
                return base.DisplayRot13;
            }
            set
            {
                base.DisplayRot13 = value;
            }
        }

        #endregion

        /// <summary>
        /// Disposes the tooltip through its container before the base control is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the tooltip with a 200 ms show delay and a 32767 ms display time, and wires the
        /// mouse and key handlers used above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 32767;
            this.toolTip1.InitialDelay = 200;
            this.toolTip1.ReshowDelay = 100;
            this.toolTip1.ShowAlways = true;
            this.toolTip1.ToolTipTitle = "Textinfo";
            this.toolTip1.Popup += new System.Windows.Forms.PopupEventHandler(this.toolTip1_Popup);
            // 
            // MessageTreeControlWrapper
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "MessageTreeControlWrapper";
            this.Size = new System.Drawing.Size(635, 428);
            this.toolTip1.SetToolTip(this, "...loading...");
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.messageTreeControl1_MouseMove);
            this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.messageTreeControl1_MouseDoubleClick);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.MessageTreeControlWrapper_KeyUp);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.MessageTreeControlWrapper_MouseClick);
            this.ResumeLayout(false);

        }
    }
}
