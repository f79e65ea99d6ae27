using Configurator.Shared.Models.LayoutModel;
using Configurator.Shared.Web;
using MetadataGenerator.Metadata;

namespace Configurator.Core.Mappers
{
    /// <summary>
    /// Maps generated layout metadata to a Layout asynchronously, reporting failure through Result.
    /// </summary>
    public interface ILayoutMapper
    {
        /// <summary>
        /// Map <see cref="LayoutMetadata"/> source as Layout.
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        Task<Result<Layout>> MapLayoutWithMetadataAsync(LayoutMetadata source);
    }
}
