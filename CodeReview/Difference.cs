using System;
using System.IO;
using System.Text;
using System.Collections;

namespace LanraRel.CodeReview
{
	public class Difference
	{
		public enum Type
		{
			Unchanged = 0,
			Insertion = 1,
			Deletion = 2,
		};

		public Difference ()
		{
			m_bIgnoreCase      = false;
			m_bIgnoreWhiteSpace = false;
		}

		//---------------------------------------------------------------
		// PUBLIC INTERFACE
		//---------------------------------------------------------------

		public bool IgnoreWhiteSpace
		{
			set {
				m_bIgnoreWhiteSpace = value;
			}
		}

		public bool IgnoreCase
		{
			set {
				m_bIgnoreCase = value;
			}
		}

		/// <summary>
		/// Each entry is a boxed Type and lines up index for index with DifferenceArrayList. Both
		/// are null until ApplyDifference has run.
		/// </summary>
		public ArrayList DifferenceTypes
		{
			get {
				return m_eaDifferenceTypes;
			}
		}

		public ArrayList DifferenceArrayList
		{
			get {
				return m_saDifference;
			}
		}

		/// <summary>
		/// Every line, including the last, ends with a single "\n" whatever line endings the input
		/// had.
		/// </summary>
		public String DifferenceString
		{
			get {
            StringBuilder oSB = new StringBuilder(8192);
				foreach(String sLine in m_saDifference)
				{
					oSB.Append(sLine+"\n");
				}
				return oSB.ToString();
			}
		}

		public UInt64 NumInsertedLines
		{
			get {
				return m_nInsertions;
			}
		}

		public UInt64 NumDeletedLines
		{
			get {
				return m_nDeletions;
			}
		}

		public UInt64 NumUnchangedLines
		{
			get {
				return m_nUnchanged;
			}
		}

		public UInt64 NumLines
		{
			get {
				// The three counters are uint and are widened to UInt64 before the sum, so adding
				// them cannot wrap.
				return m_nInsertions + m_nDeletions + m_nUnchanged;
			}
		}

		public UInt64 NumLinesText1
		{
			get {
				return (ulong)m_saText1.Count;
			}
		}

		public UInt64 NumLinesText2
		{
			get {
				return (ulong)m_saText2.Count;
			}
		}

		public void ApplyDifference(TextReader text1, TextReader text2)
		{
			int i,j;

			m_saText1 = new ArrayList();
         // Peek returning -1 marks the end of input. An empty reader gives an empty list, and a
         // final line terminator adds no empty entry.
         while( text1.Peek() != -1 )
         {
            m_saText1.Add( text1.ReadLine() );
         }
			m_saText1.TrimToSize();

			m_saText2 = new ArrayList();
         while( text2.Peek() != -1 )
         {
            m_saText2.Add( text2.ReadLine() );
         }
			m_saText2.TrimToSize();

			int text1_length = m_saText1.Count;
			int text2_length = m_saText2.Count;

			// this is an algorithm enhancement--limited to 16k for now
			if (text1_length>16384 || text2_length>16384)
			{
				// display error message
				throw new ApplicationException("Sorry! CodeReview is limited to files <16384 lines each.  Your files are "+text1_length+" and "+text2_length+" lines each.");
			}

			// pre compute hashes
			preComputeHashes();

			// initialize lookup table
			ushort[,] lookup = new ushort[text1_length+1, text2_length+1];

			// Fill the table from the end backwards so lookup[i,j] holds the length of the longest
			// common subsequence of text1[i..] and text2[j..]. The extra row and column stay zero
			// and act as the empty-suffix base case. Two lines of 3 and 2 with one shared line
			// give lookup[0,0] == 1.
			for(i=text1_length-1; i>=0; i--)
			{
         for(j=text2_length-1; j>=0; j--)
         {
            if (stringMatch(i,j))
               lookup[i,j] = (ushort) (1 + lookup[i+1,j+1]);
            else
               lookup[i,j] = Math.Max(lookup[i+1,j],lookup[i,j+1]);
				}
			}

			// now, run the difference algorithm
			// store the resulting altered string
			m_saDifference = new ArrayList();
			m_eaDifferenceTypes = new ArrayList();
			// The counters are reset on every call, so one instance can be reused for another pair
			// of texts.
			m_nInsertions = m_nDeletions = m_nUnchanged = 0;

			// these loops could all be combined, but they would look
			// much more confusing.  So, I spell them out...

			// this loop handles all the similar strings first
			for(i=0, j=0; (i<text1_length) && (j<text2_length);)
			{
				if (stringMatch(i,j))
				{
					// Unchanged lines are taken from text2, so with case or whitespace ignored the
					// output shows the newer spelling.
					m_saDifference.Add(m_saText2[j]);
					m_eaDifferenceTypes.Add(Type.Unchanged);
					i++; j++;
					m_nUnchanged++;
				}
				else
				{
					// On a mismatch, step along whichever side keeps the longer common subsequence
					// still reachable. A tie counts as a deletion, so deleted lines come out
					// before inserted ones.
					if (lookup[i,j+1] > lookup[i+1,j])
					{
						m_saDifference.Add(m_saText2[j]);
						m_eaDifferenceTypes.Add(Type.Insertion);
						j++;
						m_nInsertions++;
					}
					else
					{
						m_saDifference.Add(m_saText1[i]);
						m_eaDifferenceTypes.Add(Type.Deletion);
						i++;
						m_nDeletions++;
					}
				}
			}
			// this loop handles the rest of string 1
			// j >= text2_length
			while(i<text1_length)
			{
				m_saDifference.Add(m_saText1[i]);
				m_eaDifferenceTypes.Add(Type.Deletion);
				m_nDeletions++;
				i++;
			}
         // i >= text1_length
			// this loop handles the rest of string 2
			while (j<text2_length)
			{
				m_saDifference.Add(m_saText2[j]);
				m_eaDifferenceTypes.Add(Type.Insertion);
				m_nInsertions++;
				j++;
			}

			m_saDifference.TrimToSize();
			m_eaDifferenceTypes.TrimToSize();
		}

