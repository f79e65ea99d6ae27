namespace Configurator.Shared.Spec
{
    /// <summary>
    /// A spec known only by the number the matched layout names; no key string was read or
    /// checked, so it is never valid.
    /// </summary>
    public sealed class SimpleOldKey : IOldKey
    {
        public SimpleOldKey(int specId)
        {
            SpecId = specId;
        }

        public string Description => string.Empty;

        public bool IsValid => false;

        public string KeyString => string.Empty;

        public string Name => string.Empty;

        public int SpecId { get; }
    }
}
