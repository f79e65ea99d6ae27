/*
 * Contracts for loading and converting settings data. IXmlFilesLoader lists XML files from an
 * assembly or a directory. IXmlHelper reads and writes objects as XML, JSON, HTML and compressed
 * bytes. ICustomDeserializer lets a caller supply its own stream parser to
 * DecompressAndCustomDeserialize. Most members report outcomes through Result, the rest through
 * plain or bool returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Configurator.Shared.Web;

namespace Configurator.Shared.Helpers
{
    public interface IXmlFilesLoader
    {
        List<string> GetXmlFilesListFromAssembly(string AssemblyName, Predicate<string> match);

        List<string> GetXmlFilesFromPath(string path);
    }

    public interface IXmlHelper
    {
        Result<T> DecompressAndCustomDeserialize<T>(string filePath, ICustomDeserializer<T> custom);

        Result<T> DecompressAndCustomDeserialize<T>(Stream stream, ICustomDeserializer<T> custom);

        T DecompressAndDeserialize<T>(byte[] data);

        Result HtmlSerialize<T>(T listOfItems, string settingsFilePath);

        Result JsonSerialize<T>(T listOfItems, string settingsFilePath);

        void Save<T>(T obj, string filePath);

        string Serialize(Type objType, object obj);

        string Serialize<T>(T obj);

        byte[] SerializeAndCompress<T>(T obj);

        /// <summary>
        /// Reports success through its bool return and hands back the value in result, unlike the
        /// Result-returning overloads.
        /// </summary>
        bool XmlDeserialize<T>(byte[] data, out T result);

        /// <summary>
        /// indent and gzip both default to false, so a call without them writes unindented,
        /// uncompressed output.
        /// </summary>
        Result XmlSerialize<T>(T listOfItems, string settingsFilePath, bool indent = false, bool gzip = false);

        Result<T> XmlDeserialize<T>(Stream stream);

        Result<T> XmlDeserialize<T>(string settingsFilePath, bool gzip = false);

        T XmlDeserializeUnsafe<T>(Stream stream);

        Result<object> DeserializeFromFile(Type objType, string filePath);

        Result<object> DeserializeFromResource(Type objType, string asemblyName, string filePath);

        Result<T> DeserializeFromResource<T>(string asemblyName, string filePath);

        Result<T> DeserializeFromFile<T>(string filePath);
    }

    public interface ICustomDeserializer<T>
    {
        Result<T> Deserialize(Stream stream);
    }
}
