/*
 * Maps a status dictionary to TMapTarget. The out keyword makes TMapTarget covariant, and new()
 * requires a parameterless constructor.
 */
namespace Configurator.Core.Models.DeviceStatusMappers;

public interface IGenericStatusMapper<out TMapTarget, TParamKey, TParamValue> where TMapTarget : new()
{
    TMapTarget Map(IDictionary<TParamKey, TParamValue> statuses);
}
