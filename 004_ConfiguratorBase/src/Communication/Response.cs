using System.Text;

namespace Configurator.Base.Communication;

/// <summary>
/// The bytes a device sent back for one request; Text reads them as ASCII.
/// </summary>
public class Response
{
    public static readonly Response Empty = new(Array.Empty<byte>());

    public Response(byte[] bytes)
    {
        Bytes = bytes ?? throw new ArgumentNullException(nameof(bytes));
    }

    public byte[] Bytes { get; }

    public string Text => Encoding.ASCII.GetString(Bytes);
}
