/*
 * Tests two dialogs on screen. LicenseAgreeForm must show its licence file and map each way of
 * leaving it to OK or Cancel. FormEX must relabel controls, nested ones included, from a .dlg file
 * in settings\res named after the form.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace OpenSTAGELauncher.Tests
{
	public class FormTests
	{
		[Fact]
		public void LicenseAgreeFormShowsTheFileAndAgreeGivesOK()
		{
			string file = Launcher.Res("iwbLicense.txt");
			string shown = null;
			// A null entry stands for closing the window without pressing any button, which must
			// give Cancel just as Disagree does.
			foreach (string button in new[] { "btnAgree", "btnDisagree", null })
			{
				using (LicenseAgreeForm dlg = new LicenseAgreeForm())
				{
					dlg.LicenseFile = file;
					// The handler is queued before ShowDialog because it can only act once the
					// modal loop is running and the dialog is visible.
					Launcher.When(f => f is LicenseAgreeForm, f =>
					{
						shown = f.Controls["textLicense"].Text;
						if (button == null)
						{
							f.Close();
						}
						else
						{
							((Button)f.Controls[button]).PerformClick();
						}
					});
					Assert.Equal(button == "btnAgree" ? DialogResult.OK : DialogResult.Cancel, dlg.ShowDialog());
					Assert.Equal(File.ReadAllText(file), shown);
				}
			}
		}

		[Fact]
		public void FormEXRelabelsItsControlsFromItsDlgFile()
		{
			string dlgFile = Launcher.Res("RelabelTestForm.dlg");
			// The test expects an empty value to leave btnKeep's text alone, and a control that is
			// absent from the file to read "not found.".
			File.WriteAllText(dlgFile, "[form]\ntitle=Relabelled\n[label]\nlabelName=Name\n[button]\nbtnKeep=\n[groupbox]\ngroupOuter=Outer\ngroupInner=Inner\n[checkbox]\ncheckInner=Checked\n");
			FormEX form = new FormEX();
			form.Name = "RelabelTestForm";
			Label labelName = new Label { Name = "labelName" };
			Label labelMissing = new Label { Name = "labelMissing" };
			Button btnKeep = new Button { Name = "btnKeep", Text = "Keep" };
			GroupBox groupOuter = new GroupBox { Name = "groupOuter" };
			GroupBox groupInner = new GroupBox { Name = "groupInner" };
			CheckBox checkInner = new CheckBox { Name = "checkInner" };
			groupInner.Controls.Add(checkInner);
			groupOuter.Controls.Add(groupInner);
			form.Controls.AddRange(new Control[] { labelName, labelMissing, btnKeep, groupOuter });
			try
			{
				form.Show();
				Assert.Equal("Relabelled", form.Text);
				Assert.Equal("Name", labelName.Text);
				Assert.Equal("not found.", labelMissing.Text);
				Assert.Equal("Keep", btnKeep.Text);
				Assert.Equal("Outer", groupOuter.Text);
				Assert.Equal("Inner", groupInner.Text);
				Assert.Equal("Checked", checkInner.Text);
			}
			finally
			{
				form.Dispose();
				File.Delete(dlgFile);
			}
		}
	}
}
