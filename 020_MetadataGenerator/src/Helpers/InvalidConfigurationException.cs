/*
 * Exception carrying only a message, for an invalid configuration.
 */
using System;

namespace MetadataGenerator.Helpers
{
    public class InvalidConfigurationException : Exception
    {
        public InvalidConfigurationException(string message) : base(message) { }
    }
}
