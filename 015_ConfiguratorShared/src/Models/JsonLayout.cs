/*
 * Stores a layout as a raw JSON string tied to one DeviceConfiguration by ConfigurationId.
 */
using System.Text.Json.Serialization;

namespace Configurator.Shared.Models
{
    public class JsonLayout
    {
        public int Id { get; set; }

        public int ConfigurationId { get; set; }

        public string? Layout { get; set; }

        public virtual DeviceConfiguration? Configuration { get; set; }
    }
}
