 /*
  * Merges visibility state from one response into another by parameter id, changing the source
  * response in place and returning it.
  */
 using Configurator.ParameterEditor.Helpers;
 using Configurator.ParameterEditor.Models.Response;
using System.Linq;

namespace Configurator.ParameterEditor.ExtensionMethods;

public static class DtResponseExtensionMethods
{
    public static DtResponse Update(this DtResponse src, DtResponse dest)
    {
        // With no second response, the source comes back unchanged.
        if (dest == null)
        {
            return src;
        }

        foreach (var visibilityToUpdate in src.Visibilities)
        {
            // Only the first match in dest is used; src entries with no match keep their values,
            // and dest entries missing from src are dropped.
            var updatedVisibility = dest.Visibilities.FirstOrDefault(x => x.ParameterId == visibilityToUpdate.ParameterId);

            if (updatedVisibility != null)
            {
                visibilityToUpdate.Collection = updatedVisibility.Collection;
                visibilityToUpdate.IsDisabled = updatedVisibility.IsDisabled;
            }
        }

        return src;
    }
}
