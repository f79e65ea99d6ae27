/*
 * An id and name pair, set once through the constructor and read-only afterwards.
 */
namespace Configurator.LayoutModels.Lls;

public class LlsSensor
{
    public LlsSensor(int id, string name)
    {
        Id = id;
        Name = name;
    }
    
    public int Id { get; }
    
    public string Name { get; }
}
