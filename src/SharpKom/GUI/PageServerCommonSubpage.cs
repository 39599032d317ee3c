/*
 * Base for settings pages bound to the server's user area. Construction stores the server,
 * subscribes to user area updates and fills the page from the current user area, and each later
 * update is marshalled onto the UI thread before refilling. Subclasses override
 * InitializeComponent, UpdateFromUserArea and ApplyChanges, and share helpers that keep conference
 * lists as pairs of number and name.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using SharpKom.Cache;
using SharpKom.Requests;
using SharpKom.Server;
using SharpKom.Server.UserArea;

#endregion

namespace SharpKom.GUI {
    public class PageServerCommonSubpage : FirefoxDialog.PropertyPage {
        #region Fields

        private System.ComponentModel.IContainer components;
        protected Server.Server server;
        protected bool contentChanged;
        protected int selfInflictedCount;

        #endregion

        #region Constructors

        /// <summary>
        /// This calls the virtual InitializeComponent, so a subclass builds its layout before
        /// server is assigned and before its own constructor body runs.
        /// </summary>
        private PageServerCommonSubpage() {
            components = new System.ComponentModel.Container();
            InitializeComponent();
        }

        protected PageServerCommonSubpage(Server.Server server) : this() {
            this.server = server;
            server.UserAreaUpdated += new EventHandler<EventArgs<UserArea>>(server_UserAreaUpdated);
            // The subclass override runs before the subclass constructor body, so it can rely only
            // on controls made in InitializeComponent.
            UpdateFromUserArea(server.CurrentUserArea);
        }

        #endregion

        #region Properties

        public bool ContentChanged {
            get {
                return contentChanged;
            }
        }

        #endregion

        #region Methods

        protected override void Dispose(bool disposing) {
            // Unsubscribes first, so no update reaches a page that is being torn down.
            UnSubscribeEvents();
            if(disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        public void UnSubscribeEvents() {
            // A new delegate still removes the earlier handler, because delegates compare equal by
            // target and method.
            server.UserAreaUpdated -= new EventHandler<EventArgs<UserArea>>(server_UserAreaUpdated);
        }

        private void server_UserAreaUpdated(object sender, EventArgs<UserArea> e) {
            if(InvokeRequired) {
                // Invoke blocks the raising thread until the UI thread has refilled the page.
                Invoke(new EventHandler<EventArgs<UserArea>>(server_UserAreaUpdated), new object[] { sender, e });
                return;
            }
            UpdateFromUserArea(e.Item);
        }

        protected virtual void InitializeComponent() { }

        protected ConferencePicker CreateConfpicker(string name, bool wantConf, Panel parentPanel) {
            var conferencePicker = new ConferencePicker(server, true, wantConf, false);
            conferencePicker.Conference = 0;
            conferencePicker.Dock = DockStyle.Fill;
            conferencePicker.BorderStyle = BorderStyle.FixedSingle;
            conferencePicker.ExternalContextMenuItems = null;
            conferencePicker.Name = name;
            parentPanel.Controls.Add(conferencePicker);
            return conferencePicker;
        }

        /// <summary>
        /// Names are read from MemberConferences when the list is filled.
        /// </summary>
        protected void FillOneFilterList(ListBox list, List<int> conferences) {
            list.Items.Clear();
            list.BeginUpdate();
            conferences.ForEach(conference =>
                list.Items.Add(new KeyValuePair<uint, string>((uint)conference, server.MemberConferences[(uint)conference].Name))
            );
            list.EndUpdate();
        }

        /// <summary>
        /// Keeps only the numbers, in list order.
        /// </summary>
        protected List<int> SaveOneFilterList(ListBox list) {
            var savedList = new List<int>();
            foreach(KeyValuePair<uint, string> kv in list.Items)
                savedList.Add((int)kv.Key);
            return savedList;
        }

        protected void AddListItem(ListBox listBox, ConferencePicker picker) {
            // Only a fully validated pick is added, and the picker is then cleared. No duplicate
            // check is made.
            if(picker.IsAllValidated) {
                listBox.Items.Add(new KeyValuePair<uint, string>(picker.Conference, server.MemberConferences[picker.Conference].Name));
                picker.ClearPicker();
                contentChanged = true;
            }
        }


        protected void RemoveSelectedItems(ListBox listBox) {
            // Removes the first selected index until none remain, because each removal shifts the
            // later indices. Example: with rows 2 and 5 selected, row 2 goes first, then the
            // former row 5, now at index 4.
            while(listBox.SelectedIndices.Count > 0) {
                listBox.Items.RemoveAt(listBox.SelectedIndices[0]);
                contentChanged = true;
            }
        }

        #endregion

        #region Virtual Methods

        protected virtual void UpdateFromUserArea(UserArea userArea) {
        }

        public virtual void ApplyChanges(UserArea userArea) {
        }

        #endregion
    }
}
