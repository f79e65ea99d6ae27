/*
 * Counts enabled against total I/O items; PriorityParameterIds stays null unless set.
 */
using System.Collections.Generic;

namespace Configurator.Shared.Models
{
    public class IoItemStatus
    {
        public int EnabledCount { get; set; }
        public int TotalCount { get; set; }
        public IEnumerable<int> PriorityParameterIds { get; set; }
    }
}
