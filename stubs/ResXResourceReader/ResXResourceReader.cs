// Stands in for System.Resources.NetStandard's ResXResourceReader (not served): enumerates the
// <data name><value> string entries of a .resx file as DictionaryEntry items.
using System.Collections;
using System.Xml.Linq;

namespace System.Resources.NetStandard;

public class ResXResourceReader(string fileName) : IEnumerable, IDisposable
{
    /// <summary>
    /// Entries with a type or mimetype attribute hold serialized objects, not strings: they are skipped.
    /// </summary>
    public IEnumerator GetEnumerator() =>
        XDocument.Load(fileName).Root!.Elements("data")
            .Where(d => d.Attribute("type") == null && d.Attribute("mimetype") == null)
            .Select(d => new DictionaryEntry((string)d.Attribute("name"), (string)d.Element("value") ?? string.Empty))
            .ToList()
            .GetEnumerator();

    public void Dispose()
    {
    }
}
