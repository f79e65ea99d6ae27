using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Configurator.Shared.Helpers;

namespace MetadataGenerator
{
    /// <summary>
    ///  - Forms two progressions from each documents
    ///  - Parses XML tags (read), creates progression from read class 
    ///  - Searches and finds double occurrences of a line
    ///  - Cleans up all objects in the progression before the double pair - into sr1Removed and sr2Removed
    ///  - The detects double occurrences of following lines to cleanup blocks. There can be any number of blocks - but may be reported as differences
    ///  Cycle finishes when either or both of the progressions have read all lines.
    /// </summary>
    public class Validator : IValidator
    {
        #region Fields

        private readonly IReportWriter _reportWriter;
        private readonly IXmlHelper _xmlSerializer;

        #endregion

        #region CTOR

        public Validator(IReportWriter reportWriter, IXmlHelper xmlSerializer)
        {
            _reportWriter = reportWriter;
            _xmlSerializer = xmlSerializer;
        }

        #endregion

        #region Public methods


        /// <summary>
        /// Compares the source file with its deserialize-then-serialize round trip, line by line,
        /// skipping blank and comment lines.
        /// </summary>
        public void Validate(Type objType, string filePath)
        {
            // Generate serialized text from source file
            // The structure contains deviation from the original file - for doubled xml tags, etc..
            var deserializationResult = _xmlSerializer.DeserializeFromFile(objType, filePath);
            var file1 = File.ReadLines(filePath).ToArray();
            // Serialized output is split on CRLF only, so LF-only output would arrive as one line.
            var file2 = _xmlSerializer.Serialize(objType, deserializationResult.Value).Split(new[] {"\r\n"}, StringSplitOptions.None);

            string line1;
            string line2;
            int changedSerializedLines;
            var lines1Skipped = 0;
            var lines2Skipped = 0;

            var hasError = false;
            _reportWriter.WriteFileName(filePath);

            do
            {
                line1 = GetNonEmptyLine(file1, ref lines1Skipped);
                line2 = GetNonEmptyLine(file2, ref lines2Skipped);
                // The smaller of the two positions is the line number used for hints and warnings.
                changedSerializedLines = Math.Min(lines1Skipped, lines2Skipped);
                if (!CompareLines(changedSerializedLines, line1, line2))
                {
                    CheckError(file1, file2, line1, line2, ref lines1Skipped, ref lines2Skipped);
                    hasError = true;
                }

            } while (line1 != string.Empty && line2 != string.Empty);

            // On any error, both the original and round-tripped text are saved, named after the
            // parent folder plus file name.
            if (hasError)
            {
                _reportWriter.WriteObject($"{Directory.GetParent(filePath).Name}{Path.GetFileNameWithoutExtension(filePath)}_orig", File.ReadAllText(filePath));
                _reportWriter.WriteObject($"{Directory.GetParent(filePath).Name}{Path.GetFileNameWithoutExtension(filePath)}_ser", _xmlSerializer.Serialize(objType, deserializationResult.Value));
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// This method does its best to detect double lines (due to doubled xml classes).
        ///  Cleans up all objects in the progression before the double pair - into sr1Removed and sr2Removed
        ///  An object is:
        ///  - Single line
        ///  - Till closing bracket
        /// Based on test performed earlier, the doubled lines are guaranteed next to each other (in same open block after one line has been cleared).
        /// The lines must be unique, otherwise excess lines will be cleaned up. `  
        /// In example below, A and B must not overlap.
        ///      1. Firkant{
        ///      2. A
        ///      3. B
        ///      4. A
        ///      5. B
        ///      6. C
        /// 
        /// </summary>
        /// <param name="file1">Data of the original file</param>
        /// <param name="file2">As (sr1Removed) but serialized text file</param>
        /// <param name="line1">The first line to check if is next to last line</param>
        /// <param name="line2">The second line to check if is next to last line</param>
        /// <param name="lines1Skipped">The array iterator for the file (vO)</param> 
        private void CheckError(string[] file1, string[] file2, string line1, string line2, ref int lines1Skipped, ref int lines2Skipped)
        {
            // Positions are kept so that a failed search can rewind to them.
            var line1Skipped = lines1Skipped;
            var line2Skipped = lines2Skipped;

            var firstBlock = CheckSkippedLines(file1, line2, ref lines1Skipped, line1Skipped);
            var secondBlock = CheckSkippedLines(file2, line1, ref lines2Skipped, line2Skipped);
            // A block was found only in the original, so it is reported as removed and the
            // serialized side steps back one line to read its current line again.
            if (firstBlock != "" && secondBlock == "")
            {
                _reportWriter.WriteError(line1Skipped, line1 + firstBlock, "", null);
                // Return to that line again - to force block cleanup for second file
                lines2Skipped = line2Skipped - 1;
            }
            else if (secondBlock != "" && firstBlock == "")
            {
                _reportWriter.WriteError(line1Skipped, "", line2 + secondBlock, null);
                // Steps the original back one line so its current line is compared again against
                // the next serialized line.
                lines1Skipped = line1Skipped - 1; // Cleaned up block from file1, after, 
            }
            // both blocks could be cleaned up - but there is different amount of content within
            else if (firstBlock != "" && secondBlock != "")
            {
                // When both sides find a match, the side that skipped more lines is taken as the
                // real gap.
                if ((lines1Skipped - line1Skipped) > (lines2Skipped - line2Skipped))
                {
                    _reportWriter.WriteError(line1Skipped, "", line2 + secondBlock, null);
                    lines1Skipped = line1Skipped - 1;
                }
                else
                {
                    _reportWriter.WriteError(line1Skipped, line1 + firstBlock, "", null);
                    lines2Skipped = line2Skipped - 1;
                }
            }
            else
            {
                // No match within reach on either side: rewind both and report the pair as one
                // differing line.
                lines1Skipped = line1Skipped;
                lines2Skipped = line2Skipped;
                _reportWriter.WriteError(line1Skipped, line1, line2, GetErrorPlaceholders(line1, line2));
            }
        }

        /// <summary>
        /// Removes line and all lines before, from a progression structure. Note that first line outside the structure, is not
        /// excluded (eg. ie. when `{` is the line the list continues with - it will not be removed. 
        /// </summary>
        /// <param name="file1">Array with source lines</param>
        /// <param name="line2">The item to search for into the array</param>
        /// <param name="lines1Skipped">File stream position in sr1</param>
        /// <returns>A structure of (maximum) 10 lines before the line until block end or closing bracket.</returns>
        private string CheckSkippedLines(string[] file1, string line2, ref int lines1Skipped, int lastLine1Skipped)
        {
            // Past the end of the file there is nothing to search, so no block is reported.
            if (lastLine1Skipped == file1.Length)
            {
                return ""; // No use of attempt to clean up a block when there are no more lines left in document.
            }

            var blockClean = SearchLine(file1, line2, ref lines1Skipped);
            if (lines1Skipped == lastLine1Skipped)
            {
                // A newline marks a match with no lines in between, so it is told apart from the
                // empty "not found" result.
                return "\n"; // Enforce lines with only endlines removed to distinguish from no lines removed.
            }

            return blockClean;
        }

        /// <summary>
        /// Gives up after 11 non-matching lines, returning empty as if not found; the position is
        /// left at the last line looked at.
        /// </summary>
        private string SearchLine(string[] sr, string line, ref int linesSkipped)
        {
            var counter = 0;
            var result = new StringBuilder();
            for (var i = linesSkipped; i < sr.Length; i++)
            {
                linesSkipped = i;
                if (sr[i] == line)
                {
                    return result.ToString();
                }

                result.AppendLine(sr[i]);
                counter++;
                if (counter > 10) // no pairs found within 10 lines in either direction
                {
                    return "";
                }
            }

            return "";
        }

        /// <summary>
        /// Skips all lines which aren't containing any data. Also skips all lines which are considered as comments.
        /// </summary>
        /// <param name="sr">Index representing the document.</param>
        /// <param name="linesSkipped">Passes a reference of an lines skipped cnt. Making sure the iterator is preserved.</param>
        private string GetNonEmptyLine(string[] sr, ref int linesSkipped)
        {
            // Multi-line comment state is local, so it does not carry over between calls.
            var insideComment = false;
            
            while (linesSkipped < sr.Length)
            {
                var line = sr[linesSkipped];
                linesSkipped++;
                
                if (insideComment)
                {
                    if (line.Contains("-->"))
                    {
                        insideComment = false;
                    }

                    continue;
                }
                
                var isEmpty = string.IsNullOrWhiteSpace(line); 

                if (isEmpty)
                {
                    continue;
                }
                
                var content = line.Replace("\t", "").Trim();
                
                // Only lines that start with a comment are skipped; trailing comments are stripped
                // later by RemoveComments.
                var inlineComment = content.StartsWith("<!--");
                var containsComment = line.Contains("-->");
                
                if (inlineComment)
                {
                    if (!containsComment)
                    {
                        insideComment = true;
                    }

                    continue;
                }
                
                return line;
            }

            return string.Empty;
        }

        /// <summary>
        /// Whitespace-only differences count as hints and reordered attributes as warnings; both
        /// still count as matching lines.
        /// </summary>
        private bool CompareLines(int lineNo, string line1, string line2)
        {
            line1 = RemoveComments(line1);
            line2 = RemoveComments(line2);
            if (line1.Equals(line2, StringComparison.InvariantCulture))
            {
                return true; // all is well
            }

            if (IndentIndependent(line1, line2))
            {
                _reportWriter.WriteHint(lineNo, line1, line2, GetErrorPlaceholders(line1, line2));
                return true;
            }

            if (PositionIndependent(line1, line2))
            {
                _reportWriter.WriteWarning(lineNo, line1, line2, GetErrorPlaceholders(line1, line2));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Pads the shorter line with spaces, so a length difference marks every extra position as
        /// differing.
        /// </summary>
        private List<int> GetErrorPlaceholders(string line1, string line2)
        {
            if (line1.Length > line2.Length)
            {
                line2 = line2.PadRight(line1.Length);
            }

            if (line2.Length > line1.Length)
            {
                line1 = line1.PadRight(line2.Length);
            }

            var isDifferent = line1.Zip(line2, (c1, c2) => c1 != c2).ToArray();
            var arrayErrors = new List<int>();
            for (var i = 0; i < isDifferent.Count(); i++)
            {
                if (isDifferent[i])
                {
                    arrayErrors.Add(i);
                }
            }

            return arrayErrors;
        }

        /// <summary>
        /// Replaces tabs with nothing, removes all blank spaces, and compares the two lines
        /// </summary>
        /// <param name="line1">The first line</param>
        /// <param name="line2">The second line</param>
        /// <returns>If left and right lines are equal</returns>
        private bool IndentIndependent(string line1, string line2)
        {
            var left = line1.Replace("\t", "").Replace(" ", "");
            var right = line2.Replace("\t", "").Replace(" ", "");
            return left.Equals(right, StringComparison.InvariantCulture);
        }

        /// <summary>
        /// Orders and splits all the words in the lines and compares them
        /// </summary>
        /// <param name="line1">The first line</param>
        /// <param name="line2">The second line</param>
        /// <returns>If left and right lines are equal</returns>
        private bool PositionIndependent(string line1, string line2)
        {
            // Splits on single spaces after normalizing "=" spacing and self-closing tags, so
            // attribute order does not matter.
            var left = string.Concat(NormalizeLine(line1).Split(' ').OrderBy(s => s));
            var right = string.Concat(NormalizeLine(line2).Split(' ').OrderBy(s => s));
            return left.Equals(right, StringComparison.InvariantCulture);
        }

        /// <summary>
        /// Removes all the invisible characters from the given input
        /// </summary>
        /// <param name="input">The input sent for removal of customized invisible characters</param>
        private string NormalizeLine(string input)
        {
            return input.Replace("\t", "").Replace("\">", "\" >").Replace("\"/>", "\" />").Replace(" =", "=")
                .Replace("= ", "=").Trim();
        }

        /// <summary>
        /// Keeps text before "&lt;!--" and appends text after the last "--&gt;"; a line with only
        /// "--&gt;" gets its tail appended to itself.
        /// </summary>
        private string RemoveComments(string line)
        {
            var lineWithoutComments = line;
            if (line.Contains("<!--"))
            {
                lineWithoutComments = line.Split(new[] {"<!--"}, StringSplitOptions.None).First().TrimEnd();
            }

            if (line.Contains("-->"))
            {
                lineWithoutComments += line.Split(new[] {"-->"}, StringSplitOptions.None).Last().TrimStart();
            }

            return lineWithoutComments;
        }

        #endregion
    }
}
