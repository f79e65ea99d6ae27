using System.Net;

namespace Configurator.Shared.Models.Response;

/// <summary>
/// A reply that carries the HTTP status the caller should answer with.
/// </summary>
public class StatusResponse<T>
{
    public StatusResponse(HttpStatusCode status, T value)
    {
        Status = status;
        Value = value;
    }

    public HttpStatusCode Status { get; }

    public T Value { get; }
}
