/*
 * Decides whether a device-guide step counts as checked by finding its parameter in the given
 * contexts and running that parameter's validator on its current value. The step is unchecked if
 * the ID is zero, if the value is empty, or if the parameter or its validator is missing; the last
 * two cases are also logged as errors.
 */
using Configurator.Logging.Base;
using Configurator.ParameterEditor.ExtensionMethods;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.ParameterEditor.Parameters.Validators;

namespace Configurator.ParameterEditor.Helpers;

public class DeviceGuideParameterHelper
{
	private readonly ILogger _logger;

	public DeviceGuideParameterHelper(ILoggerFactory loggerFactory)
	{
		_logger = loggerFactory.GetLogger<DeviceGuideParameterHelper>(this);
	}

	public bool IsGuideStepChecked(int parameterId, IReadOnlyDictionary<int, ParameterContext> parameterContexts)
	{
		if (parameterId == 0)
		{
			return false;
		}

		if (!parameterContexts.TryGetValue(parameterId, out ParameterContext? context))
		{
			_logger.Error($"Could not find parameter with ID={parameterId} used in device guide.");
			return false;
		}

		if (context.ParameterProperties.HasEmptyValue())
		{
			return false;
		}

		ParameterValidator? validator = ParameterValidatorsFacade.GetValidatorFor(context.ParameterProperties);

		if (validator == null)
		{
			_logger.Error($"Could not find validator for parameter with ID={parameterId} used in device guide.");
			return false;
		}

		// The validator gets a reference to this local, so any value it assigns does not reach the
		// stored parameter value.
		string value = context.ParameterProperties.ParameterValue;

		return validator.Validate(context.ParameterProperties, ref value, ValidatorOptions.None).IsSuccess;
	}
}
