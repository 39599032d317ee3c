/*
 * Settings page that edits two lists of conference numbers, friends and idiots, plus a flag for
 * skipping idiots' texts, all kept in the user area's SharpKom block. UpdateFromUserArea fills the
 * lists and the checkbox, then asks the server for a conference status for each entry. When the
 * replies are in, both lists are refilled from their current contents. ApplyChanges writes the
 * lists and the flag back. A shared counter marks changes made by code, so only user edits set
 * contentChanged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SharpKom.Requests;
using SharpKom.Server;
using SharpKom.Server.UserArea;
using SharpKom.Types;

namespace SharpKom.GUI
{
    public partial class PageServerFriendsidiots : PageServerCommonSubpage
    {
        /// <summary>
        /// Built over panelFriendPicker; btnAddFriend takes its choice through AddListItem.
        /// </summary>
        readonly ConferencePicker friendsPicker;
        readonly ConferencePicker moronPicker;

        public override void ApplyChanges(SharpKom.Server.UserArea.UserArea userArea)
        {
            SaveFiltersList(userArea);

            userArea.SharpKomBlock.skip_texts_by_morons = chkFilterIdiots.Checked;
        }

        public PageServerFriendsidiots(Server.Server server)
            : base(server)
        {
            friendsPicker = CreateConfpicker("FriendsPicker", false, panelFriendPicker);
            moronPicker = CreateConfpicker("MoronPicker", false, panelMoronPicker);

            lstFriends.BackColor = Options.Colors.KomFriendColor;
            lstMorons.BackColor = Options.Colors.KomMoronColor;
        }


        protected override void UpdateFromUserArea(Server.UserArea.UserArea userArea)
        {
            // The count is raised before chkFilterIdiots.Checked is set, so its CheckedChanged
            // handler leaves contentChanged alone. A count rather than a flag lets such updates
            // nest.
            Interlocked.Increment(ref selfInflictedCount);
            FillFilterLists(userArea);
            RequestFilterNames(userArea);

            // A block without this setting leaves the box unchecked.
            chkFilterIdiots.Checked = userArea.SharpKomBlock.skip_texts_by_morons__OrDefault(false);

            Interlocked.Decrement(ref selfInflictedCount);
        }

        private void FillFilterLists(Server.UserArea.UserArea userArea)
        {
            FillOneFilterList(lstFriends, userArea.SharpKomBlock.kom_friends__OrDefault());
            FillOneFilterList(lstMorons, userArea.SharpKomBlock.kom_morons__OrDefault());
        }

        private void RequestFilterNames(Server.UserArea.UserArea userArea)
        {
            List<get_uconf_stat_8> requests = new List<get_uconf_stat_8>();
            {
                var idList = new List<int>();
                idList.AddRange(userArea.SharpKomBlock.kom_friends__OrDefault());
                idList.AddRange(userArea.SharpKomBlock.kom_morons__OrDefault());

                // With both lists empty, nothing is sent and no aggregator is made.
                if (idList.Count > 0)
                {
                    // There is one request per id, friends first, with duplicates kept: friends
                    // {5, 7} and idiots {7} give three requests, for 5, 7 and 7.
                    foreach (int id in idList)
                    {
                        var r = new get_uconf_stat_8();
                        r.conference = (INT16)(uint)id;
                        requests.Add(r);
                    }

                    // The aggregator gets every request and the callback before any request is
                    // sent.
                    new RequestAggregator(
                        requests.ConvertAll<Request>(r => r).ToArray(),
                        OnAllNamesComplete);

                    foreach (var r in requests)
                        server.Send(r);
                }
            }
        }

        private void OnAllNamesComplete(Request[] requests)
        {
            if (InvokeRequired)
            {
                // Invoke blocks the calling thread until the lists are refilled on the UI thread.
                Invoke(new RequestAggregator.OnComplete(OnAllNamesComplete), new object[] { requests });
                return;
            }

            // the names have come: show them for the entries listed now, edits not yet saved included
            FillOneFilterList(lstFriends, SaveOneFilterList(lstFriends));
            FillOneFilterList(lstMorons, SaveOneFilterList(lstMorons));
        }


        private void SaveFiltersList(SharpKom.Server.UserArea.UserArea userArea)
        {
            userArea.SharpKomBlock.kom_friends = SaveOneFilterList(lstFriends);
            userArea.SharpKomBlock.kom_morons = SaveOneFilterList(lstMorons);
        }



        private void btnAddFriend_Click(object sender, System.EventArgs e)
        {
            AddListItem(lstFriends, friendsPicker);
        }

        private void btnAddMoron_Click(object sender, System.EventArgs e)
        {
            AddListItem(lstMorons, moronPicker);
        }

        private void btnRemoveFriend_Click(object sender, System.EventArgs e)
        {
            RemoveSelectedItems(lstFriends);
        }

        private void btnRemoveMoron_Click(object sender, System.EventArgs e)
        {
            RemoveSelectedItems(lstMorons);
        }

        private void anyOption_CheckedChanged(object sender, System.EventArgs e)
        {
            // Only changes the user makes count; changes made during UpdateFromUserArea are
            // skipped.
            if (selfInflictedCount == 0) 
                contentChanged = true; 
        }
    }
}
