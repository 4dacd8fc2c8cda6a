using System;
using System.Windows.Forms;

namespace OEMCodeUtility
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] cmdLineArgs)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Command-line arguments go to Form1. Run blocks until that form closes.
            Application.Run(new Form1(cmdLineArgs));
        }
    }
}
