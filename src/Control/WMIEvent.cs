using System.Diagnostics;
using Microsoft.Win32;

namespace CPU_DRAM_OC.Control
{
    public class WMIEvent
    {
        /// <summary>
        /// This starts the program without a window and returns once it has ended.
        /// </summary>
        public void FileExec(string file, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(file, arguments);
            info.CreateNoWindow = true;
            info.UseShellExecute = false;

            using (Process process = Process.Start(info))
            {
                process.WaitForExit();
            }
        }

        /// <summary>
        /// The OC icon state (3 overclocked, 2 not) is kept beside WMI122 as CPUOC_Icon.
        /// </summary>
        public void UpdateCPUOCIcon(int state)
        {
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\hotkey\", "CPUOC_Icon", state.ToString());
        }
    }
}
