/*
 * Runs the launcher end to end through Launcher.Run, with the HKLM Uninstall keys set to the
 * chosen products. Each test checks one part of MainForm: its shipped settings, which product
 * buttons are enabled and which image each shows, the licence step before installs, or that
 * closing is held off while a job runs. IsInstalled reads the registry after each press to show
 * its effect.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace OpenSTAGELauncher.Tests
{
	public class MainFormTests
	{
		/// <summary>
		/// Passes when the button's enabled state and its image (by the colour of the placeholder
		/// that the image key names) are the expected ones.
		/// </summary>
		private static void AssertButton(Form form, string buttonName, bool enabled, string imageKey)
		{
			Button button = (Button)form.Controls[buttonName];
			Assert.True(enabled == button.Enabled, buttonName + " enabled should be " + enabled);
			using (Bitmap expected = new Bitmap(Launcher.Res(TextHelper.GetText("IMAGE", imageKey))))
			{
				Assert.True(expected.GetPixel(0, 0) == ((Bitmap)button.Image).GetPixel(0, 0), buttonName + " should show " + imageKey);
			}
		}

		[Fact]
		public void StartReadsTheShippedSettingsAndOpensMainForm()
		{
			int messages = Launcher.Run(form =>
			{
				// Each image key must resolve through the IMAGE section to a file that exists in
				// settings\res.
				foreach (string key in new[] { "iwbLogo", "companyLogo", "dspdInst", "dspdUninst", "_dspdUninst", "iwbInst", "_iwbInst", "iwbUninst", "_iwbUninst", "dppInst", "dppUninst" })
				{
					Assert.True(File.Exists(Launcher.Res(TextHelper.GetText("IMAGE", key))), key);
				}
				Assert.True(File.Exists(Launcher.Res(TextHelper.GetText("LICENSE", "iwbLicense"))));
				Assert.True(File.Exists(Launcher.Res(TextHelper.GetText("LICENSE", "dppLicense"))));
				foreach (string key in new[] { "APPLICATION.btnManual", "INFORMATION.setup", "INFORMATION.restart", "INFORMATION.restartmsg" })
				{
					Assert.False(string.IsNullOrEmpty(TextHelper.GetText(key.Split('.')[0], key.Split('.')[1])), key);
				}

				Assert.Equal("OpenSTAGE Setup", form.Text);
				Assert.Equal("Exit", form.Controls["btnExit"].Text);
				Assert.NotNull(((PictureBox)form.Controls["pictureLogo"]).Image);
				Assert.NotNull(((PictureBox)form.Controls["pictureManufacture"]).Image);
			});
			// Run counts the message boxes it closed, so zero means startup raised none.
			Assert.Equal(0, messages);
		}

		[Fact]
		public void ButtonsFollowTheInstalledStateAndTheSetupFolders()
		{
			Launcher.Run(form =>
			{
				// With nothing installed, OpenSTAGE cannot be installed yet. In every case here,
				// an image key starting with an underscore goes with a disabled button.
				AssertButton(form, "btnDSPD", true, "dspdInst");
				AssertButton(form, "btnOpenSTAGE", false, "_iwbInst");
				AssertButton(form, "btnDriver", true, "dppInst");
			});
			Launcher.Run(form =>
			{
				AssertButton(form, "btnDSPD", true, "dspdUninst");
				AssertButton(form, "btnOpenSTAGE", true, "iwbInst");
			}, Launcher.DSPD);
			Launcher.Run(form =>
			{
				// With OpenSTAGE installed, DSPD cannot be uninstalled and shows its underscore
				// uninstall image.
				AssertButton(form, "btnDSPD", false, "_dspdUninst");
				AssertButton(form, "btnOpenSTAGE", true, "iwbUninst");
				AssertButton(form, "btnDriver", true, "dppUninst");
			}, Launcher.DSPD, Launcher.OpenSTAGE, Launcher.Driver);
			Launcher.Run(form =>
			{
				AssertButton(form, "btnDSPD", true, "dspdInst");
				// OpenSTAGE alone, without DSPD, offers DSPD for install and leaves OpenSTAGE's
				// uninstall disabled.
				AssertButton(form, "btnOpenSTAGE", false, "_iwbUninst");
			}, Launcher.OpenSTAGE);

			string media = Path.Combine(Application.StartupPath, "DPPrinter");
			// Moving the DPPrinter folder away must disable the driver button; the finally block
			// moves it back so that later tests still find the folder.
			Directory.Move(media, media + ".away");
			try
			{
				Launcher.Run(form =>
				{
					AssertButton(form, "btnDSPD", true, "dspdInst");
					AssertButton(form, "btnDriver", false, "dppInst");
				});
			}
			finally
			{
				Directory.Move(media + ".away", media);
			}
		}

		[Fact]
		public void DSPDInstallsWithoutLicenceAndUninstalls()
		{
			int messages = Launcher.Run(form =>
			{
				Launcher.AnswerLicense("btnDisagree");
				Launcher.Press(form, "btnDSPD");
				// AnswerLicense would set LicenseShown if any licence dialog opened, so null shows
				// that DSPD asks for none.
				Assert.Null(Launcher.LicenseShown);
				Assert.True(Launcher.IsInstalled(Launcher.DSPD));
				Assert.True(form.Controls["btnOpenSTAGE"].Enabled);
				Assert.Equal(TextHelper.GetText("INFORMATION", "restart"), form.Controls["labelAlart"].Text);

				Launcher.Press(form, "btnDSPD");
				Assert.False(Launcher.IsInstalled(Launcher.DSPD));
			});
			// One message box is expected over the install and the uninstall together.
			Assert.Equal(1, messages);
		}

		[Fact]
		public void WhiteboardInstallsOnlyAfterItsLicenceIsAgreed()
		{
			Launcher.Run(form =>
			{
				Launcher.AnswerLicense("btnDisagree");
				Launcher.Press(form, "btnOpenSTAGE");
				Assert.False(Launcher.IsInstalled(Launcher.OpenSTAGE));
				// Refusing the licence installs nothing and leaves the alert label empty.
				Assert.Equal("", form.Controls["labelAlart"].Text);

				Launcher.AnswerLicense("btnAgree");
				Launcher.Press(form, "btnOpenSTAGE");
				// Checks that the iwbLicense file was the one shown.
				Assert.EndsWith("iwbLicense.txt", Launcher.LicenseShown);
				Assert.True(Launcher.IsInstalled(Launcher.OpenSTAGE));

				Launcher.Press(form, "btnOpenSTAGE");
				Assert.False(Launcher.IsInstalled(Launcher.OpenSTAGE));
			}, Launcher.DSPD);
		}

		[Fact]
		public void PrinterInstallsAfterItsLicenceAndUninstalls()
		{
			Launcher.Run(form =>
			{
				// A key with no UninstallString counts as not installed, so the press installs.
				Launcher.AddKeyWithoutUninstallString(Launcher.Driver);
				Launcher.AnswerLicense("btnAgree");
				Launcher.Press(form, "btnDriver");
				Assert.EndsWith("dppLicense.txt", Launcher.LicenseShown);
				Assert.True(Launcher.IsInstalled(Launcher.Driver));

				Launcher.Press(form, "btnDriver");
				Assert.False(Launcher.IsInstalled(Launcher.Driver));
			});
		}

		[Fact]
		public void ClosingIsRefusedWhileAJobRunsAndExitWarnsOnce()
		{
			int messages = Launcher.Run(form =>
			{
				((Button)form.Controls["btnDSPD"]).PerformClick();
				// The click starts a job without waiting for it to end, so this Close comes while
				// the job runs and must be refused.
				form.Close();
				Assert.False(form.IsDisposed);
				Assert.False(form.Controls["btnExit"].Enabled);

				Launcher.WaitForJob(form);
				((Button)form.Controls["btnExit"]).PerformClick();
				Assert.True(form.IsDisposed);
			});
			// Exactly one message box is expected in this run.
			Assert.Equal(1, messages);
		}
	}
}
