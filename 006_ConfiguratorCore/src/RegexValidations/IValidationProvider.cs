/*
 * Returns the Validation models for one DeviceFamily as a dictionary keyed by string, for lookup
 * by that key.
 */
#region Using Directives

using System.Collections.Generic;
using Configurator.Base.Device;
using Configurator.Shared.Models.RegexValidations;
using Configurator.Shared.Web;
using Newtonsoft.Json.Linq;

#endregion

namespace Configurator.Core.RegexValidations;

public interface IValidationProvider
{
    IDictionary<string, Validation> GetValidationModels(DeviceFamily deviceFamily);
}
