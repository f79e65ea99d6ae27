using System;
using System.Collections.Generic;

namespace Configurator.Core.Models.DeviceStatusMappers;

/// <summary>
/// Provides a generic implementation for mapping status parameters to corresponding properties.
/// </summary>
/// <typeparam name="TMapTarget">The type of object to map statuses to.</typeparam>
/// <typeparam name="TParamKey">The type of keys used in the dictionary of statuses.</typeparam>
/// <typeparam name="TParamValue">The type of values associated with statuses.</typeparam>
/// <typeparam name="TMapAction">The type of delegate used for mapping statuses.</typeparam>
public abstract class GenericStatusMapper<TMapTarget, TParamKey, TParamValue, TMapAction> : IGenericStatusMapper<TMapTarget, TParamKey, TParamValue>
    where TMapTarget : new()
    where TMapAction : MulticastDelegate
{
    /// <summary>
    /// Maps a dictionary of statuses to an object of type TMapTarget.
    /// </summary>
    /// <param name="statuses">The dictionary containing status parameters to be mapped.</param>
    /// <returns>An object of type TMapTarget mapped from the input statuses.</returns>
    public virtual TMapTarget Map(IDictionary<TParamKey, TParamValue> statuses)
    {
        // A new target is created for every call, so any property with no mapped status keeps its
        // default value.
        TMapTarget result = new();

        foreach (KeyValuePair<TParamKey, TMapAction> mapping in StatusMappings)
        {
            // Check if the status for the current mapping is found in the dictionary
            if (statuses.TryGetValue(mapping.Key, out TParamValue statusValue))
            {
                // Null status values are skipped, so the property keeps its default and is not set
                // to null.
                if (statusValue is not null)
                {
                    // Invoke the delegate to set the property in the result object based on the status value
                    _ = mapping.Value.DynamicInvoke(result, statusValue);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Gets the dictionary containing mappings between status parameters and actions to set corresponding properties.
    /// </summary>
    protected abstract IReadOnlyDictionary<TParamKey, TMapAction> StatusMappings { get; }
}
