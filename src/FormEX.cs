/*
 * Base form that replaces control captions, when loaded, with text from settings\res\<form
 * Name>.dlg under the application folder. OnLoad reads that file's form, label, button, textbox,
 * groupbox, checkbox and radio sections into its own FormTextHelper. Only if the file exists,
 * SetFormText then sets the title and each top-level control, and SetGroupBoxText recurses into
 * group boxes. Each control is looked up by its type's section and its Name. base.OnLoad runs
 * last, so Load handlers already see the replaced captions.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace OpenSTAGELauncher
{
    internal class FormEX : Form
    {
        /// <summary>
        /// Each form instance owns its own table, so a form's file never affects another form.
        /// Loading again keeps existing entries, because ReadIniFile adds only keys it does not yet
        /// hold.
        /// </summary>
        private FormTextHelper formText = new FormTextHelper();
        //フォームイベントマッピング
        protected override void OnLoad(EventArgs e)
        {
            // 読み込むセクションイメージ
            string[] SECTIONS = new string[] { "form", "label", "button", "textbox", "groupbox", "checkbox", "radio" };

            // フォーム項目にハードコードされた文字列の取得
            string iniFile = Path.Combine(System.Windows.Forms.Application.StartupPath, @"settings\res\" + this.Name + ".dlg");

            // 指定したiniファイルからハードコードされた文字列を取得する
            formText.ReadIniFile(iniFile, SECTIONS);

            // ReadIniFile already does nothing for a missing file. This check also skips
            // SetFormText, so the designer captions stay instead of taking the fallback text.
            if (File.Exists(iniFile))
            {
                SetFormText();
            }
            base.OnLoad(e);
        }

        /// <summary>
        /// The fallback differs by type. A label, button, checkbox or radio button with no entry
        /// gets the text "not found." A textbox or group box keeps its text, because its empty
        /// fallback fails the length test.
        /// </summary>
        private void SetFormText()
        {
            string setText = "";

            // フォームタイトルの取得
            setText = formText.GetText("form", "title", "not found.");
            // 取得できた場合フォームタイトルに設定する
            if (1 <= setText.Length)
            {
                this.Text = setText;
            }

            // Only direct children are enumerated here; nesting is followed just for GroupBox,
            // through SetGroupBoxText.
            foreach (Control controlItem in this.Controls)
            {
                //初期化
                setText = "";

                // ラベルに設定する
                if (controlItem is Label)
                {
                    // Example: a Label named lblTitle with lblTitle=Welcome under [label] shows
                    // Welcome. An empty entry lblTitle= returns "", fails the length test and
                    // leaves the designer text.
                    setText = formText.GetText("label", controlItem.Name, "not found.");
                    if (1 <= setText.Length)
                    {
                        controlItem.Text = setText;
                    }
                }

                // ボタンに設定する
                if (controlItem is Button)
                {
                    setText = formText.GetText("button", controlItem.Name, "not found.");
                    if (1 <= setText.Length)
                    {
                        controlItem.Text = setText;
                    }
                }

                // チェックボックスに設定する
                if (controlItem is CheckBox)
                {
                    setText = formText.GetText("checkbox", controlItem.Name, "not found.");
                    if (1 <= setText.Length)
                    {
                        controlItem.Text = setText;
                    }
                }

                // ラジオボタンに設定する
                if (controlItem is RadioButton)
                {
                    setText = formText.GetText("radio", controlItem.Name, "not found.");
                    if (1 <= setText.Length)
                    {
                        controlItem.Text = setText;
                    }
                }

                // テキストボックスに設定する
                if (controlItem is TextBox)
                {
                    setText = formText.GetText("textbox", controlItem.Name, "");
                    if (1 <= setText.Length)
                    {
                        controlItem.Text = setText;
                    }
                }

                if (controlItem is GroupBox)
                {
                    setText = formText.GetText("groupbox", controlItem.Name, "");
                    if (1 <= setText.Length)
                    {
                        controlItem.Text = setText;
                    }
                    // The group box caption is set first, then its children get the same lookups.
                    SetGroupBoxText(controlItem.Controls);
                }
            }
        }

        /// <summary>
        /// Applies the per-type lookups to the children of a GroupBox and calls itself for each
        /// nested GroupBox, so group boxes at any depth are covered. The recursion stops at a group
        /// box with no group box children.
        /// </summary>
        private void SetGroupBoxText(Control.ControlCollection ctrls)
        {
            string setText = "";
            foreach (Control controlItem in ctrls)
            {
                //初期化
                setText = "";

                // ラベルに設定する
                if (controlItem is Label)
                {
                    setText = formText.GetText("label", controlItem.Name, "not found.");
                    if (1 <= setText.Length)
                    {
                        controlItem.Text = setText;
                    }
                }

                // ボタンに設定する
                if (controlItem is Button)
                {
                    setText = formText.GetText("button", controlItem.Name, "not found.");
                    if (1 <= setText.Length)
                    {
                        controlItem.Text = setText;
                    }
                }

                // チェックボックスに設定する
                if (controlItem is CheckBox)
                {
                    setText = formText.GetText("checkbox", controlItem.Name, "not found.");
                    if (1 <= setText.Length)
                    {
                        controlItem.Text = setText;
                    }
                }

                // ラジオボタンに設定する
                if (controlItem is RadioButton)
                {
                    setText = formText.GetText("radio", controlItem.Name, "not found.");
                    if (1 <= setText.Length)
                    {
                        controlItem.Text = setText;
                    }
                }

                // テキストボックスに設定する
                if (controlItem is TextBox)
                {
                    setText = formText.GetText("textbox", controlItem.Name, "");
                    if (1 <= setText.Length)
                    {
                        controlItem.Text = setText;
                    }
                }

                if (controlItem is GroupBox)
                {
                    setText = formText.GetText("groupbox", controlItem.Name, "");
                    if (1 <= setText.Length)
                    {
                        controlItem.Text = setText;
                    }
                }

                if (controlItem is GroupBox)
                {
                    SetGroupBoxText(controlItem.Controls);
                }
            }
        }
    }
}
