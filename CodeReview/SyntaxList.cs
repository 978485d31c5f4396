using System;
using System.Collections;

namespace LanraRel.CodeReview
{
	// All known syntaxes, keyed by syntax name. The "none" syntax is the default, used when no
	// other syntax claims a file; it has no searches, so its text is only escaped.
	internal class SyntaxList : SortedList
	{
		// Style names are the classes that Highlighter's stylesheets define.
		private const string sComment = "com", sKeyword = "keywd", sPreprocessor = "pre";
		private const string sNumber = "num", sSymbol = "sym", sString = "string";

		// Searches shared by the C family. Singleline lets "." cross line ends, so comments to the
		// end of a line use a lazy ".*?$", and strings and characters stop at a line end.
		private const string sLineComment = @"//.*?$";
		private const string sBlockComment = @"/\*.*?\*/";
		private const string sQuoted = @"""(?:\\.|[^""\\\n])*""";
		private const string sCharacter = @"'(?:\\.|[^'\\\n])+'";
		private const string sNumberRegex = @"\b(?:0[xX][0-9a-fA-F]+|\d+(?:\.\d+)?(?:[eE][+-]?\d+)?)[uUlLfFdDmM]*\b";
		private const string sSymbolRegex = @"[-+*/%=<>!&|^~?:;,.(){}\[\]]";
		private const string sPreprocessorRegex = @"(?<=^[ \t]*)#[^\n]*";

		private Syntax m_oDefaultSyntax = new Syntax("none", "Plain text, no highlighting", "(?!)");

		public Syntax DefaultSyntax
		{
			get
			{
				return m_oDefaultSyntax;
			}
		}

		public void AddDefaultSyntaxes()
		{
			Add(m_oDefaultSyntax);
			Add(new Syntax("csharp", "C#", @"\.cs$",
				sComment, sLineComment,
				sComment, sBlockComment,
				sString, @"@""(?:""""|[^""])*""",
				sString, sQuoted,
				sString, sCharacter,
				sPreprocessor, sPreprocessorRegex,
				sKeyword, Keywords("abstract as base bool break byte case catch char checked class const continue decimal default delegate do double else enum event explicit extern false finally fixed float for foreach get goto if implicit in int interface internal is lock long namespace new null object operator out override params partial private protected public readonly ref return sbyte sealed set short sizeof stackalloc static string struct switch this throw true try typeof uint ulong unchecked unsafe ushort using value var virtual void volatile where while yield"),
				sNumber, sNumberRegex,
				sSymbol, sSymbolRegex));
			Add(new Syntax("cpp", "C/C++", @"\.(?:c|cpp|cc|h|hpp)$",
				sComment, sLineComment,
				sComment, sBlockComment,
				sString, sQuoted,
				sString, sCharacter,
				sPreprocessor, sPreprocessorRegex,
				sKeyword, Keywords("asm auto bool break case catch char class const const_cast continue default delete do double dynamic_cast else enum explicit extern false float for friend goto if inline int long mutable namespace new operator private protected public register reinterpret_cast return short signed sizeof static static_cast struct switch template this throw true try typedef typeid typename union unsigned using virtual void volatile wchar_t while"),
				sNumber, sNumberRegex,
				sSymbol, sSymbolRegex));
			Add(new Syntax("java", "Java", @"\.java$",
				sComment, sLineComment,
				sComment, sBlockComment,
				sString, sQuoted,
				sString, sCharacter,
				sKeyword, Keywords("abstract assert boolean break byte case catch char class const continue default do double else enum extends false final finally float for goto if implements import instanceof int interface long native new null package private protected public return short static strictfp super switch synchronized this throw throws transient true try void volatile while"),
				sNumber, sNumberRegex,
				sSymbol, sSymbolRegex));
		}

		private void Add(Syntax oSyntax)
		{
			Add(oSyntax.sName, oSyntax);
		}

		// Turns a space separated word list into a search for any of those whole words
		private static string Keywords(string sWords)
		{
			return @"\b(?:" + sWords.Replace(' ', '|') + @")\b";
		}
	}
}
