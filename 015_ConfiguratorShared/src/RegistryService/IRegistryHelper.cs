/*
 * Registers and removes SpecIdKey entries. Keys is an int-keyed dictionary that RefreshKeys
 * reloads.
 */
using System.Collections.Generic;

namespace Configurator.Shared.RegistryService
{
    public interface IRegistryHelper
    {
        bool Register(SpecIdKey newKey);

        bool RemoveKey(SpecIdKey key);

        Dictionary<int, SpecIdKey> Keys { get; }

        void RefreshKeys();
    }
}
