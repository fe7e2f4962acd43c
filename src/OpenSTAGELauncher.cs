/*
 * Finds and runs two bundled installers, each in its own subfolder of a given startup directory,
 * and starts removal of each by a fixed GUID string. Both classes inherit from SetupBase and hand
 * the actual work to its InstallBase and UninstallBase.
 */
using System.IO;
using Microsoft.Win32;


namespace OpenSTAGELauncher
{
    class PrintApplicaitonSetup : SetupBase
    {
        /// <summary>
        /// 下位フォルダに「DPPrinter」と「setup.exe」があれば true を返す。
        /// </summary>
        internal static bool HasSetupFile(string startupDir)
        {
            // Path.Combine appends the relative part, so startupDir C:\Media gives
            // C:\Media\DPPrinter\setup.exe; a missing folder or file gives false.
            return File.Exists(Path.Combine(startupDir,
                @"DPPrinter\setup.exe"));
        }

        /// <summary>
        /// DPPrinterのセットアップ実行
        /// </summary>
        internal static void Install(string startupDir)
        {
            // Builds the same path as HasSetupFile, so keep the two in step when renaming the
            // folder.
            InstallBase(Path.Combine(startupDir, @"DPPrinter\setup.exe"));
        }

        /// <summary>
        /// DPPrinterのアンインストール
        /// </summary>
        internal static void Uninstall()
        {
            //コードの取り方は変とは思いますが、現在のレジストリで確認する方法が一番正しいと思ったので、こうなりました・・。
            UninstallBase("{52560F85-2B82-4345-94EE-4F780174F4DE}");
        }
    }

    /// <summary>
    /// Follows PrintApplicaitonSetup, with a different folder and GUID.
    /// </summary>
    class OpenSTAGESetup : SetupBase
    {
        /// <summary>
        /// 下位フォルダに「Interactive Whiteboard for DORDARIO」と「setup.exe」があれば true を返す。
        /// </summary>
        internal static bool HasSetupFile(string startupDir)
        {
            return File.Exists(Path.Combine(startupDir,
                @"Interactive Whiteboard for DORDARIO\setup.exe"));
        }

        /// <summary>
        /// IWBのセットアップ実行
        /// </summary>
        internal static void Install(string startupDir)
        {
            // Must match the path checked by HasSetupFile above.
            InstallBase(Path.Combine(startupDir,
                @"Interactive Whiteboard for DORDARIO\setup.exe"));
        }

        /// <summary>
        /// IWBのアンインストール
        /// </summary>
        internal static void Uninstall()
        {
            //コードの取り方は変とは思いますが、現在のレジストリで確認する方法が一番正しいと思ったので、こうなりました・・。
            UninstallBase("{C6511802-E67A-46EA-A480-04F002E0E16A}");
        }
    }
}
