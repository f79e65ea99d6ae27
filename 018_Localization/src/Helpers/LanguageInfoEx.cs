/*
 * Adds to language info a culture visible only within this assembly.
 */
using System.Globalization;
using Localization.Models;

namespace Localization.Helpers
{
    public class LanguageInfoEx : LanguageInfo
    {
        internal CultureInfo Culture { get; set; }
    }
}
