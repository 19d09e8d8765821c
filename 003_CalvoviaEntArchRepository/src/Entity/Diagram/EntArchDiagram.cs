/*
 * Holds a diagram's stored properties and resolves, through the repository, its package, its
 * parent and the objects and links it shows. The package and both child lists are fetched lazily
 * and cached; the list getters refetch only when force is passed, and InsertAsync and the internal
 * removes keep the cached lists in step with each repository call. Clone produces a detached copy
 * whose identity and repository state are cleared, and DeleteAsync routes removal through an
 * owning element or package so that owner can update its own records.
 */
using System.Collections;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;

namespace Calvovia.EntArch.Repository.Entity.Diagram;

/// <summary>
/// A diagram owned by a package (ParentId 0) or by an element (ParentId is the element's id).
/// Its objects and links are loaded on first access and kept, so a detached copy can hold the
/// objects inserted into it until it is inserted itself.
/// </summary>
public class EntArchDiagram : EntArchBranchEntity, ICloneable
{
    #region Properties

    public string? Author { get; set; } = null;
    public DateTime CreatedDate { get; set; }
    public DateTime ModifiedDate { get; set; }
    public int Cx { get; set; }
    public int Cy { get; set; }
    public string ExtendedStyle { get; set; } = "";
    public string? FilterElements { get; set; } = null;
    public bool HighlightImports { get; set; }
    public bool IsLocked { get; set; }
    public string MetaType { get; set; } = "";
    public string? Orientation { get; set; } = null;
    public int PageHeight { get; set; }
    public int PageWidth { get; set; }
    public int Scale { get; set; } = 100;
    public bool ShowDetails { get; set; }
    public bool ShowPackageContents { get; set; }
    /// <summary>
    /// All three visibility flags start true, so a new diagram shows private, protected and public
    /// members unless they are turned off.
    /// </summary>
    public bool ShowPrivate { get; set; } = true;
    public bool ShowProtected { get; set; } = true;
    public bool ShowPublic { get; set; } = true;
    public string StyleEx { get; set; } = "";
    public string? Swimlanes { get; set; } = null;
    public string? Version { get; set; } = null;

    private EntArchPackage? _package;

    public int PackageId { get; set; }

    /// <summary>
    /// The package the diagram lies in; loaded from PackageId on first access.
    /// </summary>
    public EntArchPackage Package
    {
        get
        {
            // Blocks on the async repository call with Result; the fetched package is kept until
            // the setter replaces it.
            if (_package == null) _package = Repository.GetPackageAsync(PackageId).Result;
            return _package;
        }
        set
        {
            _package = value;
            // Setting the package also sets PackageId, so the id and the cached package stay in
            // agreement.
            PackageId = value.Id;
        }
    }

    private List<EntArchDiagramObject>? _diagramObjects;
    private List<(EntArchConnector Connector, EntArchDiagramLink DiagramLink)>? _diagramLinks;

    #endregion

    #region Constructors

    public EntArchDiagram(IEntArchRepo? repository = null, object? self = null) : base(repository, self) { }

    public EntArchDiagram(IEntArchRepo repository, object self, EntArchBranchEntity? parent) : base(repository, self, parent) { }

    #endregion

    #region Parent

    /// <summary>
    /// ParentId 0 marks a diagram that lies directly in its package.
    /// </summary>
    protected override EntArchBranchEntity GetParent()
    {
        // ParentId 0 means the diagram sits directly under its package, so the parent is the
        // package; any other value names the owning element, fetched from the repository each time
        // GetParent runs.
        if (ParentId == 0)
        {
            Parent = Package;
            return Parent;
        }
        Parent = Repository.GetElementAsync(ParentId).Result;
        return Parent;
    }

    protected override void SetParent(EntArchBranchEntity parent)
    {
        if (parent is EntArchPackage eap)
        {
            // A package parent is stored with ParentId 0 and also becomes Package, which is
            // exactly what GetParent reads back for ParentId 0; every other parent goes through
            // the base.
            this.parent = parent;
            ParentId = 0;
            Package = eap;
            return;
        }
        base.SetParent(parent);
    }

    #endregion

    #region Children

    public async Task<IEnumerable<EntArchDiagramObject>> GetDiagramObjectsAsync(bool force = false)
    {
        // The list is fetched once and reused until force is passed. With no repository, as on a
        // Clone, it starts empty so inserted objects can still be collected.
        if (_diagramObjects == null || force)
            _diagramObjects = Repository == null ? [] : (await Repository.GetDiagramObjectsAsync(this)).ToList();
        return _diagramObjects;
    }

    public async Task<IEnumerable<(EntArchConnector Connector, EntArchDiagramLink DiagramLink)>> GetDiagramLinksAsync(bool force = false)
    {
        if (_diagramLinks == null || force)
            _diagramLinks = Repository == null ? [] : (await Repository.GetDiagramLinksAsync(this)).ToList();
        return _diagramLinks;
    }

    public async Task<string> InsertAsync(EntArchDiagramObject entity)
    {
        var error = await ProtectedInsertAsync(entity);
        // The cache gains the object only when the insert returned no error, the list has already
        // been loaded, and it does not hold the object yet, so repeating an insert adds no
        // duplicate.
        if (error == null && _diagramObjects != null && !_diagramObjects.Contains(entity)) _diagramObjects.Add(entity);
        return error;
    }

    public async Task<string> InsertAsync(EntArchDiagramLink entity)
    {
        var error = await ProtectedInsertAsync(entity);
        // Duplicates are detected by the link object itself; the stored pair takes the link's
        // Connector, whose getter may load it from the repository.
        if (error == null && _diagramLinks != null && !_diagramLinks.Any(x => x.DiagramLink == entity)) _diagramLinks.Add((entity.Connector, entity));
        return error;
    }

    internal async Task<string> InternalRemoveAsync(EntArchDiagramObject entity)
    {
        var error = await ProtectedRemoveAsync(entity);
        // The cached entry is dropped even when the repository reported an error, unlike
        // insertion, which needs success.
        _diagramObjects?.Remove(entity);
        return error;
    }

    internal async Task<string> InternalRemoveAsync(EntArchDiagramLink entity)
    {
        var error = await ProtectedRemoveAsync(entity);
        // RemoveAll drops every cached pair holding this link, not just the first.
        _diagramLinks?.RemoveAll(x => x.DiagramLink == entity);
        return error;
    }

    #endregion

    #region Common

    /// <summary>
    /// A detached copy: no repository, parent, id or guid, and no objects or links until some are
    /// inserted into it.
    /// </summary>
    public object Clone()
    {
        // MemberwiseClone copies every field, so the identity fields are cleared afterwards and
        // both child caches reset.
        var clone = (EntArchDiagram)MemberwiseClone();
        clone.Self = null;
        clone.Repository = null;
        clone.ParentId = 0;
        clone.Parent = null;
        clone.PackageId = 0;
        clone.Id = 0;
        clone.Guid = null;
        // With the caches null and Repository null, the copy's list getters return fresh empty
        // lists rather than the original's.
        clone._diagramObjects = null;
        clone._diagramLinks = null;
        return clone;
    }

    public override Task<string> UpdateAsync() => Repository.UpdateAsync(this);

    /// <summary>
    /// An element or package parent removes the diagram through its own InternalRemoveAsync; any
    /// other parent falls through to deleting directly in the repository.
    /// </summary>
    public override Task<string> DeleteAsync() => Parent switch
    {
        EntArchElement element => element.InternalRemoveAsync(this),
        EntArchPackage package => package.InternalRemoveAsync(this),
        _ => Repository.DeleteAsync(this)
    };

    #endregion
}
