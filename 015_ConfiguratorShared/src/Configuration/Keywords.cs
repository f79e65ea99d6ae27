namespace Configurator.Shared.Configuration;

/// <summary>
/// Parameter ids of the device keywords a layout's password boxes may hold. 10 is the save
/// keyword; the recovery keyword's id is not stated anywhere here, so 11 stands for it.
/// </summary>
public enum Keywords
{
    NoKeyWord = 0,
    SaveKeyWord = 10,
    RecoveryKeyWord = 11
}
