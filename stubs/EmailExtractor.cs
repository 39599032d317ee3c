// Stand-in for the ExternalComponents library: finds the e-mail addresses written in a text.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ExternalComponents
{
    public static class EmailExtractor
    {
        private static readonly Regex Address = new Regex(
            @"(?<![\w.%+-])[\w.%+-]+@(?:[A-Za-z0-9](?:[A-Za-z0-9-]*[A-Za-z0-9])?\.)+[A-Za-z]{2,}\b",
            RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>Every distinct address in the text (compared without case), in the order first found.</summary>
        public static List<string> FindEmailAddresses(string text)
        {
            var found = new List<string>();
            if (string.IsNullOrEmpty(text))
                return found;
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (Match m in Address.Matches(text))
            {
                string address = m.Value.Trim('.');
                if (seen.Add(address))
                    found.Add(address);
            }
            return found;
        }
    }
}
