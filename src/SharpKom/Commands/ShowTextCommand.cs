/*
 * Each command class here forwards to a single ServerView or MainForm method, and its base class
 * decides what it receives: server commands get the view, conference commands also get a
 * conference number, text commands get a text number, and program commands get the main form. The
 * two digit variants show a global text starting from a given first digit. They bind a two-key
 * shortcut: the review key, then that digit on the top row or on the numeric keypad. Both stay out
 * of the minibuffer and the menus, but they reuse ShowTextCommand's menu label.
 * CommandArgumentHolder pairs a command with an optional number.
 */
using System.Windows.Forms;

using SharpKom.Server;
using SharpKom.Types;
using SharpKom.GUI;

namespace SharpKom.Commands
{
	class ShowTextCommand : BaseServerCommand 
    {
        #region BaseCommand

        protected override void Execute(ServerView serverview)
        {
            serverview.ShowGlobalText();
        }
        #endregion
	}

    class ShowTextCommandDigit : BaseServerCommand
    {
        private int firstDigit;

        public ShowTextCommandDigit(int firstDigit)
        {
            this.firstDigit = firstDigit;
        }

        #region BaseCommand

        protected override void Execute(ServerView serverview)
        {
            serverview.ShowGlobalText(firstDigit);
        }

        public override bool IsMinibufferCommand
        {
            get { return false; }
        }

        public override bool IsMenuCommand
        {
            get { return false; }
        }

        public override Keys[] ShortcutKeySequence
        {
            // Adding the digit to Keys.D0 gives the matching top-row key, so firstDigit 3 yields
            // Keys.D3. This only holds for 0 through 9, because only Keys.D0 to Keys.D9 are
            // consecutive.
            get { return new Keys[] { LanguageManager.ReviewKey, (Keys)((int)Keys.D0 + firstDigit) }; }
        }

        public override string MenuText
        {
            get
            {
                // The resource key is ShowTextCommand's type name, so every digit variant shows
                // the same label as the plain command.
                return LanguageManager.GetString(typeof(ShowTextCommand).Name);
            }
        }
        #endregion
    }

    class ShowTextCommandNumpadDigit : BaseServerCommand
    {
        private int firstDigit;

        public ShowTextCommandNumpadDigit(int firstDigit)
        {
            this.firstDigit = firstDigit;
        }

        #region BaseCommand

        protected override void Execute(ServerView serverview)
        {
            serverview.ShowGlobalText(firstDigit);
        }

        public override bool IsMinibufferCommand
        {
            get { return false; }
        }

        public override bool IsMenuCommand
        {
            get { return false; }
        }

        public override Keys[] ShortcutKeySequence
        {
            // Same offset idea on the keypad: firstDigit 7 gives Keys.NumPad7, valid for 0 through
            // 9.
            get { return new Keys[] { LanguageManager.ReviewKey, (Keys)((int)Keys.NumPad0 + firstDigit) }; }
        }

        public override string MenuText
        {
            get
            {
                return LanguageManager.GetString(typeof(ShowTextCommand).Name);
            }
        }
        #endregion
    }

    class SetUnreadInConferenceCommand : BaseConferenceCommand
    {
        protected override void Execute(ServerView serverview, uint confNo)
        {
            serverview.SetUnread(confNo);
        }
    }

    class SetAllReadInConferenceCommand : BaseConferenceCommand
    {
        protected override void Execute(ServerView serverview, uint confNo)
        {
            serverview.SetAllRead(confNo);
        }
    }

    class NextLysKOMCommand : BaseProgramCommand
    {
        protected override void Execute(MainForm mainForm)
        {
            mainForm.NextLysKOM();
        }
    }

    class MarkTextAsSuspendedCommand : BaseTextCommand
    {
        protected override void Execute(ServerView serverview, uint textNo)
        {
            serverview.MarkTextAsSuspended(textNo);
        }

        public override bool IsMenuCommand
        {
            get
            {
                return false;
            }
        }
    }

    public sealed class CommandArgumentHolder
    {
        public BaseCommand Command { get; set; }
        public uint? Argument { get; set; }
    }
}
