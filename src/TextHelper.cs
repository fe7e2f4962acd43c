/*
 * Static, process-wide store of text read from INI-style files, keyed "section.key". Program calls
 * ReadIniFile twice at startup, and every later GetText call reads the same dictionary. Entries
 * from both files accumulate, and the first value loaded for a key wins. The private constructor
 * leaves only the static members for use.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;

namespace OpenSTAGELauncher
{
    /// <summary>
    /// テキストデータの取得.
    /// </summary>
    public class TextHelper
    {
        /// <summary>
        /// コンストラク.
        /// </summary>
        private TextHelper()
        {
        }

        /// <summary>
        /// テキスト登録用辞書.
        /// </summary>
        private static Dictionary<string, string> helperText = new Dictionary<string, string>();
        /// <summary>
        /// 指定テキストファイルの読込み.
        /// </summary>
        /// <param name="iniFilePath">対象となるテキストファイルのパス</param>
        /// <param name="SECTIONS">対象セクション</param>
        public static void ReadIniFile(string iniFilePath, string[] SECTIONS)
        {
            // 指定した初期化ファイルがない場合はスルー
            if (!File.Exists(iniFilePath))
            {
                return;
            }

            // 1つ1つのセクションの内容を取得する
            // Sections are read one full pass each, so the file is reopened once per entry in
            // SECTIONS.
            foreach (string section in SECTIONS)
            {
                // オブジェクトの作成
                using (StreamReader sr = new StreamReader(iniFilePath, Encoding.UTF8))
                {
                    // 変数
                    string buf = "";
                    while (!sr.EndOfStream)
                    {
                        // 一行読込み
                        string line = sr.ReadLine();

                        // 行が何も入っていない場合はスルーする
                        if (line.Length == 0)
                        {
                            // ReadLine strips the line ending, so a blank line has length 0. A
                            // line of spaces is not skipped and is stored with itself as both key
                            // and value.
                            continue;
                        }

                        // [～～～～] というものが出てきたらその行から次の[～～～～]までを取り出す
                        if (Regex.IsMatch(line, @"^(\[.*\])$", RegexOptions.IgnoreCase))
                        {
                            // A header must fill the whole line. Leading spaces or trailing text
                            // make it an ordinary line of the current section.
                            buf = Regex.Replace(line, @"^(\[)(.*)(\])$", "$2");
                        }
                        // セクションエリアと合致した場合
                        else if (buf == section)
                        {
                            // 項目名
                            string key = Regex.Replace(line, @"^(.+?)(=)(.*)$", "$1",
                                                            RegexOptions.IgnoreCase);

                            // 設定値
                            string value = Regex.Replace(line, @"^(.+?)(=)(.*)$", "$3",
                                                             RegexOptions.IgnoreCase);
                            // The lazy .+? splits at the first "=": "msg=a=b" gives key msg and
                            // value "a=b". The key keeps any spaces, so "msg =x" gives key "msg ".
                            if (!helperText.ContainsKey(section + "." + key))
                            {
                                // Only the two characters backslash and n are converted, to
                                // Environment.NewLine, which lets a single line hold multi-line
                                // text.
                                value = value.Replace(@"\n", Environment.NewLine);
                                helperText.Add(section + "." + key, value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 指定セクションと項目に該当する内容で登録されている内容を取得する.
        /// </summary>
        /// <param name="sectionName">指定セクション</param>
        /// <param name="keyName">項目</param>
        /// <returns>指定セクションと項目に対し登録されているデータ</returns>
        public static string GetText(string sectionName, string keyName)
        {
            // The section and key are joined the same way ReadIniFile builds keys, so the lookup
            // is exact and case-sensitive.
            if (helperText.ContainsKey(sectionName + "." + keyName))
            {
                return helperText[sectionName + "." + keyName];
            }
            return null;
        }

        /// <summary>
        /// 指定セクションと項目に該当する内容で登録されている内容を取得する.
        /// </summary>
        /// <param name="sectionName">指定セクション</param>
        /// <param name="keyName">項目</param>
        /// <param name="defaultValue">指定セクションと項目に対し登録されていない場合の初期表示文字列</param>
        /// <returns>指定セクションと項目に対し登録されているデータ</returns>
        public static string GetText(string sectionName, string keyName, string defaultValue)
        {
            string result = GetText(sectionName, keyName);
            // A stored empty value is not null, so it is returned instead of defaultValue.
            if (result == null)
            {
                return defaultValue;
            }
            return result;
        }
    }
}
