/*
 * Plain mutable key record: name, numeric id, description and a registered flag.
 */
namespace Configurator.Shared.RegistryService
{
    public class SpecIdKey
    {
        public string Name { get; set; }
        public int Id { get; set; }
        public string Description { get; set; }

        public bool Registered { get; set; }
    }
}
