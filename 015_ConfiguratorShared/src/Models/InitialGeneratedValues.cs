/*
 * Carries the starting visibility states and bindable list contents for a generated layout, with
 * each list's items grouped under its ListName.
 */
using System.Collections.Generic;
using Configurator.LayoutModels.List;
using Configurator.ParameterEditor.Models.Response;

namespace Configurator.Shared.Models
{
    public class InitialGeneratedValues
    {
        public List<Visibility>? Visibilities { get; set; }
        public List<InitialBindableListValues>? BindableLists { get; set; }
    }

    public class InitialBindableListValues
    {
        public string ListName { get; set; } = null!;
        /// <summary>
        /// Starts empty, so a list with no items reads as [] rather than null.
        /// </summary>
        public List<ListValue> Items { get; set; } = new();
    }
}
