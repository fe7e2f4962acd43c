using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;

[assembly: Xunit.v3.Parallelization(Mode = Xunit.Sdk.ParallelMode.None)]

namespace OpenSTAGELauncher.Tests
{
	/// <summary>
	/// Starts the launcher as Program.Main does and drives its windows as a person would.
	/// </summary>
	internal static class Launcher
	{
		internal const string DSPD = "{D22A53A4-C59E-4A82-9F99-A1FEDC976012}";
		internal const string OpenSTAGE = "{C6511802-E67A-46EA-A480-04F002E0E16A}";
		internal const string Driver = "{52560F85-2B82-4345-94EE-4F780174F4DE}";
		private const string UNINSTALL_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";

		/// <summary>
		/// The licence file that the last answered LicenseAgreeForm showed.
		/// </summary>
		internal static string LicenseShown;

		/// <summary>
		/// Timers still waiting for a form; Run ends them, so that none answers a later test.
		/// </summary>
		private static readonly List<Timer> timers = new List<Timer>();

		/// <summary>
		/// Runs Program.Main with only the given products installed, runs job on its MainForm,
		/// then closes it; returns how many message boxes were shown.
		/// </summary>
		internal static int Run(Action<MainForm> job, params string[] installed)
		{
			foreach (string code in new[] { DSPD, OpenSTAGE, Driver })
			{
				Registry.LocalMachine.DeleteSubKeyTree(UNINSTALL_KEY + code, false);
			}
			foreach (string code in installed)
			{
				using (RegistryKey key = Registry.LocalMachine.CreateSubKey(UNINSTALL_KEY + code))
				{
					key.SetValue("UninstallString", "MsiExec.exe /X" + code);
				}
			}

			int messages = 0;
			Timer closer = new Timer();
			closer.Interval = 50;
			closer.Tick += (sender, e) =>
			{
				foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToList())
				{
					messages++;
					box.Close();
				}
			};
			closer.Start();
			timers.Add(closer);

			Exception failure = null;
			When(f => f is MainForm, form =>
			{
				try
				{
					job((MainForm)form);
				}
				catch (Exception e)
				{
					failure = e;
				}
				if (!form.IsDisposed)
				{
					form.Close();
				}
			});
			typeof(Program).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
			timers.ForEach(timer => timer.Dispose());
			timers.Clear();
			if (failure != null)
			{
				throw new Exception("in MainForm", failure);
			}
			return messages;
		}

		/// <summary>
		/// The path of a file in the launcher's settings\res folder.
		/// </summary>
		internal static string Res(string name)
		{
			return Path.Combine(Application.StartupPath, "settings", "res", name);
		}

		internal static bool IsInstalled(string code)
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(UNINSTALL_KEY + code))
			{
				return key != null && key.GetValue("UninstallString") != null;
			}
		}

		/// <summary>
		/// Leaves an Uninstall key for code that holds no UninstallString.
		/// </summary>
		internal static void AddKeyWithoutUninstallString(string code)
		{
			Registry.LocalMachine.CreateSubKey(UNINSTALL_KEY + code).Dispose();
		}

		/// <summary>
		/// Once a shown form matches, runs then on it.
		/// </summary>
		internal static void When(Func<Form, bool> match, Action<Form> then)
		{
			Timer timer = new Timer();
			timer.Interval = 50;
			timer.Tick += (sender, e) =>
			{
				Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
				if (form != null)
				{
					timer.Dispose();
					then(form);
				}
			};
			timer.Start();
			timers.Add(timer);
		}

		/// <summary>
		/// Once a LicenseAgreeForm opens, notes its file and presses the named button.
		/// </summary>
		internal static void AnswerLicense(string buttonName)
		{
			LicenseShown = null;
			When(f => f is LicenseAgreeForm, f =>
			{
				LicenseShown = ((LicenseAgreeForm)f).LicenseFile;
				((Button)f.Controls[buttonName]).PerformClick();
			});
		}

		/// <summary>
		/// Presses a MainForm button and pumps messages until the job it started has ended.
		/// </summary>
		internal static void Press(Form form, string buttonName)
		{
			((Button)form.Controls[buttonName]).PerformClick();
			WaitForJob(form);
		}

		internal static void WaitForJob(Form form)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (form.Controls["pictureLoading"].Visible && watch.Elapsed.TotalSeconds < 30)
			{
				Application.DoEvents();
			}
		}
	}
}
