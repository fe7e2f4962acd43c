// Stand-in for Windows Installer and the bundled setup programs, which these machines
// lack. One program under two names:
//   setup.exe /s /v"..."  reads ProductCode from [Startup] in Setup.ini beside itself and
//                         registers that product's Uninstall key in HKLM;
//   MsiExec.exe /X{code}  deletes that product's Uninstall key.
// Nothing else is installed or removed. Under Mono, HKLM lives in the folder that
// MONO_REGISTRY_PATH names.
using System;
using System.IO;
using Microsoft.Win32;

namespace OpenSTAGELauncher.Stubs
{
    static class Program
    {
        const string UNINSTALL_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";

        static int Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "/s")
            {
                // The launcher starts it as "...\DSPD\setup.exe": under Mono a backslash is no separator.
                string folder = Path.GetDirectoryName(typeof(Program).Assembly.Location.Replace('\\', '/'));
                string code = ReadProductCode(Path.Combine(folder, "Setup.ini"));
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(UNINSTALL_KEY + code))
                {
                    key.SetValue("UninstallString", "MsiExec.exe /X" + code);
                }
                return 0;
            }
            if (args.Length > 0 && args[0].StartsWith("/X", StringComparison.OrdinalIgnoreCase))
            {
                Registry.LocalMachine.DeleteSubKeyTree(UNINSTALL_KEY + args[0].Substring(2), false);
                return 0;
            }
            Console.Error.WriteLine("usage: setup.exe /s /v\"...\" or MsiExec.exe /X{ProductCode}");
            return 1;
        }

        static string ReadProductCode(string iniFile)
        {
            string section = "";
            foreach (string line in File.ReadAllLines(iniFile))
            {
                string text = line.Trim();
                if (text.StartsWith("[") && text.EndsWith("]"))
                {
                    section = text.Substring(1, text.Length - 2);
                }
                else if (section == "Startup" && text.StartsWith("ProductCode="))
                {
                    return text.Substring("ProductCode=".Length);
                }
            }
            throw new InvalidDataException("no ProductCode in [Startup] of " + iniFile);
        }
    }
}
