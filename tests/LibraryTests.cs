/*
 * xUnit tests that feed small in-memory strings to Difference and Highlighter and compare the
 * produced line lists, counts and HTML against exact expected text. DifferenceTests.Diff is
 * shared: the highlighter tests use it to build a SourceDifference. Highlighter results are mostly
 * checked through Pre, which keeps only the text between the pre tags, so the surrounding page and
 * statistics are asserted separately.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using LanraRel.CodeReview;
using Xunit;

namespace LanraRel.CodeReview.Tests
{
	public class DifferenceTests
	{
		/// <summary>
		/// Sets both comparison flags before ApplyDifference, then returns the filled Difference.
		/// </summary>
		internal static Difference Diff(string s1, string s2, bool bIgnoreCase = false, bool bIgnoreWhiteSpace = false)
		{
			Difference oDiff = new Difference();
			oDiff.IgnoreCase = bIgnoreCase;
			oDiff.IgnoreWhiteSpace = bIgnoreWhiteSpace;
			oDiff.ApplyDifference(new StringReader(s1), new StringReader(s2));
			return oDiff;
		}

		[Fact]
		public void DeletionsComeBeforeInsertions()
		{
			// Two lines replaced by two others: the expected lists put both deletions before both
			// insertions, and NumLines counts all six diff lines, not either input's four.
			Difference oDiff = Diff("a\nb\nc\nd\n", "a\nx\ny\nd\n");
			Assert.Equal(new object[] { "a", "b", "c", "x", "y", "d" }, oDiff.DifferenceArrayList.ToArray());
			Assert.Equal(new object[] { Difference.Type.Unchanged, Difference.Type.Deletion, Difference.Type.Deletion,
				Difference.Type.Insertion, Difference.Type.Insertion, Difference.Type.Unchanged }, oDiff.DifferenceTypes.ToArray());
			Assert.Equal("a\nb\nc\nx\ny\nd\n", oDiff.DifferenceString);
			Assert.Equal(6UL, oDiff.NumLines);
		}

		[Fact]
		public void CaseAndWhiteSpaceAreIgnoredOnlyWhenAsked()
		{
			// Case alone or white space alone is not enough here; only both flags together make
			// the line unchanged, and the kept text is the second input's form.
			Assert.Equal(1UL, Diff("int  A;\n", "INT A;\n").NumDeletedLines);
			Assert.Equal(1UL, Diff("int  A;\n", "INT A;\n", true).NumDeletedLines);
			Assert.Equal(1UL, Diff("int  A;\n", "INT A;\n", false, true).NumDeletedLines);
			Difference oDiff = Diff("int  A;\n", "INT\tA;\n", true, true);
			Assert.Equal(1UL, oDiff.NumUnchangedLines);
			Assert.Equal("INT\tA;", oDiff.DifferenceArrayList[0]);
		}

		[Fact]
		public void FilesOver16384LinesAreRefused()
		{
			// 16384 lines against one gives 16383 deletions plus one unchanged line, so adding one
			// makes 16384.
			string sMax = String.Concat(Enumerable.Repeat("x\n", 16384));
			Assert.Equal(16384UL, Diff(sMax, "x\n").NumDeletedLines + 1);
			// One more line throws, and the message names both line counts.
			ApplicationException e = Assert.Throws<ApplicationException>(() => Diff(sMax + "y\n", "x\n"));
			Assert.Contains("16385 and 1 lines", e.Message);
		}
	}

	public class HighlighterTests
	{
		internal static string Pre(string sHtml)
		{
			// Adding 5 skips the "<pre>" tag itself; the length runs up to the closing tag.
			int nStart = sHtml.IndexOf("<pre>") + 5;
			return sHtml.Substring(nStart, sHtml.IndexOf("</pre>") - nStart);
		}

		static string Highlight(string sLanguage, string sText, Action<Highlighter> oOptions = null)
		{
			Highlighter oHighlighter = new Highlighter();
			oHighlighter.Language = sLanguage;
			oHighlighter.SourceString = sText;
			if (oOptions != null)
				oOptions(oHighlighter);
			oHighlighter.ApplyHighlighting();
			return oHighlighter.HighlightedText;
		}

		[Fact]
		public void MarkupCharactersAreEscapedInsideAndOutsideMatches()
		{
			// Escaping applies even with language "none", and inside a string span.
			Assert.Equal("a&lt;b &amp;&amp; c&gt;d", Pre(Highlight("none", "a<b && c>d")));
			Assert.Equal("<span class=\"string\">\"&lt;&amp;\"</span>", Pre(Highlight("java", "\"<&\"")));
		}

		[Fact]
		public void TabsExpandToTheNextStop()
		{
			// Expected output implies stops every three columns by default: "abcd" ends at column
			// 4, so the tab adds 2 spaces; the column resets after the newline, so a leading tab
			// adds 3.
			Assert.Equal("abcd  e\n   f", Pre(Highlight("none", "abcd\te\n\tf")));
			// With TabSize 4: "ab" ends at column 2, the first tab pads to 4 and the second to 8,
			// six spaces in all.
			Assert.Equal("ab      d", Pre(Highlight("none", "ab\t\td", h => h.TabSize = 4)));
			Assert.Equal("a\tb", Pre(Highlight("none", "a\tb", h => h.TabSize = 0)));
		}

		[Fact]
		public void LineNumbersLabelEveryLine()
		{
			// A CRLF pair counts as one line break and comes out as a plain newline.
			Assert.Equal("<span class=\"normal\">1:</span>x\n<span class=\"normal\">2:</span>y",
				Pre(Highlight("none", "x\r\ny", h => h.LineNumbers = true)));
		}

		[Fact]
		public void CutKeepsTheTextBeforeTheCutColumn()
		{
			Action<Highlighter> oCut = h => { h.Wrapping = Highlighter.WrapType.Cut; h.WrappingColumn = 10; };
			// Column 10 keeps nine characters of a long line, short lines pass unchanged and the
			// newline survives the cut.
			Assert.Equal("012345678\nshort\n012345678&lt;\n", Pre(Highlight("none", "0123456789abc\nshort\n012345678<yz\n", oCut)));
			Assert.Equal("012345678\n", Pre(Highlight("none", "0123456789 <\n", oCut)));
			// Tokens past the cut still leave their empty span tags behind.
			Assert.Equal("<span class=\"keywd\">int</span> a<span class=\"sym\"></span><span class=\"keywd\"></span><span class=\"sym\"></span>\n",
				Pre(Highlight("java", "int abc; int k;\n", h => { h.Wrapping = Highlighter.WrapType.Cut; h.WrappingColumn = 6; })));
		}

		[Fact]
		public void WrapCountsOnlyVisibleColumns()
		{
			Action<Highlighter> oWrap = h => { h.Wrapping = Highlighter.WrapType.Wrap; h.WrappingColumn = 20; };
			string sArrow = "\n<span class=\"normal\">--&gt;</span>";
			// Span markup is not counted: 16 letters plus "(" fill 17 columns and "int" would pass
			// column 19, so the break goes before it, inside the still-open sym span.
			Assert.Equal(new string('a', 16) + "<span class=\"sym\">(" + sArrow + "</span><span class=\"keywd\">int</span> bb<span class=\"sym\">)</span>",
				Pre(Highlight("java", new string('a', 16) + "(int bb)", oWrap)));
			// A run with no break point is split after 19 columns.
			Assert.Equal(new string('a', 19) + sArrow + new string('a', 6), Pre(Highlight("none", new string('a', 25), oWrap)));
		}

		[Fact]
		public void DiffLinesAreMarkedAndCounted()
		{
			Highlighter oHighlighter = new Highlighter();
			oHighlighter.Language = "none";
			oHighlighter.Statistics = true;
			oHighlighter.SourceDifference = DifferenceTests.Diff("a\nb\nc\n", "a\nx\nc\n");
			oHighlighter.ApplyHighlighting();
			string sHtml = oHighlighter.HighlightedText;
			// Deleted and inserted lines are wrapped in their own spans and placed in diff order.
			Assert.Equal("a\n<span class=\"delete\">b</span>\n<span class=\"insert\">x</span>\nc\n", Pre(sHtml));
			Assert.Contains("<tr><td>Unchanged lines: </td><td>2</td></tr>\n<tr><td>Deleted lines: </td><td>1</td></tr>\n<tr><td>Inserted lines: </td><td>1</td></tr>\n<tr><td>Lines in diff: </td><td>4</td></tr>\n<tr><td>Lines in first text: </td><td>3</td></tr>", sHtml);

			// Without a diff the statistics give a single line count.
			Assert.Contains("<p>Number of lines: 3</p>", Highlight("none", "a\nb\nc", h => h.Statistics = true));

			oHighlighter.Language = "java";
			oHighlighter.SourceDifference = DifferenceTests.Diff("/* a\nb */\n", "/* x\nb */\n");
			oHighlighter.ApplyHighlighting();
			Assert.Equal("<span class=\"delete\"><span class=\"com\">/* a</span></span>\n<span class=\"insert\"><span class=\"com\">/* x</span></span>\n<span class=\"com\">b */</span>\n",
				Pre(oHighlighter.HighlightedText));
		}

		[Fact]
		public void PlainSourceAfterADiffCarriesNoDiffMarks()
		{
			Highlighter oHighlighter = new Highlighter();
			oHighlighter.Language = "none";
			oHighlighter.Statistics = true;
			oHighlighter.SourceDifference = DifferenceTests.Diff("a\n", "b\n");
			// Setting a reader after SourceDifference makes the plain text the one highlighted,
			// with no diff spans and a plain line count.
			oHighlighter.SourceTextReader = new StringReader("c\nd");
			oHighlighter.ApplyHighlighting();
			Assert.Equal("c\nd", Pre(oHighlighter.HighlightedText));
			Assert.Contains("<p>Number of lines: 2</p>", oHighlighter.HighlightedText);

			oHighlighter.SourceDifference = DifferenceTests.Diff("a\n", "b\n");
			oHighlighter.SourceString = "e";
			oHighlighter.ApplyHighlighting();
			Assert.Equal("e", Pre(oHighlighter.HighlightedText));
		}

		[Fact]
		public void SyntaxesMarkTheirOwnConstructs()
		{
			// Each line of a block comment gets its own span, and quotes inside comments are not
			// treated as strings.
			Assert.Equal("<span class=\"pre\">#include &lt;x.h&gt;</span>\n<span class=\"com\">/* a</span>\n<span class=\"com\"> \"b\" */</span><span class=\"keywd\">int</span> c <span class=\"sym\">=</span> <span class=\"num\">0x1F</span><span class=\"sym\">;</span> <span class=\"com\">// 'd'</span>",
				Pre(Highlight("cpp", "#include <x.h>\n/* a\n \"b\" */int c = 0x1F; // 'd'")));
			// In a verbatim string the backslash does not escape the quote, while in a character
			// literal it does.
			Assert.Equal("<span class=\"string\">@\"a\\\"</span> <span class=\"string\">'\\''</span>", Pre(Highlight("csharp", "@\"a\\\" '\\''")));
			Assert.Equal("#x", Pre(Highlight("java", "#x")));
		}

		[Fact]
		public void LanguageFollowsTheFileName()
		{
			Highlighter oHighlighter = new Highlighter();
			// Extensions match without regard to case, and only the file name's last extension
			// counts, not a directory's.
			Assert.Equal("csharp", oHighlighter.GetLanguageFromFilename(Path.Combine("dir.java", "Foo.CS")));
			Assert.Equal("cpp", oHighlighter.GetLanguageFromFilename("a.hpp"));
			Assert.Equal("cpp", oHighlighter.GetLanguageFromFilename("a.c"));
			Assert.Equal("java", oHighlighter.GetLanguageFromFilename("Foo.java"));
			Assert.Equal("none", oHighlighter.GetLanguageFromFilename("Foo.cs.txt"));
			// An unknown language name is refused when assigned.
			Assert.Throws<ApplicationException>(() => oHighlighter.Language = "cobol");
		}
	}
}
