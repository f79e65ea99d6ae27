/*
 * Holds UI text strings in three layered classes. TranslationLlsPart has captions for a
 * calibration table screen, and TranslationListPart adds list management, import/export and save
 * messages. Translation adds an id, caption, description, tooltip and modal texts, so one
 * Translation object carries every field of all three. No string is initialized, so any text not
 * filled in is null.
 */
namespace Configurator.Shared.Models
{
    public class Translation : TranslationListPart
    {
        /// <summary>
        /// A string id, unlike the int ids of the other models; it has no default and starts null.
        /// </summary>
        public string Id { get; set; }
        public string Caption { get; set; }
        public string Description { get; set; }
        public string Tooltip { get; set; }
        public string Button { get; set; }

        public string ModalName { get; set; }
        public string SaveCaption { get; set; }
        public string CancelCaption { get; set; }
    }

    public class TranslationListPart : TranslationLlsPart
    {
        public string AddCaption { get; set; }
        public string ManageCaption { get; set; }
        public string ItemLabel { get; set; }
        public string AddBtnCaption { get; set; }
        public string AddBtnTooltip { get; set; }
        public string ClearAllCaption { get; set; }
        public string ImportTooltip { get; set; }
        public string ExportTooltip { get; set; }
        /// <summary>
        /// Success and failure texts come in pairs for import, export and save, so each outcome has
        /// its own message.
        /// </summary>
        public string ImportSuccess { get; set; }
        public string ImportFailed { get; set; }
        public string ExportSuccess { get; set; }
        public string ExportFailed { get; set; }
        public string SaveSuccess { get; set; }
        public string SaveFailed { get; set; }
    }

    public class TranslationLlsPart
    {
        public string Title { get; set; }
        public string DropdownList { get; set; }
        public string FuelCaption { get; set; }
        public string ValueCaption { get; set; }
        public string AddRowCaption { get; set; }
        public string CalculateCaption { get; set; }
        public string PolynomialValuesCaption { get; set; }
        public string GoBackCaption { get; set; }
        public string ExportCsvCaption { get; set; }
        public string CalibrateBtnCaption { get; set; }
    }
}
