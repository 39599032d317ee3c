/*
 * A small window, centred on screen, that shows the docking library's licence. It holds a single
 * read-only multiline text box that fills the client area and carries the licence constant. The
 * closing behaviour comes from BaseClosingForm.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SharpKom.GUI
{
    /// <summary>Shows the licence of DockPanel Suite, the docking library of the main window.</summary>
    public class AboutDockPanels : BaseClosingForm
    {
        /// <summary>
        /// Lines are joined with \r\n because a multiline TextBox breaks lines only at a carriage
        /// return followed by a line feed; a bare \n would leave the paragraphs run together on one
        /// line.
        /// </summary>
        private const string License =
            "DockPanel Suite\r\n\r\n" +
            "The MIT License\r\n\r\n" +
            "Copyright (c) 2007 Weifen Luo\r\n\r\n" +
            "Permission is hereby granted, free of charge, to any person obtaining a copy of this software " +
            "and associated documentation files (the \"Software\"), to deal in the Software without restriction, " +
            "including without limitation the rights to use, copy, modify, merge, publish, distribute, sublicense, " +
            "and/or sell copies of the Software, and to permit persons to whom the Software is furnished to do so, " +
            "subject to the following conditions:\r\n\r\n" +
            "The above copyright notice and this permission notice shall be included in all copies or substantial " +
            "portions of the Software.\r\n\r\n" +
            "THE SOFTWARE IS PROVIDED \"AS IS\", WITHOUT WARRANTY OF ANY KIND, EXPRESS OR IMPLIED, INCLUDING BUT NOT " +
            "LIMITED TO THE WARRANTIES OF MERCHANTABILITY, FITNESS FOR A PARTICULAR PURPOSE AND NONINFRINGEMENT. IN NO " +
            "EVENT SHALL THE AUTHORS OR COPYRIGHT HOLDERS BE LIABLE FOR ANY CLAIM, DAMAGES OR OTHER LIABILITY, WHETHER " +
            "IN AN ACTION OF CONTRACT, TORT OR OTHERWISE, ARISING FROM, OUT OF OR IN CONNECTION WITH THE SOFTWARE OR " +
            "THE USE OR OTHER DEALINGS IN THE SOFTWARE.";

        public AboutDockPanels()
        {
            Text = "DockPanel Suite license";
            ClientSize = new Size(480, 360);
            StartPosition = FormStartPosition.CenterScreen;
            // DockStyle.Fill makes the box follow the form's size, and the vertical scroll bar
            // lets the whole text be read in the 480 by 360 client area; ReadOnly still allows
            // selecting and copying.
            Controls.Add(new TextBox
            {
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                Dock = DockStyle.Fill,
                Text = License
            });
        }
    }
}
