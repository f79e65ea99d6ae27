/*
 * Serializes a string-keyed KeyValuePair as a one-property JSON object, so a pair with key "a" and
 * value 1 is written as {"a":1}; deserialization is not supported and throws.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using JsonWriter = Newtonsoft.Json.JsonWriter;
using JsonReader = Newtonsoft.Json.JsonReader;
using JsonSerializer = Newtonsoft.Json.JsonSerializer;

namespace Configurator.Shared.Helpers;

public class KeyValueStringPairConverter : JsonConverter
{
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        var pair = (KeyValuePair<string, object>)value;
        writer.WriteStartObject();
        writer.WritePropertyName(pair.Key);
        writer.WriteValue(pair.Value);
        writer.WriteEndObject();
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        throw new NotSupportedException("Reading is not supported by this converter.");
    }

    public override bool CanConvert(Type objectType)
    {
        // Only the exact KeyValuePair<string, object> type matches, which also keeps the cast in
        // WriteJson valid.
        return objectType == typeof(KeyValuePair<string, object>);
    }
}
