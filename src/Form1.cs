using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;


namespace Uninstall
{
    /// <summary>
    ///  Mini BPM UnInstall Aplication
    /// </summary>
    public class Form1 : Form
    {
        #region PInvoke

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        public const int WM_CLOSE = 0x0010;

        #endregion

        private System.ComponentModel.IContainer components;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        ///  Initializes the form components
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "Form1";
        }

        #region fields

        /// <summary>
        /// Stores ZalviviaMiniXML.xml
        /// </summary>
        public string ZalviviaMiniStr = @"C:\Zalvivia\ZalviviaMini\ZalviviaMiniXML.xml";

        /// <summary>
        /// Stores Minibpm folder
        /// </summary>
        public string ZalviviaMiniStrFolder = @"C:\Zalvivia\ZalviviaMini\";

        /// <summary>
        /// Minibpm text file
        /// </summary>
        public string ZalviviaMiniSetting = @"C:\Zalvivia\ZalviviaMini\MiniBpm.txt";

        #endregion

        /// <summary>
        ///  Form class constructor, Hide Form1 form and call UnInstallation methods
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            this.ShowInTaskbar = false;
            this.FormBorderStyle = FormBorderStyle.None;

            // The whole removal runs inside the constructor, before the form is ever shown, so any
            // exception thrown here leaves the form unconstructed.
            DoUnInstall();

        }

        /// <summary>
        /// UnInstall MiniBPM
        /// </summary>

        private void DoUnInstall()
        {
           
            IntPtr ptrWnd = FindWindow(null, "Mini BPM");
            // FindWindow matches on the window title only; when no window titled "Mini BPM"
            // exists, nothing is posted.
            if (!ptrWnd.Equals(IntPtr.Zero))
            {
                // PostMessage returns without waiting, so the window may still be open when the
                // installer starts.
                Form1.PostMessage(ptrWnd, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
            }

            // creates an instance of the Process class 
            using (Process process = new Process())
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();

                // windows installer
                startInfo.FileName = Path.Combine(Environment.SystemDirectory, "msiexec.exe");

                // removing the package
                startInfo.Arguments = " /x {BB8F8690-3010-4888-B24F-AF5B44982083}";

                startInfo.CreateNoWindow = true;
                process.StartInfo = startInfo;

                // starts the process
                process.Start();

                // waits for the installer to end before the folder is deleted
                process.WaitForExit();
                
            }

           
            // Every process whose name matches this helper's product name, ignoring case, is
            // killed.
            killProcess(Application.ProductName);


            if (Directory.Exists(ZalviviaMiniStrFolder))
            {
                // A file that is still locked or read-only leaves the folder in place.
                try
                {
                    Directory.Delete(ZalviviaMiniStrFolder, true);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }


        }

        /// <summary>
        /// kills the appliaction if running
        /// </summary>
        /// <param name="ApplicationName"></param>
        private void killProcess(string ApplicationName)
        {

            Process[] processes;

            //'Get all Process
            processes = Process.GetProcesses();

            //'For each Processes
            foreach (Process process in processes)
            {
                //'if name equals this process process name
                if (process.ProcessName.ToLower() + ".exe" == ApplicationName.ToLower() + ".exe")
                {
                    //'close process
                    for (int I = 0; I < process.Threads.Count; I++)
                    {
                        // Disposing ProcessThread objects releases their wrappers only and does
                        // not stop the threads; Kill below is what ends the process.
                        process.Threads[I]?.Dispose();
                    }
                    process.Kill();
                }
            }

        }
    }
}
