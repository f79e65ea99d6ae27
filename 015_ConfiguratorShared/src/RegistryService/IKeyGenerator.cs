/*
 * Converts a SpecIdKey to its string form and back.
 */
namespace Configurator.Shared.RegistryService
{
    public interface IKeyGenerator
    {
        string GenerateKey(SpecIdKey key);

        SpecIdKey ResolveKey(string specKey);
    }
}
