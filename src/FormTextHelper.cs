/*
 * Loads key=value text from an INI-style file into a dictionary keyed "section.key" and answers
 * lookups from it. ReadIniFile must run first; before that, every lookup misses. GetText returns
 * null on a miss, and the three-argument overload turns that null into the caller's default.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Text;

namespace OpenSTAGELauncher
{
    internal class FormTextHelper
    {
        /// <summary>
        /// A key is the section name, a dot and the item name, e.g. "button.btnOK"; the first value
        /// read for a key is kept.
        /// </summary>
        private Dictionary<string, string> helperText = new Dictionary<string, string>();
        // TextHelper
        internal FormTextHelper()
        {
        }

        // 指定されたiniファイルの読込み
        internal void ReadIniFile(string iniFilePath, string[] SECTIONS)
        {
            // A missing file leaves the dictionary empty, so every lookup falls back to its
            // default.
            //指定した初期化ファイルがない場合はスルー
            if (!File.Exists(iniFilePath))
            {
                return;
            }

            //１つ１つのセクションの内容を取得する
            foreach (string section in SECTIONS)
            {
                //オブジェクトの作成
                using (StreamReader sr = new StreamReader(iniFilePath, Encoding.UTF8))
                {
                    //変数
                    string buf = "";

                    // The file is reopened and scanned once per requested section. buf holds the
                    // latest header and starts empty, so lines before the first header are not
                    // stored.
                    while (!sr.EndOfStream)
                    {
                        //1行読込み
                        string line = sr.ReadLine();

                        //行が何も入っていない場合はスルーする
                        if (line.Length == 0)
                        {
                            continue;
                        }

                        // [～～～～] というものが出てきたらその行から次の[～～～～]までを取り出す
                        if (Regex.IsMatch(line, @"^(\[.*\])$", RegexOptions.IgnoreCase))
                        {
                            // Strips the brackets: "[button]" gives "button". The later match
                            // against section uses ==, so it is exact and case-sensitive.
                            buf = Regex.Replace(line, @"^(\[)(.*)(\])$", "$2");
                        }
                        //セクションエリアと合致した場合
                        else if (buf == section)
                        {
                            //項目名
                            // A line with no "=" gives the whole line as both key and value,
                            // because Regex.Replace returns input that does not match unchanged.
                            string key = Regex.Replace(line, @"^(.+?)(=)(.*)$", "$1",
                                                                RegexOptions.IgnoreCase);

                            //設定値
                            string value = Regex.Replace(line, @"^(.+?)(=)(.*)$", "$3",
                                                                RegexOptions.IgnoreCase);
                            // Example: "btnOK=OK" followed by "btnOK=Yes" under [button] stores
                            // only button.btnOK=OK. A literal backslash-n pair in a value becomes
                            // a line break.
                            if (!helperText.ContainsKey(section + "." + key))
                            {
                                value = value.Replace(@"\n", Environment.NewLine);
                                helperText.Add(section + "." + key, value);
                            }
                        }
                    }
                }
            }
        }

        internal string GetText(string sectionName, string keyName)
        {
            if (helperText.ContainsKey(sectionName + "." + keyName))
            {
                return helperText[sectionName + "." + keyName];
            }
            return null;
        }

        internal string GetText(string sectionName, string keyName, string defaultValue)
        {
            string result = GetText(sectionName, keyName);
            if (result == null)
                return defaultValue;
            return result;
        }
    }
}
