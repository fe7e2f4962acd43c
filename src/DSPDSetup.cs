/*
 * Installs DSPD by running DSPD\setup.exe under the startup directory through InstallBase. It
 * uninstalls by product code through UninstallBase.
 */
using System.IO;

namespace OpenSTAGELauncher
{
    class DSPDSetup : SetupBase
    {
        internal static bool HasSetupFile(string startupDir)
        {
            return File.Exists(Path.Combine(startupDir, @"DSPD\setup.exe"));
        }

        internal static void Install(string startupDir)
        {
            InstallBase(Path.Combine(startupDir, @"DSPD\setup.exe"));
        }

        internal static void Uninstall()
        {
            UninstallBase(@"{D22A53A4-C59E-4A82-9F99-A1FEDC976012}");//DSPD GUID
        }
    }
}
