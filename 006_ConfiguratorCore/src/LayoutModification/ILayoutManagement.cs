using Configurator.LayoutModels;
using Configurator.Shared.Models.LayoutModel;

namespace Configurator.Core.LayoutModification
{
    public interface ILayoutManagement
    {
        /// <summary>
        /// Updates the Layout with the times recorded in LayoutServices
        /// </summary>
        /// <param name="layout">The layout instance</param>
        Task UpdateLayoutAsync(Layout layout);

        /// <summary>
        /// Updates the Layout element with the times recorded in LayoutServices
        /// </summary>
        /// <param name="configurationId">Active configurationId</param>
        /// <param name="layoutElement">The selected layoutElement data</param>
        Task UpdateLayoutElementAsync(int configurationId, ILayoutElement layoutElement);
    }
}
