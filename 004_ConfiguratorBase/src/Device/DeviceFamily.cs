namespace Configurator.Base.Device;

/// <summary>
/// Device family a hardware version belongs to. Names that stand for the same family are aliases.
/// </summary>
public enum DeviceFamily
{
    Unknown,
    NotDefined = Unknown,
    FMB,
    GroFamily,
    Gat1Family,
    FMC,
    TMT,
    FMB920,
    FMB140,
    TST110,
    FmBa00,
    FM3X00,
    FMXX4,
    Fmtc,
    Tblock,
    Ecu,
    FmpFotaUpdates,
    FtFamily,
    Ft = FtFamily,
    FT = FtFamily,
    FieldTerminalFamily = FtFamily,
}
