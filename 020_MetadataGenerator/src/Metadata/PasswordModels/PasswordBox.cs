using MetadataGenerator.Base;
using MetadataGenerator.Metadata.ModelBases;

using System.Xml.Serialization;

namespace MetadataGenerator.Metadata.PasswordModels
{
    /// <summary>
    /// Класс для компонета <b>PasswordBox</b>
    /// </summary>
    public class PasswordBox : Component
    {
    }
}
