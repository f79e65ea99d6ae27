/*
 * Collects, for every layout component whose list configuration is bindable, that list's name and
 * items as an InitialBindableListValues entry, in the order FindAllComponents returns them.
 * Components without a list configuration are skipped, and a layout with none yields an empty
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using Configurator.Shared.Models.LayoutModel;
using Configurator.Shared.Models;
using Configurator.LayoutModels.List;
using Configurator.LayoutModels;
using Configurator.LayoutModels.Extensions;

namespace Configurator.Core.LayoutModification;

public static class InitialListValueGenerator
{
    public static List<InitialBindableListValues> Generate(Layout layout)
    {
        List<InitialBindableListValues> initialValues = [];
        
        IEnumerable<ListConfiguration> listConfigs = layout.FindAllComponents()
                                                               .Where(x => x.ListConfig is not null && x.ListConfig.IsBindable)
                                                               .Select(c => c.ListConfig);

        foreach (ListConfiguration listConfig in listConfigs)
        {
            initialValues.Add(new InitialBindableListValues { ListName = listConfig.Name, Items = listConfig.Items });
        }

        return initialValues;
    }
}
