/*
 * Filters collections of parameters down to those whose ids appear among the connected device's
 * parameter responses. A warning is logged for each parameter that is dropped. The three public
 * overloads differ only in element type. Each supplies a wrapper that exposes an id and a log
 * label to one shared generic iterator. Because that iterator uses yield, its argument checks, the
 * connection check and the building of the key set all run when enumeration starts, not at the
 * call.
 */
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.Shared.Device;
using Configurator.Shared.Web;
using EnsureThat;
using NLog;
using System.Collections.Generic;
using System.Linq;

namespace Configurator.Core.Helpers;

internal static class ParametersHelper
{
    /// <summary>
    /// The shared filter reads parameters only through this interface: the id to look up, and the
    /// text used in the warning.
    /// </summary>
    private interface IParameterWrapper
    {
        ulong Id { get; }
        string DisplayString { get; }
    }

    private sealed class ParameterContextWrapper : IParameterWrapper
    {
        private readonly ParameterContext _parameter;

        public ParameterContextWrapper(ParameterContext parameter)
        {
            _parameter = EnsureArg.IsNotNull(parameter, nameof(parameter));
            // Id and DisplayString both dereference ParameterProperties, so a null value is
            // rejected here, when the wrapper is created.
            EnsureArg.IsNotNull(parameter.ParameterProperties, $"{nameof(parameter)}.{nameof(parameter.ParameterProperties)}");
        }

        public ulong Id => (ulong)_parameter.ParameterProperties.ParameterId;

        /// <summary>
        /// The label is in the log text, so a dropped parameter with label Speed and id 7 is logged
        /// as `Speed` (Id=7).
        /// </summary>
        public string DisplayString => $"`{_parameter.ParameterProperties.Label}` (Id={this.Id})";
    }

    private sealed class ParameterObjectWrapper : IParameterWrapper
    {
        private readonly Shared.Web.ParameterObject _parameter;

        public ParameterObjectWrapper(Shared.Web.ParameterObject parameter)
        {
            _parameter = EnsureArg.IsNotNull(parameter, nameof(parameter));
        }

        public ulong Id => (ulong)_parameter.Id;

        public string DisplayString => $"Id={this.Id}";
    }

    private static readonly NLog.Logger Log = LogManager.GetCurrentClassLogger();

    public static IEnumerable<ParameterContext> RemoveParametersNotReportedByDevice(CurrentDevice currentDevice, IEnumerable<ParameterContext> parameterContexts)
    {
        return RemoveParametersNotReportedByDevice(currentDevice, parameterContexts, (ParameterContext parameterContext) => new ParameterContextWrapper(parameterContext));
    }

    public static IEnumerable<Shared.Web.ParameterObject> RemoveParametersNotReportedByDevice(CurrentDevice currentDevice, IEnumerable<Shared.Web.ParameterObject> parameters)
    {
        return RemoveParametersNotReportedByDevice(currentDevice, parameters, (Shared.Web.ParameterObject parameter) => new ParameterObjectWrapper(parameter));
    }

    public static IEnumerable<ParameterObjectWithType> RemoveParametersNotReportedByDevice(CurrentDevice currentDevice, IEnumerable<ParameterObjectWithType> parameters)
    {
        // Each ParameterObjectWithType is wrapped as a ParameterObject, so it is matched by the
        // same Id property.
        return RemoveParametersNotReportedByDevice(currentDevice, parameters, (ParameterObjectWithType parameter) => new ParameterObjectWrapper(parameter));
    }

    private static IEnumerable<TParam> RemoveParametersNotReportedByDevice<TParam>(CurrentDevice currentDevice, IEnumerable<TParam> parameters, System.Func<TParam, IParameterWrapper> wrapFunc)
    {
        EnsureArg.IsNotNull(currentDevice, nameof(currentDevice));
        EnsureArg.IsNotNull(parameters, nameof(parameters));
        EnsureArg.IsNotNull(wrapFunc, nameof(wrapFunc));
        
        // Filtering a disconnected device throws, so an empty or stale response set is never
        // silently used as "nothing supported".
        if (!currentDevice.Connected)
        {
            throw new System.InvalidOperationException("Device is not connected");
        }

        // Response keys are strings and are parsed as unsigned integers, so a non-numeric key
        // makes enumeration throw. The set is built once per enumeration, giving constant-time
        // lookups.
        HashSet<ulong> supportedParameterKeys = new HashSet<ulong>(currentDevice.ParameterResponses.Select(param => ulong.Parse(param.Key)));

        foreach (TParam parameter in parameters)
        {
            IParameterWrapper parameterWrapper = wrapFunc.Invoke(parameter);

            // The input order is kept, and duplicates are kept too. With keys {"101","102"} and
            // ids 101, 103, 101, the result yields 101 twice and logs a warning for 103.
            if (supportedParameterKeys.Contains(parameterWrapper.Id))
            {
                yield return parameter;
            }
            else
            {
                Log.Warn("Parameter " + parameterWrapper.DisplayString + " is not supported by the device.");
            }
        }
    }
}
