using System.Collections.Generic;
using Configurator.Shared.Web;

namespace Configurator.LayoutModels.List;

public enum ListFeature
{
    /// <summary>
    /// Zero is the default value of an uninitialized ListFeature.
    /// </summary>
    None        = 0,
    IBeacon     = 1,
    Eddystone   = 2,
    Unioversal  = 3
}
