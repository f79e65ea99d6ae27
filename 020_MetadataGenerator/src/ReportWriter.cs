/*
 * Collects line-comparison results into three HTML reports, hints, warnings and errors, held in
 * string builders, and writes them to a report directory. Init must run first: it sets the
 * directory and creates the three report builders, which the other writers use without null
 * checks. WriteFileName opens a section for each file and flushes pending error rows as a table.
 * WriteHint and WriteWarning append directly, while WriteError only buffers table rows. WriteAll
 * flushes the last table and overwrites the three files.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace MetadataGenerator
{
    public class ReportWriter : IReportWriter
    {
        #region Declarations

        /// <summary>
        /// Member names reach the HTML through ToString, so Red is written as color="Red".
        /// </summary>
        enum MessageColor
        {
            Green,
            Orange,
            Red
        }

        #endregion

        #region Fields

        private StringBuilder _hintReportLines;
        private StringBuilder _warningReportLines;
        private StringBuilder _errorReportLines;
        private string _reportPath;
        /// <summary>
        /// Error rows waiting to be wrapped into a table; WriteError fills it, and WriteFileName or
        /// WriteAll empties it.
        /// </summary>
        private StringBuilder _tableData;

        #endregion

        #region CTOR

        public ReportWriter()
        {
            // Only the table buffer exists before Init; the hint, warning and error builders stay
            // null until Init runs.
            _tableData = new StringBuilder();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Writes xml document in reader format.
        /// </summary>
        /// <param name="name">Name of the report file.</param>
        /// <param name="body">Content of the xml document, serialized in XML string.</param>
        public void WriteObject(string name, string body)
        {
            // The name gets .xml appended, and an existing file of that name is overwritten
            // because append is false.
            using (var writer = new StreamWriter(Path.Combine(_reportPath, name + ".xml"), false, Encoding.UTF8))
            {
                writer.Write(body);
                writer.Close();
            }
        }

        public void Init(string reportDirectory)
        {
            _reportPath = reportDirectory;
            if (!Directory.Exists(_reportPath))
            {
                Directory.CreateDirectory(_reportPath);
            }

            // Each report starts with a UTF-8 charset meta tag and a body styled with the Courier
            // font.
            _hintReportLines = new StringBuilder().AppendLine("<meta charset=\"UTF-8\"> ");
            _hintReportLines.AppendLine("<body style=\"font-family:Courier\">");
            _warningReportLines = new StringBuilder().AppendLine("<meta charset=\"UTF-8\"> ");
            _warningReportLines.AppendLine("<body style=\"font-family:Courier\">");
            _errorReportLines = new StringBuilder().AppendLine("<meta charset=\"UTF-8\"> ");
            _errorReportLines.AppendLine("<body style=\"font-family:Courier\">");

            // Pending table rows are discarded, so a second Init starts all three reports afresh.
            _tableData = new StringBuilder();
        }

        public void WriteAll()
        {
            // Any exception while writing is swallowed, so a failure part way leaves earlier files
            // written and later ones not.
            try
            {
                using (var writer = new StreamWriter(Path.Combine(_reportPath, "hints.html"), false, Encoding.UTF8))
                {
                    writer.WriteLine(_hintReportLines);
                    writer.Close();
                }

                using (var writer = new StreamWriter(Path.Combine(_reportPath, "warnings.html"), false, Encoding.UTF8))
                {
                    writer.WriteLine(_warningReportLines);
                    writer.Close();
                }

                // complete the report with the wogen table if any
                if (_tableData.Length > 0)
                {
                    // Rows still pending after the last WriteFileName are wrapped into a final
                    // table before errors.html is written.
                    _errorReportLines.AppendLine("<table border=\"1px\" cellspacing=\"0\">");
                    _errorReportLines.AppendLine("<tr><th>Line<th>Original</th><th>Formatted</th></tr>");
                    _errorReportLines.Append(_tableData);
                    _errorReportLines.AppendLine("</table>");
                    _tableData.Clear();
                }

                using (var writer = new StreamWriter(Path.Combine(_reportPath, "errors.html"), false, Encoding.UTF8))
                {
                    writer.WriteLine(_errorReportLines);
                    writer.Close();
                }
            }
            catch
            {
            }
        }

        public void WriteHint(int lineNo, string line1, string line2, List<int> diffs)
        {
            // Shows the line number, then both lines in square brackets, each highlighted at the
            // same diff positions.
            _hintReportLines.AppendLine($"<B>Line: {lineNo}</B><BR>");
            _hintReportLines.Append("<B>[</B>");
            WriteChars(_hintReportLines, line1, diffs?.ToList());
            _hintReportLines.Append("<B>]</B><BR>");
            _hintReportLines.Append("<B>[</B>");
            WriteChars(_hintReportLines, line2, diffs?.ToList());
            _hintReportLines.Append("<B>]</B><BR>");
        }

        public void WriteWarning(int lineNo, string line1, string line2, List<int> diffs)
        {
            _warningReportLines.AppendLine($"<B>Line: {lineNo}</B><BR>");
            _warningReportLines.Append("<B>[</B>");
            WriteChars(_warningReportLines, line1, diffs?.ToList());
            _warningReportLines.Append("<B>]</B><BR>");
            _warningReportLines.Append("<B>[</B>");
            WriteChars(_warningReportLines, line2, diffs?.ToList());
            _warningReportLines.Append("<B>]</B><BR>");
        }

        public void WriteError(int lineNo, string line1, string line2, List<int> diffs)
        {
            // Rows where both sides are null or whitespace are not recorded.
            if (string.IsNullOrWhiteSpace(line1) && string.IsNullOrWhiteSpace(line2))
            {
                return;
            }
            // Rows go to the table buffer, not straight into the error report, so they land in the
            // table built at the next WriteFileName or WriteAll.
            _tableData.AppendLine($"<tr><td width=\"100px\">{lineNo}</td>");
            _tableData.Append("<td width=\"50%\">");
            WriteChars(_tableData, line1, diffs?.ToList());
            _tableData.Append("</td><td width=\"50%\">");
            WriteChars(_tableData, line2, diffs?.ToList());
            _tableData.Append("</td></tr>");
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Without a diff list, the whole line is written escaped, or as a red REMOVED marker when
        /// it is blank. With a diff list, each character is escaped, and an orange bold span opens
        /// at the first character of each run of diff positions.
        /// </summary>
        private void WriteChars(StringBuilder report, string line, List<int> diffs)
        {
            bool isDifferent;
            if (diffs == null)
            {
                if (string.IsNullOrWhiteSpace(line))
                {
                    line = $"<font color=\"{MessageColor.Red}\"><B>REMOVED</B></font>";
                }
                else
                {
                    line = EscapeXmlTags(line);
                }

                report.Append(line);
            }
            else
            {
                isDifferent = false;
                for (var i = 0; i < line.Length; i++)
                {
                    var currentChar = new StringBuilder(EscapeXmlTags(line[i].ToString()));
                    // Exists scans the whole list for every character, so the cost grows with line
                    // length times diff count.
                    if (diffs.Exists(l => l == i))
                    {
                        if (!isDifferent)
                        {
                            currentChar.Insert(0, "<font color=\"orange\"><B>");
                        }
                        isDifferent = true;
                    }
                    else
                    {
                        if (isDifferent)
                        {
                            currentChar.Append("</B></font>");
                        }
                        isDifferent = false;
                    }

                    report.Append(currentChar);
                }

                // Closes a span that is still open when the line ends on diff positions.
                if (isDifferent)
                {
                    report.Append("</B></font>");
                }
            }
        }

        public void WriteFileName(string fileName)
        {
            // Each file gets a blue heading in all three reports.
            _hintReportLines.AppendLine($"<B><font color=\"blue\">File: {fileName}</font></B><BR>");
            _warningReportLines.AppendLine($"<B><font color=\"blue\">File: {fileName}</font></B><BR>");


            // complete the report with the wogen table if any
            if (_tableData.Length > 0)
            {
                // Rows from the previous file are closed into their own table before the new
                // file's heading, so each table sits under the file it belongs to.
                _errorReportLines.AppendLine("<table border=\"1px\" cellspacing=\"0\">");
                _errorReportLines.AppendLine("<tr><th>Line<th>Original</th><th>Formatted</th></tr>");
                _errorReportLines.Append(_tableData);
                _errorReportLines.AppendLine("</table>");
                _tableData.Clear();
            }

            _errorReportLines.AppendLine($"<B><font color=\"blue\">File: {fileName}</font></B><BR>");
        }

        private string EscapeXmlTags(string txt)
        {
            // Only angle brackets are replaced, so tags in the compared lines show as text in the
            // HTML.
            return txt.Replace("<", "&lt;").Replace(">", "&gt;");
        }

        #endregion
    }
}
