/*
 * A calibration component read with fixed translation keys for title, description and button
 * caption. It translates its modal too.
 */
using Configurator.Shared.Web;

namespace Configurator.LayoutModels.Lls;

public class LlsCalibration : Component
{
    public string Title { get; set; }
    public string CalibrateBtnCaption { get; set; }
    public LlsInformation LlsInfo { get; set; }

    public override void Translate(IConfigurationTranslator translator)
    {
        Title = translator.GetString("LlsCalibration");
        Description = translator.GetString("LlsCalibration (Description)", "");
        CalibrateBtnCaption = translator.GetString("LlsCalibration (CalibrateBtnCaption)", "");
        Modal.Translate(translator);
        // The base call runs last and does not touch Description, so the description set above
        // survives.
        base.Translate(translator);
    }

    public LlsCalibrationModal Modal { get; set; } = new LlsCalibrationModal();
}
