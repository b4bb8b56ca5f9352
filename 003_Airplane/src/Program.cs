using System;
using System.Windows.Forms;

namespace Airplane
{
    /// <summary>
    /// Starts the WinForms message loop on an STA thread with the Airplane form as the main window.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Airplane());
        }
    }
}
