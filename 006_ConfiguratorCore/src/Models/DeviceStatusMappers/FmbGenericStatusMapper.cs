/*
 * Narrows the status mapper to uint keys and InternalStatus values, leaving target and delegate
 * types open.
 */
using System;

using Configurator.Shared.DeviceInternalStatuses;

namespace Configurator.Core.Models.DeviceStatusMappers;

public abstract class FmbGenericStatusMapper<TMapTarget, TMapAction>
    : GenericStatusMapper<TMapTarget, uint, InternalStatus, TMapAction>
    where TMapTarget : new()
    where TMapAction : MulticastDelegate
{
}
