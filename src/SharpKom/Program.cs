/*
 * Starts the Windows Forms application: it loads the options, applies their language, then runs
 * the main form's message loop on this STA thread.
 */
using System;
using System.Windows.Forms;
using SharpKom.GUI;

namespace SharpKom
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Options.Load();
            LanguageManager.SetLanguage(Options.Language);
            Application.Run(new MainForm());
        }
    }
}
