/*
 * Builds menu items for commands and formats their shortcut key sequences as readable text.
 * MakeItem labels the item with the command's text, image and shortcut display, and stores the
 * command and optional number in the Tag. It routes every click to the main form's shared
 * dynamicMenuItem_Click handler.
 */
using System;
using System.Windows.Forms;

namespace SharpKom.Commands {
    public static class CommandToMenuItem {
        /// <summary>
        /// Shorthand that creates an enabled item with no numeric argument.
        /// </summary>
        public static ToolStripMenuItem MakeItem(SharpKom.GUI.MainForm mainForm, BaseCommand command) {
            return MakeItem(mainForm, command, true, null);
        }
        /// <summary>
        /// Shorthand that creates an enabled item carrying the given number as the command
        /// argument.
        /// </summary>
        public static ToolStripMenuItem MakeItem(SharpKom.GUI.MainForm mainForm, BaseCommand command, uint? number) {
            return MakeItem(mainForm, command, true, number);
        }
        public static ToolStripMenuItem MakeItem(
            SharpKom.GUI.MainForm mainForm,
            BaseCommand command,
            bool enable,
            uint? number)
        {
            ToolStripMenuItem newItem = new ToolStripMenuItem(command.MenuText);
            String keyString = "";
            // Each key in the sequence becomes one chord, and chords are separated by a space. For
            // example, Ctrl+X then Ctrl+K gives "Ctrl+x Ctrl+k".
            foreach (Keys key in command.ShortcutKeySequence) {
                Keys localKey = key;
                if (!String.IsNullOrEmpty(keyString)) {
                    keyString += " ";
                }
                // Each modifier flag that is present is written as a prefix and then cleared with
                // XOR. What remains is the bare key, so the modifier is not also passed to
                // ConvertKeysToString.
                if ((localKey & Keys.Control) == Keys.Control) {
                    keyString += "Ctrl+";
                    localKey = localKey ^ Keys.Control;
                }
                if ((localKey & Keys.Alt) == Keys.Alt) {
                    keyString += "Alt+";
                    localKey = localKey ^ Keys.Alt;
                }
                if ((localKey & Keys.Shift) == Keys.Shift) {
                    keyString += "Shift+";
                    localKey = localKey ^ Keys.Shift;
                }
                keyString += ConvertKeysToString(localKey, false);
            }
            newItem.ShortcutKeyDisplayString = keyString;
            newItem.Image = command.MenuImage;
            newItem.Enabled = enable;
            // The click handler reads the command and its optional number back from this holder.
            newItem.Tag = new CommandArgumentHolder { Command=command, Argument=number };

            newItem.Click += mainForm.dynamicMenuItem_Click;
            return newItem;
        }
        /// <summary>
        /// Three OEM key codes are shown as å, ä and ö instead of their enum names. Any
        /// single-character name is then upper- or lower-cased as asked, so Keys.K gives "k" when
        /// oneKeyUpper is false. Longer names such as "F5" are left unchanged.
        /// </summary>
        public static string ConvertKeysToString(Keys key, bool oneKeyUpper) {
            String keyName = key.ToString();
            if (key == Keys.Oem6) {
                keyName = "å";
            }
            else if (key == Keys.Oem7) {
                keyName = "ä";
            }
            else if (key == Keys.Oemtilde) {
                keyName = "ö";
            }
            if (keyName.Length == 1) {
                if (oneKeyUpper) {
                    keyName = keyName.ToUpper();
                }
                else {
                    keyName = keyName.ToLower();
                }
            }

            return keyName;
        }
    }
}
