/*
 * Shows a setup launcher window whose three install/uninstall buttons take their state from
 * whether each product's Uninstall registry key holds an UninstallString. On load, captions come
 * from TextHelper and images from files under settings\res. refleshButton and checkSetupFile then
 * set which buttons are enabled, and ThisActive brings the window forward. A click reads the
 * registry again, may show a license dialog, disables the buttons and hands a DOWORK value to the
 * background worker. When the worker completes, it sets the restart flag and redraws the buttons.
 * The visible loading picture doubles as the busy flag that blocks closing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace OpenSTAGELauncher
{
	/// <summary>
	/// MainForm の概要の説明です。
	/// </summary>
	internal class MainForm : FormEX
	{
		#region インポート

		/// <summary>
		/// User32.dll
		/// </summary>
		internal static class User32
		{
			/// <summary>
			/// 指定されたウィンドウのスレッドを作成、またそのスレッドを所有するプロセスの識別子を取得
			/// </summary>
			/// <param name="hWnd"></param>
			/// <param name="ProcessId"></param>
			/// <returns></returns>
			[DllImport("user32.dll")]
			internal static extern int GetWindowThreadProcessId(
				IntPtr hWnd, IntPtr ProcessId);

			/// <summary>
			/// アクティブなウィンドウ
			/// </summary>
			/// <returns></returns>
			[DllImport("user32.dll")]
			internal static extern IntPtr GetForegroundWindow();

			/// <summary>
			/// 指定されたスレッドの入力キュー
			/// </summary>
			/// <param name="idAttach"></param>
			/// <param name="idAttachTo"></param>
			/// <param name="fAttach"></param>
			/// <returns></returns>
			[DllImport("user32.dll")]
			internal static extern bool AttachThreadInput(
				int idAttach, int idAttachTo, bool fAttach);

			/// <summary>
			/// 既存スレッドの識別子取得
			/// </summary>
			/// <returns></returns>
			[DllImport("kernel32.dll")]
			internal static extern int GetCurrentThreadId();

			/// <summary>
			/// アクティブウィンドウの設定
			/// </summary>
			/// <param name="hWnd"></param>
			/// <returns></returns>
			[DllImport("user32.dll")]
			internal static extern IntPtr SetActiveWindow(IntPtr hWnd);

			/// <summary>
			/// アプリを指定して前面に表示
			/// </summary>
			/// <param name="dwProcessId"></param>
			/// <returns></returns>
			[DllImport("user32.dll")]
			internal static extern bool AllowSetForegroundWindow(int dwProcessId);

			/// <summary>
			/// 前面に表示
			/// </summary>
			/// <param name="hWnd"></param>
			/// <returns></returns>
			[DllImport("user32.dll")]
			internal static extern bool SetForegroundWindow(IntPtr hWnd);
		}
		#endregion

		#region 定数
		/// <summary>
		/// Uninstall registry paths read under HKEY_LOCAL_MACHINE; a non-empty UninstallString
		/// under a key is taken to mean that product is installed.
		/// </summary>
		private const string REG_DSPD_KEY = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{D22A53A4-C59E-4A82-9F99-A1FEDC976012}";
		private const string REG_DRIVER_KEY = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{52560F85-2B82-4345-94EE-4F780174F4DE}";
		private const string REG_OPENSTAGE_KEY = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{C6511802-E67A-46EA-A480-04F002E0E16A}";
		#endregion

		#region フィールド
		/// <summary>
		/// Set true after any background job finishes without error and never cleared; it drives
		/// the restart notice in labelAlart and the restart message on exit.
		/// </summary>
		private bool restart;
		/// <summary>
		/// Set by btnExit_Click just before Close, so FormClosing does not repeat the restart
		/// message the button already showed.
		/// </summary>
		private bool exitbtn;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnOpenSTAGE;
		private System.Windows.Forms.Button btnDriver;
		private System.Windows.Forms.Button btnDSPD;
		private System.Windows.Forms.Button btnExit;
		private System.Windows.Forms.PictureBox pictureLogo;
		private System.Windows.Forms.PictureBox pictureManufacture;
		private System.Windows.Forms.Label labelAlart;
		/// <summary>
		/// Runs one DOWORK job at a time off the UI thread; disableButtons before each
		/// RunWorkerAsync keeps a second job from being started by the job buttons while one is
		/// running.
		/// </summary>
		private System.ComponentModel.BackgroundWorker bgInstallWorker;
		/// <summary>
		/// Visible only while a job runs, between disableButtons and RunWorkerCompleted;
		/// FormClosing reads it to refuse closing.
		/// </summary>
		private System.Windows.Forms.PictureBox pictureLoading;
		private System.Windows.Forms.Button btnManual;
		private System.Windows.Forms.Label labelCopyright;
		#endregion

		#region コンストラクタ/デストラクタ

		public MainForm()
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.btnOpenSTAGE = new System.Windows.Forms.Button();
			this.btnDriver = new System.Windows.Forms.Button();
			this.btnDSPD = new System.Windows.Forms.Button();
			this.btnExit = new System.Windows.Forms.Button();
			this.pictureLogo = new System.Windows.Forms.PictureBox();
			this.pictureManufacture = new System.Windows.Forms.PictureBox();
			this.labelAlart = new System.Windows.Forms.Label();
			this.bgInstallWorker = new System.ComponentModel.BackgroundWorker();
			this.pictureLoading = new System.Windows.Forms.PictureBox();
			this.btnManual = new System.Windows.Forms.Button();
			this.labelCopyright = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureLogo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureManufacture)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureLoading)).BeginInit();
			this.SuspendLayout();
			// 
			// btnOpenSTAGE
			// 
			this.btnOpenSTAGE.AutoSize = true;
			this.btnOpenSTAGE.Location = new System.Drawing.Point(32, 200);
			this.btnOpenSTAGE.Name = "btnOpenSTAGE";
			this.btnOpenSTAGE.Size = new System.Drawing.Size(113, 23);
			this.btnOpenSTAGE.TabIndex = 0;
			this.btnOpenSTAGE.Text = "OpenSTAGE install";
			this.btnOpenSTAGE.UseVisualStyleBackColor = true;
			this.btnOpenSTAGE.Click += new System.EventHandler(this.btnOpenSTAGE_Click);
			// 
			// btnDriver
			// 
			this.btnDriver.AutoSize = true;
			this.btnDriver.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.btnDriver.FlatAppearance.BorderSize = 0;
			this.btnDriver.Location = new System.Drawing.Point(32, 280);
			this.btnDriver.Name = "btnDriver";
			this.btnDriver.Size = new System.Drawing.Size(75, 23);
			this.btnDriver.TabIndex = 1;
			this.btnDriver.Text = "driver";
			this.btnDriver.UseVisualStyleBackColor = true;
			this.btnDriver.Click += new System.EventHandler(this.btnDriver_Click);
			// 
			// btnDSPD
			// 
			this.btnDSPD.AutoSize = true;
			this.btnDSPD.Location = new System.Drawing.Point(32, 120);
			this.btnDSPD.Name = "btnDSPD";
			this.btnDSPD.Size = new System.Drawing.Size(75, 23);
			this.btnDSPD.TabIndex = 2;
			this.btnDSPD.Text = "DSPD";
			this.btnDSPD.UseVisualStyleBackColor = true;
			this.btnDSPD.Click += new System.EventHandler(this.btnDSPD_Click);
			// 
			// btnExit
			// 
			this.btnExit.AutoSize = true;
			this.btnExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnExit.Location = new System.Drawing.Point(472, 376);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(88, 32);
			this.btnExit.TabIndex = 3;
			this.btnExit.Text = "終了";
			this.btnExit.UseVisualStyleBackColor = true;
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// pictureLogo
			// 
			this.pictureLogo.Location = new System.Drawing.Point(50, 35);
			this.pictureLogo.Name = "pictureLogo";
			this.pictureLogo.Size = new System.Drawing.Size(100, 50);
			this.pictureLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureLogo.TabIndex = 4;
			this.pictureLogo.TabStop = false;
			// 
			// pictureManufacture
			// 
			this.pictureManufacture.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureManufacture.Location = new System.Drawing.Point(472, 34);
			this.pictureManufacture.Name = "pictureManufacture";
			this.pictureManufacture.Size = new System.Drawing.Size(88, 32);
			this.pictureManufacture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureManufacture.TabIndex = 4;
			this.pictureManufacture.TabStop = false;
			// 
			// labelAlart
			// 
			this.labelAlart.AutoSize = true;
			this.labelAlart.Location = new System.Drawing.Point(56, 384);
			this.labelAlart.Name = "labelAlart";
			this.labelAlart.Size = new System.Drawing.Size(0, 12);
			this.labelAlart.TabIndex = 5;
			// 
			// bgInstallWorker
			// 
			this.bgInstallWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgInstallWorker_DoWork);
			this.bgInstallWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgInstallWorker_RunWorkerCompleted);
			// 
			// pictureLoading
			// 
			this.pictureLoading.Image = OpenSTAGELauncher.Properties.Resources.loading;
			this.pictureLoading.Location = new System.Drawing.Point(24, 376);
			this.pictureLoading.Name = "pictureLoading";
			this.pictureLoading.Size = new System.Drawing.Size(24, 24);
			this.pictureLoading.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureLoading.TabIndex = 6;
			this.pictureLoading.TabStop = false;
			this.pictureLoading.Visible = false;
			// 
			// btnManual
			// 
			this.btnManual.Location = new System.Drawing.Point(440, 72);
			this.btnManual.Name = "btnManual";
			this.btnManual.Size = new System.Drawing.Size(120, 32);
			this.btnManual.TabIndex = 7;
			this.btnManual.Text = "マニュアル参照";
			this.btnManual.UseVisualStyleBackColor = true;
			this.btnManual.Visible = false;
			this.btnManual.Click += new System.EventHandler(this.btnManual_Click);
			// 
			// labelCopyright
			// 
			this.labelCopyright.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.labelCopyright.Location = new System.Drawing.Point(256, 416);
			this.labelCopyright.Name = "labelCopyright";
			this.labelCopyright.Size = new System.Drawing.Size(320, 16);
			this.labelCopyright.TabIndex = 8;
			this.labelCopyright.Text = "Sample Works Co., ltd.";
			this.labelCopyright.TextAlign = System.Drawing.ContentAlignment.TopRight;
			this.labelCopyright.Visible = false;
			// 
			// MainForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoSize = true;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
			this.CancelButton = this.btnExit;
			this.ClientSize = new System.Drawing.Size(593, 435);
			this.Controls.Add(this.labelCopyright);
			this.Controls.Add(this.btnManual);
			this.Controls.Add(this.pictureLoading);
			this.Controls.Add(this.labelAlart);
			this.Controls.Add(this.pictureManufacture);
			this.Controls.Add(this.pictureLogo);
			this.Controls.Add(this.btnExit);
			this.Controls.Add(this.btnDSPD);
			this.Controls.Add(this.btnDriver);
			this.Controls.Add(this.btnOpenSTAGE);
			this.DoubleBuffered = true;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "OpenSTAGE Setup Launcher";
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this.pictureLogo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureManufacture)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureLoading)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region User32.dll 呼び出し
		/// <summary>
		/// Forces this window to the foreground by attaching this thread's input queue to the
		/// thread owning the current foreground window, because Windows can refuse
		/// SetForegroundWindow from a process that is not in the foreground.
		/// </summary>
		private void ThisActive()
		{
			// GetWindowThreadProcessId returns the owning thread id; passing IntPtr.Zero skips the
			// process id output.
			int ForeThreadId = MainForm.User32.GetWindowThreadProcessId(MainForm.User32.GetForegroundWindow(), IntPtr.Zero);
			int MyThreadId = MainForm.User32.GetCurrentThreadId();
			const bool AttachFlag = true;
			MainForm.User32.AttachThreadInput(MyThreadId, ForeThreadId, AttachFlag);

			// 呼び出しプロセスがウィンドウを設定できるように指定された
			// ウィンドウプロセスがフォアグラウンドウィンドウを設定できるように
			// (SetForegroundWindow()ですでに行っているが念のため）
			MainForm.User32.AllowSetForegroundWindow(System.Diagnostics.Process.GetCurrentProcess().Id);

			// ウィンドウを最前面に表示しアクティブウィンドウにする
			MainForm.User32.SetForegroundWindow(Handle);

            Activate();

			// ウィンドウ状態を元に戻す…別プロセスへのフォーカスセットを無効にしている場合
			MainForm.User32.AttachThreadInput(MyThreadId, ForeThreadId, !AttachFlag);
			// Input queues are detached first, then this window is made active again within its
			// own thread.
			MainForm.User32.SetActiveWindow(Handle);
		}
		#endregion

		#region 画像取得関数
		/// <summary>
		/// Each call creates a new Bitmap owned by the caller, which is why refleshButton disposes
		/// the previous button image before assigning the next.
		/// </summary>
		public Bitmap GetImage(string imageName)
		{
			// A null or empty name, or a missing file, yields null, so the control simply shows no
			// image instead of throwing.
			if (string.IsNullOrEmpty(imageName))
			{
				return null;
			}

			string resDir = Path.Combine(Application.StartupPath, "settings\\res");

			string path = Path.Combine(resDir, imageName);
			if(!File.Exists(path))
			{
				return null;
			}
			return new Bitmap(path);
		}
		#endregion

		#region ボタンイベント

		#region Form Load
		private void MainForm_Load(object sender, EventArgs e)
		{
			// Button texts are blanked so only the images from GetImage are shown on the three
			// product buttons.
			btnDSPD.Text = "";
			btnOpenSTAGE.Text = "";
			btnDriver.Text = "";

			this.Text = TextHelper.GetText(Program.SECTIONS[(int)Program.SECTIONINDEX.APPLICATION], "msgtitle");

			pictureLogo.Image = this.GetImage(TextHelper.GetText(Program.FNAMELIST_SEC[(int)Program.FNAMELIST_SECINDEX.IMAGE], "iwbLogo"));
			pictureManufacture.Image = this.GetImage(TextHelper.GetText(Program.FNAMELIST_SEC[(int)Program.FNAMELIST_SECINDEX.IMAGE], "companyLogo"));

			btnExit.Text = TextHelper.GetText(Program.SECTIONS[(int)Program.SECTIONINDEX.APPLICATION], "btnExit");

			btnManual.Text = TextHelper.GetText(Program.SECTIONS[(int)Program.SECTIONINDEX.APPLICATION], "btnManual");

			// Sets enabled state and images from the registry, after which any button whose
			// installer files are absent is switched off.
			refleshButton();

			checkSetupFile();		

			// Runs last, once the window content is in place.
			ThisActive();
		}
		#endregion

		/// <summary>
		/// Puts the form into its busy state before a worker job: four buttons off, loading picture
		/// shown, which also blocks closing, and the in-progress text in labelAlart. refleshButton
		/// undoes it.
		/// </summary>
		private void disableButtons()
		{
			btnDriver.Enabled = false;
			btnDSPD.Enabled = false;
			btnExit.Enabled = false;
			btnOpenSTAGE.Enabled = false;
			pictureLoading.Visible = true;
			labelAlart.Text = TextHelper.GetText(Program.SECTIONS[(int)Program.SECTIONINDEX.INFORMATION], "setup");
		}
		/// <summary>
		/// インストールの状態に対応したボタンイメージを
		/// イメージリソースから取得してボタンのイメージにセット
		/// </summary>
		private void refleshButton()
		{
			// Everything is re-enabled first; the checks below switch buttons off by install
			// state, and the final checkSetupFile switches off those without installer files.
			btnDriver.Enabled = true;
			btnDSPD.Enabled = true;
			btnExit.Enabled = true;
			btnOpenSTAGE.Enabled = true;

			bool uninstallDSPD = false;
			// DSPD not installed: its button offers install, and OpenSTAGE stays disabled until
			// DSPD is registered.
			if (this.ReadRegistry(REG_DSPD_KEY, "UninstallString").Length == 0)
			{
				if (btnDSPD.Image != null)
				{
					btnDSPD.Image.Dispose();
				}
				btnDSPD.Image = GetImage(TextHelper.GetText(Program.FNAMELIST_SEC[(int)Program.FNAMELIST_SECINDEX.IMAGE], "dspdInst"));
				btnDSPD.Enabled = true;
				btnOpenSTAGE.Enabled = false;
			}
			else
			{
				if (btnDSPD.Image != null)
				{
					btnDSPD.Image.Dispose();
				}
				btnDSPD.Image = GetImage(TextHelper.GetText(Program.FNAMELIST_SEC[(int)Program.FNAMELIST_SECINDEX.IMAGE], "dspdUninst"));
				btnOpenSTAGE.Enabled = true;
				// Records that DSPD is installed, for the OpenSTAGE branch below.
				uninstallDSPD = true;
			}

			// OpenSTAGE not installed: the image depends on whether the DSPD step above left the
			// button enabled, with the underscore-prefixed key used when it did not.
			if (this.ReadRegistry(REG_OPENSTAGE_KEY, "UninstallString").Length == 0)
			{
				if (btnOpenSTAGE.Image != null)
				{
					btnOpenSTAGE.Image.Dispose();
				}
				if (btnOpenSTAGE.Enabled)
				{
					btnOpenSTAGE.Image = GetImage(
						TextHelper.GetText(Program.FNAMELIST_SEC[(int)Program.FNAMELIST_SECINDEX.IMAGE], "iwbInst"));
				}
				else
				{
					btnOpenSTAGE.Image = GetImage(
						TextHelper.GetText(Program.FNAMELIST_SEC[(int)Program.FNAMELIST_SECINDEX.IMAGE], "_iwbInst"));
				}
				btnDSPD.Enabled = true;
			}
			else
			{
				if (btnOpenSTAGE.Image != null)
				{
					btnOpenSTAGE.Image.Dispose();
				}
				btnOpenSTAGE.Image = GetImage(
					TextHelper.GetText(Program.FNAMELIST_SEC[(int)Program.FNAMELIST_SECINDEX.IMAGE], "iwbUninst"));

				// OpenSTAGE installed and DSPD installed: DSPD is disabled and shown with
				// _dspdUninst while OpenSTAGE remains.
				if (uninstallDSPD)
				{
					btnDSPD.Enabled = false;
					if (btnDSPD.Image != null)
					{
						btnDSPD.Image.Dispose();
					}
					btnDSPD.Image = GetImage(
						TextHelper.GetText(Program.FNAMELIST_SEC[(int)Program.FNAMELIST_SECINDEX.IMAGE], "_dspdUninst"));
				}
				else
				{
					// Reached when OpenSTAGE is registered but DSPD is not. Example: DSPD absent
					// and OpenSTAGE present leave DSPD enabled with dspdInst, while the iwbUninst
					// image just set is replaced by _iwbUninst and OpenSTAGE is disabled.
					if (btnOpenSTAGE.Image != null)
					{
						btnOpenSTAGE.Image.Dispose();
					}
					btnOpenSTAGE.Image = GetImage(
						TextHelper.GetText(Program.FNAMELIST_SEC[(int)Program.FNAMELIST_SECINDEX.IMAGE], "_iwbUninst"));
					btnOpenSTAGE.Enabled = false;
				}

			}

			// The driver button is independent of the other two; only its image follows the
			// registry here.
			if (this.ReadRegistry(REG_DRIVER_KEY, "UninstallString").Length == 0)
			{
				if (btnDriver.Image != null)
				{
					btnDriver.Image.Dispose();
				}
				btnDriver.Image = GetImage(
					TextHelper.GetText(Program.FNAMELIST_SEC[(int)Program.FNAMELIST_SECINDEX.IMAGE], "dppInst"));
			}
			else
			{
				if (btnDriver.Image != null)
				{
					btnDriver.Image.Dispose();
				}
				btnDriver.Image = GetImage(
					TextHelper.GetText(Program.FNAMELIST_SEC[(int)Program.FNAMELIST_SECINDEX.IMAGE], "dppUninst"));
			}

			if (restart)
			{
				labelAlart.Text = TextHelper.GetText(Program.SECTIONS[(int)Program.SECTIONINDEX.INFORMATION], "restart");
			}
			else
			{
				labelAlart.Text = "";
			}
			// Runs last so that missing installer files override every enable made above.
			checkSetupFile();
		}
		/// <summary>
		/// インストーラ用フォルダの存在チェック
		/// </summary>
		private void checkSetupFile()
		{
			// Only ever disables, never enables, so it has to run after refleshButton's enables to
			// take effect.
			if (!DSPDSetup.HasSetupFile(Application.StartupPath))
			{
				btnDSPD.Enabled = false;
			}

			if (!OpenSTAGESetup.HasSetupFile(System.Windows.Forms.Application.StartupPath))
			{
				btnOpenSTAGE.Enabled = false;
			}
			if (!PrintApplicaitonSetup.HasSetupFile(System.Windows.Forms.Application.StartupPath))
			{
				btnDriver.Enabled = false;
			}
		}

		#region ユーティリティ関数
		/// <summary>
		/// レジストリからUninstallStringを取得
		/// </summary>
		/// <param name="key"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		private string ReadRegistry(string key, string value)
		{
			string uninstallString = "";

			try
			{
				// Opened read-only; the using disposes the key on both the early return and the
				// normal path.
				using (Microsoft.Win32.RegistryKey regkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key, false))
				{
					if (regkey == null)
					{
						return uninstallString;
					}
					// A value of a non-string type makes this cast throw; the empty catch leaves
					// the result empty, so the product counts as not installed.
					uninstallString = (string)regkey.GetValue(value, "");
				}
			}
			catch
			{
			}

			// Returns an empty string when the key or value is absent or reading throws. Callers
			// treat an empty string as "not installed".
			return uninstallString;
		}

		/// <summary>
		/// インストール済みプリンタ名から対象プリンタ
		/// (IXVONO Dot Pattern Printer')を探す
		/// </summary>
		/// <returns></returns>
		private bool checkInstalledPrinter()
		{
			// Compares each installed printer name with one fixed name, ignoring case under the
			// current culture; returns false when nothing matches or no printers exist.
			foreach (string printerName in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
			{
				if (printerName.Equals("IXVONO Dot Pattern Printer", StringComparison.CurrentCultureIgnoreCase))
				{
					return true;
				}
			}
			return false;
		}
		#endregion

		#region 終了ボタンイベント
		/// <summary>
		/// Also reached by Escape, since this button is the form's CancelButton; it shows the
		/// restart message itself, then sets exitbtn so FormClosing skips its copy.
		/// </summary>
		private void btnExit_Click(object sender, EventArgs e)
		{
			if (this.restart)
			{
				MessageBox.Show(TextHelper.GetText(Program.SECTIONS[(int)Program.SECTIONINDEX.INFORMATION], "restartmsg"),
					TextHelper.GetText(Program.SECTIONS[(int)Program.SECTIONINDEX.APPLICATION], "msgtitle"),
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}

			exitbtn = true;
			Close();
		}
		#endregion

		#region ライセンス確認ダイアログ表示
		/// <summary>
		/// Resolves the license file name against settings\res; callers treat only Cancel as
		/// refusal, so any other dialog result lets the install go ahead.
		/// </summary>
		private DialogResult ShowLicenseAgreement(string licenseFile)
		{
			// NOTE : res ディレクトリから読み込む
			string path = Path.Combine(Application.StartupPath, "settings\\res");
			path = Path.Combine(path, licenseFile);

			using (LicenseAgreeForm dlg = new LicenseAgreeForm())
			{
				dlg.LicenseFile = path;
				return dlg.ShowDialog();
			}
		}
		#endregion

		#region ドライバータスクボタンイベント
		private void btnDriver_Click(object sender, EventArgs e)
		{
			string uninstallString = this.ReadRegistry(REG_DRIVER_KEY, "UninstallString");
			if (uninstallString.Length == 0)
			{
				if (DialogResult.Cancel == this.ShowLicenseAgreement(
					TextHelper.GetText(Program.FNAMELIST_SEC[(int)Program.FNAMELIST_SECINDEX.LICENSE], "dppLicense")))
				{
					// On refusal nothing has been disabled yet; refleshButton just restores the
					// states from the registry.
					this.pictureLoading.Visible = false;
					this.refleshButton();
					return;
				}
				else
				{
					this.disableButtons();
					// The DOWORK value arrives as e.Argument in bgInstallWorker_DoWork.
					bgInstallWorker.RunWorkerAsync(DOWORK.Driver_Install);
				}
			}
			else
			{
				this.disableButtons();
				bgInstallWorker.RunWorkerAsync(DOWORK.Driver_Uninstall);
			}
		}
		#endregion

		#region OpenSTAGEボタンイベント
		private void btnOpenSTAGE_Click(object sender, System.EventArgs e)
		{
			// Same flow as the driver button: the license dialog only on install, straight to the
			// worker on uninstall.
			string uninstallString = this.ReadRegistry(REG_OPENSTAGE_KEY, "UninstallString");
			if (uninstallString.Length == 0)
			{
				if (DialogResult.Cancel == this.ShowLicenseAgreement(
					TextHelper.GetText(Program.FNAMELIST_SEC[(int)Program.FNAMELIST_SECINDEX.LICENSE], "iwbLicense")))
				{
					this.pictureLoading.Visible = false;
					this.refleshButton();
					return;
				}

				this.disableButtons();
				bgInstallWorker.RunWorkerAsync(DOWORK.OpenSTAGE_Install);
			}
			else
			{
				this.disableButtons();
				bgInstallWorker.RunWorkerAsync(DOWORK.OpenSTAGE_Uninstall);
			}

		}
		#endregion

		#region DSPDボタンイベント
		/// <summary>
		/// Unlike the other two buttons, no license dialog is shown, and the buttons are disabled
		/// before the registry is read.
		/// </summary>
		private void btnDSPD_Click(object sender, System.EventArgs e)
		{
			this.disableButtons();
			string uninstallString = this.ReadRegistry(REG_DSPD_KEY, "UninstallString");
			if (uninstallString.Length == 0)
			{
				bgInstallWorker.RunWorkerAsync(DOWORK.DSPD_Install);
			}
			else
			{
				bgInstallWorker.RunWorkerAsync(DOWORK.DSPD_Uninstall);
			}
		}
		#endregion
		#endregion

		#region イベント
		private enum DOWORK
		{
			DSPD_Install = 0,
			DSPD_Uninstall = 1,
			OpenSTAGE_Install = 2,
			OpenSTAGE_Uninstall = 3,
			Driver_Install = 4,
			Driver_Uninstall = 5
		}

		/// <summary>
		/// Runs on a worker thread and touches no controls; an exception from a setup call reaches
		/// RunWorkerCompleted as e.Error, and a value matching no case finishes as success.
		/// </summary>
		private void bgInstallWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			switch ((DOWORK)e.Argument)
			{
				case DOWORK.DSPD_Install:
					DSPDSetup.Install(Application.StartupPath);
					break;
				case DOWORK.DSPD_Uninstall:
					DSPDSetup.Uninstall();
					break;
				case DOWORK.Driver_Install:
					PrintApplicaitonSetup.Install(Application.StartupPath);
					break;
				case DOWORK.Driver_Uninstall:
					PrintApplicaitonSetup.Uninstall();
					break;
				case DOWORK.OpenSTAGE_Install:
					OpenSTAGESetup.Install(Application.StartupPath);
					break;
				case DOWORK.OpenSTAGE_Uninstall:
					OpenSTAGESetup.Uninstall();
					break;
			}
		}

		/// <summary>
		/// Runs back on the UI thread, so controls can be updated here.
		/// </summary>
		private void bgInstallWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			this.pictureLoading.Visible = false;
			if (e.Error != null)
			{
				MessageBox.Show(e.Error.Message,
					TextHelper.GetText(Program.SECTIONS[(int)Program.SECTIONINDEX.APPLICATION], "msgtitle"),
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				// Set after every job that ran without error, whichever one it was. It is never
				// cleared, so the restart warning stays until exit.
				this.restart = true;
			}
			// Redraws after either outcome, which also re-enables the buttons and clears or sets
			// labelAlart.
			this.refleshButton();
		}

		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Refuses every close, title bar included, while a job runs, since disableButtons only
			// disables buttons.
			if (this.pictureLoading.Visible)
			{
				e.Cancel = true;
				return;
			}

			// A close not started by the exit button shows the restart message here, because only
			// btnExit_Click shows it otherwise.
			if (!exitbtn && this.restart)
			{
				MessageBox.Show(TextHelper.GetText(Program.SECTIONS[(int)Program.SECTIONINDEX.INFORMATION], "restartmsg"),
					TextHelper.GetText(Program.SECTIONS[(int)Program.SECTIONINDEX.APPLICATION], "msgtitle"),
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		/// <summary>
		/// The button is hidden in the designer; when shown, it opens the doc folder under the
		/// startup path in a new Explorer window and does nothing if the folder is missing.
		/// </summary>
		private void btnManual_Click(object sender, EventArgs e)
		{
			// manualフォルダのあるパス取得
			string path = System.IO.Path.Combine(Application.StartupPath, "doc");

			if (System.IO.Directory.Exists(path))
			{
				// エクスプローラ起動
				System.Diagnostics.Trace.WriteLine("show directory : " + path);
				System.Diagnostics.Process.Start("EXPLORER.EXE", "/n, \"" + path + "\"");
			}
		}
		#endregion
	}
}
