using System;
using System.Collections.Generic;
using System.Linq;
using Configurator.Base.Communication;
using Configurator.Base.Functional;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Shared.Communication.Responses
{
    /// <summary>
    /// Reads text replies of the form "&lt;TAG&gt;field,field,...\r".
    /// </summary>
    public static class TaggedResponse
    {
        /// <summary>
        /// The comma-separated fields after the tag, or null when the reply does not start with it.
        /// </summary>
        public static string[] GetFields(Response response, string tag)
        {
            var text = response?.Text;
            if (text == null || !text.StartsWith(tag, StringComparison.Ordinal))
            {
                return null;
            }

            return text[tag.Length..].TrimEnd('\r').Split(',');
        }

        /// <summary>
        /// The fields as values keyed by their position, or no value when the tag is missing.
        /// </summary>
        public static List<ResponseValue> GetValues(Response response, string tag) =>
            GetFields(response, tag)?.Select((field, index) => new ResponseValue(index.ToString(), field)).ToList();
    }

    public static class KeywordResponse
    {
        /// <summary>
        /// "&lt;KEYWORD&gt;success,secured,authorized,locked,retries left", each flag 0 or 1.
        /// </summary>
        public static Maybe<KeywordInfo> GetResponseValues(Response response)
        {
            var fields = TaggedResponse.GetFields(response, "<KEYWORD>");
            return fields?.Length == 5 ? new KeywordInfo(fields) : null;
        }
    }

    public static class SimOperationResponse
    {
        /// <summary>
        /// "&lt;SIMPIN&gt;operation code,result code".
        /// </summary>
        public static Maybe<SimOperationInfo> GetResponseValues(Response response)
        {
            var fields = TaggedResponse.GetFields(response, "<SIMPIN>");
            return fields?.Length == 2 ? new SimOperationInfo(fields[0], fields[1]) : null;
        }
    }

    public static class StoreConfigurationResponse
    {
        /// <summary>
        /// "&lt;CFG_STORE&gt;1" when the configuration was saved.
        /// </summary>
        public static Maybe<List<ResponseValue>> GetResponseValues(Response response) =>
            TaggedResponse.GetValues(response, "<CFG_STORE>");
    }

    public static class SetParametersResponse
    {
        /// <summary>
        /// "&lt;SETPARAM_RESULT&gt;count", the number of parameters the device took.
        /// </summary>
        public static Result<List<ResponseValue>> GetResponseValues(Response response) =>
            TaggedResponse.GetValues(response, "<SETPARAM_RESULT>") is { } values
                ? Result.Ok(values)
                : Result.Fail<List<ResponseValue>>(Resources.InvalidResponse);
    }
}
