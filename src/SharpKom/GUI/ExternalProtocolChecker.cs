using System.Text.RegularExpressions;
using System.Windows.Forms;
using System;
using System.Collections.Generic;

namespace SharpKom.GUI {
    /// <summary>
    /// All work happens in the constructor. It moves the textbox selection and, for user-provided
    /// patterns, edits the text.
    /// </summary>
    class ExternalProtocolChecker {
        // 
        // Matches the string "spotify:(user:<username>:playlist:<playlistuuid>)|(album|track|artist|search:<attribute string>)" where <attribute string> can contain any alphanumeric char plus [-_%+]
        //
        private static Regex[] regexs = new Regex[] { 
            new Regex(@"spotify:user:[a-zA-Z0-9_]*:playlist:[a-zA-Z0-9]*", RegexOptions.Multiline | RegexOptions.IgnoreCase),
            new Regex(@"spotify:(album|track|artist|search):[a-zA-Z0-9_\-%\+]*", RegexOptions.Multiline | RegexOptions.IgnoreCase)
        };

        //
        // Matches any text string "<URL:<urlstring>>" where <urlstring> can be any printable char
        //
        private static Regex urlRegex = new Regex(@"(?<preamble><URL\s*:)(?<UrlPart>.+?)(?<postamble>>)", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture);

        //
        // Matches any number of 6, 7 or 8 digits as a text number 
        //
        private static Regex textNrRegex = new Regex(@"\b(?<target>\d{6,8})\b", RegexOptions.Multiline | RegexOptions.IgnoreCase);
        
        //
        // Matches <person nnn> markups
        //
        private static Regex personNrRegex = new Regex(@"\<person\s*\d*\>", RegexOptions.Multiline | RegexOptions.IgnoreCase);
        
        /// <summary>
        /// These must equal the group names used in urlRegex and textNrRegex.
        /// </summary>
        private static string preambleString = "preamble";
        private static string postambleString = "postamble";
        private static string UrlPartString = "UrlPart";
        private static string targetString = "target";

        public ExternalProtocolChecker(WhelkMud.WindowOutput.ExtendedRichTextBox textbox, Dictionary<Regex, string> user_provided_list) {
            foreach (Regex regex in regexs) {
                // The fixed patterns only set link formatting and never edit the text, so match
                // indexes stay valid across all of them.
                for (Match m = regex.Match(textbox.Text); m.Success; m = m.NextMatch()) {
                    if (!String.IsNullOrEmpty(m.Value)) {
                        textbox.SelectionStart = m.Index;
                        textbox.SelectionLength = m.Length;
                        textbox.SetSelectionLink(true);
                    }
                }
            }
            for (Match m = urlRegex.Match(textbox.Text); m.Success; m = m.NextMatch()) {
                if (!String.IsNullOrEmpty(m.Value)) {
                    // Only the part between the colon and ">" is linked. For "<URL:abc>" at index
                    // 10, the selection starts at 15 with length 3. A space after the colon
                    // becomes part of the link.
                    textbox.SelectionStart = m.Index + m.Groups[preambleString].Length;
                    textbox.SelectionLength = m.Groups[UrlPartString].Length;
                    textbox.SetSelectionLink(true);
                }
            }
            // The \b bounds skip digit runs longer than 8 and digits joined to letters or
            // underscores.
            for (Match m = textNrRegex.Match(textbox.Text); m.Success; m = m.NextMatch()) {
                if (!String.IsNullOrEmpty(m.Value))
                {
                    textbox.SelectionStart = m.Groups[targetString].Index;
                    textbox.SelectionLength = m.Groups[targetString].Length;
                    textbox.SetSelectionLink(true);
                }
            }
            // \d* also accepts "<person>" with no digits.
            for (Match m = personNrRegex.Match(textbox.Text); m.Success; m = m.NextMatch()) {
                if (!String.IsNullOrEmpty(m.Value)) {
                    textbox.SelectionStart = m.Index;
                    textbox.SelectionLength = m.Length;
                    textbox.SetSelectionLink(true);
                }
            }
            
            // Now to handle user provided regexes
            foreach (Regex regex in user_provided_list.Keys) {
                // Keep track of the change of length in the string due to the replacement to be able to calculate the correct positions
                Match m = regex.Match(textbox.Text);
                // The offset restarts for each pattern because each Match call reads the text as
                // already edited by earlier patterns. After replacements of length 7 and 4, the
                // next start shifts by 13.
                int totalLengthChange = 0;
                for (; m.Success; m = m.NextMatch()) {
                    if (!String.IsNullOrEmpty(m.Value)) {
                        // Calculate the start pos
                        textbox.SelectionStart = totalLengthChange + m.Index;
                        // calculate the length
                        textbox.SelectionLength = m.Length;

                        // The matched text is kept as the visible link text and removed so
                        // InsertLink can put it back with its target.
                        string theLinkValue = textbox.SelectedText;
                        textbox.SelectedText = "";

                        string theReplacementValue = user_provided_list[regex];
                        // Insert replacement groups if any
                        for (int i = 1; i < m.Groups.Count; i++) {
                            // Writes each group into its \N placeholder. With pattern "bug (\d+)",
                            // template "tracker:\1" and text "bug 42", the result is "tracker:42".
                            theReplacementValue = theReplacementValue.Replace("\\"+i, m.Groups[i].Value);
                        }
                        textbox.InsertLink(theLinkValue, theReplacementValue);
                        // Add the length of the link we added to the string. Add +1 to make this replacement similar to the SetSelection.. variant 
                        totalLengthChange += theReplacementValue.Length +1;
                    }
                }
            }
        }
    }
}
