/*
 * Shows the text of the file named by LicenseFile in a read-only box and returns the user's answer
 * as the dialog result: Agree gives OK, while Disagree, Esc or closing the window gives Cancel.
 * LicenseFile has to be set before the form is shown, because the Load handler reads it then.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace OpenSTAGELauncher
{
	/// <summary>
	/// ライセンス確認ダイアログ。同意で OK、同意しないか閉じると Cancel を返す。
	/// </summary>
	internal class LicenseAgreeForm : FormEX
	{
		#region フィールド
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TextBox textLicense;
		private System.Windows.Forms.Button btnAgree;
		private System.Windows.Forms.Button btnDisagree;
		#endregion

		#region プロパティ
		/// <summary>
		/// 表示するライセンスファイルのフルパス
		/// </summary>
		internal string LicenseFile { get; set; }
		#endregion

		#region コンストラクタ/デストラクタ

		public LicenseAgreeForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows フォーム デザイナで生成されたコード
		private void InitializeComponent()
		{
			this.textLicense = new System.Windows.Forms.TextBox();
			this.btnAgree = new System.Windows.Forms.Button();
			this.btnDisagree = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// textLicense
			// 
			this.textLicense.Location = new System.Drawing.Point(16, 16);
			this.textLicense.Multiline = true;
			this.textLicense.Name = "textLicense";
			this.textLicense.ReadOnly = true;
			this.textLicense.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textLicense.Size = new System.Drawing.Size(448, 280);
			this.textLicense.TabIndex = 2;
			// 
			// btnAgree
			// 
			this.btnAgree.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnAgree.Location = new System.Drawing.Point(280, 312);
			this.btnAgree.Name = "btnAgree";
			this.btnAgree.Size = new System.Drawing.Size(88, 32);
			this.btnAgree.TabIndex = 0;
			this.btnAgree.Text = "Agree";
			this.btnAgree.UseVisualStyleBackColor = true;
			// 
			// btnDisagree
			// 
			this.btnDisagree.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnDisagree.Location = new System.Drawing.Point(376, 312);
			this.btnDisagree.Name = "btnDisagree";
			this.btnDisagree.Size = new System.Drawing.Size(88, 32);
			this.btnDisagree.TabIndex = 1;
			this.btnDisagree.Text = "Disagree";
			this.btnDisagree.UseVisualStyleBackColor = true;
			// 
			// LicenseAgreeForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.btnDisagree;
			this.ClientSize = new System.Drawing.Size(480, 360);
			this.Controls.Add(this.btnDisagree);
			this.Controls.Add(this.btnAgree);
			this.Controls.Add(this.textLicense);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LicenseAgreeForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "License Agreement";
			this.Load += new System.EventHandler(this.LicenseAgreeForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region Form Load
		/// <summary>
		/// An unset or missing LicenseFile makes File.ReadAllText throw here.
		/// </summary>
		private void LicenseAgreeForm_Load(object sender, EventArgs e)
		{
			// settings\res の他のファイルと同じく UTF-8 で読み込む
			textLicense.Text = File.ReadAllText(LicenseFile, Encoding.UTF8);
		}
		#endregion
	}
}
