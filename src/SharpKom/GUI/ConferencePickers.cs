/*
 * Keeps a column of RcptPicker rows, one recipient each, and grows or shrinks it as the user
 * works. A row that validates while it is last gets a fresh empty To row below it, and an empty
 * row that loses focus is removed unless it is last. The rows' picker events are combined into one
 * ConferencesValidated or ConferencesNotValidated for the whole set. InnerHeightChanged tells the
 * host when the row count changes, and rows sit at index times RowHeight, shifted by the scroll
 * position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SharpKom.GUI
{
    /// <summary>
    /// The recipients of a new text: one RcptPicker a row and always an empty row last, where
    /// another recipient is typed. Empty rows count as valid and are left out of Conferences.
    /// </summary>
    public class ConferencePickers : UserControl
    {
        private const int RowHeight = 24;
        private readonly Server.Server server;
        private readonly List<RcptPicker> rows = new List<RcptPicker>();

        public event EventHandler ConferencesValidated;
        public event EventHandler ConferencesNotValidated;
        public event EventHandler InnerHeightChanged;

        public ConferencePickers(Server.Server server)
        {
            this.server = server;
            AutoScroll = true;
            AddRow(RcptPicker.RcptType.To, 0);
        }

        /// <summary>The height that shows every row.</summary>
        public int InnerHeight
        {
            // Four pixels beyond the rows; three rows give 3 * 24 + 4 = 76.
            get { return rows.Count * RowHeight + 4; }
        }

        /// <summary>The recipients chosen (a row set to a number counts while its name is fetched).</summary>
        public RcptPicker.Recipient[] Conferences
        {
            get
            {
                // Rows whose picker holds 0 are empty and are left out.
                return rows.Where(r => r.Picker.Conference != 0)
                    .Select(r => new RcptPicker.Recipient { confNo = r.Picker.Conference, type = r.Type }).ToArray();
            }
            set
            {
                SuspendLayout();
                foreach (var row in rows)
                {
                    Controls.Remove(row);
                    row.Dispose();
                }
                rows.Clear();
                // Entries with number 0 give no row, and an empty To row is added after the
                // others.
                foreach (var recipient in value.Where(r => r.confNo != 0))
                    AddRow(recipient.type, recipient.confNo);
                AddRow(RcptPicker.RcptType.To, 0);
                ResumeLayout();
                RaiseValidation();
            }
        }

        /// <summary>True when every row is empty or names one conference or person.</summary>
        public bool IsAllValidated
        {
            get { return rows.All(r => r.Picker.IsEmpty || r.Picker.IsAllValidated); }
        }

        public void FocusLastPicker()
        {
            // rows is never empty here: the constructor and the Conferences setter each end with
            // an empty row, and RemoveRow is only reached for a row that is not last.
            rows[rows.Count - 1].Picker.Focus();
        }

        private void AddRow(RcptPicker.RcptType type, uint confNo)
        {
            var row = new RcptPicker(server) { Type = type, Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top };
            // AutoScrollPosition.Y is zero or negative, so the row lands in client coordinates
            // under the scrolled content; with two rows scrolled by 24, the new row goes at 2 * 24
            // - 24 = 24.
            row.SetBounds(0, rows.Count * RowHeight + AutoScrollPosition.Y, ClientSize.Width, RowHeight);
            rows.Add(row);
            Controls.Add(row);
            row.Picker.ConferencesValidated += delegate
            {
                // Only the last row adds a new one, so editing an earlier row adds no rows.
                if (row == rows[rows.Count - 1] && !row.Picker.IsEmpty)
                    AddRow(RcptPicker.RcptType.To, 0);
                RaiseValidation();
            };
            row.Picker.ConferencesNotValidated += delegate { RaiseValidation(); };
            row.Picker.Leave += delegate
            {
                // The check is deferred until the focus change has finished. The Contains test
                // skips a row removed meanwhile, for example by the Conferences setter.
                BeginInvoke(new Action(delegate
                {
                    if (rows.Contains(row) && row.Picker.IsEmpty && row != rows[rows.Count - 1])
                        RemoveRow(row);
                }));
            };
            row.Picker.NavigateUp += delegate { MoveFocus(row, -1); };
            row.Picker.NavigateDown += delegate { MoveFocus(row, 1); };
            // Set after the handlers are attached, so any validation event it raises reaches them.
            if (confNo != 0)
                row.Picker.Conference = confNo;
            if (InnerHeightChanged != null)
                InnerHeightChanged(this, EventArgs.Empty);
        }

        private void RemoveRow(RcptPicker row)
        {
            rows.Remove(row);
            Controls.Remove(row);
            row.Dispose();
            // Moves the remaining rows up so that no gap is left where the removed row was.
            for (int i = 0; i < rows.Count; i++)
                rows[i].Top = i * RowHeight + AutoScrollPosition.Y;
            if (InnerHeightChanged != null)
                InnerHeightChanged(this, EventArgs.Empty);
            RaiseValidation();
        }

        private void MoveFocus(RcptPicker row, int step)
        {
            int index = rows.IndexOf(row) + step;
            // At the first or last row the move is ignored.
            if (index >= 0 && index < rows.Count)
                rows[index].Picker.Focus();
        }

        private void RaiseValidation()
        {
            EventHandler handler = IsAllValidated ? ConferencesValidated : ConferencesNotValidated;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
