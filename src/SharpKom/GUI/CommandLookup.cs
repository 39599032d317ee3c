using System;
using System.Collections.Generic;
using System.Linq;
using SharpKom.Commands;

namespace SharpKom.GUI
{
    /// <summary>
    /// Completes a typed command name the LysKOM way: each typed word is the start of a word of the
    /// name, in order ("g m" finds "Go to meeting"). An exact name wins over its longer relatives.
    /// </summary>
    public class CommandLookup
    {
        private Dictionary<string, BaseCommand> commandList = new Dictionary<string, BaseCommand>();
        private string[] response = new string[0];

        public Dictionary<string, BaseCommand> Commands
        {
            set
            {
                commandList = value;
                ClearLookup();
            }
        }

        public Dictionary<string, BaseCommand> Command_list
        {
            get { return commandList; }
        }

        /// <summary>The names that match the last lookup; never null.</summary>
        public string[] Response
        {
            get { return response; }
        }

        public string Lookup
        {
            set
            {
                string typed = (value ?? "").Trim();
                string exact = commandList.Keys.FirstOrDefault(name => string.Equals(name, typed, StringComparison.CurrentCultureIgnoreCase));
                if (exact != null)
                {
                    response = new[] { exact };
                    return;
                }
                string[] words = typed.ToLower().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                response = words.Length == 0 ? new string[0]
                    : commandList.Keys.Where(name => Matches(words, name.ToLower().Split(' '))).OrderBy(name => name).ToArray();
            }
        }

        public void ClearLookup()
        {
            response = new string[0];
        }

        private static bool Matches(string[] typed, string[] name)
        {
            int at = 0;
            foreach (string word in typed)
            {
                while (at < name.Length && !name[at].StartsWith(word))
                    at++;
                if (at == name.Length)
                    return false;
                at++;
            }
            return true;
        }
    }

    public class ExecuteCommandEventArgs : EventArgs
    {
        public ExecuteCommandEventArgs(BaseCommand command)
        {
            Command = command;
        }

        public BaseCommand Command { get; private set; }
    }
}
