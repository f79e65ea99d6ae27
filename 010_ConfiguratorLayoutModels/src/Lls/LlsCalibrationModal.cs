/*
 * Holds the captions of the calibration dialog, each filled from a fixed "Lls_Modal" key.
 */
using Configurator.LayoutModels.Localization;
using Configurator.Shared.Web;

namespace Configurator.LayoutModels.Lls;

public class LlsCalibrationModal : ITranslatable
{
    public string Title { get; set; }
    public string Description { get; set; }
    public string DropdownList { get; set; }
    public string FuelCaption { get; set; }
    public string ValueCaption { get; set; }
    public string AddRowCaption { get; set; }
    public string CancelCaption { get; set; }
    public string CalculateCaption { get; set; }
    public string PolynomialValuesCaption { get; set; }
    public string GoBackCaption { get; set; }
    public string ExportCsvCaption { get; set; }

    /// <summary>
    /// Every caption falls back to "", so a missing translation gives a blank caption rather than
    /// the key. Each call overwrites all captions, discarding any values assigned beforehand. No
    /// LocalizationKey is involved, so the keys are the same for every instance.
    /// </summary>
    public void Translate(IConfigurationTranslator translator)
    {
        Title = translator.GetString("Lls_Modal", "");
        Description = translator.GetString("Lls_Modal (Description)", "");
        DropdownList = translator.GetString("Lls_Modal (DropdownList)", "");
        FuelCaption = translator.GetString("Lls_Modal (FuelCaption)", "");
        ValueCaption = translator.GetString("Lls_Modal (ValueCaption)", "");
        AddRowCaption = translator.GetString("Lls_Modal (AddRowCaption)", "");
        CancelCaption = translator.GetString("Lls_Modal (CancelCaption)", "");
        CalculateCaption = translator.GetString("Lls_Modal (CalculateCaption)", "");
        PolynomialValuesCaption = translator.GetString("Lls_Modal (PolynomialValuesCaption)", "");
        GoBackCaption = translator.GetString("Lls_Modal (GoBackCaption)", "");
        ExportCsvCaption = translator.GetString("Lls_Modal (ExportCsvCaption)", "");
    }
}
