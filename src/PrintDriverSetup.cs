/*
 * Installs and removes the printer driver by running inst.exe or uninst.exe from DPPrinter\Driver
 * under the startup directory, without arguments, and waits for each to exit.
 */
using System.IO;

namespace OpenSTAGELauncher
{
    class PrintDriverSetup : SetupBase
    {
        internal static bool HasSetupFile(string startupDir)
        {
            return File.Exists(Path.Combine(startupDir, @"DPPrinter\Driver\inst.exe"));
        }

        internal static void Install(string startupDir)
        {
            execProcess(Path.Combine(startupDir, @"DPPrinter\Driver\inst.exe"));
        }

        internal static void Uninstall(string startupDir)
        {
            execProcess(Path.Combine(startupDir, @"DPPrinter\Driver\uninst.exe"));
        }
    }
}
