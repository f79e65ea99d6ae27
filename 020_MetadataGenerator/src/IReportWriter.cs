/*
 * Contract for writing a report to a directory given to Init. Errors, hints and warnings each pair
 * two lines with a line number and an integer list. WriteAll emits everything.
 */
using System.Collections.Generic;

namespace MetadataGenerator;

public interface IReportWriter
{
    void WriteObject(string name, string body);
    void Init(string reportDirectory);
    void WriteError(int lineNo, string line1, string line2, List<int> diffs);
    void WriteHint(int lineNo, string line1, string line2, List<int> diffs);
    void WriteWarning(int lineNo, string line1, string line2, List<int> diffs);
    void WriteFileName(string fileName);
    void WriteAll();
}
