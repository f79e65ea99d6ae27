namespace Configurator.Shared.Models.LayoutModel.Columns;

/// <summary>
/// Marks a block whose table the client draws with the IO columns; its presence is the message.
/// </summary>
public class IoColumnLocalization
{
}
