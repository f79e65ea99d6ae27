/*
 * Immutable alert carrying a type, key, title, description and visibility flag.
 */
using Configurator.Shared.Models.Enums;

namespace Configurator.Shared.Models;

public record Alert(Enums.AlertType Type, string Key, string Title,
    string Description, bool Visible);
