/*
 * A parameter object that also carries its ParameterType, which the debugger shows next to Id and
 * Value.
 */
using System.Diagnostics;
using Configurator.LayoutModels.Enums;
using Configurator.Shared.Web;

namespace Configurator.ParameterEditor.Models.Parameters;

[DebuggerDisplay("Id={Id}, Value={Value}, ParameterType={" + nameof(ParameterType) + "}")]
public class ParameterObjectWithType : ParameterObject
{
	public ParameterType ParameterType { get; set; }
}
