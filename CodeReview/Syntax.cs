using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.IO;
using System.Text;

namespace LanraRel.CodeReview
{
	// Describes language syntax. Source code display can then be colored using these syntaxes
	// I wrote this with extensibility in mind. You should be able to easily add new Syntaxes
	// encompassing whole new languages by defining a few regular expressions and then creating a
	// new Syntax instance to go with them.
	internal class Syntax
	{
		// Loosely defines a regex search for a particular style syntax, for example all Strings would
		// go in a SyntaxSearch of sStyle "string" and some sRegEx to specify how to find strings
		private class SyntaxSearch
		{
			public string sStyle;
			public string sRegEx;

			public SyntaxSearch(string sStyle, string sRegEx)
			{
				this.sStyle = sStyle;
				this.sRegEx = sRegEx;
			}
		}
		// has some info about a syntax match
		public struct SyntaxMatch
		{
			public int nIndex;
			public int nLength;
			public string sStyle;

			public SyntaxMatch (int nIndex, int nLength, string sStyle)
			{
				this.nIndex = nIndex;
				this.nLength = nLength;
				this.sStyle = sStyle;
			}
		}

		private string m_sName;  // Name of this syntax, for example Programming Language
		private string m_sDescription; // Long form description, may be reused if there is a UI for choosing among syntaxes
		private string m_sRegExFilenames; // Regex used to guess which syntax to use depending on file name
		private SyntaxSearch[] m_oSyntaxSearches;

		// sSyntaxStrings should be supplied in pairs, the first being an identifier telling to whom the style belongs
		// and the second being a regex used to find that syntax item, such as "comment", "//.*?\n"
		public Syntax(string sName, string sDescription, string sRegExFilenames, params string[] sSyntaxStrings)
		{
			m_sName =  sName;
			m_sDescription = sDescription;
			m_sRegExFilenames = sRegExFilenames;
			// An odd count would leave a style without a regex. It is rejected before any array is
			// built.
			if (sSyntaxStrings.GetLength(0) % 2 != 0)
				throw new System.ArgumentException("Syntax strings must be supplied in pairs of (style,regexp)", "sSyntaxStrings");
			m_oSyntaxSearches = new SyntaxSearch[sSyntaxStrings.GetLength(0) / 2];
			for (int nString = 0; nString < sSyntaxStrings.GetLength(0); nString += 2)
			{
				m_oSyntaxSearches[nString / 2] = new SyntaxSearch(sSyntaxStrings[nString], sSyntaxStrings[nString + 1]);
			}
		}

		// Determines if the supplied file name matches the regex for this syntax
		public bool isFileMatch(string sFilePath)
		{
			string sFileName = Path.GetFileName(sFilePath);
			// The pattern is matched against the file name only, with the directory stripped and
			// case ignored. An unanchored pattern can match anywhere inside the name.
			return Regex.IsMatch(sFileName, m_sRegExFilenames, RegexOptions.IgnoreCase);
		}

		// Gets name of this syntax
		public string sName
		{
			get
			{
				return m_sName;
			}
		}

		// Gets description of this syntax
		public string sDescription
		{
			get
			{
				return m_sDescription;
			}
		}

		// Finds all syntax matches in the supplied string according to this
		// syntax's regular expressions. Returns them in a SortedList keyed by position
		// which you can then do stuff with (color text..)
		public SortedList FindAllMatches(string sText)
		{
			string sCompleteRegex = BuildRegex();

			SortedList oMatches = new SortedList(1000);

			// Singleline lets "." cross line ends, so one match such as a block comment can span
			// several lines. Multiline makes ^ and $ match at every line.
			MatchCollection oSyntaxMatches = Regex.Matches(sText, sCompleteRegex, RegexOptions.Multiline | RegexOptions.Singleline);
			// go through each match found by the syntax searcher
			foreach (Match oSyntaxMatch in oSyntaxMatches)
			{
				GroupCollection oMatchGroups = oSyntaxMatch.Groups; 
				// The group is looked up by style name. Searches that share a style map to one
				// group, and each of them reports that same group again.
				for (int nGroup = 0; nGroup < m_oSyntaxSearches.Length; nGroup++)
				{
					Group oGroup = oMatchGroups[m_oSyntaxSearches[nGroup].sStyle];
					// only store match if it actually worked. Add it to our sorted list
					if (oGroup.Success)
					{
						try
						{
							// SortedList rejects a duplicate key, so only the first style found at
							// a given index is kept.
							oMatches.Add(oGroup.Index, new SyntaxMatch(oGroup.Index, oGroup.Length, m_oSyntaxSearches[nGroup].sStyle));
						}
						catch (ArgumentException)
						{
							// Two syntaxes started at the same place...just ignore the second one (the first one came first
							// because of our heavy use of regexes)
						}
					}
				}
			}
			return oMatches;
		}

		// Generates a regex that will look for all these syntaxes at once, so we only need one pass
		// over the document to find everything a programming language syntax tells us to find
		private string BuildRegex()
		{
			StringBuilder oRegex = new StringBuilder(1024);
			bool bFirst = true;
			foreach (SyntaxSearch oSyntaxSearch in m_oSyntaxSearches)
			{
				if (!bFirst)
					oRegex.Append('|');
				bFirst = false;
				// Each search becomes a named group called after its style. A regex with
				// unbalanced parentheses or a style that is not a valid group name breaks the
				// whole combined pattern.
				oRegex.Append("(?<" + oSyntaxSearch.sStyle + '>' + oSyntaxSearch.sRegEx + ')');
			}
			return oRegex.ToString();
		}
	}
}
