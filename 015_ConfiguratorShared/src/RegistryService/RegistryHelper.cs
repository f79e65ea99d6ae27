/*
 * Keeps an in-memory map of integer slots to keys, matching keys by ordinal name plus id. The
 * constructor and RefreshKeys both go through GetKeys, which only empties the map. Register and
 * RemoveKey report success as a bool and do not throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Configurator.Shared.RegistryService
{
    public class RegistryHelper : IRegistryHelper
    {
        public Dictionary<int, SpecIdKey> Keys { get; }

        public RegistryHelper(IKeyGenerator keyGenerator)
        {
            Keys = new Dictionary<int, SpecIdKey>();
            // Any exception from the first refresh is swallowed, so construction always succeeds
            // with an empty map.
            try
            {
                this.RefreshKeys();
            }
            catch { }
        }

        public void RefreshKeys()
        {
            GetKeys();
        }

        public bool Register(SpecIdKey newKey)
        {
            try
            {
                int genericKey = 0;
                if (Keys.Count > 0)
                {
                    genericKey = Keys.Max(x => x.Key);
                }
                genericKey++;

                // A key with the same ordinal name and id counts as already registered and returns
                // true without touching the map.
                if (Keys.Any(x => x.Value.Name.Equals(newKey.Name, StringComparison.Ordinal) && x.Value.Id == newKey.Id)) { return true; }

                // Otherwise the map is emptied and the call still reports true.
                GetKeys();

                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        public bool RemoveKey(SpecIdKey key)
        {
            var rem = Keys.FirstOrDefault(x => x.Value.Name.Equals(key.Name, StringComparison.Ordinal) && x.Value.Id == key.Id);
            // When nothing matches, FirstOrDefault yields a default pair whose Value is null.
            if (rem.Value == null)
            {
                return false;
            }
            try
            {
                // Only the first match is removed if several share the name and id.
                Keys.Remove(rem.Key);
                return true;
            }
            catch { }
            return false;
        }


        private void GetKeys()
        {
            Keys.Clear();
        }
    }
}
