/*
 * Narrows GenericStatusMapper to STParameter sources keyed by STParameter's oneof case, leaving
 * the target and action types open.
 */
using System;
using Jalterex.Tms.ProtoMessages;

namespace Configurator.Core.Models.DeviceStatusMappers
{
    public abstract class FtGenericStatusMapper<TMapTarget, TMapAction> :
        GenericStatusMapper<TMapTarget, STParameter.ParamOneofCase, STParameter, TMapAction>
        where TMapTarget : new() where TMapAction : MulticastDelegate
    {
    }
}
