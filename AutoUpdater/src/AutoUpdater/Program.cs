/*
 * Starts the updater in one of three modes chosen by a command-line switch. "/startup" runs the
 * tray context unless another instance of this program is already running. "/close" ends every
 * other running instance. No switch opens the update form. Other instances are found by process
 * name, or on Mono by reading each process's command line, and unhandled UI-thread exceptions are
 * shown in a message box.
 */
using System;
using System.Windows.Forms;
using Wisej.AutoUpdater.View;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Threading;
using System.Linq;

namespace Wisej.AutoUpdater
{
    static class Program
    {
        [DllImport("kernel32.dll")]
        private static extern bool TerminateThread(IntPtr hThread, uint dwExitCode);

        [DllImport("kernel32.dll")]
        private static extern IntPtr OpenThread(uint dwDesiredAccess, bool bInheritHandle, uint dwThreadId);

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.ThreadException += Application_ThreadException;
            // Sends exceptions raised on the UI thread to the handler registered above.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);

            if (args == null)
                args = new string[0];

            // "/startup" is tested first, so it wins when both switches are given.
            if (Array.IndexOf(args, "/startup") > -1)
            {
                if (!IsRunning())
                    Application.Run(new TrayContext());
            }
            else if (Array.IndexOf(args, "/close") > -1)
            {
                CloseAllProcesses();
            }
            else
            {
                Application.Run(new UpdateForm());
            }
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            MessageBox.Show(e.Exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        static void CloseAllProcesses()
        {
            var currentProcess = Process.GetCurrentProcess();

            foreach (var process in FindProcesses())
            {
                try
                {
                    // The current process is among the matches, so it is skipped; a failure on one
                    // process does not stop the others.
                    if (process.Id == currentProcess.Id)
                        continue;

                    TerminateAllThreads(process);
                }
                catch { }
            }
        }

        static void TerminateAllThreads(Process process)
        {
            foreach (var thread in process.Threads.Cast<ProcessThread>())
            {
                try
                {
                    TerminateThread(OpenThread(1, false, (uint)thread.Id), 1);
                }
                catch { }

                // Refresh re-reads the process state so HasExited reflects the thread just ended,
                // and the loop stops once the process is gone.
                process.Refresh();
                if (process.HasExited)
                    break;
            }

            // If the process outlives all its threads being ended, it is killed outright.
            if (!process.HasExited)
                process.Kill();
        }

        static bool IsRunning()
        {
            var me = Process.GetCurrentProcess();

            return FindProcesses().Any(o => o.Id != me.Id);
        }

        static Process[] FindProcesses()
        {
            var name = Process.GetCurrentProcess().ProcessName;

            // Mono names the other processes it runs after itself: find those by the program they run.
            if (Type.GetType("Mono.Runtime") != null)
                return Process.GetProcesses().Where(o => RunsProgram(o, name)).ToArray();

            return Process.GetProcessesByName(name);
        }

        static bool RunsProgram(Process process, string name)
        {
            try
            {
                // The cmdline file holds the arguments separated by NUL characters. For "mono
                // /opt/app/AutoUpdater.exe /startup", args[0] starts with "mono", and the first
                // argument without a leading "-" gives "AutoUpdater", which is compared with this
                // process's name.
                var args = System.IO.File.ReadAllText("/proc/" + process.Id + "/cmdline").Split('\0');
                return System.IO.Path.GetFileName(args[0]).StartsWith("mono")
                    && System.IO.Path.GetFileNameWithoutExtension(args.Skip(1).FirstOrDefault(o => !o.StartsWith("-"))) == name;
            }
            catch
            {
                // A process whose command line cannot be read, for example because it has exited,
                // counts as not matching.
                return false;
            }
        }
    }
}
