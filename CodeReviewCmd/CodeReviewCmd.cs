/*
 * Turns one source file, or the line difference of two, into syntax-highlighted XHTML from the
 * command line. Main passes the arguments to DoStuff, which walks them once, setting options on a
 * Difference and a Highlighter and collecting up to two file names and an output path. With two
 * files the Difference compares them and becomes the Highlighter's source; with one, the file is
 * read directly. The highlighted text then goes to the output file or to standard out, and
 * ApplicationException messages are printed without a trace.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;

namespace LanraRel.CodeReview
{
   public class CodeReviewCmd
   {
      /*
       * Returns the copyright string from the assembly
       */
      private static string GetCopyright()
      {
         // Get the current assembly
         Type myType = Type.GetType("System.Reflection.AssemblyCopyrightAttribute");
         object [] myCustomAttributes = Assembly.GetExecutingAssembly().
            GetCustomAttributes(myType, true);
         
         // Return first Copyright attribute
         AssemblyCopyrightAttribute copyRight = 
            (AssemblyCopyrightAttribute) myCustomAttributes[0];
         return copyRight.Copyright;
      }

      private static string GetHeader()
      {
         Assembly a = Assembly.GetExecutingAssembly();
         AssemblyName name = a.GetName();
         return name.Name + " v" + name.Version.Major + "." +
            name.Version.Minor + " " + GetCopyright() +
            ", http://www.reviewtool.example";
      }

      /// <summary>
      /// Static initializers run in textual order, so sHelp, which reads sFormat, must stay
      /// declared below it.
      /// </summary>
      private static string sFormat = GetHeader() + @"
