using System.Text;

namespace Configurator.Core.Helpers.Writers;

/// <summary>
/// Collects text in memory and writes it to the file in one go on Save, creating its folder.
/// </summary>
public class TextFileWriter
{
    private readonly FileInfo _file;
    private readonly StringBuilder _text = new();

    public TextFileWriter(FileInfo file)
    {
        _file = file;
    }

    public void Write(string text)
    {
        _text.Append(text);
    }

    public void Save()
    {
        _file.Directory?.Create();
        File.WriteAllText(_file.FullName, _text.ToString());
    }
}
