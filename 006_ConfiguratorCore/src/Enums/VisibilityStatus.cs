/*
 * Visible is value 0 and the default, and Collapsed and Hidden follow as 1 and 2.
 */
namespace Configurator.Core.Enums;

public enum VisibilityStatus
{
    Visible,
    Collapsed,
    Hidden
}
