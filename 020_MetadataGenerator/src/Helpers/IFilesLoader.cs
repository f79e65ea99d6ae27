/*
 * Contract for listing files from an assembly or a directory, finding an XML file for a type, and
 * mapping a file path to a CLR Type.
 */
using System;
using System.Collections.Generic;

namespace MetadataGenerator.Helpers;

public interface IFilesLoader
{
    List<string> FilterFilesFromAssembly(string assemblyName, string path);

    List<string> FilterFilesFromDirectory(string path);
    
    string FindXmlFileInDirectory<T>(string directoryPath);

    Type GetObjectType(string assemblyName, string filePath, string rootFilePath);

    Type GetObjectType(string filePath, bool includeFolder);
}
