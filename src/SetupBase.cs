/*
 * Runs an external setup program and blocks the calling thread until it exits, then disposes the
 * Process. InstallBase passes quiet arguments to a setup file, UninstallBase calls MsiExec with a
 * product code, and execProcess runs a file with no arguments.
 */
using System.Diagnostics;
using System.Windows.Forms;

namespace OpenSTAGELauncher
{
    class SetupBase
    {
        protected static void InstallBase(string setupFile)
        {
            Process p = new Process();

            ProcessStartInfo cmdps = new ProcessStartInfo();
            cmdps.FileName = setupFile;
            // The doubled quotes make "/qb /norestart" one quoted value following /v.
            cmdps.Arguments = (@"/s /v"" /qb /norestart""");
            p.StartInfo = cmdps;

            p.Start();
            p.WaitForExit();
            p.Dispose();
        }

        protected static void UninstallBase(string uninstallGUID)
        {
            ProcessStartInfo cmdps = new ProcessStartInfo();
            cmdps.FileName = "MsiExec.exe";
            // /X removes the product with that code, /qb shows basic progress UI and /norestart
            // suppresses a reboot.
            cmdps.Arguments = ("/X" + uninstallGUID + " /qb /norestart");

            Process p = new Process();
            p.StartInfo = cmdps;
            p.Start();
            p.WaitForExit();
            p.Dispose();
        }

        protected static void execProcess(string execFile)
        {
            Process p = new Process();

            ProcessStartInfo execps = new ProcessStartInfo();
            execps.FileName = execFile;
            p.StartInfo = execps;

            p.Start();
            p.WaitForExit();
            p.Dispose();
        }
    }
}
