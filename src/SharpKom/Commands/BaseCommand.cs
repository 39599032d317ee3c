using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SharpKom.GUI;

namespace SharpKom.Commands
{
    /// <summary>
    /// A command the user runs from the main menu, the minibuffer, a key sequence or a context menu.
    /// Its menu text is the string named like its class, its keys the string "&lt;class&gt;_Keys"
    /// (key names separated by spaces, e.g. "Oem6 P"), both in the language's string table.
    /// </summary>
    public abstract class BaseCommand
    {
        /// <summary>Runs the command; intParam is the conference or text a context menu gave, else null.</summary>
        public abstract void Execute(MainForm mainForm, ServerView serverview, uint? intParam);

        public virtual string MenuText
        {
            get { return LanguageManager.GetString(GetType().Name); }
        }

        public virtual Keys[] ShortcutKeySequence
        {
            get
            {
                string keys = LanguageManager.GetString(GetType().Name + "_Keys");
                if (keys == GetType().Name + "_Keys")
                    return new Keys[0];
                return keys.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(k => k.Split('+').Aggregate(Keys.None, (all, one) => all | (Keys)Enum.Parse(typeof(Keys), one)))
                    .ToArray();
            }
        }

        public virtual Image MenuImage
        {
            get { return null; }
        }

        public virtual bool IsMenuCommand
        {
            get { return true; }
        }

        public virtual bool IsMinibufferCommand
        {
            get { return true; }
        }

        public virtual bool IsShortcutCommand
        {
            get { return true; }
        }

        /// <summary>Whether running the command shows its name in the status bar.</summary>
        public virtual bool ShowInStatusbar
        {
            get { return true; }
        }
    }

    /// <summary>A command on the server in front.</summary>
    public abstract class BaseServerCommand : BaseCommand
    {
        protected abstract void Execute(ServerView serverview);

        public sealed override void Execute(MainForm mainForm, ServerView serverview, uint? intParam)
        {
            if (serverview != null)
                Execute(serverview);
        }
    }

    /// <summary>A command on a text: the one a context menu gave, else the one shown.</summary>
    public abstract class BaseTextCommand : BaseCommand
    {
        protected abstract void Execute(ServerView serverview, uint textNo);

        public sealed override void Execute(MainForm mainForm, ServerView serverview, uint? intParam)
        {
            if (serverview == null)
                return;
            uint textNo = intParam ?? serverview.CurrentTextNo;
            if (textNo != 0)
                Execute(serverview, textNo);
        }
    }
}
