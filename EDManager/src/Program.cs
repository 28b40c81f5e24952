/*
 * Enables visual styles, then runs the ED Manager window on a single-threaded apartment thread
 * until it closes.
 */
using System;
using System.Windows.Forms;

namespace EDManager
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new EDManagerForm());
        }
    }
}
