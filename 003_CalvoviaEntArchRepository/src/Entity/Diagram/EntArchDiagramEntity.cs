using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.Have;

namespace Calvovia.EntArch.Repository.Entity.Diagram;

/// <summary>
/// Base of what a diagram holds: its objects and its links. The parent is always the diagram, and
/// DiagramID follows it.
/// </summary>
public abstract class EntArchDiagramEntity : EntArchLeafEntity, IHaveId
{
    public int Id { get; set; }

    public int DiagramID { get; set; }

    public new EntArchDiagram? Parent
    {
        get => (EntArchDiagram?)base.Parent;
        set => base.Parent = value;
    }

    protected EntArchDiagramEntity(IEntArchRepo? repository, object? self, EntArchDiagram? diagram)
        : base(repository, self, diagram!)
    {
    }

    protected override EntArchBranchEntity GetParent()
    {
        Parent = Repository.GetDiagramAsync(DiagramID).Result;
        return Parent!;
    }

    protected override void SetParent(EntArchBranchEntity parent)
    {
        base.SetParent(parent);
        DiagramID = parent.Id;
    }
}
