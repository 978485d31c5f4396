/*
 * Runs CodeReviewCmd.Main in process, on files written into one temp folder, and checks what it
 * prints: XHTML from highlighting or diffing, the lines printed by help and by a language list,
 * and one-line error messages. TempFiles deletes and recreates that folder for each test instance
 * and removes it on Dispose. Run swaps the process-wide Console.Out, and every test uses the same
 * folder, so the assembly attribute turns off parallel tests. The GUI tests derive from TempFiles
 * too.
 */
using System;
using System.IO;
using System.Text;
using LanraRel.CodeReview;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LanraRel.CodeReview.Tests
{
	// A fresh folder for each test's files. It is always the same folder, so the one that Mono's
	// file dialogs remember from the last test exists again.
	public class TempFiles : IDisposable
	{
		internal readonly string Dir = Path.Combine(Path.GetTempPath(), "codereview-tests");

		public TempFiles()
		{
			// Removes files left by a run that stopped before Dispose, so each test starts with an
			// empty folder.
			if (Directory.Exists(Dir))
				Directory.Delete(Dir, true);
			Directory.CreateDirectory(Dir);
		}

		public void Dispose() { Directory.Delete(Dir, true); }

		internal string Write(string sName, string sText)
		{
			string sPath = Path.Combine(Dir, sName);
			// Names may hold a subfolder, as "old/same.cs" does in the GUI tests. CreateDirectory
			// does nothing when the folder already exists.
			Directory.CreateDirectory(Path.GetDirectoryName(sPath));
			File.WriteAllText(sPath, sText);
			return sPath;
		}
	}

	// Runs CodeReviewCmd.Main as a user does.
	public class CmdTests : TempFiles
	{

		/// <summary>
		/// Gives back everything Main wrote. The finally block restores Console.Out even when Main
		/// throws, and the exception then fails the test.
		/// </summary>
		internal static string Run(params string[] args)
		{
			TextWriter oOld = Console.Out;
			StringWriter oOut = new StringWriter();
			Console.SetOut(oOut);
			try { CodeReviewCmd.Main(args); }
			finally { Console.SetOut(oOld); }
			return oOut.ToString();
		}

		const string Source = "using System;\n// a < b & c\nclass Foo\n{\n\tpublic static int Bar(int x) { return x * 42; }\n}\n";

		[Fact]
		public void HighlightsOneFileToStdoutOrToAFile()
		{
			string sFile = Write("Foo.cs", Source);
			string sHtml = Run(sFile);
			Assert.StartsWith("<?xml", sHtml);
			Assert.Contains("<title>Foo.cs</title>", sHtml);
			Assert.Contains("<span class=\"keywd\">class</span> Foo", sHtml);
			Assert.Contains("<span class=\"com\">// a &lt; b &amp; c</span>", sHtml);

			string sOut = Path.Combine(Dir, "out.html");
			// With -out nothing reaches standard output. UTF16 writes little-endian UTF-16
			// preceded by the byte order mark FF FE.
			Assert.Equal("", Run("-out", sOut, "-enc", "UTF16", sFile));
			byte[] abOut = File.ReadAllBytes(sOut);
			Assert.Equal(new byte[] { 0xFF, 0xFE }, new byte[] { abOut[0], abOut[1] });
			// Skips the two mark bytes. The file's text must equal the text printed without -out.
			Assert.Equal(sHtml, Encoding.Unicode.GetString(abOut, 2, abOut.Length - 2));
		}

		[Fact]
		public void LanguageComesFromTheExtensionUnlessLangIsGiven()
		{
			string sFile = Write("Foo.txt", Source);
			// No syntax claims .txt, so the default plain syntax applies and no keyword span
			// appears. -lang overrides the extension.
			Assert.DoesNotContain("class=\"keywd\"", Run(sFile));
			Assert.Contains("<span class=\"keywd\">class</span> Foo", Run("-lang", "csharp", sFile));
		}

		[Theory]
		[InlineData("-css bw", ".com     { font-style: italic; }")]
		[InlineData("-css BOTH", ".com     { color: #008000; font-style: italic; }")]
		[InlineData("-css color", ".com     { color: #008000; }")]
		[InlineData("-css my.css", "pre { font-size: 9pt; }")]
		[InlineData("-tab 8", "\n        <span class=\"keywd\">public</span>")]
		[InlineData("-tab 0", "\n\t<span class=\"keywd\">public</span>")]
		[InlineData("-l", "<span class=\"normal\">3:</span><span class=\"keywd\">class</span>")]
		[InlineData("-s", "<p>Number of lines: 7</p>")]
		[InlineData("-wrap cut 30", "\n   <span class=\"keywd\">public</span> <span class=\"keywd\">static</span> <span class=\"keywd\">int</span> Bar<span class=\"sym\">(</span><span class=\"keywd\">in")]
		[InlineData("-wrap wrap 30", "<span class=\"keywd\">int</span> \n<span class=\"normal\">--&gt;</span>x<span class=\"sym\">)</span>")]
		public void OptionsShapeTheOutput(string sArgs, string sExpected)
		{
			Write("my.css", "pre { font-size: 9pt; }");
			string sFile = Write("Foo.cs", Source);
			string sOptions = sArgs.Replace("my.css", Path.Combine(Dir, "my.css"));
			Assert.Contains(sExpected, Run((sOptions + " " + sFile).Split(' ')));
		}

		[Fact]
		public void WrapNoneLeavesLongLinesWhole()
		{
			string sFile = Write("Foo.cs", Source);
			// NONE is the default, so asking for it changes nothing.
			Assert.Equal(Run(sFile), Run("-wrap", "none", sFile));
		}

		[Fact]
		public void DiffsTwoFilesAndMarksChangedLines()
		{
			string s1 = Write("v1.cs", "class Foo\n{\n\tint  A;\n\tint b;\n}\n");
			string s2 = Write("v2.cs", "class FOO\n{\n\tint A;\n\tint c;\n}\n");

			string sHtml = Run("-s", s1, s2);
			Assert.Contains("<span class=\"delete\"><span class=\"keywd\">class</span> Foo</span>\n<span class=\"insert\"><span class=\"keywd\">class</span> FOO</span>", sHtml);
			Assert.Contains("<tr><td>Deleted lines: </td><td>3</td></tr>", sHtml);
			Assert.Contains("<tr><td>Inserted lines: </td><td>3</td></tr>", sHtml);

			// With -i and -w only "int b" and "int c" differ. The class line, the brace, "int A"
			// and the closing brace make the 4 unchanged lines.
			sHtml = Run("-i", "-w", "-s", s1, s2);
			Assert.Contains("<span class=\"delete\">   <span class=\"keywd\">int</span> b", sHtml);
			Assert.Contains("<tr><td>Unchanged lines: </td><td>4</td></tr>", sHtml);
			Assert.Contains("<tr><td>Deleted lines: </td><td>1</td></tr>", sHtml);
		}

		[Fact]
		public void LangQuestionMarkListsEveryLanguage()
		{
			string sOut = Run("-lang", "?");
			Assert.Contains("Supported languages:", sOut);
			// Each language name is padded to ten columns before its description.
			foreach (string sLang in new string[] { "cpp       C/C++", "csharp    C#", "java      Java", "none      " })
				Assert.Contains(sLang, sOut);
		}

		[Fact]
		public void HelpLicenceAndUsage()
		{
			Assert.Contains("-wrap      \"TYPE\" can be NONE, CUT, or WRAP.", Run("-?"));
			Assert.Contains("GNU General Public License", Run("-_"));
			string sUsage = Run();
			Assert.StartsWith("CodeReviewCmd v1.0 Copyright", sUsage);
			Assert.Contains("codereviewcmd [-out XHTML]", sUsage);
			// The short usage printed without arguments leaves out the option list that -? prints.
			Assert.DoesNotContain("-lang      ", sUsage);
		}

		[Theory]
		[InlineData("-l", "No input file specified")]
		[InlineData("-lang cobol Foo.cs", "Unknown language 'cobol'")]
		[InlineData("Missing.cs", "Missing.cs")]
		[InlineData("-enc latin1 Foo.cs", "Invalid encoding \"latin1\"")]
		[InlineData("Foo.cs Foo.cs Third.cs", "What is Third.cs?")]
		public void UserErrorsPrintTheirMessageAlone(string sArgs, string sMessage)
		{
			Write("Foo.cs", Source);
			string sOut = Run(sArgs.Replace("Foo.cs", Path.Combine(Dir, "Foo.cs")).Replace("Missing.cs", Path.Combine(Dir, "Missing.cs")).Split(' '));
			Assert.Contains(sMessage, sOut);
			Assert.DoesNotContain("An error has occurred", sOut);
			// Each error must be the only line printed, after a trailing line end is trimmed. A
			// third file name is an error, since at most two files are compared.
			Assert.Single(sOut.TrimEnd('\n').Split('\n'));
		}
	}
}
