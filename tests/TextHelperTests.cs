/*
 * Checks that TextHelper and FormTextHelper read INI files alike. Only the asked sections count,
 * and a repeated section adds its keys. The first value of a key wins, even over later reads, and
 * \n in a value becomes a line break.
 */
using System;
using System.IO;
using Xunit;

namespace OpenSTAGELauncher.Tests
{
	public class TextHelperTests
	{
		[Fact]
		public void BothReadersKeepTheFirstValueOfTheAskedSectionsOnly()
		{
			string file = Path.GetTempFileName();
			File.WriteAllText(file, "before=no section\n[RULES]\nfirst=one\nfirst=two\nlines=a\\nb\n\n[OTHER]\nother=x\n[RULES]\nlate=yes\n");
			FormTextHelper formText = new FormTextHelper();
			formText.ReadIniFile(file, new[] { "RULES" });
			TextHelper.ReadIniFile(file, new[] { "RULES" });
			// The rewritten file's first=three must not replace the earlier value one.
			File.WriteAllText(file, "[RULES]\nfirst=three\n");
			formText.ReadIniFile(file, new[] { "RULES" });
			TextHelper.ReadIniFile(file, new[] { "RULES" });
			File.Delete(file);
			// Reading a deleted file must neither throw nor clear the values read before.
			formText.ReadIniFile(file, new[] { "RULES" });
			TextHelper.ReadIniFile(file, new[] { "RULES" });

			foreach (Func<string, string, string, string> getText in new Func<string, string, string, string>[] { TextHelper.GetText, formText.GetText })
			{
				Assert.Equal("one", getText("RULES", "first", null));
				Assert.Equal("a" + Environment.NewLine + "b", getText("RULES", "lines", null));
				Assert.Equal("yes", getText("RULES", "late", null));
				Assert.Null(getText("RULES", "before", null));
				Assert.Null(getText("OTHER", "other", null));
				Assert.Equal("default", getText("RULES", "missing", "default"));
			}
		}
	}
}
