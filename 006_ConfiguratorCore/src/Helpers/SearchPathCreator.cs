using Configurator.LayoutModels;
using Configurator.LayoutModels.DeviceGuide;
using Configurator.LayoutModels.Disablable;
using Configurator.LayoutModels.Extensions;
using Configurator.LayoutModels.Search;
using Configurator.ParameterEditor.Parameters;
using Configurator.Shared.Interfaces;
using Configurator.Shared.Models.LayoutModel;
using Configurator.Shared.Web;

namespace Configurator.Core.Helpers;

/// <summary>
/// Finds where a parameter, frame or menu item sits in a layout and gives the page its path there.
/// A target that the layout does not hold gives no path (null).
/// </summary>
public class SearchPathCreator : ISearchPathCreator
{
    /// <summary>
    /// A link names a parameter by its id, or a menu item or frame by its localization key.
    /// </summary>
    public SearchPath CreateSearchPath(string link, ILayoutElement layoutElement, IConfigurationTranslator translator) =>
        Create(FindByLink(link, layoutElement), layoutElement, translator);

    /// <summary>
    /// A non-zero parameter id wins. Otherwise the step's localization key is looked up as a link,
    /// so a key made only of digits would be read as a parameter id.
    /// </summary>
    public SearchPath CreateSearchPathForGuideStep(DeviceGuideModel guideModel, ILayoutElement layout,
        IConfigurationTranslator translator) =>
        Create(guideModel.ParameterId != 0
            ? FindParameter(guideModel.ParameterId, layout)
            : FindByLink(guideModel.LocalizationKey, layout), layout, translator);

    /// <summary>
    /// Leads to the parameter that the element's visibility depends on.
    /// </summary>
    public SearchPath CreateSearchPathForDisabledTooltip(ILayoutElement layoutElement, IDisablable dependable,
        IConfigurationTranslator translator) =>
        Create(FindParameter(GetControllingParameterId(dependable, layoutElement), layoutElement), layoutElement, translator);

    /// <summary>
    /// Sources are tried in a fixed order: an explicit id, then a delta on the element's own
    /// parameter, then the first id in the visibility expression, then the first component whose
    /// list is named in DependsOnList. For example, parameter 200 with delta "-3" gives 197. The
    /// result is 0 when no source names a parameter.
    /// </summary>
    private static int GetControllingParameterId(IDependable dependable, ILayoutElement layout)
    {
        if (int.TryParse(dependable.VisibilityDependOnId, out var id))
        {
            return id;
        }

        if (int.TryParse(dependable.VisibilityDependOnIdDelta, out var delta))
        {
            return dependable.ParameterId + delta;
        }

        var expression = dependable.VisibilityDependOn ?? dependable.VisibilityDependOnMask;
        if (expression != null)
        {
            // An expression that names no id gives 0 here, and the list rule below is not tried.
            return ParameterDependencyParser.GetDependentIdsByVisibility(expression).FirstOrDefault();
        }

        var listNames = dependable.DependsOnList == null ? [] : ParameterDependencyParser.GetDependentListNamesByVisibility(dependable.DependsOnList);
        return layout.FindAllComponents().FirstOrDefault(c => listNames.Contains(c.ListConfig?.Name))?.ParameterId ?? 0;
    }

    private static SearchPathIds FindByLink(string link, ILayoutElement layout)
    {
        // Any link that parses as an int is taken as a parameter id and is never looked up as a
        // localization key.
        if (int.TryParse(link, out var parameterId))
        {
            return FindParameter(parameterId, layout);
        }

        var menuItems = layout.FindAllElements<MenuItem>().ToList();
        // A menu item's own key is matched before frame keys. A frame key found under several menu
        // items goes to the first of them.
        if (menuItems.Any(menuItem => menuItem.LocalizationKey == link))
        {
            return new SearchPathIds(link);
        }

        var owner = menuItems.FirstOrDefault(menuItem => menuItem.Frames.Any(frame => frame.LocalizationKey == link));
        return owner == null ? null : new SearchPathIds(owner.LocalizationKey, link);
    }

    private static SearchPathIds FindParameter(int parameterId, ILayoutElement layout)
    {
        // The first menu item in layout order wins, and within it the first frame holding the
        // parameter at any depth.
        foreach (var menuItem in layout.FindAllElements<MenuItem>())
        {
            var frame = menuItem.Frames.FirstOrDefault(f => f.FindAllComponents().Any(c => c.ParameterId == parameterId));
            if (frame != null)
            {
                return new SearchPathIds(menuItem.LocalizationKey, frame.LocalizationKey, parameterId);
            }
        }

        return null;
    }

    private static SearchPath Create(SearchPathIds ids, ILayoutElement layout, IConfigurationTranslator translator)
    {
        if (ids == null)
        {
            return null;
        }

        // First throws when no menu item has the key. The ids always come from the same layout
        // passed here, so that menu item exists.
        var menuItem = layout.FindAllElements<MenuItem>().First(m => m.LocalizationKey == ids.MenuItemId);
        var frame = menuItem.Frames.FirstOrDefault(f => f.LocalizationKey == ids.FrameId);
        var components = frame?.FindAllComponents().ToList() ?? [];
        // A parameter id of 0 means the path ends at the frame. ComponentIndex is the position in
        // the frame's flattened component list.
        var component = ids.ParameterId == 0 ? null : components.FirstOrDefault(c => c.ParameterId == ids.ParameterId);

        var searchPath = new SearchPath
        {
            MenuItem = new PathItem { LocalizationKey = menuItem.LocalizationKey, Name = menuItem.Name, Index = menuItem.Index },
            Frame = frame == null ? null : new PathItem { LocalizationKey = frame.LocalizationKey, Name = frame.Name, Index = frame.Index },
            ComponentIndex = component == null ? null : components.IndexOf(component),
            // A component that is not a block's own segment sits inside a group, table or modal.
            IsNested = component != null && !frame.Blocks.SelectMany(b => b.Segments).Any(s => s.Component == component)
        };
        searchPath.Translate(translator);
        return searchPath;
    }
}
