using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;

namespace Localization.Client;

/// <summary>
/// Represents a dictionary of strings for a specific culture.
/// </summary>
public class LanguageDictionary
{
    /// <summary>
    /// Keeps every supplied entry, including those with non-string keys or values, so
    /// GetDictionaryEntries can return what Dictionary leaves out.
    /// </summary>
    private readonly DictionaryEntry[] _dictionaryEntries;

    /// <summary>
    /// The culture the resources are for. 
    /// </summary>
    public CultureInfo Culture { get; }

    /// <summary>
    /// Key-value pair for resources that have a string for the value.
    /// </summary>
    public Dictionary<string, string> Dictionary { get; }

    /// <summary>
    /// Create a new class for resources where the culture and resources are provided.
    /// </summary>
    /// <remarks>
    /// Provide <see cref="DictionaryEntry"/> for unknown formats or ResX resources.
    /// </remarks>
    public LanguageDictionary(CultureInfo culture, ResourceReader reader)
        : this(culture, reader.Cast<DictionaryEntry>())
    {
    }

    /// <summary>
    /// Create a new class for resources where the culture and resources are provided.
    /// </summary>
    public LanguageDictionary(CultureInfo culture, ResourceSet resourceSet)
        : this(culture, resourceSet.Cast<DictionaryEntry>())
    {
    }

    /// <summary>
    /// Create a new class for resources where the culture and resources are provided.
    /// </summary>
    /// <remarks>
    /// Provide <see cref="DictionaryEntry"/> for unknown formats or ResX resources.
    /// </remarks>
    public LanguageDictionary(
        CultureInfo                     culture,
        IEnumerable<DictionaryEntry> dictionaryEntries
    )
    {
        Culture = culture;
        _dictionaryEntries = dictionaryEntries.ToArray();
        // Only entries whose key and value are both strings enter the lookup. Keys compare
        // ignoring case, so two keys differing only in case make ToDictionary throw
        // ArgumentException.
        Dictionary = dictionaryEntries
                     .Where(dictEnty => (dictEnty.Key is string) && (dictEnty.Value is string))
                     .ToDictionary(
                          dictEnty => (string)dictEnty.Key,
                          dictEnty => (string)(dictEnty.Value ?? ""),
                          StringComparer.OrdinalIgnoreCase
                      );
    }

    /// <summary>
    /// Create a new class for resources where the culture and resources are provided.
    /// </summary>
    public LanguageDictionary(CultureInfo culture, IDictionary<string, string> dictionary)
    {
        Culture            = culture;
        // Copied into a case-insensitive dictionary; source keys differing only in case throw
        // ArgumentException here.
        Dictionary         = new Dictionary<string, string>(dictionary, StringComparer.OrdinalIgnoreCase);
        // This source has no raw entries, so GetDictionaryEntries yields an empty sequence.
        _dictionaryEntries = [];
    }

    /// <summary>
    /// Get all <see cref="DictionaryEntry"/> items from the original provided resources.
    /// </summary>
    internal IEnumerable<DictionaryEntry> GetDictionaryEntries()
    {
        return _dictionaryEntries;
    }
}
