using System;
using System.Windows.Forms;

namespace pk
{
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
            // Form1 does all its work in its Load event and expects no input.
            Application.Run(new Form1());
        }
    }
}