		//---------------------------------------------------------------
		// INTERNAL MEMBERS
		//---------------------------------------------------------------

		// original text before being altered
		ArrayList m_saText1;
		ArrayList m_saText2;

		// hash of the above strings, used for quick matching
		// because string-compares are too slow!
		int[] m_naHash1;
		int[] m_naHash2;

		// the difference calculated in difference string form
		ArrayList m_saDifference;

		// the difference of each line of the calculated difference string
		// method to mark each line as part of the difference or not
		ArrayList m_eaDifferenceTypes;

		// case and whitespace insensitivity
		bool m_bIgnoreCase;
		bool m_bIgnoreWhiteSpace;

		// length of the calculated change in differences
		uint m_nUnchanged;
		uint m_nInsertions;
		uint m_nDeletions;

		private string stringFixup(string s)
		{
			string t = s;
			if (m_bIgnoreWhiteSpace)
			{
				// Only spaces and tabs are removed. Other whitespace characters still count as
				// differences.
				t = t.Replace(" ", "").Replace("\t", "");
			}
			if (m_bIgnoreCase)
			{
				t = t.ToLower();
			}
			return t;
		}

		private bool stringMatch(int line1, int line2)
		{
			bool status = false;
			// The cheap hash check comes first and the full compare only runs when hashes agree.
			// Both hashes were computed on the fixed-up text, so two lines that differ only in
			// ignored case or spacing still share a hash.
			if (m_naHash1[line1] == m_naHash2[line2])
			{
				string s1 = (string)m_saText1[line1];
				string s2 = (string)m_saText2[line2];
				if (String.Compare(stringFixup(s1), stringFixup(s2)) == 0)
				{
					status = true;
				}
			}
			return status;
		}

		// precomputes the hashes of all the strings
		private void preComputeHashes()
		{
			int i;

			// hash all of string1
			int text1_length = m_saText1.Count;

			m_naHash1 = new int[text1_length];
			for(i=0; i<text1_length; i++)
			{
				string s = stringFixup((string)m_saText1[i]);
				m_naHash1[i] = s.GetHashCode();
			}

			// hash all of string2
			int text2_length = m_saText2.Count;
			m_naHash2 = new int[text2_length];
			for(i=0; i<text2_length; i++)
			{
				string s = stringFixup((string)m_saText2[i]);
				m_naHash2[i] = s.GetHashCode();
			}
		}
	}
}
