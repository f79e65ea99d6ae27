namespace Tms.Protobuf
{
    /// <summary>
    /// 006's IStatusUpdateService and IBluetoothUpdateService import this namespace but use none of
    /// its types; this type keeps the namespace present.
    /// </summary>
    internal static class NamespaceHolder
    {
    }
}
