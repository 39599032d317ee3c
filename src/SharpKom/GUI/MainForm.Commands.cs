/*
 * Collects one instance of each command, offers them through the Commands menu, the Alt+X
 * minibuffer, key sequences and the conference and text context menus, and runs the chosen one
 * through ExecuteCommand. Every path ends there with the server view in front, which may be null,
 * and any argument a menu item carries. Keys go through ProcessCmdKey, which gathers them in
 * pressedKeys until they match a command's whole ShortcutKeySequence. InitializeCommands wires the
 * controls once, and InitializeCommandStrings fills the menu and the minibuffer names in the
 * current language, again after each language change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SharpKom.Commands;

namespace SharpKom.GUI
{
    /// <summary>The commands: the Commands menu, key sequences, the minibuffer and the context menus.</summary>
    public partial class MainForm
    {
        /// <summary>
        /// Built once per form; the menu, the minibuffer, key sequences and context menus all draw
        /// on this same list.
        /// </summary>
        private readonly List<BaseCommand> commands = CreateCommands();
        private readonly ToolStripMenuItem mnuCommands = new ToolStripMenuItem();
        private readonly ToolStripMenuItem mnuMinibuffer = new ToolStripMenuItem();
        private readonly CommandPicker minibuffer = new CommandPicker();
        private readonly List<Keys> pressedKeys = new List<Keys>();
        internal readonly ContextMenuStrip confContextMenu = new ContextMenuStrip();
        private readonly List<ToolStripItem> textCommandItems = new List<ToolStripItem>();

        /// <summary>The text context menu; its Tag holds the text number (a uint) while it is open.</summary>
        internal readonly ContextMenuStrip textContextMenu = new ContextMenuStrip();

        /// <summary>One instance of every command class, and the review commands for each first digit.</summary>
        private static List<BaseCommand> CreateCommands()
        {
            // Takes every non-abstract BaseCommand subclass with a parameterless constructor,
            // public or not, and makes one instance of each.
            var list = typeof(BaseCommand).Assembly.GetTypes()
                .Where(t => typeof(BaseCommand).IsAssignableFrom(t) && !t.IsAbstract
                    && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                .Select(t => (BaseCommand)Activator.CreateInstance(t, true))
                .ToList();
            // Each digit class is added once per digit 0 to 9, twenty instances in all.
            for (int digit = 0; digit < 10; digit++)
            {
                list.Add(new ShowTextCommandDigit(digit));
                list.Add(new ShowTextCommandNumpadDigit(digit));
            }
            return list;
        }

        internal IList<BaseCommand> AllCommands
        {
            // Read-only, so callers cannot add or remove commands.
            get { return commands.AsReadOnly(); }
        }

        private void InitializeCommands()
        {
            mainMenu.Items.Insert(1, mnuCommands);
            mnuMinibuffer.Image = Properties.Resources.minibuffer;
            mnuMinibuffer.ShortcutKeyDisplayString = "Alt+X";
            mnuMinibuffer.Click += delegate { ShowMinibuffer(); };
            mnuCommands.DropDownOpening += delegate
            {
                // With no server view in front, only items tagged with a BaseProgramCommand stay
                // enabled. Untagged items such as separators are then disabled, and the minibuffer
                // item is never touched.
                foreach (ToolStripItem item in mnuCommands.DropDownItems)
                    if (item != mnuMinibuffer)
                        item.Enabled = ActiveServerView != null || item.Tag is CommandArgumentHolder && ((CommandArgumentHolder)item.Tag).Command is BaseProgramCommand;
            };

            minibuffer.Dock = DockStyle.Bottom;
            minibuffer.Visible = false;
            minibuffer.ExecuteCommand += delegate(object sender, ExecuteCommandEventArgs e)
            {
                minibuffer.Visible = false;
                ExecuteCommand(e.Command, null);
            };
            Controls.Add(minibuffer);
            // WinForms docks controls from the back of the z-order to the front, so bringing the
            // dock panel to the front last lays it out after the minibuffer and keeps it from
            // covering it.
            minibuffer.BringToFront();
            dockPanel.BringToFront();
        }

        /// <summary>Builds the Commands menu (again, in the current language) and the minibuffer's names.</summary>
        private void InitializeCommandStrings()
        {
            mnuCommands.Text = LanguageManager.GetString("Mnu_Commands");
            mnuMinibuffer.Text = LanguageManager.GetString("Mnu_Minibuffer");
            // Clearing first lets a language change rebuild the menu without doubling it; only the
            // minibuffer item is kept.
            mnuCommands.DropDownItems.Clear();
            mnuCommands.DropDownItems.Add(mnuMinibuffer);
            foreach (var group in new[] { typeof(BaseServerCommand), typeof(BaseConferenceCommand), typeof(BaseTextCommand), typeof(BaseProgramCommand) })
            {
                // A separator comes before each of the four groups, so even the first group is set
                // apart from the minibuffer item. A command that is none of the four group types
                // gets no menu item.
                mnuCommands.DropDownItems.Add(new ToolStripSeparator());
                foreach (var command in commands.Where(c => c.IsMenuCommand && group.IsInstanceOfType(c)).OrderBy(c => c.MenuText))
                    mnuCommands.DropDownItems.Add(CommandToMenuItem.MakeItem(this, command));
            }
            var names = new Dictionary<string, BaseCommand>();
            // When two commands share a MenuText, the later one in the list wins the name.
            foreach (var command in commands.Where(c => c.IsMinibufferCommand))
                names[command.MenuText] = command;
            minibuffer.Commands = names;
        }

        /// <summary>Runs a command on the server view in front (telling its server that the user is active), showing its name in the status bar unless it says not to.</summary>
        internal void ExecuteCommand(BaseCommand command, uint? argument)
        {
            if (command.ShowInStatusbar)
                SetStatus(command.MenuText);
            // The server is told the user is active before the command runs, not after.
            if (ActiveServerView != null)
                ActiveServerView.Server.IsActive();
            command.Execute(this, ActiveServerView, argument);
        }

        /// <summary>Runs the command of a menu item made by CommandToMenuItem.</summary>
        public void dynamicMenuItem_Click(object sender, EventArgs e)
        {
            var holder = ((ToolStripItem)sender).Tag as CommandArgumentHolder;
            // Items whose Tag is not a CommandArgumentHolder do nothing.
            if (holder != null)
                ExecuteCommand(holder.Command, holder.Argument);
        }

        public void ShowMinibuffer()
        {
            minibuffer.ClearPicker();
            minibuffer.Visible = true;
            minibuffer.Focus();
        }

        /// <summary>True while the user types into a text field: keys are then not commands.</summary>
        internal bool IsTyping()
        {
            Control focused = this;
            // Follows the chain of active controls down to the focused one.
            while (focused is ContainerControl && ((ContainerControl)focused).ActiveControl != null)
            {
                // A message display met on the way, while it has an active child, decides alone:
                // keys are typing unless it is in navigation mode.
                var display = focused as IMessageDisplayControl;
                if (display != null)
                    return !display.IsInNavigationMode;
                focused = ((ContainerControl)focused).ActiveControl;
            }
            var box = focused as TextBoxBase;
            return (box != null && !box.ReadOnly) || focused is ComboBox || focused is UpDownBase;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Alt+X opens the minibuffer even while the user is typing.
            if (keyData == (Keys.Alt | Keys.X))
            {
                ShowMinibuffer();
                return true;
            }
            Keys key = keyData & Keys.KeyCode;
            // Shift, Ctrl or Alt pressed alone must not end a sequence. The stored keyData keeps
            // its modifiers, so Shift+R and R are different keys.
            if (key == Keys.ShiftKey || key == Keys.ControlKey || key == Keys.Menu || IsTyping())
                return base.ProcessCmdKey(ref msg, keyData);
            pressedKeys.Add(keyData);
            if (!ContinueKeySequence())
            {
                bool wasSequence = pressedKeys.Count > 1;
                pressedKeys.Clear();
                // A lone key that starts no command goes on to normal handling.
                if (!wasSequence)
                    return base.ProcessCmdKey(ref msg, keyData);
                // A key that breaks a running sequence is tried as the first key of a new one. For
                // example, if å starts a sequence and x cannot follow it, x alone is tried.
                pressedKeys.Add(keyData);
                if (!ContinueKeySequence())
                {
                    pressedKeys.Clear();
                    return base.ProcessCmdKey(ref msg, keyData);
                }
            }
            // A key that starts, continues or finishes a sequence is used up here.
            return true;
        }

        /// <summary>Runs the command whose keys were pressed, or waits for more keys; false when no command starts so.</summary>
        private bool ContinueKeySequence()
        {
            // Commands whose key sequence begins with the keys pressed so far.
            var started = commands.Where(c => c.IsShortcutCommand && c.ShortcutKeySequence.Length >= pressedKeys.Count
                && c.ShortcutKeySequence.Take(pressedKeys.Count).SequenceEqual(pressedKeys)).ToList();
            if (started.Count == 0)
                return false;
            // If one command's keys are the start of another's, the shorter runs as soon as they
            // are complete, so the longer can never be reached. Among equal sequences, the first
            // in the list runs.
            var done = started.FirstOrDefault(c => c.ShortcutKeySequence.Length == pressedKeys.Count);
            if (done != null)
            {
                // Cleared before running, so a command that takes focus or keys starts with an
                // empty sequence.
                pressedKeys.Clear();
                ExecuteCommand(done, null);
            }
            return true;
        }

        /// <summary>Commands for a context menu: those not hidden from every other way in.</summary>
        private IEnumerable<T> ContextCommands<T>() where T : BaseCommand
        {
            return commands.OfType<T>().Where(c => c.IsMenuCommand || c.IsMinibufferCommand || c.IsShortcutCommand).OrderBy(c => c.MenuText);
        }

        /// <summary>The conference commands for one conference (the session given by who is on, if any).</summary>
        public void ShowConfContextMenu(object sender, Point location, uint confNo, bool isMember, uint? session = null)
        {
            confContextMenu.Items.Clear();
            // Without a server view, the title falls back to the conference number.
            string title = ActiveServerView == null ? confNo.ToString() : ActiveServerView.Server.MemberConferences[confNo].Name;
            if (session.HasValue)
                title = string.Format(LanguageManager.GetString("ContextMenu_Session"), title, session.Value);
            confContextMenu.Items.Add(new ToolStripMenuItem(title) { Enabled = false });
            foreach (var command in ContextCommands<BaseConferenceCommand>())
                confContextMenu.Items.Add(CommandToMenuItem.MakeItem(this, command, isMember || !(command is SetUnreadInConferenceCommand || command is SetAllReadInConferenceCommand), confNo));
            // The menu is placed relative to the sender when it is a control, else relative to the
            // form.
            confContextMenu.Show(sender as Control ?? this, location);
        }

        /// <summary>The text commands for one text, above any items others have added to the menu.</summary>
        public void ShowTextContextMenu(object sender, Point location, uint textNo, bool isSuspended)
        {
            // Only the items this method added last time are removed and disposed; items others
            // added stay.
            foreach (var item in textCommandItems)
            {
                textContextMenu.Items.Remove(item);
                item.Dispose();
            }
            textCommandItems.Clear();
            textCommandItems.Add(new ToolStripMenuItem(string.Format(LanguageManager.GetString(isSuspended ? "ContextMenu_SuspendedText" : "ContextMenu_Text"), textNo)) { Enabled = false });
            foreach (var command in ContextCommands<BaseTextCommand>())
                textCommandItems.Add(CommandToMenuItem.MakeItem(this, command, !(isSuspended && command is MarkTextAsSuspendedCommand), textNo));
            for (int i = 0; i < textCommandItems.Count; i++)
                textContextMenu.Items.Insert(i, textCommandItems[i]);
            textContextMenu.Tag = textNo;
            textContextMenu.Show(sender as Control ?? this, location);
        }
    }
}
