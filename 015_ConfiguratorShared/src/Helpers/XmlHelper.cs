using System.IO.Compression;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Configurator.Shared.Web;
using Newtonsoft.Json;

namespace Configurator.Shared.Helpers;

/// <summary>
/// XmlSerializer-based reading and writing; "compressed" means GZip.
/// </summary>
public class XmlHelper : IXmlHelper
{
    /// <summary>
    /// The file is opened and closed here. Open errors become a failed Result, like read errors.
    /// </summary>
    public Result<T> DecompressAndCustomDeserialize<T>(string filePath, ICustomDeserializer<T> custom)
    {
        return Try(() =>
        {
            using var file = File.OpenRead(filePath);
            // The stream overload has its own Try, so its errors are returned, not thrown.
            return DecompressAndCustomDeserialize(file, custom);
        });
    }

    public Result<T> DecompressAndCustomDeserialize<T>(Stream stream, ICustomDeserializer<T> custom)
    {
        return Try(() =>
        {
            // leaveOpen is true, so the caller's stream stays open after decompressing.
            using var gzip = new GZipStream(stream, CompressionMode.Decompress, true);
            return custom.Deserialize(gzip);
        });
    }

    /// <summary>
    /// Not wrapped in Try: bad GZip or XML throws to the caller.
    /// </summary>
    public T DecompressAndDeserialize<T>(byte[] data)
    {
        using var gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress);
        return XmlDeserializeUnsafe<T>(gzip);
    }

    public Result HtmlSerialize<T>(T listOfItems, string settingsFilePath)
    {
        // The XML is HTML-encoded inside pre, so tags show as text in a browser.
        return Write(settingsFilePath, () => $"<html><body><pre>{WebUtility.HtmlEncode(Serialize(listOfItems))}</pre></body></html>");
    }

    public Result JsonSerialize<T>(T listOfItems, string settingsFilePath)
    {
        return Write(settingsFilePath, () => JsonConvert.SerializeObject(listOfItems, Newtonsoft.Json.Formatting.Indented));
    }

    public void Save<T>(T obj, string filePath)
    {
        File.WriteAllText(filePath, Serialize(obj));
    }

    public string Serialize(Type objType, object obj)
    {
        // No BOM and CRLF line ends. Decoding with the same encoding keeps the string free of a
        // BOM character.
        var settings = new XmlWriterSettings { Indent = true, NewLineChars = "\r\n", Encoding = new UTF8Encoding(false) };
        using var stream = new MemoryStream();
        // The writer is disposed before ToArray so all buffered output is in the stream.
        using (var writer = XmlWriter.Create(stream, settings))
            new XmlSerializer(objType).Serialize(writer, obj);
        return settings.Encoding.GetString(stream.ToArray());
    }

    public string Serialize<T>(T obj) => Serialize(typeof(T), obj);

    public byte[] SerializeAndCompress<T>(T obj)
    {
        using var output = new MemoryStream();
        // The GZip stream must be closed before ToArray, or the footer and the last block are
        // missing.
        using (var gzip = new GZipStream(output, CompressionLevel.Optimal))
            new XmlSerializer(typeof(T)).Serialize(gzip, obj);
        return output.ToArray();
    }

    public bool XmlDeserialize<T>(byte[] data, out T result)
    {
        var read = XmlDeserialize<T>(new MemoryStream(data));
        // On failure the out value is default.
        result = read.IsSuccess ? read.Value : default;
        return read.IsSuccess;
    }

    public Result XmlSerialize<T>(T listOfItems, string settingsFilePath, bool indent = false, bool gzip = false)
    {
        try
        {
            using var file = File.Create(settingsFilePath);
            // The usings dispose in reverse order: writer, then GZip, then file. This flushes
            // every layer before the file closes.
            using var stream = gzip ? new GZipStream(file, CompressionLevel.Optimal) : (Stream)file;
            using var writer = XmlWriter.Create(stream, new XmlWriterSettings { Indent = indent });
            new XmlSerializer(typeof(T)).Serialize(writer, listOfItems);
            return Result.Ok();
        }
        catch (Exception e)
        {
            // Only the exception message is kept.
            return Result.Fail(e.Message);
        }
    }

    public Result<T> XmlDeserialize<T>(Stream stream) => Try(() => Result.Ok(XmlDeserializeUnsafe<T>(stream)));

    public Result<T> XmlDeserialize<T>(string settingsFilePath, bool gzip = false)
    {
        return Try(() =>
        {
            using var file = File.OpenRead(settingsFilePath);
            using var stream = gzip ? new GZipStream(file, CompressionMode.Decompress) : (Stream)file;
            return Result.Ok(XmlDeserializeUnsafe<T>(stream));
        });
    }

    /// <summary>
    /// Throws on malformed or mismatched XML.
    /// </summary>
    public T XmlDeserializeUnsafe<T>(Stream stream) => (T)new XmlSerializer(typeof(T)).Deserialize(stream);

    public Result<object> DeserializeFromFile(Type objType, string filePath)
    {
        return Try(() =>
        {
            using var file = File.OpenRead(filePath);
            return Result.Ok(new XmlSerializer(objType).Deserialize(file));
        });
    }

    public Result<object> DeserializeFromResource(Type objType, string asemblyName, string filePath)
    {
        return Try(() =>
        {
            using var stream = Assembly.Load(asemblyName).GetManifestResourceStream(filePath);
            // A missing resource is a failure with its own message, not an exception.
            return stream == null
                ? Result.Fail<object>($"Resource {filePath} not found in {asemblyName}")
                : Result.Ok(new XmlSerializer(objType).Deserialize(stream));
        });
    }

    public Result<T> DeserializeFromResource<T>(string asemblyName, string filePath) =>
        Cast<T>(DeserializeFromResource(typeof(T), asemblyName, filePath));

    public Result<T> DeserializeFromFile<T>(string filePath) => Cast<T>(DeserializeFromFile(typeof(T), filePath));

    /// <summary>
    /// The value was deserialized as typeof(T), so the cast matches. A failure keeps both error and
    /// title.
    /// </summary>
    private static Result<T> Cast<T>(Result<object> result) =>
        result.IsSuccess ? Result.Ok((T)result.Value) : Result.Fail<T>(result.Error, result.ErrorTitle);

    private static Result Write(string filePath, Func<string> content)
    {
        try
        {
            File.WriteAllText(filePath, content());
            return Result.Ok();
        }
        catch (Exception e)
        {
            return Result.Fail(e.Message);
        }
    }

    private static Result<T> Try<T>(Func<Result<T>> action)
    {
        try
        {
            return action();
        }
        catch (Exception e)
        {
            // XmlSerializer wraps read errors in an outer exception, so the inner message names
            // the actual cause when there is one.
            return Result.Fail<T>(e.InnerException?.Message ?? e.Message);
        }
    }
}
