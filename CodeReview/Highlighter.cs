using System;
using System.IO;
using System.Text;
using System.Collections;

namespace LanraRel.CodeReview
{
	public class Highlighter
	{
		#region Data members

		string				m_sText;
        Difference          m_oDifference;

		string				m_sHighlightedText;

		int					m_nTabSize;
		string				m_sLanguage;
		bool				m_bLineNumbers;
		bool				m_bStatistics;

		public enum WrapType
		{
			None,
			Cut,
			Wrap
		};
		WrapType			m_eWrapping;
		int					m_nWrapColumn;
		
		string				m_sCSS;
		string				m_sTitle;
		string				m_sHeader;
		string				m_sFooter;

		static string		m_sColorCSS = @"<style type=""text/css"">
   .com     { color: #008000; }
   .keywd   { font-weight: bold; }
   .pre     { color: #800080; font-weight: bold; }
   .num     { color: #0000BF; }
   .sym     { color: #400040; }
   .string  { text-decoration: underline; }
   .insert  { background-color: #D9D9D9; }
   .delete  { text-decoration: line-through; }
   .normal  { color: black; font: normal normal normal; text-decoration: none; }
</style>";

		static string		m_sBWCSS = @"<style type=""text/css"">
   .com     { font-style: italic; }
   .keywd   { font-weight: bold; }
   .pre     { font-variant: small-caps; }
   .sym     { }
   .num     { }
   .string  { text-decoration: underline; }
   .insert  { border-left: medium solid; }
   .delete  { border-left: medium double; text-decoration: line-through; }
   .normal  { color: black; font: normal normal normal; text-decoration: none; }
</style>";

		static string		m_sBothCSS = @"<style type=""text/css"">
   .com     { color: #008000; font-style: italic; }
   .keywd   { font-weight: bold; }
   .pre     { color: #800080; font-variant: small-caps; }
   .sym     { color: #400040; }
   .num     { color: #0000BF; }
   .string  { text-decoration: underline; }
   .insert  { background-color: #D9D9D9; border-left: medium solid; }
   .delete  { border-left: medium double; text-decoration: line-through; }
   .normal  { color: black; font: normal normal normal; text-decoration: none; }
</style>";

		static SyntaxList	m_oSyntaxes;

		static string		m_sArrow = @"<span class=""normal"">--&gt;</span>";
		/// <summary>
		/// The number of visible columns taken up by the arrow, which shows as "--&gt;". It must
		/// match what m_sArrow displays.
		/// </summary>
		static int			m_nArrowLen = 3;
		
		/// <summary>
		/// A style name that tells HighlightMatches to hide the match in a comment instead of
		/// wrapping it in a span.
		/// </summary>
		static string		m_sDeleteCommand = "_delete";

		#endregion

		#region Constructors

		public Highlighter()
		{
			m_nTabSize = 3;
			m_bLineNumbers = false;
			m_sCSS = m_sColorCSS;
			m_sTitle = null;
			m_sFooter = null;
			m_sHeader = null;
			m_eWrapping = WrapType.None;
			m_nWrapColumn = 100;

			// The syntax list is static and shared by every instance, so it is built only once.
			if (m_oSyntaxes == null)
			{
				m_oSyntaxes = new SyntaxList();
				m_oSyntaxes.AddDefaultSyntaxes();		
			}
		}

		#endregion
        
        #region Converters

        /// <summary>
        /// Adds the XHTML preamble and postamble.
        /// </summary>
        /// <param name="sInput">The input to be modified. The result is also returned here.</param>
        private void ApplyXHTML(ref string sInput)
        {
            // Title, header and footer are put in as they are, without escaping. A null value adds
            // nothing.
            sInput = "<?xml version=\"1.0\"?>\n" +
"<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Strict//EN\"\n" +
"\"http://www.w3.org/TR/xhtml1/DTD/xhtml1-strict.dtd\">\n" +
"<html>\n" +
"<head>\n" +
"<meta name=\"generator\" content=\"CodeReview\" />\n" +
"<title>" +
            m_sTitle +
            "</title>\n" + m_sCSS + "\n</head>\n<body>\n" +
            m_sHeader + "\n<pre>" +
           sInput +
           "</pre>\n" +
           GetStatistics() +
           m_sFooter +
        "\n</body></html>";

        }

        /// <summary>
        /// This adds color to the differences, and removes
        /// any tags that were in this area.  Text typically gets highlighted
        /// inside a tag, but we don't want this.
        /// </summary>
        /// <param name="sInput">The highlighted text.</param>
        private string HighlightDifferences(string sInput)
        {
            // return original if there are no differences
            if (m_oDifference == null)
                return sInput;

            // Split the input into lines
            string tmp = sInput;
            // Has one entry per line of the difference string, in order. Each entry is matched to
            // the next line of the text in this loop.
            ArrayList types = m_oDifference.DifferenceTypes;
            int ndx = 0;

            foreach (Difference.Type type in types)
            {
                // Determine the tag to be used
                string tag = null;
                switch (type)
                {
                    case Difference.Type.Insertion :
                        tag = "insert";
                        break;

                    case Difference.Type.Deletion :
                        tag = "delete";
                        break;
                }

                // Add <span> at beginning
                if (tag != null)
                    tmp = tmp.Insert(ndx, "<span class=\"" + tag + "\">");

                // Find the end of the line
                int next;
                // After earlier spans are inserted, ndx can pass the end of the text, for example
                // when there are more difference types than lines. The closing tag then goes just
                // before the last character.
                if (ndx < tmp.Length)
                {
                    // The closing span goes before the newline, so the line break stays outside
                    // the marked area.
                    next = tmp.IndexOf('\n', ndx);
                    if (next == -1)
                        next = tmp.Length;
                }
                else
                {
                    next = tmp.Length - 1;
                }

                // Terminate the tag
                if (tag != null)
                {
                    string terminal = "</span>";
                    tmp = tmp.Insert(next, terminal);
                    // Skips past the inserted closing tag so that the next line starts after this
                    // line's newline.
                    next += terminal.Length;
                }
                ndx = next + 1;
            }

            return tmp;
        }

        private string GetStatistics()
        {
            if (!m_bStatistics)
                return "";

            if (m_oDifference == null)
            {
                // Counts newlines plus one, so text without newlines counts as one line. This uses
                // m_sText, whose tabs have already been expanded.
                int numlines = m_sText.Length - m_sText.Replace("\n", "").Length + 1;
                return "<p>Number of lines: " + numlines + "</p>\n";
            }

            return "<p><u>Statistics:</u></p>\n"
                 + "<table cellpadding=\"0\">\n"
                 + "<tr><td>Unchanged lines: </td><td>" + m_oDifference.NumUnchangedLines + "</td></tr>\n"
                 + "<tr><td>Deleted lines: </td><td>" + m_oDifference.NumDeletedLines + "</td></tr>\n"
                 + "<tr><td>Inserted lines: </td><td>" + m_oDifference.NumInsertedLines + "</td></tr>\n"
                 + "<tr><td>Lines in diff: </td><td>" + m_oDifference.NumLines + "</td></tr>\n"
                 + "<tr><td>Lines in first text: </td><td>" + m_oDifference.NumLinesText1 + "</td></tr>\n"
                 + "<tr><td>Lines in second text: </td><td>" + m_oDifference.NumLinesText2 + "</td></tr>\n"
                 + "</table>\n";
        }

        private static string XHTMLEscape(string sInput)
		{
			// Create the StringBuilder and estimate its length
			StringBuilder sb = new StringBuilder(sInput, sInput.Length * 130 / 100);

			// Replace escape characters
			sb.Replace("&", "&amp;");
            sb.Replace("<", "&lt;");
            sb.Replace(">", "&gt;");

			return sb.ToString();
		}

		private static string ExpandTabs(string sInput, int nTabSize)
		{
			// If tab size is zero, then skip it
			if (nTabSize <= 0)
				return sInput;

			// Create the StringBuilder and estimate its length
			StringBuilder sb = new StringBuilder(sInput.Length * 130 / 100);
			int ndx_start = 0;
			int ndx = 0;
			int curpos = 0;

			char[] seps = new char[] {'\t', '\n'};
			// Walks the input one tab or newline at a time; text after the last separator is
			// appended after the loop.
			for (;(ndx = sInput.IndexOfAny(seps, ndx_start)) >= 0; ndx_start = ndx + 1)
			{
				// Append everything until the first separator
				sb.Append(sInput, ndx_start, ndx - ndx_start);

				// Expand tabs
				if (sInput[ndx] == '\t')
				{
					// curpos is kept so that ndx - curpos gives the output column of this tab,
					// even after earlier tabs on the same line have added spaces.
					int len = ndx - curpos;
					// Pads to the next tab stop. With nTabSize 3 and 4 characters before the tab,
					// n = 3 - 4 % 3 = 2 spaces.
					int n = nTabSize - (len)%nTabSize;
					sb.Append("".PadLeft(n, ' '));
					// The tab takes one input character but n output columns, so curpos moves back
					// by n - 1. The next tab on the line then measures its column in output terms.
					curpos++;
					curpos -= n;
				}
				else
				{
					// A newline resets the column: the next line starts at input index ndx + 1.
					curpos = ndx + 1;
					sb.Append("\n");
				}
			}

			sb.Append(sInput.Substring(ndx_start));

			return sb.ToString();
		}
		
		private static string AddLineNumbers(string sInput)
		{
			// Create the StringBuilder and estimate its length
			StringBuilder sb = new StringBuilder(sInput.Length * 130 / 100);
			int ndx_start = 0;
			int ndx = 0;

			// Initialize linenumber
			int nLineNumber = 1;
			// Line 1 gets its label before the loop. Every newline then adds the label for the
			// next line.
			sb.Append(@"<span class=""normal"">").Append(nLineNumber).Append(":</span>");

			// Continue looking for newlines
			while ((ndx = sInput.IndexOf('\n', ndx)) >= 0)
			{
				// Append everything until the first separator
				sb.Append(sInput, ndx_start, ndx - ndx_start);

				// Write the line number				
				nLineNumber++;
				sb.Append("\n<span class=\"normal\">").Append(nLineNumber).Append(":</span>");

				ndx++;
				ndx_start = ndx;
			}

			// Append rest of input
			sb.Append(sInput.Substring(ndx_start));

			return sb.ToString();
		}

        /// <summary>
        /// Add XHTML markup for the syntax highlighting.
        /// </summary>
        /// <param name="sText">The text to be highlighted.</param>
        /// <param name="oAllMatches">The sorted list of all matches for this syntax.</param>
        private string HighlightMatches(string sText, SortedList oAllMatches)
		{
			// The size uses m_sText, not sText. The two are the same text here, since the only
			// caller passes m_sText.
			StringBuilder sb = new StringBuilder(m_sText.Length * 2);
			Syntax.SyntaxMatch oMatch;
			int nEarliestAllowed = 0;

			// Add all matches
			foreach (DictionaryEntry de in oAllMatches)
			{
				oMatch = (Syntax.SyntaxMatch) de.Value;

				// check for overlapping matches
				if (oMatch.nIndex >= nEarliestAllowed)
				{
					sb.Append(XHTMLEscape(m_sText.Substring(nEarliestAllowed, oMatch.nIndex - nEarliestAllowed)));
	
					// Check for a delete command in which case we comment out the text in question
					if (!oMatch.sStyle.Equals(m_sDeleteCommand))
					{
						// A match that spans lines is closed at each line end and opened again on
						// the next line, so the per-line spans of HighlightDifferences nest inside.
						sb.Append("<span class=\"" + oMatch.sStyle + "\">");
						sb.Append(XHTMLEscape(m_sText.Substring(oMatch.nIndex, oMatch.nLength)).Replace("\n", "</span>\n<span class=\"" + oMatch.sStyle + "\">"));
						sb.Append("</span>");
					}
					else
					{
						sb.Append("<!--");
						sb.Append(XHTMLEscape(m_sText.Substring(oMatch.nIndex, oMatch.nLength)));
						sb.Append("-->");
					}
					// Everything up to here has been written. The next match must not start before
					// this point.
					nEarliestAllowed = oMatch.nIndex + oMatch.nLength;
				}
			}

			// Append rest of m_sText
			sb.Append(XHTMLEscape(m_sText.Substring(nEarliestAllowed)));

			return sb.ToString();
		}

		private static string PerformWrapping(string sInput, WrapType eWrap, int nCols)
		{
			StringBuilder sb = new StringBuilder(sInput.Length * 130 / 100);
			int nCopyStart = 0;

			int nLineLength = 0;
			bool bLineCut = false;
			int ndx_breakpos = -1;
			int nBreakLength = 0;
			for (int ndx = 0; ndx < sInput.Length; ndx++)
			{
				switch (sInput[ndx])
				{
					// Skips a whole tag, so tags never count toward the line length and are never
					// split.
					case '<':
					{
						int ndx_end = sInput.IndexOf('>', ndx);
						if (ndx_end == -1)
						{
                            throw new Exception("WTF???");
						}
						else
						{
							// Past the cut point only the tags are kept, so every span still closes.
							if (bLineCut)
							{
								sb.Append(sInput, ndx, ndx_end - ndx + 1);
								nCopyStart = ndx_end + 1;
							}
							ndx = ndx_end;
							continue;
						}
					}
						
					case '&':
					{
						int ndx_end = sInput.IndexOf(';', ndx);
						// Skips an entity written by XHTMLEscape (&amp; &lt; &gt;). Each entity
						// counts as one visible column.
						if (ndx_end < ndx + 5)
						{
							ndx = ndx_end;
						}
						// An entity past the cut point is dropped like any other character.
						if (bLineCut)
							nCopyStart = ndx + 1;
						nLineLength++;
						continue;
					}

					case '\n':
					{
						// Copies the whole line, newline included, and starts the count for the
						// next line at zero.
						sb.Append(sInput, nCopyStart, ndx - nCopyStart + 1);
						nLineLength = 0;
						bLineCut = false;
						nCopyStart = ndx + 1;
						continue;
					}
						
					case ' ':
					case '\t':
					case '.':
					case '/':
					case '\\':
					case ',':
					case ';':
					case ':':
					case '(':
					case ')':
						// Records the most recent point where the line may be broken when
						// wrapping, and the visible length up to and including it.
						ndx_breakpos = ndx;
						nBreakLength = nLineLength + 1;
						break;
				}

				// Cut and Wrap both act once the visible length reaches nCols - 1. With nCols 100,
				// that happens at column 99.
				if (nLineLength >= nCols - 1)
				{
					switch (eWrap)
					{
						case WrapType.None :
							throw new Exception("Not possible");

						case WrapType.Cut :
							// In Cut mode, the line's text is written where it first reaches the
							// cut point, column nCols - 1, where Wrap breaks. Later characters on
							// the line, but not its tags, are skipped until the newline resets the
							// count. An entity counts its column without reaching this check, so
							// the first reach can come one column later.
							if (!bLineCut)
							{
								sb.Append(sInput, nCopyStart, ndx - nCopyStart);
								bLineCut = true;
							}

							nCopyStart = ndx + 1;
							break;

						case WrapType.Wrap :
						{
							// Steps back one so that the loop's increment lands on the current
							// character again after the break.
							ndx--;
							// If there is no break point on the current line, the line is broken
							// at the current position instead.
							if (ndx_breakpos < nCopyStart)
								ndx_breakpos = ndx;
						
							// Copy from one linebreak to the next
							sb.Append(sInput, nCopyStart, ndx_breakpos - nCopyStart + 1);
							sb.Append("\n" + m_sArrow);
							// The new line already holds the arrow (3 columns) and the visible
							// text carried over after the break point; tags there take no columns.
							nLineLength = (ndx_breakpos == ndx ? 0 : nLineLength - nBreakLength) + m_nArrowLen;

							nCopyStart = ndx_breakpos + 1;
						}
							break;
					}
				}

				nLineLength++;
			}

			// Copy the leftover text
            sb.Append(sInput, nCopyStart, sInput.Length - nCopyStart);

			return sb.ToString();

		}

		/// <summary>
		/// Highlights all matches that were found.
		/// </summary>
        public void ApplyHighlighting()
        {
            // Either SourceString, SourceTextReader or SourceDifference must be set first.
            if (m_sText == null)
                throw new ApplicationException("No text to highlight.");
            if (m_sLanguage == null)
                throw new ApplicationException("Language not specified.");

			// Pre-processing - expand tabs.
			m_sText = ExpandTabs(m_sText, m_nTabSize);
            
            // Store all matches
			Syntax oSyntax = (Syntax) m_oSyntaxes[m_sLanguage];
			SortedList oAllMatches = oSyntax.FindAllMatches(m_sText);

			// Mark all matches
			m_sHighlightedText = HighlightMatches(m_sText, oAllMatches);

			// Post-processing - line numbers, XHTML
            if (m_bLineNumbers)
                m_sHighlightedText = AddLineNumbers(m_sHighlightedText);

            // Runs after the line numbers are added, so each marked line also covers its number
            // label.
            m_sHighlightedText = HighlightDifferences(m_sHighlightedText);

			// Wrapping runs last, on finished markup. PerformWrapping skips tags and counts
			// entities as one column.
			if (m_eWrapping != WrapType.None)
				m_sHighlightedText = PerformWrapping(m_sHighlightedText, m_eWrapping, m_nWrapColumn);

			ApplyXHTML(ref m_sHighlightedText);
		}

		#endregion Converters

		#region Public properties

		/// <summary>
		/// Returns the highlighted source.
		/// </summary>
		public string HighlightedText
		{
			get { return m_sHighlightedText; }
		}

		/// <summary>
		/// Tab size used in the input file.
		/// Default is 3.
		/// </summary>
		public int TabSize
		{
			set {
				// A value of 0 turns off tab expansion (see ExpandTabs).
				if (value < 0 || value > 20)
					throw new ApplicationException("TabSize must be between 0 to 20");

				m_nTabSize = value; 
			}
		}

		/// <summary>
		/// Add line numbers.  Default is false.
		/// </summary>
		public bool LineNumbers
		{
			set { m_bLineNumbers = value; }
		}

        /// <summary>
        /// Add text statistics.
        /// </summary>
        public bool Statistics
        {
            set { m_bStatistics = value; }
        }

        /// <summary>
        /// The source data to be highlighted. This must be reset each time the syntax highlighter
        /// is reused.  If the source was undergoing a difference, then the differenceString should
        /// be computed by Difference, and then the syntax highlighter uses the SourceDifference to
        /// highlight.
        /// </summary>
        public Difference SourceDifference
        {
            set
            {
                m_oDifference = value;
                // The difference string becomes the text to highlight. Setting a plain source
                // afterwards clears m_oDifference.
                m_sText = m_oDifference.DifferenceString;
            }
        }

		/// <summary>
		/// The source data to be highlighted. This must be reset each time the syntax highlighter
		/// is reused.
		/// </summary>
		public TextReader SourceTextReader
		{
			set { 
				// Carriage returns are removed so that '\n' alone marks line ends in every later
				// step.
				m_sText = value.ReadToEnd().Replace("\r", "");
				m_oDifference = null;
				value.Close();
			}
		}

        /// <summary>
        /// The source data to be highlighted. This must be reset each time the syntax highlighter
        /// is reused.
        /// </summary>
        public string SourceString
        {
            set { m_sText = value.Replace("\r", ""); m_oDifference = null; }
        }

        /// <summary>
        /// Set the CSS structure... Either pass "color", "bw", or "both" to 
        /// specify use of a built-in stylesheet, otherwise it is treated as a filename.
        /// </summary>
        public string CSS
        {
            set
            {
                // The built-in names are matched without regard to case. Any other value is read
                // as a stylesheet file, with its encoding detected from the byte order mark.
                if (String.Compare(value, "color", true) == 0)
                    m_sCSS = m_sColorCSS;
                else if (String.Compare(value, "bw", true) == 0)
                    m_sCSS = m_sBWCSS;
                else if (String.Compare(value, "both", true) == 0)
                    m_sCSS = m_sBothCSS;
                else
                {
                    TextReader cssInput = new StreamReader(value, true);
                    m_sCSS = cssInput.ReadToEnd();
                    cssInput.Close();
                }
            }
        }

		/// <summary>
		/// Set the programming language used in the source file.
		/// </summary>
		/// <remarks>
		/// An search is performed to ensure that the programming
		/// language exists.
		/// </remarks>
		public string Language
		{
			get { return m_sLanguage; }
			set 
				{
					if (m_oSyntaxes.ContainsKey(value))
						m_sLanguage = value;
					else
						throw new ApplicationException("Unknown language '" + value + "'");
				}
		}

		/// <summary>
		/// Returns an array of all available languages, with names and descriptions.
		/// </summary>
		public string[] Languages
		{
			get
			{
				string[] sLangs = new string[m_oSyntaxes.Count];
				int ndx = 0;

				foreach (DictionaryEntry de in m_oSyntaxes)
				{
					Syntax oSyntax = (Syntax) de.Value;
					// Pads the names to 9 characters so the descriptions line up in a column.
					sLangs[ndx++] = oSyntax.sName.PadRight(9) + ' ' + oSyntax.sDescription;
				}

				return sLangs;
			}
		}

		public WrapType Wrapping
		{
			set { m_eWrapping = value; }
		}

		public int WrappingColumn
		{
			set { m_nWrapColumn = value; }
		}

		public string Footer
		{
			set { m_sFooter = value; }
		}

		public string Header
		{
			set { m_sHeader = value; }
		}

		public string Title
		{
			set { m_sTitle = value; }
		}
		#endregion
		#region Other public methods

		/// <summary>
		/// Return the language based on the filename.
		/// </summary>
		/// <param name="sFilePath">The filename.</param>
		/// <returns>The appropriate language.</returns>
		public string GetLanguageFromFilename(string sFilePath)
		{
			foreach(DictionaryEntry de in m_oSyntaxes)
			{
				Syntax oSyntax = (Syntax) de.Value;
				if (oSyntax.isFileMatch(sFilePath))
					return oSyntax.sName;

			}

			// Used when no syntax claims the file name.
			return m_oSyntaxes.DefaultSyntax.sName;
		}
		#endregion
	}
}
