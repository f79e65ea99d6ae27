using System;

namespace Configurator.Shared.Models;

/// <summary>
/// One user session; configurations refer to it by Id and Guid.
/// </summary>
public class Session
{
    public int Id { get; set; }

    public Guid Guid { get; set; }
}
