/*
 * Enables visual styles and runs MainForm on a single-threaded apartment thread until it closes.
 */
using System;
using System.Windows.Forms;

namespace USBLightTest
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
