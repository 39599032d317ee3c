/*
 * Draws the header above a message: a vertical gradient background, the creation date, time and
 * age at the right, an optional sender image at the left, and rows of captions with their content
 * items. SetText swaps in a SharpKomMessageContent and repaints whenever that content reports a
 * change. OnPaint measures every row first, then draws, records each content item's rectangle, and
 * finally sets the control's height to fit. Mouse moves and right clicks hit-test those recorded
 * rectangles to pick a tooltip target or a context menu. Tooltip text and title come from server
 * requests whose completion handlers marshal back to the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SharpKom.Cache;
using SharpKom.Requests;
using SharpKom.Server;
using SharpKom.Types;
using System.Threading;

namespace SharpKom.GUI
{
    public class SharpKomMessageHeader : UserControl
    {
        /// <summary>
        /// End colour of the header gradient and the solid fill used for very flat sizes; it is
        /// static, so every header shares it.
        /// </summary>
        internal static Color headerBackground = Color.LightGray;
        /// <summary>
        /// The fonts and brushes are shared by all headers. Measuring and drawing use the same
        /// fonts, so the heights found in the measure pass match what is drawn.
        /// </summary>
        private static Font currentFont = new Font("Courier New", 10);
        private static Font linkTextFont = new Font("Courier New", 10, FontStyle.Underline);
        private static Font italicLinkTextFont = new Font("Courier New", 10, FontStyle.Italic | FontStyle.Underline);
        private static Pen messageBorderPen = new Pen(Color.DarkGray);
        private static Pen messageBorderLightPen = new Pen(Color.LightGray);
        private static Brush linkTextBrush = new SolidBrush(Color.Blue);
        private static Brush textBrush = new SolidBrush(Color.Black);
        /// <summary>
        /// Number of the text shown; 0 means none, which also blanks the tooltip.
        /// </summary>
        private uint textNo;

        #region Private Fields

        /// <summary>
        /// Conference or person under the pointer, taken from the last mouse move. It is 0 when the
        /// pointer is over no recipient or sender item, and then the tooltip describes the text
        /// instead.
        /// </summary>
        private uint mouseoverConfNo;
        /// <summary>
        /// Content item to drawn rectangle, as of the last paint with content; null until then.
        /// </summary>
        private System.Collections.Generic.Dictionary<MessageTreeControl.IHeaderLineContent, RectangleF> lastHeaderLineContentPositions;
        /// <summary>
        /// Text whose author the tooltip title is fetched for. Each mouse move sets it to textNo,
        /// and a presentation lookup replaces it with the presentation's text number.
        /// </summary>
        private uint tooltipDisplayTextNo;
        /// <summary>
        /// Greater than zero while the tooltip's text or title is being changed, so a Popup raised
        /// meanwhile returns at once instead of starting more requests.
        /// </summary>
        private int tooltipUpdateCount;

        #endregion Private Fields

        #region Public Constructors

        public SharpKomMessageHeader()
        {
            // messageContent starts null, so paints show only the background until SetText
            // supplies a text.
            InitializeComponent();
        }

#endregion Public Constructors

        #region Overridden eventhandlers
        /// <summary>
        /// Left empty so the area is not erased first; OnPaint covers it with its own gradient.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
        #endregion

        #region set the contents of the header via SetText

        /// <summary>
        /// Fills the header with information, from the text with the specified number
        /// </summary>
        /// <param name="textNo"></param>
        public void SetText(uint textNo, ServerView serverView)
        {
            this.textNo = textNo;
            this.serverView = serverView;
            // The old content is unsubscribed and told to drop its events before it is replaced,
            // so a late change from the previous text cannot repaint this header.
            if (this.messageContent != null)
            {
                messageContent.ContentChanged -= messageContent_ContentChanged;
                messageContent.DropEvents();
            }
            // A text number of 0 clears the header; Dispose relies on this to detach from the
            // content.
            if (textNo == 0)
            {
                this.messageContent = null;
            }
            else
            {
                // A new content object is made on every call, even for the same text number.
                messageContent = new SharpKomMessageContent(serverView, this.textNo);
                messageContent.ContentChanged += messageContent_ContentChanged;
            }
            Invalidate();
        }

        private void messageContent_ContentChanged(object sender, EventArgs e)
        {
            Invalidate();
        }
        #endregion
        #region Paint the header

        private SharpKomMessageContent messageContent;
        /// <summary>
        /// Reads through serverView, so it can only be used after SetText has been given a view.
        /// </summary>
        private SharpKom.Server.Server server { get { return serverView.Server; } }
        private ServerView serverView;

        /// <summary>
        /// Works in two passes: it measures captions and content to get per-row heights, then draws
        /// with exactly those heights so rows line up.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            if (messageContent == null)
            {
                // With no content, the whole control is filled with the gradient and painting
                // stops; the height is left as it is.
                Rectangle clipArea = new Rectangle(new Point(0, 0), this.Size);
                Brush headerGradient;
                // Below two pixels of height a solid brush is used instead of a gradient.
                if (clipArea.Height >= 2)
                {
                    headerGradient = new LinearGradientBrush
                        (clipArea, Color.WhiteSmoke, SharpKomMessageHeader.headerBackground, LinearGradientMode.Vertical);
                }
                else
                {
                    headerGradient = new SolidBrush(SharpKomMessageHeader.headerBackground);
                }


                g.FillRectangle(headerGradient, clipArea);
                headerGradient.Dispose();
                return;
            }
            int border = 2;
            float contentHeight = 0;
            #region time creation
            // Three lines make up the time block: short date, long time, and an age phrase. They
            // are measured against the full width to size the right-hand column.
            string timeCreationStr = messageContent.CreationTime.ToShortDateString() + Environment.NewLine + messageContent.CreationTime.ToLongTimeString();
            TimeSpan textAge = DateTime.Now.Subtract(messageContent.CreationTime);
            timeCreationStr = timeCreationStr + Environment.NewLine + GetTimeDiffPrettyPrint(textAge);
            SizeF timeCreationSize = g.MeasureString(timeCreationStr, currentFont, this.Width);
            #endregion
            #region image
            var image = messageContent.SenderImage;
            int imageW = 0;
            if (image != null)
            {
                imageW = image.Width;
            }
            #endregion
            #region caption
            // What remains for captions and content after the image, the time column and both
            // borders, clamped at zero. Example: Width 574, image 48, time 100, border 2 gives 574
            // - 48 - 100 - 4 = 422.
            float textWidth = Math.Max(0, this.Width - imageW - timeCreationSize.Width - 2 * border);
            var heightOfContentPerHeaderLine = new List<float>();
            float linesHeight = 0;
            float captionWidth = 0;
            float captionHeight = 0;
            #endregion
            #region measure heights, because headerlines might contain multiple lines

            var headerLines = this.messageContent.HeaderLines;
            foreach (var headerline in headerLines)
            {
                // First pass: the caption column is as wide as the widest caption, rounded up.
                // Each caption wraps at half the text width less two borders, e.g. 422 / 2 - 4 =
                // 207.
                var sizeStr = g.MeasureString(headerline.LineCaption, currentFont, (int)(textWidth / 2 - 2 * border));
                captionWidth = Math.Max(captionWidth, (float)Math.Ceiling(sizeStr.Width));
            }


            // Second pass: a row's height is the larger of its caption wrapped at captionWidth and
            // the summed heights of its content items. Example: a 16-pixel caption with two
            // 16-pixel items gives 32.
            foreach (var headerline in headerLines)
            {
                var sizeStr = g.MeasureString(headerline.LineCaption, currentFont, (int)captionWidth);
                float currentLineHeight = sizeStr.Height;
                float contentLineHeight = 0;
                foreach (var content in headerline.LineContents)
                {
                    // This font choice must match the draw loop; the italic flag wins over the
                    // plain link flag.
                    var contentFont = currentFont;
                    if (headerline.ShowContentAsLinks) contentFont = linkTextFont;
                    if (headerline.ShowContentAsItalicLinks) contentFont = italicLinkTextFont;
                    var sizeContentStr = g.MeasureString(content.Content, contentFont, (int)(textWidth - 2 * border - captionWidth));
                    contentLineHeight = contentLineHeight + sizeContentStr.Height;
                }
                currentLineHeight = Math.Max(currentLineHeight, contentLineHeight);
                linesHeight += currentLineHeight;
                // Stored per row so the draw loop advances by the same amounts.
                heightOfContentPerHeaderLine.Add(currentLineHeight);
            }
            contentHeight = linesHeight + 2 * border;

            #endregion
            // The filled area spans only the measured content height plus borders, not the
            // control's current height.
            RectangleF clientArea = new RectangleF(new PointF(0, 0), this.Size);
            clientArea.Height = contentHeight;
            {
                // Starts at the left edge, is shifted right past the image, is given width
                // textWidth + border, and is then shrunk by the border on every side.
                var contentAreaRect = new RectangleF(clientArea.Location, clientArea.Size);
                contentAreaRect.Width = textWidth + border;
                contentAreaRect.Offset(image != null ? image.Width : 0, 0);
                contentAreaRect.Inflate(-border, -border);

                #region background
                g.SetClip(clientArea);
                Brush headerGradient;
                if (clientArea.Height >= 2)
                {
                    headerGradient = new LinearGradientBrush
                        (clientArea, Color.WhiteSmoke, SharpKomMessageHeader.headerBackground, LinearGradientMode.Vertical);
                }
                else
                {
                    headerGradient = new SolidBrush(SharpKomMessageHeader.headerBackground);
                }

                g.FillRectangle(headerGradient, clientArea);

                g.ResetClip();
                headerGradient.Dispose();
                #endregion
                #region datetime
                // With far alignment, the x coordinate Width - border is the right end of the time
                // text.
                StringFormat timeStringFormat = new StringFormat();
                timeStringFormat.Alignment = StringAlignment.Far;
                g.DrawString(timeCreationStr, currentFont, textBrush, this.Width - border, border,
                    timeStringFormat);
                timeStringFormat.Dispose();
                #endregion time creation
                #region content
                {//draw caption
                    // Rectangle heights here are zero; each row sets them before drawing.
                    var captionArea = new RectangleF(contentAreaRect.Location, new SizeF(captionWidth, 0));
                    var contentArea = new RectangleF(new PointF(contentAreaRect.X, contentAreaRect.Y + captionWidth),
                        new SizeF(contentAreaRect.Width - captionWidth, 0));

                    {
                        int headerIndex = 0;
                        //draw content
                        {
                            var currentHeight = 0f;
                            // Rebuilt on every paint so hit tests always follow the latest layout.
                            this.lastHeaderLineContentPositions = new Dictionary<MessageTreeControl.IHeaderLineContent, RectangleF>();
                            foreach (MessageTreeControl.HeaderLine headerLine in headerLines)
                            {
                                // The caption may extend over all the height left below the
                                // current row; text past the control's bottom is cut off.
                                captionArea.Height = this.Height - 2 * border - currentHeight;
                                captionArea.Location = new PointF(contentAreaRect.X, contentAreaRect.Top + currentHeight);
                                g.DrawString(headerLine.LineCaption, currentFont, textBrush, captionArea);
                                float currentHeightContent = 0;
                                foreach (var headerLineContent in headerLine.LineContents)
                                {
                                    // Content items of one row stack downward, each placed below
                                    // the previous item's measured height.
                                    contentArea.Height = this.Height - 2 * border - currentHeight - currentHeightContent;
                                    contentArea.Location = new PointF(contentAreaRect.X + captionWidth, contentAreaRect.Top + currentHeight + currentHeightContent);
                                    var currentFontInner = currentFont;
                                    var currentBrush = textBrush;
                                    if (headerLine.ShowContentAsLinks)
                                    {
                                        currentFontInner = linkTextFont;
                                        currentBrush = linkTextBrush;
                                    }
                                    // The italic flag changes only the font; the brush stays link
                                    // blue if ShowContentAsLinks is also set, otherwise black.
                                    if (headerLine.ShowContentAsItalicLinks)
                                    {
                                        currentFontInner = italicLinkTextFont;
                                    }
                                    var sizeContentStr = g.MeasureString(headerLineContent.Content, currentFontInner, (int)(textWidth - 2 * border - captionWidth));
                                    // A special text colour overrides the brush chosen above in
                                    // every case.
                                    if (headerLineContent.SpecialTextColor != null)
                                    {
                                        currentBrush = headerLineContent.SpecialTextColor;
                                    }
                                    g.DrawString(headerLineContent.Content, currentFontInner, currentBrush, contentArea);
                                    // The recorded rectangle is the measured size at the draw
                                    // position, and is later used by IsHeaderLineContentInside.
                                    this.lastHeaderLineContentPositions.Add(headerLineContent, new RectangleF(contentArea.Location, sizeContentStr));
                                    currentHeightContent += sizeContentStr.Height;
                                }
                                // Rows advance by the stored row height, which covers the caption
                                // even when it is taller than the content.
                                currentHeight += heightOfContentPerHeaderLine[headerIndex];
                                headerIndex++;
                            }
                            //draw image
                            if (image != null)
                            {
                                g.DrawImageUnscaled(image, border, border);
                            }
                            // The control fits its height to the layout. Example: rows of 16 and
                            // 32 give 48 + 4 = 52. Changing Height raises OnSizeChanged, which
                            // invalidates again; the comparison stops further changes once the
                            // height matches.
                            var headerContentHeight = (int)Math.Ceiling(currentHeight) + 2 * border;
                            if (headerContentHeight != this.Height)
                            {
                                this.Height = headerContentHeight;
                            }
                            #endregion content
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Picks the largest whole unit and rounds down: 1.5 days gives 1 with Header_DaysOld, 90
        /// minutes gives 1 hour, and 59 seconds gives Header_BrandNew. A negative age also falls
        /// through to brand new, since every total is below 1.
        /// </summary>
        private static string GetTimeDiffPrettyPrint(TimeSpan textAge)
        {
            string text;
            if (textAge.TotalDays >= 1)
            {
                text = String.Format(LanguageManager.GetString("Header_DaysOld"), Math.Floor(textAge.TotalDays));
            }
            else if (textAge.TotalHours >= 1)
            {
                text = String.Format(LanguageManager.GetString("Header_HoursOld"), Math.Floor(textAge.TotalHours));
            }
            else if (textAge.TotalMinutes >= 1)
            {
                text = String.Format(LanguageManager.GetString("Header_MinutesOld"), Math.Floor(textAge.TotalMinutes));
            }
            else
            {
                text = LanguageManager.GetString("Header_BrandNew");
            }
            return text;
        }

        /// <summary>
        /// Linear search over the last paint's rectangles, returning the first that contains the
        /// point. It returns null before any paint with content or when the point lies outside all
        /// of them.
        /// </summary>
        public MessageTreeControl.IHeaderLineContent IsHeaderLineContentInside(Point testPoint)
        {
            if (this.lastHeaderLineContentPositions != null)
            {
                foreach (var lineContent in this.lastHeaderLineContentPositions.Keys)
                {
                    if (this.lastHeaderLineContentPositions[lineContent].Contains(testPoint))
                    {
                        return lineContent;
                    }
                }
            }
            return null;
        }
#endregion

        #region Mousehover

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Recipient items yield their ConfNo and sender items their AuthorNo; any other item,
            // or none, yields 0.
            uint mouseoverConfNo = 0;
            var headerLineContent = IsHeaderLineContentInside(e.Location);
            if (headerLineContent != null)
            {
                if (headerLineContent is SharpkomRcpHeaderContent)
                {
                    mouseoverConfNo = (headerLineContent as SharpkomRcpHeaderContent).ConfNo;
                }
                else if (headerLineContent is SharpKomSenderHeaderContent)
                {
                    mouseoverConfNo = (headerLineContent as SharpKomSenderHeaderContent).AuthorNo;
                }
            }
            // Hiding the tooltip when the target changes makes the next display raise Popup again,
            // so the text matches the new target.
            if (textNo != 0 && mouseoverConfNo != this.mouseoverConfNo)
            {
                toolTip1.Hide(this);
            }
            this.mouseoverConfNo = mouseoverConfNo;
            this.tooltipDisplayTextNo = textNo;
            base.OnMouseMove(e);
        }

        /// <summary>
        /// If an update is in progress, nothing is done; empty text cancels the popup. For a
        /// conference target, GetToolTipText has already started the presentation lookup. For the
        /// text itself, the cached summary is shown and an author lookup for the title begins.
        /// </summary>
        private void toolTip1_Popup(object sender, PopupEventArgs e)
        {
            if (tooltipUpdateCount > 0)
                return;
            var ttText = GetToolTipText();
            if (ttText.Length == 0)
            {
                e.Cancel = true;
                return;
            }
            if (mouseoverConfNo > 0)
                return;
            UpdateTooltipText(ttText);
            if (mouseoverConfNo == 0)
                RequestTooltipAuthor();
        }

        /// <summary>
        /// For a conference target this call has side effects: it sets loading text and sends a
        /// request.
        /// </summary>
        private string GetToolTipText()
        {
            if (textNo == 0) return "";
            return ((mouseoverConfNo == 0) ? GetToolTipForCenterText(textNo) : GetToolTipTextForConf());
        }

        /// <summary>
        /// Completion handlers may run off the UI thread, so the call is reposted through
        /// BeginInvoke. Null or empty text leaves the tooltip unchanged, and identical text is not
        /// set again.
        /// </summary>
        private void UpdateTooltipText(string ttText)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string>(UpdateTooltipText), ttText);
                return;
            }
            try
            {
                Interlocked.Increment(ref tooltipUpdateCount);
                if (ttText == null || ttText.Length == 0)
                {
                    return;
                }
                if (toolTip1.GetToolTip(this) != ttText)
                    toolTip1.SetToolTip(this, ttText);
            }
            catch (Exception ex)
            {
                SharpKomLog.Log(ex.ToString());
                throw;
            }
            finally
            {
                Interlocked.Decrement(ref tooltipUpdateCount);
            }
        }

        /// <summary>
        /// Built from the peeked cache status; a null status is reported as deleted. Aux items by
        /// the text's author show tag and data. Others also show the creator's name from
        /// MemberConferences, after a get_uconf_stat_8 request is sent whose result is not waited
        /// for here.
        /// </summary>
        private string GetToolTipForCenterText(uint textNo)
        {
            if (textNo == 0) return "";
            string ttText = string.Format("Info for text [{0}]\n...loading...", textNo);
            var text_Stat = this.server.CachePeek.TextStatus(textNo);
            if (text_Stat == null)
            {
                ttText = string.Format("Text [{0}] is deleted", textNo);
                return ttText;
            }
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("Text No: {0}", textNo); sb.AppendLine();
            sb.AppendFormat("Creation time: {0}", Conversions.ToDateTime(text_Stat.creation_time, server.ServerProtocolVersion)); sb.AppendLine();
            sb.AppendLine("--- Aux items ---");
            foreach (var aux in text_Stat.aux_items)
            {
                if (aux.creator == text_Stat.author)
                {
                    sb.AppendFormat("{0}:\t{1}", aux.TagAsEnum, aux.data);
                }
                else
                {
                    var confStatRequest = new get_uconf_stat_8() { conference = aux.creator };
                    server.Send(confStatRequest);
                    sb.AppendFormat("{0}:\t{1}\t by: {2}", aux.TagAsEnum, aux.data,
                        server.MemberConferences[aux.creator].Name);
                }
                sb.AppendLine();
            }
            ttText = sb.ToString();
            return ttText;
        }
        /// <summary>
        /// Shows a loading line first, then fetches the text; OnGetTooltipTextAsync replaces it
        /// with the text body.
        /// </summary>
        private void GetTooltipTextData(uint textNo)
        {
            if (textNo == 0)
                return;
            UpdateTooltipText(string.Format("[{0}]\n...loading...", textNo));
            server.GetTextDataAsync(textNo, OnGetTooltipTextAsync);
        }

        private void OnGetTooltipTextAsync(Text text)
        {
            UpdateTooltipText(text.TextContent);
        }

        /// <summary>
        /// Returns a single "." rather than an empty string, so Popup does not cancel while the
        /// presentation loads.
        /// </summary>
        private string GetToolTipTextForConf()
        {
            if (mouseoverConfNo == 0)
            {
                tooltipDisplayTextNo = 0;
                return "";
            }
            UpdateTooltipText(string.Format("Presentation for [{0}]\n...loading...", mouseoverConfNo));
            this.GetConfPresentation();
            return (".");
        }

        private void GetConfPresentation()
        {
            // The completion handler is attached before Send so the reply cannot arrive
            // unobserved.
            var getConfPresentation = new get_conf_stat_10();
            getConfPresentation.conf_no = (INT16)mouseoverConfNo;
            getConfPresentation.Complete += GetConfPresentation_conf_stat_Complete;
            server.Send(getConfPresentation);
        }

        /// <summary>
        /// Each completion handler unsubscribes itself first. Cases: an error shows its code;
        /// presentation 0 sets a "no presentation" title and a single space as text, which is
        /// non-empty so it is applied; otherwise the presentation text is fetched and titled.
        /// </summary>
        private void GetConfPresentation_conf_stat_Complete(Request request)
        {
            request.Complete -= GetConfPresentation_conf_stat_Complete;
            var confStatRequest = request as get_conf_stat_10;
            if (confStatRequest.error.isError)
            {
                UpdateTooltipText("Error" + Environment.NewLine + confStatRequest.error.ErrorCodeAsEnum.ToString());
                return;
            }
            if (confStatRequest.response.presentation == 0)
            {
                UpdateTooltipAuthor(string.Format("No presentation for {0}", confStatRequest.response.name));
                UpdateTooltipText(" ");
                return;
            }
            tooltipDisplayTextNo = confStatRequest.response.presentation;
            GetTooltipTextData(confStatRequest.response.presentation);
            UpdateTooltipAuthor(string.Format("Presentation for {0}", confStatRequest.response.name));
        }

        /// <summary>
        /// On error, shows the error code and message; otherwise converts the raw get_text_1
        /// response into the text body for the tooltip.
        /// </summary>
        private void requestTooltipText_Complete(Request request)
        {
            request.Complete -= requestTooltipText_Complete;
            string ttText;
            if (request.error.isError)
            {
                ttText = "Error" + Environment.NewLine + request.error.ErrorCodeAsEnum.ToString() + Environment.NewLine
                    + Errors.ErrorMessage(request.error);
                UpdateTooltipText(ttText);
                return;
            }
            var text_Request = request as get_text_1;
            string textData = (string)(text_Request.response);
            ttText = SharpKom.Cache.Text.TextContentFromTextData(textData);
            UpdateTooltipText(ttText);
        }

        /// <summary>
        /// Starts a chain: get_text_stat_10 finds the author, then get_uconf_stat_8 finds the
        /// author's name for the tooltip title.
        /// </summary>
        private void RequestTooltipAuthor()
        {
            var textStatRequest = new get_text_stat_10();
            textStatRequest.text_no = tooltipDisplayTextNo;
            textStatRequest.Complete += this.reqTooltipAuthorTextStat_Complete;
            server.Send(textStatRequest);
        }

        private void reqTooltipAuthorTextStat_Complete(Request request)
        {
            request.Complete -= reqTooltipAuthorTextStat_Complete;
            if (request.error.isError)
            {
                UpdateTooltipAuthor("Error " + request.error.ErrorCodeAsEnum.ToString());
                return;
            }
            var textStatRequest = request as get_text_stat_10;
            // An author number of 0 is shown as anonymous, and no name lookup is sent.
            if (textStatRequest.response.author == 0)
            {
                UpdateTooltipAuthor(LanguageManager.GetString("Anonymous"));
                return;
            }
            var confStatRequest = new get_uconf_stat_8();
            confStatRequest.conference = textStatRequest.response.author;
            confStatRequest.Complete += this.reqTooltipAuthor_Complete;
            server.Send(confStatRequest);
        }

        private void reqTooltipAuthor_Complete(Request request)
        {
            request.Complete -= reqTooltipAuthor_Complete;
            if (request.error.isError)
            {
                UpdateTooltipAuthor("Error " + request.error.ErrorCodeAsEnum.ToString());
                return;
            }
            var confStatRequest = request as get_uconf_stat_8;
            UpdateTooltipAuthor(confStatRequest.response.name);
        }
        /// <summary>
        /// Same UI-thread and counter pattern as UpdateTooltipText, but for the title; empty names
        /// are applied too.
        /// </summary>
        private void UpdateTooltipAuthor(string authorName)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string>(UpdateTooltipAuthor), authorName);
                return;
            }
            try
            {
                Interlocked.Increment(ref tooltipUpdateCount);
                if (toolTip1.ToolTipTitle != authorName)
                    toolTip1.ToolTipTitle = authorName;
            }
            catch (Exception ex)
            {
                SharpKomLog.Log(ex.ToString());
                throw;
            }
            finally
            {
                Interlocked.Decrement(ref tooltipUpdateCount);
            }
        }

        /// <summary>
        /// Tooltip settings: a popup delay of 32767 ms, appearance after 200 ms, and display even
        /// when the form is inactive. The initial non-empty text lets Popup fire at all.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // toolTip1
            this.toolTip1.AutoPopDelay = 32767;
            this.toolTip1.InitialDelay = 200;
            this.toolTip1.ReshowDelay = 100;
            this.toolTip1.ShowAlways = true;
            this.toolTip1.ToolTipTitle = "Textinfo";
            this.toolTip1.Popup += new System.Windows.Forms.PopupEventHandler(this.toolTip1_Popup);
            // SharpKomMessageHeader
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.MinimumSize = new System.Drawing.Size(50, 10);
            this.Name = "SharpKomMessageHeader";
            this.Size = new System.Drawing.Size(574, 111);
            this.toolTip1.SetToolTip(this, "...loading...");
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip toolTip1;
        #endregion Mousehover

        #region eventhandler click

        /// <summary>
        /// Right clicks only, and only with a server view. A recipient opens the conference menu as
        /// a member; a sender opens it with membership read from MemberConferences. Anywhere else
        /// opens the text menu with its suspended state. Other buttons go to the base handler.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (serverView != null && e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                var mainForm = serverView.GetMainForm;
                var headerLineContent = IsHeaderLineContentInside(e.Location);
                if (headerLineContent != null)
                {
                    {
                        Console.WriteLine("Click on header " + headerLineContent.Content);
                        var sharpKomRcpHeaderContent = headerLineContent as SharpkomRcpHeaderContent;
                        if (sharpKomRcpHeaderContent != null)
                        {
                            mainForm.ShowConfContextMenu(this, e.Location, sharpKomRcpHeaderContent.ConfNo, true);
                            return;
                        }
                        var sharpKomSenderHeaderContent = headerLineContent as SharpKomSenderHeaderContent;
                        if (sharpKomSenderHeaderContent != null)
                        {
                            var isMember = server.MemberConferences[sharpKomSenderHeaderContent.AuthorNo].IsMember;

                            mainForm.ShowConfContextMenu(this, e.Location,
                                                         sharpKomSenderHeaderContent.AuthorNo, isMember);
                            return;
                        }
                    }
                }
                mainForm.ShowTextContextMenu(this, e.Location, textNo, server.IsTextSuspended(textNo));
            }
            else
            {
                base.OnMouseClick(e);
            }

        }
        #endregion
        #region eventhandler resize
        /// <summary>
        /// Layout depends on width, so any resize repaints.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            this.Invalidate();
            base.OnSizeChanged(e);
        }
        #endregion eventhandler resize

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clears the content first so its event handlers are removed before the components
                // are disposed.
                SetText(0, null);
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
