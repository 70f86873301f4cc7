/*
 * The program's start: runs the main window.
 */
using System;
using System.Windows.Forms;

namespace gui
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new gui.Model.MainForm.MainForm());
        }
    }
}