codereviewcmd [-out XHTML] [-lang NAME] [-css CSS] [-tab #] [-iwls_?]
           [-wrap TYPE [#]] [-enc ENCODING] FILE1 [FILE2]
";

      private static string sHelp = sFormat + @"
CodeReview formats code for a code review or for posting on a web site.
Converts a source file to syntax highlighted XHTML, and optionally performs
a textual diff on two source files prior to formatting.

-out       ""XHTML"" output file; If none given, use standard out
-lang      ""NAME"" override the language for highlighting or ? for list
-css       ""CSS"" can be COLOR, BW, BOTH or the name of a .css file
-tab       ""#"" expand tabs to # of spaces; default is 3; 0 means don't expand
-wrap      ""TYPE"" can be NONE, CUT, or WRAP. ""#"" is not reqd for type NONE
-i         perform a case insensitive diff
-w         ignore white space during diff
-l         add line numbers
-?         this help page
-s         output statistics (changed lines, deleted lines, etc.)
-_         print the GNU GPL license this software is released under
-enc       ""ENCODING"" is UTF8, UTF-16, or UTF-32. (Default is UTF8)
FILE1      first file for code review
FILE2      diff FILE1 and FILE2 then syntax highlight the result";

      private static string sGPL = GetHeader() + @"
This program is free software; you can redistribute it and/or modify it
under the terms of the GNU General Public License as published by the Free
Software Foundation; either version 2 of the License, or (at your option) any
later version.  This program is distributed in the hope that it will be
useful, but WITHOUT ANY WARRANTY; without even the implied warranty of 
MERCHANTABILITY or FITNESS FOR A PARTICULAR PURPOSE.  See the GNU General
Public License for more details.";

		private static string sError = GetHeader() + @"
An error has occurred in CodeReview!  Please report the following information
to the author at support@reviewtool.example:" + (char) 007 + "\n";

      /// <summary>
      /// ApplicationException marks errors that only need their message shown; any other exception
      /// prints the error banner plus the full exception text.
      /// </summary>
      public static void Main(string[] args)
      {
         try
         {
            DoStuff(args);
         }
         catch (ApplicationException ex)
         {
            Console.WriteLine(ex.Message);
         }
         catch (Exception ex)
         {
            Console.WriteLine(sError);
            Console.WriteLine(ex.ToString()); 
         }
      }

      /// <summary>
      /// Wraps IO and argument failures from opening the file in ApplicationException so that Main
      /// prints a short message instead of a stack trace. Passing true lets the reader choose its
      /// encoding from a byte order mark.
      /// </summary>
      private static StreamReader OpenStreamWithCleanError(String fileName,
         bool bom)
      {
         try
         {
            return new StreamReader(fileName, bom);
         }
         catch (IOException ex)
         {
            throw new ApplicationException(ex.Message, ex);
         }
         catch (ArgumentException ex)
         {
            // An argument error's message alone may not name the file, so the name is appended in
            // quotes.
            throw new ApplicationException(ex.Message + " \"" + fileName + "\"", ex);
         }
      }
      
      private static void DoStuff(string[] args)
      {
         // Print out the usage if there are no parameters
         if (args.Length == 0)
         {
            Console.WriteLine(sFormat);
            return;
         }

         // Create the diff and prepare to populate it.  The following options
         // apply to it.
         Difference diff = new Difference();
         Highlighter highlight = new Highlighter();

         // Parse the command-line arguments
         String outputFile = null;
         String inputOne = null;
         String inputTwo = null;
         Encoding encOut = Encoding.UTF8;
         for (int i = 0; i < args.Length; i++)
         {
            // Switches are lowercased first, so -OUT and -out match alike, and both the slash and
            // dash forms are listed.
            switch (args[i].ToLower())
            {
               case "/?": case "/h": case "-h": 
               case "/help": case "-help": case "-?": case "--?": case "--help": 
                  Console.WriteLine(sHelp);
                  return;
               case "/_": case "-_":
                  Console.WriteLine(sGPL);
                  return;
               
               // Program-specific switches
               case "/out": case "-out":
                  // Each switch that takes a value checks that one more argument follows before
                  // advancing i past it.
                  if (i >= args.Length - 1)
                  {
                     throw new ApplicationException("You need a " +
                        "filename after " + args[i]);
                  }
                  // Pre-incrementing i consumes the value, so the loop resumes at the argument
                  // after it.
                  outputFile = args[++i];
                  break;
               case "/s": case "-s":
                  highlight.Statistics = true;
                  break;
               case "/l": case "-l":
                  highlight.LineNumbers = true;
                  break;
               case "/i": case "-i":
                  diff.IgnoreCase = true;
                  break;
               case "/w": case "-w":
                  diff.IgnoreWhiteSpace = true;
                  break;
               case "/tab": case "-tab":
                  if (i >= args.Length - 1)
                  {
                     throw new ApplicationException("Try " + args[i] + " #");
                  }
                  // int.Parse has no guard here, so a value that is not a number throws an
                  // exception that is not an ApplicationException and goes to Main's general
                  // handler.
                  highlight.TabSize = int.Parse(args[++i]);
                  break;
               case "/css": case "-css":
                  if (i >= args.Length - 1)
                  {
                     throw new ApplicationException(
                        "You need a CSS name after " + args[i]);
                  }
                  highlight.CSS = args[++i];
                  break;
               case "/wrap": case "-wrap":
                  if (i >= args.Length - 1)
                  {
                     throw new ApplicationException("You used " +
                        args[i] + " strangely.");
                  }
                  // Determine the type of wrapping
                  bool bNeedsColumn = false;
                  // The wrap type is read after advancing i, and Cut and Wrap take one further
                  // number, so "-wrap cut 80" uses three arguments and "-wrap none" only two.
                  switch (args[++i].ToLower())
                  {
                     case "none":
                        highlight.Wrapping = Highlighter.WrapType.None;
                        break;
                     case "cut":
                        highlight.Wrapping = Highlighter.WrapType.Cut;
                        bNeedsColumn = true;
                        break;
                     case "wrap":
                        highlight.Wrapping = Highlighter.WrapType.Wrap;
                        bNeedsColumn = true;
                        break;
                     default:
                        throw new ApplicationException("What type of wrapping is "
                           + args[i] + "?");
                  }

                  // So far, only Cut and Wrap need the column.
                  if (bNeedsColumn)
                  {
                     try
                     {
                        // A column number that is missing or not a number makes int.Parse or the
                        // index throw; either is caught and reported as an ApplicationException.
                        highlight.WrappingColumn = int.Parse(args[++i]);
                     }
                     catch (Exception)
                     {
                        throw new ApplicationException(
                           "I need a number of columns for " +
                           args[i-2] + " " + args[i-1]);
                     }
                  }
                  break;
               case "/lang": case "-lang":
                  if (i >= args.Length - 1)
                  {
                     throw new ApplicationException(
                        "Please specify a language after " + args[i]);
                  }
                  // We may need the argument after the -lang for the output
                  if (args[i+1].CompareTo("?") == 0)
                  {
                     Console.WriteLine(GetHeader());
                     Console.WriteLine("\nSupported languages:");
                     foreach (string lang in highlight.Languages)
                     {
                        Console.WriteLine(lang);
                     }
                     return;
                  }
                  highlight.Language = args[++i];
                  break;
               case "/enc": case "-enc":
                  if (i >= args.Length - 1)
                  {
                     throw new ApplicationException(
                        "Please specify an encoding after " + args[i]);
                  }
                  ++i;
                  // Encoding names are uppercased with the invariant culture, and UTF16 selects
                  // Encoding.Unicode, the little-endian UTF-16 encoding.
                  switch (args[i].ToUpperInvariant())
                  {
                     case "UTF8":
                        encOut = Encoding.UTF8;
                        break;
		               case "UTF16":
			               encOut = Encoding.Unicode;
			               break;
		               case "UTF32":
			               encOut = Encoding.UTF32;
			               break;
                     default:
                        throw new ApplicationException("Invalid encoding \"" +
                           args[i] + "\"");
                  }
                  break;
               // Any argument matching no switch is taken as a file name: the first fills
               // inputOne, the second inputTwo, and a third is rejected, so an unknown switch such
               // as -x also counts as a file.
               default:
                  if (inputOne == null)
                  {
                     inputOne = args[i];
                  }
                  else
                  {
                     if (inputTwo == null)
                     {
                        inputTwo = args[i];
                     }
                     else
                     {
                        throw new ApplicationException("What is " + args[i] + "?");
                     }
                  }
                  break;
            }
         }

         if (null == inputOne)
            throw new ApplicationException("No input file specified");
        
         // Do the difference if there are two source files
         if (inputTwo != null)
         {
            // Both files are opened, and any open failure surfaces as an ApplicationException
            // before the comparison starts.
            diff.ApplyDifference(OpenStreamWithCleanError(inputOne, true),
               OpenStreamWithCleanError(inputTwo, true));
            // With two inputs the highlighter works on the diff result instead of a reader, so
            // only one of SourceDifference and SourceTextReader is set per run.
            highlight.SourceDifference = diff;
         }
         else
         {
            highlight.SourceTextReader = OpenStreamWithCleanError(inputOne, true);
         }

         // If the language is not supplied, detect the file type based on
         // extension.
         if (highlight.Language == null)
         {
            // When -lang was not given, the language comes from the first file's name, even when
            // two files are compared.
            highlight.Language = highlight.GetLanguageFromFilename(inputOne);
         }

         // Use the file as the default title
         highlight.Title = Path.GetFileName(inputOne);

         // Highlight the result
         highlight.ApplyHighlighting();

         // Now write out the document
         {
            TextWriter fOut;
            if (outputFile == null)
            {
               // The chosen encoding is used only when writing to a file; console output keeps
               // whatever encoding Console.Out already has.
               fOut = Console.Out;
            }
            else
            {
               // Passing false as the append flag replaces any existing content of the output
               // file.
               fOut = new StreamWriter(outputFile, false, encOut);
            }
            fOut.Write(highlight.HighlightedText);
            fOut.Close();
         }
      }
   }
}
