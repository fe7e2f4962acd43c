/*
 * Entry point that allows one running instance, loads shared text into the static TextHelper, then
 * shows MainForm. FileNameList.stg is read first to learn, from SETTINGS.iwbLauncher, the name of
 * the text file. That file's APPLICATION, INFORMATION, EXCEPTION and WARNING sections are read
 * before any form is built.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Threading;

namespace OpenSTAGELauncher
{
    internal static class Program
    {
        internal enum SECTIONINDEX
        {
            APPLICATION = 0,
            INFORMATION,
            EXCEPTION,
            WARINING,
        }

        internal enum FNAMELIST_SECINDEX
        {
            SETTINGS = 0,
            LICENSE,
            IMAGE,
        }

        /// <summary>
        /// These arrays are indexed by SECTIONINDEX and FNAMELIST_SECINDEX, so their order must
        /// follow the enum order.
        /// </summary>
        internal static string[] SECTIONS = new string[] { "APPLICATION", "INFORMATION", "EXCEPTION", "WARNING" };
        internal static string[] FNAMELIST_SEC = new string[] { "SETTINGS", "LICENSE", "IMAGE" };

        [STAThread]
        static void Main()
        {
            // 多重起動チェック
            Mutex mutex = new Mutex(false, "IXVONO::OpenSTAGELauncher");
            // WaitOne(0) does not wait. If another process holds the named mutex, this one returns
            // without showing a window.
            if (!mutex.WaitOne(0, false))
            {
                return;
            }

            // フォーム項目にハードコードされた文字列の取得
            string textFile = Path.Combine(System.Windows.Forms.Application.StartupPath, @"settings\res\FileNameList.stg");

            // 指定したiniファイルからファイル名を取得する
            TextHelper.ReadIniFile(textFile, FNAMELIST_SEC);

            // 指定したiniファイルに記載されているファイル名を取得する
            string iniFile = TextHelper.GetText(FNAMELIST_SEC[(int)FNAMELIST_SECINDEX.SETTINGS], @"iwbLauncher");

            string textPath = Path.Combine(System.Windows.Forms.Application.StartupPath, @"settings\res\" + iniFile);

            // 指定したiniファイルからハードコードされた文字列を取得する
            TextHelper.ReadIniFile(textPath, SECTIONS);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());

            // ミューテックスを解放
            mutex.ReleaseMutex();
        }
    }
}
