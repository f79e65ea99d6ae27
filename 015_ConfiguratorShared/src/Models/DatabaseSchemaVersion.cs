/*
 * Holds one schema version number as a plain data object.
 */
namespace Configurator.Shared.Models;

public class DatabaseSchemaVersion
{
    public int SchemaVersion { get; set; }
}
