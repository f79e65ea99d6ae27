/*
 * Feature kinds for list values. None aliases No, so both equal 0 and compare equal.
 */
using System.Collections.Generic;
using Configurator.Shared.Web;

namespace Configurator.LayoutModels.List;

public enum ListFeature
{
    No = 0,
    Entity = 1,
    File = 2,
    Code = 3,
    Other = 4,
    BluetoothSensor = 5,

    None        = No,
    IBeacon     = 6,
    Eddystone   = 7,
    Unioversal  = 8
}
