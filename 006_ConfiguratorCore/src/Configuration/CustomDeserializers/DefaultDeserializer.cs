using Configurator.Shared.Helpers;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Core.Configuration.CustomDeserializers
{
    /// <summary>
    /// Reads the "Key:Value;" text that FileStore.SemiColonSeparated writes: header fields by name,
    /// then one "Id:Value;" pair per parameter.
    /// </summary>
    public class DefaultDeserializer : ICustomDeserializer<ConfigurationFileObject>
    {
        public Result<ConfigurationFileObject> Deserialize(Stream stream)
        {
            // Rewinding lets a stream that was already read be read again. A stream that cannot
            // seek is read from its current position.
            if (stream.CanSeek)
            {
                stream.Seek(0, SeekOrigin.Begin);
            }

            // The reader is not disposed, so the caller's stream stays open.
            var text = new StreamReader(stream).ReadToEnd();
            var configuration = new ConfigurationFileObject();

            // Empty fields from ";;" or a trailing ';' are skipped. Empty text gives an empty
            // configuration.
            foreach (var field in text.Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                // Only the first ':' splits, so a value may hold ':' but never ';'.
                var separator = field.IndexOf(':');
                if (separator < 0)
                {
                    return Result.Fail<ConfigurationFileObject>(Resources.FailedToDeserialize);
                }

                var key = field[..separator];
                var value = field[(separator + 1)..];
                switch (key)
                {
                    case "ConfigurationVersion":
                        configuration.Version = value;
                        break;
                    case "HwVersion":
                        configuration.HwVersion = value;
                        break;
                    case "SpecId":
                        // A SpecId that is not an integer throws here rather than returning a
                        // failed result.
                        configuration.SpecId = int.Parse(value);
                        break;
                    default:
                        // Other non-numeric keys are ignored. A repeated id is added again.
                        if (int.TryParse(key, out var id))
                        {
                            configuration.ParameterObjects.Add(new ParameterObject { Id = id, Value = value });
                        }

                        break;
                }
            }

            return Result.Ok(configuration);
        }
    }
}
