using System;
using System.Windows.Forms;

namespace sps_signer
{
    internal static class Program
    {
        /// <summary>
        /// The tray program has no main form: its lifetime is that of SpsApplicationContext.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new SpsApplicationContext());
        }
    }
}
