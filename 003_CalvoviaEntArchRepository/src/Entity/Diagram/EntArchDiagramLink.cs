using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;

namespace Calvovia.EntArch.Repository.Entity.Diagram;

/// <summary>
/// A connector shown on a diagram, with the geometry and path of its line.
/// </summary>
public class EntArchDiagramLink : EntArchDiagramEntity, ICloneable
{
    #region Properties

    public string? Geometry { get; set; } = null;
    public string? Path { get; set; } = null;
    public string? Style { get; set; } = null;
    public LineStyle LineStyle { get; set; }
    public int LineColor { get; set; } = -1;
    public int LineWidth { get; set; }
    public bool HiddenLabels { get; set; }
    public bool IsHidden { get; set; }
    public bool SuppressSegment { get; set; }
    public string? SourceInstanceUID { get; set; } = null;
    public string? TargetInstanceUID { get; set; } = null;

    /// <summary>
    /// Edge, end shifts and labels parsed from Geometry.
    /// </summary>
    public Geometry ParseGeometry => new(Geometry);

    /// <summary>
    /// Bend points parsed from Path.
    /// </summary>
    public LinkPath ParsePath => new(Path);

    public int ConnectorID { get; set; }

    private EntArchConnector? _connector;

    /// <summary>
    /// The connector shown; loaded by ConnectorID, again whenever ConnectorID no longer matches it.
    /// </summary>
    public EntArchConnector Connector
    {
        get
        {
            if ((_connector == null || _connector.Id != ConnectorID) && Repository != null)
                _connector = Repository.GetConnectorAsync(ConnectorID).Result;
            return _connector!;
        }
        set
        {
            _connector = value;
            ConnectorID = value.Id;
        }
    }

    #endregion

    #region Constructors

    public EntArchDiagramLink(EntArchDiagram diagram, EntArchConnector connector) : this(null, null, diagram, connector) { }

    public EntArchDiagramLink(IEntArchRepo? repository, object? self, EntArchDiagram? diagram, EntArchConnector? connector)
        : base(repository, self, diagram)
    {
        if (connector != null) Connector = connector;
    }

    #endregion

    #region Common

    /// <summary>
    /// A detached copy showing the same connector.
    /// </summary>
    public object Clone()
    {
        var clone = (EntArchDiagramLink)MemberwiseClone();
        clone.Self = null;
        clone.Repository = null;
        clone.Parent = null;
        clone.DiagramID = 0;
        clone.Id = 0;
        return clone;
    }

    public override string ToString() => $"DiagramLink: {ConnectorID} on {DiagramID} <{Id}>";

    public override Task<string> UpdateAsync() => Repository.UpdateAsync(this);

    public override Task<string> DeleteAsync() => Parent!.InternalRemoveAsync(this);

    #endregion
}
