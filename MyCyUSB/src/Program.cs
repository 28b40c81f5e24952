/*
 * Starts the Windows Forms application with visual styles and runs the main MyCyUSB form until it
 * closes.
 */
using System;
using System.Windows.Forms;

namespace MyCyUSB
{
    static class Program
    {
        /// <summary>
        /// Device Centre's start.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MyCyUSB());
        }
    }
}
