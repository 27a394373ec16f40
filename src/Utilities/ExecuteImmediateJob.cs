using System.ComponentModel;
using System.Diagnostics;

namespace Utilities
{
    /// <summary>
    /// Runs an external program and waits for it
    /// </summary>
    public class ExecuteImmediateJob
    {
        /// <summary>
        /// run exe with arguments, each passed as one argument
        /// </summary>
        /// <returns>the program's exit code, or -1 when it cannot be started</returns>
        public int RunJob(string exe, string[] arguments)
        {
            try
            {
                using (Process process = Process.Start(new ProcessStartInfo(exe, arguments) { UseShellExecute = false }))
                {
                    process.WaitForExit();
                    return process.ExitCode;
                }
            }
            catch (Win32Exception)
            {
                return -1;
            }
        }
    }
}
