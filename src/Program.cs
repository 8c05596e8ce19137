using System;

namespace Uninstall
{
    static class Program
    {
        /// <summary>
        ///  The main entry point for the application, Form1 constructor runs the UnInstallation
        /// </summary>
        [STAThread]
        static void Main()
        {
            new Form1();
        }
    }
}
