/*
 * Runs a search for texts from the criteria in this control and lists the matches. The Find click
 * copies the criteria into fields, then collects candidate text numbers from one of five sources:
 * the local cache, a conference's local-to-global map, a person's created-texts map, the person's
 * own created texts, or the last N global text numbers below the first unused one. Each candidate
 * goes through SearchOneText, which fetches the text stat and/or the text content asynchronously
 * and chains through CheckTextTextStat and CheckTextText. Matches reach AddFoundText, are queued,
 * and are added as list rows on the UI thread. The server and the three conference pickers come
 * from SetServerView, so it has to run before any search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SharpKom.Requests;
using SharpKom.Types;
using SharpKom.Cache;
using System.Diagnostics;
using SharpKom.Server;

namespace SharpKom.GUI {
    public partial class SearchTextsControl : UserControl {
        /// <summary>
        /// Index of the column the list is sorted by; 1 is the sent date column, which
        /// SetListViewComparer sorts as dates rather than strings.
        /// </summary>
        private int sortedColumn;
        /// <summary>
        /// These fields hold a copy of the criteria taken when Find is clicked. Asynchronous
        /// callbacks filter against them, not against the live controls, so edits made while a
        /// search runs do not change its results.
        /// </summary>
        private bool authorChecked;
        private bool subjectChecked;
        private bool textChecked;
        private uint authorConference;
        private string findTextData = "";
        private string auxDataText = "";
        /// <summary>
        /// Only refreshed when an aux option other than "Don't care" is picked; CheckTextAuxItem
        /// compares its TagAsEnum against each aux item of a text.
        /// </summary>
        private Aux_Item_Input_10 selectedAuxItem;
        private enum auxOption { dontCare, noSuchItem, hasText, hasNotText };
        private auxOption selectedAuxOption;

        /// <summary>
        /// Found texts are added here from whatever thread a callback runs on, and handed back in
        /// arrays through ReceivedData, where they become list rows.
        /// </summary>
        private BufferedQueue<Text> foundTextsQueue = new BufferedQueue<Text>("FoundTextsQueue");

        public SearchTextsControl() {
            InitializeComponent();
            FillAuxItemsList();

            foundTextsQueue.ReceivedData += new EventHandler<EventArgs<Text[]>>(foundTextsQueue_ReceivedData);

            // Column 1 is the sent date column, so the list starts out with the date comparer.
            sortedColumn = 1;
            SetListViewComparer();
            lstSearchResponse.Sort();
        }


        /// <summary>
        /// Enum.GetValues lists a value once per name, so Distinct drops repeats when two names
        /// share a value; Enum.GetName then yields one name per value. Only tags that
        /// AuxItemTypeMap allows on texts are offered.
        /// </summary>
        private void FillAuxItemsList() {
            cboAuxTags.Items.Clear();
            foreach (Aux_Item_Tags aux_item in Enum.GetValues(typeof(Aux_Item_Tags)).Cast<Aux_Item_Tags>().Distinct()) {
                if (AuxItemTypeMap.IsAuxTypeAllowed((uint)aux_item, AuxItemTypeMap.AuxItemApplyTo.Text)) {
                    String enumName = Enum.GetName(typeof(Aux_Item_Tags), aux_item);
                    cboAuxTags.Items.Add(enumName);
                }
            }
        }

        private Server.Server server {
            get {
                return serverView.Server;
            }
        }
        private ServerView serverView;
        private ConferencePicker rcptConfPicker;
        private ConferencePicker fromUserConfPicker;
        private ConferencePicker authConfPicker;

        /// <summary>
        /// Each picker is created here and docked into its placeholder panel from the designer. The
        /// recipient picker gets onlyPersons false; the user and author pickers get true.
        /// </summary>
        public void SetServerView(ServerView serverView) {
            this.serverView = serverView;

            rcptConfPicker = CreateConfpicker("rcptConfPicker", false);
            panelSpecificConfPicker.Controls.Add(rcptConfPicker);

            fromUserConfPicker = CreateConfpicker("fromUserConfPicker", true);
            panelFromUserConfPicker.Controls.Add(fromUserConfPicker);

            authConfPicker = CreateConfpicker("authConfPicker", true);
            panelAuthor.Controls.Add(authConfPicker);
        }

        private ConferencePicker CreateConfpicker(string name, bool onlyPersons) {
            // The third constructor argument is !onlyPersons.
            ConferencePicker conferencePicker = new ConferencePicker(server, true, !onlyPersons, false);

            // Conference 0 is the empty state; CheckFindEnabled treats 0 as nothing chosen.
            conferencePicker.Conference = 0;
            conferencePicker.Dock = DockStyle.Fill;
            conferencePicker.BorderStyle = BorderStyle.Fixed3D;
            conferencePicker.ExternalContextMenuItems = null;
            conferencePicker.Name = name;

            conferencePicker.ConferencesValidated += new EventHandler(picker_ConferencesValidated);
            conferencePicker.ConferencesNotValidated += new EventHandler(picker_ConferencesNotValidated);

            return conferencePicker;
        }

        void picker_ConferencesNotValidated(object sender, EventArgs e) {
            CheckFindEnabled();
        }

        /// <summary>
        /// May be raised off the UI thread, so it re-enters through Invoke before touching
        /// controls. It then ticks the radio button or check box that belongs to the sender
        /// whenever that picker holds a value. That change raises CheckedChanged, and the handler
        /// recomputes the Find button.
        /// </summary>
        void picker_ConferencesValidated(object sender, EventArgs e) {
            if (InvokeRequired) {
                Invoke(new EventHandler(picker_ConferencesValidated), sender, e);
                return;
            }
            CheckFindEnabled();
           
            if (sender == authConfPicker) {
                chkAuthor.Checked = !authConfPicker.IsEmpty;
            }
            if (sender == fromUserConfPicker) {
                radioSpecificUser.Checked = !fromUserConfPicker.IsEmpty;
            }
            if (sender == rcptConfPicker) {
                radioSpecificConference.Checked = !rcptConfPicker.IsEmpty;
            }
        }

        private void CheckFindEnabled() {
            // Find is enabled when the source can be used and the author filter is satisfied. For
            // example, "Specific conference" with a picker still at 0 disables it. "All texts"
            // with Author ticked and a validated author 6 enables it.
            btnFind.Enabled =
                (radioAllCachedTexts.Checked
                    || radioAllTexts.Checked
                    || radioMyTexts.Checked
                    || ((radioSpecificConference.Checked
                         && rcptConfPicker.IsAllValidated
                         && rcptConfPicker.Conference != 0)
                     || (radioSpecificUser.Checked
                         && fromUserConfPicker.IsAllValidated
                         && fromUserConfPicker.Conference != 0)))
                &&
                    ((!chkAuthor.Checked)
                     || (authConfPicker.IsAllValidated
                         && authConfPicker.Conference != 0));
        }

        /// <summary>
        /// A tag picked from the list is parsed back from its enum name. Otherwise the typed text
        /// must parse as a uint: "12" gives tag 12, while "abc" or an empty box raises
        /// FormatException, and a value beyond uint range raises OverflowException. Both errors
        /// show a message and leave tag 0, which the caller treats as "abort".
        /// </summary>
        private Aux_Item_Input_10 GetSelectedAuxItem() {
            Aux_Item_Input_10 result = new Aux_Item_Input_10();
            // Sets tag by the selected type
            if (cboAuxTags.SelectedItem != null) {
                result.TagAsEnum = (Aux_Item_Tags)Enum.Parse(typeof(Aux_Item_Tags), cboAuxTags.SelectedItem.ToString());
            } else {
                // Try that we have a valid (>0) integer value, or accept
                // that the tag is zero
                try {
                    result.tag = UInt32.Parse(cboAuxTags.Text);
                } catch (FormatException fe) {
                    MessageBox.Show("Invalid tag");
                    result.tag = 0;
                } catch (OverflowException oe) {
                    MessageBox.Show("Out of range tag value");
                    result.tag = 0;
                }
            }
            return result;
        }

        private void btnFind_Click(object sender, EventArgs e) {
            authorChecked = chkAuthor.Checked;
            subjectChecked = chkSubject.Checked;
            textChecked = chkText.Checked;
            authorConference = authConfPicker.Conference;
            findTextData = txtFindText.Text;
            if (! radioAuxDontCare.Checked) {
                selectedAuxItem = GetSelectedAuxItem();
                // Returning here leaves the previous results in the list and starts no request.
                if (selectedAuxItem.tag == 0) {
                    return;
                }
            }

            if (radioAuxDontCare.Checked) {
                selectedAuxOption = auxOption.dontCare;
            }
            if (radioAuxHasItemButNotText.Checked) {
                selectedAuxOption = auxOption.hasNotText;
            }
            if (radioAuxHasItemWithText.Checked) {
                selectedAuxOption = auxOption.hasText;
            }
            if (radioAuxHasNoSuchItem.Checked) {
                selectedAuxOption = auxOption.noSuchItem;
            }
            auxDataText = txtAuxData.Text;

            // The old rows go before any request is sent.
            lstSearchResponse.Items.Clear();

            if (radioAllCachedTexts.Checked) {
                // Cached numbers are checked directly; no server round trip is needed to enumerate
                // them.
                ICollection<uint> allCachedTextNumbers = server.GetAllCachedTextNumbers();
                foreach (uint textNo in allCachedTextNumbers) {
                    SearchOneText(textNo);
                }
            } else if (radioSpecificConference.Checked) {
                // The conference's first local number comes from its stat; GetMoreTextMappings
                // then pages through its texts from there.
                get_conf_stat_10 conf_stat = new get_conf_stat_10();
                conf_stat.conf_no = (INT16)rcptConfPicker.Conference;

                conf_stat.Complete += new Request.OnComplete(reqGetConfStat_Complete);
                server.Send(conf_stat);
            } else if (radioSpecificUser.Checked) {
                get_person_stat_1 req = new get_person_stat_1();
                req.pers_no = (INT16)fromUserConfPicker.Conference;

                // Both person branches share this completion handler; they differ only in which
                // person number is asked for.
                req.Complete += getPersonStatForFindingUserCreatedNumbers_Complete;
                server.Send(req);
            } else if (radioMyTexts.Checked) {
                get_person_stat_1 myReq = new get_person_stat_1();
                myReq.pers_no = (INT16)server.MyNumber;

                myReq.Complete += getPersonStatForFindingUserCreatedNumbers_Complete;
                server.Send(myReq);
            } else if (radioAllTexts.Checked) {
                // The first unused global number is the upper bound for the "last N texts" range.
                first_unused_text_no_11 first_unused = new first_unused_text_no_11();
                first_unused.Complete += firstUnusedRequest_Complete;
                server.Send(first_unused);
            }
        }

        /// <summary>
        /// Unsubscribes first so the handler runs once per request, then computes where to start
        /// mapping so that only the person's last N created texts are covered.
        /// </summary>
        private void getPersonStatForFindingUserCreatedNumbers_Complete(Request request) {
            request.Complete -= getPersonStatForFindingUserCreatedNumbers_Complete;

            if (request.error.isError) {
                return;
            }

            get_person_stat_1 req = request as get_person_stat_1;
            long noOfTexts = (uint)req.response.no_of_created_texts;
            // Uses long arithmetic. Example: first_created_local_no 100, no_of_created_texts 50, N
            // 20 gives 100 + 50 - 20 = 130. With N 80 it gives 70, which the next check raises
            // back to 100.
            long first_localNo = (uint)req.response.first_created_local_no + noOfTexts - (uint)numericLastNumberOfTexts.Value;
            if (first_localNo < (uint)req.response.first_created_local_no) {
                first_localNo = (uint)req.response.first_created_local_no;
            }
            if (first_localNo < 0) {
                return;
            }
            uint localNo = (uint)first_localNo;
            if (localNo < (uint)req.response.first_created_local_no) {
                return;
            }

            map_created_texts_10 mapcr_texts = new map_created_texts_10();
            mapcr_texts.first_local_no = localNo;
            mapcr_texts.author = req.pers_no;
            // At most 255 texts are asked for per request; further pages follow when the response
            // reports more_texts_exists.
            mapcr_texts.no_of_existing_texts = 255;
            mapcr_texts.Complete += new Request.OnComplete(reqMapCreatedTextForUser_Complete);
            server.Send(mapcr_texts);
        }

        /// <summary>
        /// Runs on the UI thread through Invoke. It asks for the next page, starting at range_end,
        /// before checking the current block, so the pages keep chaining until the server reports
        /// no more texts.
        /// </summary>
        private void reqMapCreatedTextForUser_Complete(Request request) {
            if (InvokeRequired) {
                Invoke(new Request.OnComplete(reqMapCreatedTextForUser_Complete), request);
                return;
            }

            request.Complete -= reqMapCreatedTextForUser_Complete;

            if (request.error.isError) {
                return;
            }

            map_created_texts_10 req = request as map_created_texts_10;
            if (req.response.more_texts_exists) {
                map_created_texts_10 mapcr_texts = new map_created_texts_10();
                mapcr_texts.first_local_no = req.response.range_end;
                mapcr_texts.author = req.author;
                mapcr_texts.no_of_existing_texts = 255;
                mapcr_texts.Complete += new Request.OnComplete(reqMapCreatedTextForUser_Complete);
                server.Send(mapcr_texts);
            }
            Text_Mapping_10 text_map = req.response;
            // A sparse block carries local/global number pairs; a dense block carries a run of
            // global numbers. SearchOneText skips any zero among them.
            if (text_map.block.Item is Local_To_Global_Block_10.sparse_block) {
                Local_To_Global_Block_10.sparse_block sparse = text_map.block.Item as Local_To_Global_Block_10.sparse_block;
                foreach (Text_Number_Pair_10 pair in sparse.Item) {
                    SearchOneText((uint)pair.global_number);
                }
            } else if (text_map.block.Item is Local_To_Global_Block_10.dense_block) {
                Local_To_Global_Block_10.dense_block dense = text_map.block.Item as Local_To_Global_Block_10.dense_block;
                foreach (INT32 text in dense.Item.texts) {
                    SearchOneText((uint)text);
                }
            }
        }

        /// <summary>
        /// Checks the numbers in [first unused - N, first unused). Example: first unused 5000 and N
        /// 100 check 4900 to 4999. With first unused 50 and N 100, the decimal difference is -50,
        /// Math.Max makes it 0, and the textNo &gt; 0 test skips 0.
        /// </summary>
        private void firstUnusedRequest_Complete(Request request) {
            if (InvokeRequired) {
                Invoke(new Request.OnComplete(firstUnusedRequest_Complete), request);
                return;
            }
            request.Complete -= firstUnusedRequest_Complete;
            first_unused_text_no_11 first_unused = request as first_unused_text_no_11;

            for (uint textNo = (uint)Math.Max(0, (uint)first_unused.response - numericLastNumberOfTexts.Value); textNo < first_unused.response; textNo++)
            if (textNo > 0) {
                SearchOneText(textNo);
            }
        }

        /// <summary>
        /// Zero is never a text number, so it is skipped. With an author or aux filter, only the
        /// text stat is fetched first, and content is fetched later only if a subject or text
        /// filter also applies. Otherwise the text data is fetched and goes straight to
        /// CheckTextText.
        /// </summary>
        private void SearchOneText(UInt32 textNo) {
            if (textNo == 0) {
                return;
            }
            if (authorChecked
                || selectedAuxOption != auxOption.dontCare) {
                server.GetTextStatAsync(textNo, new TextCollection.OnTextUpdated(CheckTextTextStat));
            } else {
                server.GetTextDataAsync(textNo, new TextCollection.OnTextUpdated(CheckTextText));
            }
        }

        /// <summary>
        /// No Invoke is needed here because this only sends the next request.
        /// </summary>
        private void reqGetConfStat_Complete(Request request) {
            request.Complete -= reqGetConfStat_Complete;

            if (request.error.isError) {
                return;
            }
            get_conf_stat_10 req = request as get_conf_stat_10;

            GetMoreTextMappings((uint)req.conf_no, (uint)req.response.first_local_no);
        }

        private void GetMoreTextMappings(uint confNo, uint firstLocalNo) {
            local_to_global_10 req = new local_to_global_10();
            req.conf_no = (INT16)confNo;
            req.first_local_no = firstLocalNo;
            req.no_of_existing_texts = 255;
            req.Complete += new Request.OnComplete(reqGetLocalToGlobal_Complete);
            server.Send(req);
        }

        /// <summary>
        /// Stops paging once the control is disposed. The next page is requested before the current
        /// block is searched, just as in reqMapCreatedTextForUser_Complete.
        /// </summary>
        private void reqGetLocalToGlobal_Complete(Request request) {
            request.Complete -= new Request.OnComplete(reqGetLocalToGlobal_Complete);

            if (request.error.isError) {
                return;
            }
            if (IsDisposed) {
                return;
            }

            local_to_global_10 req = request as local_to_global_10;
            if (req.response.more_texts_exists) {
                GetMoreTextMappings((uint)req.conf_no, (uint)req.response.range_end);
            }
            Text_Mapping_10 text_map = req.response;
            if (text_map.block.Item is Local_To_Global_Block_10.sparse_block) {
                Local_To_Global_Block_10.sparse_block sparse = text_map.block.Item as Local_To_Global_Block_10.sparse_block;
                foreach (Text_Number_Pair_10 pair in sparse.Item) {
                    SearchOneText((uint)pair.global_number);
                }
            } else if (text_map.block.Item is Local_To_Global_Block_10.dense_block) {
                Local_To_Global_Block_10.dense_block dense = text_map.block.Item as Local_To_Global_Block_10.dense_block;
                foreach (INT32 text in dense.Item.texts) {
                    SearchOneText((uint)text);
                }
            }
        }

        /// <summary>
        /// Also passed as the OnTextUpdated callback in CheckTextText, so it may run on any thread;
        /// the queue moves the results to the UI thread.
        /// </summary>
        private void AddFoundText(Text text) {
            foundTextsQueue.Add(text);
        }

        /// <summary>
        /// Skips Invoke once the control is disposed. If it goes away between that check and
        /// Invoke, ObjectDisposedException or InvalidOperationException is logged and swallowed,
        /// breaking only under a debugger. Each batch becomes one AddRange call.
        /// </summary>
        void foundTextsQueue_ReceivedData(object sender, EventArgs<Text[]> e) {
            try {
                if (InvokeRequired) {
                    if (!IsDisposed) {
                        Invoke(new EventHandler<EventArgs<Text[]>>(foundTextsQueue_ReceivedData), sender, e);
                    }
                } else {
                    List<SearchResultLVI> itemValues = new List<SearchResultLVI>();
                    if (e.Item.Length > 1) {
                        Console.WriteLine("more " + e.Item.Length);
                    }
                    foreach (Text text in e.Item) {
                        itemValues.Add(new SearchResultLVI(serverView, text));
                    }
                    lstSearchResponse.Items.AddRange(itemValues.ToArray());
                }
            } catch (ObjectDisposedException ode) {
                SharpKomLog.Log("Handled:" + System.Environment.NewLine + ode.ToString());
                if (Debugger.IsAttached) {
                    Debugger.Break();
                }
            } catch (InvalidOperationException ioe) {
                SharpKomLog.Log("Handled:" + System.Environment.NewLine + ioe.ToString());
                if (Debugger.IsAttached) {
                    Debugger.Break();
                }
            }
        }

        /// <summary>
        /// Runs after the text stat arrives. The author and aux checks come first, and content is
        /// fetched only when a subject or text filter remains.
        /// </summary>
        private void CheckTextTextStat(Text text) {
            if (CheckTextAuthor(text) && CheckTextAuxItem(text)) {
                if (subjectChecked || textChecked) {
                    server.GetCompleteTextAsync(text.TextNo, new TextCollection.OnTextUpdated(CheckTextText));
                } else {
                    AddFoundText(text);
                }
            }
        }

        /// <summary>
        /// Items match by tag, and data is compared case-insensitively as a substring of
        /// data.ToString(). hasNotText accepts a text if any item with the tag lacks the string, so
        /// a text with one matching and one non-matching item passes both hasText and hasNotText.
        /// An empty search string is contained in all data, so hasText then only means "has the
        /// item" and hasNotText never matches.
        /// </summary>
        private bool CheckTextAuxItem(Text text) {
            switch (selectedAuxOption) {
                case auxOption.noSuchItem: {
                        foreach (Aux_Item_10 auxItem in text.Aux_Items) {
                            if (auxItem.TagAsEnum == selectedAuxItem.TagAsEnum) {
                                return false;
                            }
                        }
                        return true;
                    }
                case auxOption.hasText: {
                        foreach (Aux_Item_10 auxItem in text.Aux_Items) {
                            if (auxItem.TagAsEnum == selectedAuxItem.TagAsEnum
                                && auxItem.data.ToString().ToLower().Contains(auxDataText.ToLower())) {
                                return true;
                            }
                        }
                        return false;
                    }
                case auxOption.hasNotText: {
                        foreach (Aux_Item_10 auxItem in text.Aux_Items) {
                            if (auxItem.TagAsEnum == selectedAuxItem.TagAsEnum
                                && !auxItem.data.ToString().ToLower().Contains(auxDataText.ToLower())) {
                                return true;
                            }
                        }
                        return false;
                    }
                case auxOption.dontCare:
                default:
                    return true;
            }
            
        }

        private bool CheckTextAuthor(Text text) {
            if (!authorChecked) {
                return true;
            }
            // Without a loaded stat the author cannot be known, so the text is rejected.
            if (text.TextStat == null) {
                return false;
            }
            return text.Author == authorConference;
        }

        /// <summary>
        /// With both boxes ticked, the subject and content are searched as one string joined by a
        /// newline. With neither box ticked, every text passes. A match is added only after its
        /// text stat is fetched, so the author and date columns have data.
        /// </summary>
        private void CheckTextText(Text text) {
            if (subjectChecked && textChecked) {
                if (text.TextContent == null) {
                    return;
                }
                String searchText = text.Subject + Environment.NewLine + text.TextContent;
                if (!searchText.ToLower().Contains(findTextData.ToLower())) {
                    return;
                }
            } else if (textChecked) {
                if (text.TextContent == null) {
                    return;
                }
                if (!text.TextContent.ToLower().Contains(findTextData.ToLower())) {
                    return;
                }
            } else if (subjectChecked) {
                if (text.Subject == null) {
                    return;
                }
                if (!text.Subject.ToLower().Contains(findTextData.ToLower())) {
                    return;
                }
            }
            server.GetTextStatAsync(text.TextNo, new TextCollection.OnTextUpdated(AddFoundText));
        }

        private void lstSearchResponse_ItemActivate(object sender, EventArgs e) {
            // Each row's Tag holds its Text; only the first selected row is opened.
            serverView.SetNewText(((Text)(lstSearchResponse.SelectedItems[0].Tag)).TextNo);
        }

        private void lstSearchResponse_ColumnClick(object sender, ColumnClickEventArgs e) {
            // Clicking the sorted column again flips the direction; a new column always starts
            // ascending.
            if (e.Column == sortedColumn) {
                if (lstSearchResponse.Sorting == SortOrder.Ascending) {
                    lstSearchResponse.Sorting = SortOrder.Descending;
                } else {
                    lstSearchResponse.Sorting = SortOrder.Ascending;
                }
            } else {
                lstSearchResponse.Sorting = SortOrder.Ascending;
                sortedColumn = e.Column;
            }
            SetListViewComparer();
            lstSearchResponse.Sort();
        }

        private void SetListViewComparer() {
            // Column 1 holds dates and needs a date comparer; every other column sorts as plain
            // strings.
            switch (sortedColumn) {
                case 1:
                    lstSearchResponse.ListViewItemSorter = new ListViewItemDateComparer(sortedColumn, lstSearchResponse.Sorting);
                    break;
                default:
                    lstSearchResponse.ListViewItemSorter = new ListViewStringComparer(sortedColumn, lstSearchResponse.Sorting);
                    break;
            }
        }

        private void lstSearchResponse_MouseClick(object sender, MouseEventArgs e) {

            // A right click has no selected-item hint, so the row is found by hit-testing each
            // row's bounds against the click point, and the context menu is told whether that text
            // is suspended.
            if (e.Button == MouseButtons.Right) {
                foreach (SearchResultLVI lvi in lstSearchResponse.Items) {
                    if (lvi.Bounds.Contains(e.Location)) {
                        serverView.GetMainForm.ShowTextContextMenu(sender, e.Location, lvi.TextNo, server.IsTextSuspended(lvi.TextNo));
                        break;
                    }
                }
            }
        }

        private void anyPickerControl_CheckedChanged(object sender, EventArgs e) {
            CheckFindEnabled();
        }

        private void txtFindText_TextChanged(object sender, EventArgs e) {
            // Typing a search string with neither box ticked ticks both, so the string actually
            // filters subject and content.
            if (! chkSubject.Checked && !chkText.Checked) {
                chkSubject.Checked = true;
                chkText.Checked = true;
            }
        }
    }
}
