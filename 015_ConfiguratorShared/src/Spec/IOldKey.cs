/*
 * Read-only key data: its string, name, description, spec id and validity flag.
 */
namespace Configurator.Shared.Spec
{
    public interface IOldKey
    {
        string Description { get; }

        bool IsValid { get; }

        string KeyString { get; }

        string Name { get; }

        int SpecId { get; }
    }
}
