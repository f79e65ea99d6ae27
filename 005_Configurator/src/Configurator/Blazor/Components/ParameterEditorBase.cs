/*
 * Forwards JavaScript interop calls to the static ParameterEditor, and the methods keep no state
 * of their own. SetParameters hands over a dictionary keyed by parameter id together with a
 * configuration. The getters, updates and modified-parameter calls then go to the same static
 * editor. Update results come back as a SerializableResult wrapping a DtResponse, so an outcome
 * can cross the interop boundary as data. ValidateParameter is the only method that does work here
 * instead of delegating to ParameterEditor.
 */
using Configurator.Logging.Base;
using Configurator.ParameterEditor;
using Configurator.ParameterEditor.Models;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.ParameterEditor.Models.Response;
using Configurator.ParameterEditor.Parameters.Validators;
using Configurator.Shared.Web;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Configurator.LayoutModels.Bluetooth;
using Configurator.LayoutServices;

namespace Configurator.Blazor.Components
{
    public class ParameterEditorBase : ComponentBase
    {
        [JSInvokable("SetParameters")]
        public static void SetParameters(Dictionary<int, ParameterContext> parameters, ParameterConfiguration parameterConfiguration)
        {
            Configurator.ParameterEditor.ParameterEditor.SetParameters(parameters, parameterConfiguration);
        }

        [JSInvokable("GetParameters")]
        public static Dictionary<int, ParameterContext> GetParameters()
        {
            return Configurator.ParameterEditor.ParameterEditor.GetParameters();
        }

        /// <summary>
        /// This is a C# overload of GetParameters, but JavaScript reaches it under the separate
        /// identifier GetParametersByIds. Interop identifiers must be unique, so both overloads
        /// cannot share one name.
        /// </summary>
        [JSInvokable("GetParametersByIds")]
        public static Dictionary<int, ParameterContext> GetParameters(int[] parameterIds)
        {
            return Configurator.ParameterEditor.ParameterEditor.GetParameters(parameterIds);
        }

        [JSInvokable("GetParametersToSave")]
        public static IEnumerable<ParameterToSave> GetParametersToSave()
        {
            return Configurator.ParameterEditor.ParameterEditor.GetParametersToSave();
        }

        [JSInvokable("UpdateParameter")]
        public static SerializableResult<DtResponse> UpdateParameter(int parameterId, string value, bool forceDependencyUpdate)
        {
            return Configurator.ParameterEditor.ParameterEditor.UpdateParameter(parameterId, value, forceDependencyUpdate);
        }

        [JSInvokable("UpdateParameters")]
        public static SerializableResult<DtResponse> UpdateParameters(List<ParameterObject> parameters, bool includeAllFails, bool tryToFix)
        {
            return Configurator.ParameterEditor.ParameterEditor.UpdateParameters(parameters, includeAllFails, tryToFix);
        }

        /// <summary>
        /// A new validator facade with a dummy logger factory is built on every call. The validator
        /// receives value by reference and may change it, but only the validation result is wrapped
        /// and returned, so any changed value does not reach the caller.
        /// </summary>
        [JSInvokable("ValidateParameter")]
        public static SerializableResult ValidateParameter(ParameterMetadata parameterData, string value)
        {
            var validationResult = new ParameterValidatorsFacade(DummyLoggerFactoryProvider.Provide())
                .Validate(parameterData, ref value);
            return new SerializableResult(validationResult);
        }

        /// <summary>
        /// Uses whatever translator StaticConfigurationTranslatorProvider holds at call time.
        /// TranslatorBase.SetTranslator replaces that translator, so the modified-parameter output
        /// depends on which translator was set last.
        /// </summary>
        [JSInvokable("GetModifiedParameters")]
        public static ModifiedParameters GetModifiedParameters()
        {
            return Configurator.ParameterEditor.ParameterEditor.GetModifiedParameters(
                StaticConfigurationTranslatorProvider.Provide());
        }

        [JSInvokable("ResetModifiedParameters")]
        public static void ResetModifiedParameters()
        {
            Configurator.ParameterEditor.ParameterEditor.ResetModifiedParameters();
        }

        [JSInvokable("UpdateBluetoothSensorByName")]
        public static SerializableResult<DtResponse> UpdateBluetoothSensorByName(string sensorName, List<ParameterObject> parametersToUpdate)
        {
            return Configurator.ParameterEditor.ParameterEditor.UpdateBluetoothSensorByName(sensorName, parametersToUpdate);
        }

        /// <summary>
        /// The C# method name ends in Async but the interop identifier does not, so JavaScript
        /// calls RemoveBluetoothSensorByName. The modal list may be null and is passed on
        /// unchanged.
        /// </summary>
        [JSInvokable("RemoveBluetoothSensorByName")]
        public async static Task<SerializableResult<DtResponse>> RemoveBluetoothSensorByNameAsync(string sensorName, int sensorNo, List<BluetoothModal>? bluetoothModal)
        {
            return await Configurator.ParameterEditor.ParameterEditor.RemoveBluetoothSensorByNameAsync(sensorName, sensorNo, bluetoothModal);
        }
    }
}
