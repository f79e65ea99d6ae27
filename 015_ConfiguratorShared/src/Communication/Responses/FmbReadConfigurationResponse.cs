using System;
using System.Collections.Generic;
using System.Linq;
using Configurator.Base.Communication;
using Configurator.Base.Functional;

namespace Configurator.Shared.Communication.Responses
{
    public static class FmbReadConfigurationResponse
    {
        /// <summary>
        /// Bytes 23, 28, 20, 0, 13 close the whole parameter list.
        /// </summary>
        private static readonly string End = "\u0017\u001c\u0014\0\r";

        /// <summary>
        /// Reads "id:value;id:value..." up to the end bytes into id/value pairs; a reply without
        /// the end bytes, or with an entry that has no id, gives no value.
        /// </summary>
        public static Maybe<List<ResponseValueT<string, string>>> GetResponseValues(Response response)
        {
            var text = response.Text;
            var end = text.IndexOf(End, StringComparison.Ordinal);
            if (end < 0)
            {
                return null;
            }

            var entries = text[..end].Split(';', StringSplitOptions.RemoveEmptyEntries)
                .Select(entry => entry.Split(':', 2))
                .ToList();
            if (entries.Any(parts => parts.Length != 2 || !int.TryParse(parts[0], out _)))
            {
                return null;
            }

            return entries.Select(parts => new ResponseValueT<string, string>(parts[0], parts[1])).ToList();
        }
    }
}
