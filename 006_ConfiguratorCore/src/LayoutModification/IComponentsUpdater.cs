using Configurator.LayoutModels;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.Shared.Web;

namespace Configurator.Core.LayoutModification
{
    /// <summary>
    /// Applies the parameter context values to layout components.
    /// </summary>
    public interface IComponentsUpdater
    {
        /// <summary>
        /// Adjusts the switches sources, ChildrenId, SwitchParameter.
        /// </summary>
        /// <param name="switches"></param>
        /// <param name="parameterContexts"></param>
        void AdjustSwitchObjects(IEnumerable<Switchable> switches, IDictionary<int, ParameterContext> parameterContexts);

        /// <summary>
        /// Updates layout element properties with given ParameterContext and IConfigurationTranslator
        /// </summary>
        /// <param name="layoutElement">layout element object</param>
        /// <param name="parameterContexts">ParameterContext in a dictionary</param>
        /// <param name="translator">configuration translator</param>
        void UpdateLayoutElementWithLatestValues(ILayoutElement layoutElement,
            IDictionary<int, ParameterContext> parameterContexts,
            IConfigurationTranslator translator);
    }
}
