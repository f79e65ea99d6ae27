/*
 * Contract for elements that carry an AvlId, a read-only ParameterId and a Name.
 */
namespace Configurator.LayoutModels;

public interface IWithAvlId
{
    public int AvlId { get; set; }
    public int ParameterId { get; }
    public string Name { get; set; }
}
