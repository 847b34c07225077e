/*
 * Turns on visual styles and GDI text rendering, then runs a message loop with frmLogin as the
 * main form; the process ends when that form closes.
 */
using System;
using System.Windows.Forms;

namespace welvevel._0
{
    internal static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmLogin());
        }
    }
}
