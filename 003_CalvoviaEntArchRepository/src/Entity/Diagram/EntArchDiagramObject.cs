/*
 * Records where and how one element appears on a diagram: its bounds, sequence, style, font and
 * colour overrides, and its display flags. The Element property resolves the shown element through
 * the repository by ElementID, reloading it whenever ElementID changes, and setting Element keeps
 * both in step. Clone gives a detached copy that still points at the same element, and deletion
 * goes through the owning diagram so its cached object list stays current.
 */
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;

namespace Calvovia.EntArch.Repository.Entity.Diagram;

/// <summary>
/// An element shown on a diagram. As in the host tool, Top and Bottom are stored negative.
/// </summary>
public class EntArchDiagramObject : EntArchDiagramEntity, ICloneable
{
    #region Properties

    public int Left { get; set; }
    /// <summary>
    /// With the stored negatives, Top -100 and Bottom -150 describe a box 50 units high.
    /// </summary>
    public int Top { get; set; }
    public int Right { get; set; }
    public int Bottom { get; set; }
    public int Sequence { get; set; }
    public string Style { get; set; } = "";
    public string? InstanceGuid { get; set; } = null;

    /// <summary>
    /// These colour and width values start at -1 rather than 0 on a new object.
    /// </summary>
    public int BackgroundColor { get; set; } = -1;
    public int BorderColor { get; set; } = -1;
    public int BorderLineWidth { get; set; } = -1;
    public int FontColor { get; set; } = -1;
    public string? FontName { get; set; } = null;
    public int FontSize { get; set; }
    public bool FontBold { get; set; }
    public bool FontItalic { get; set; }
    public bool FontUnderline { get; set; }
    public string? FeatureStereotypesToHide { get; set; } = null;
    /// <summary>
    /// IsSelectable starts true, while every Show flag below starts false.
    /// </summary>
    public bool IsSelectable { get; set; } = true;

    public bool ShowComposedDiagram { get; set; }
    public bool ShowConstraints { get; set; }
    public bool ShowFormattedNotes { get; set; }
    public bool ShowFullyQualifiedTags { get; set; }
    public bool ShowInheritedAttributes { get; set; }
    public bool ShowInheritedConstraints { get; set; }
    public bool ShowInheritedOperations { get; set; }
    public bool ShowInheritedResponsibilities { get; set; }
    public bool ShowInheritedTags { get; set; }
    public bool ShowNotes { get; set; }
    public bool ShowPackageAttributes { get; set; }
    public bool ShowPackageOperations { get; set; }
    public bool ShowPortType { get; set; }
    public bool ShowPrivateAttributes { get; set; }
    public bool ShowPrivateOperations { get; set; }
    public bool ShowProtectedAttributes { get; set; }
    public bool ShowProtectedOperations { get; set; }
    public bool ShowPublicAttributes { get; set; }
    public bool ShowPublicOperations { get; set; }
    public bool ShowResponsibilities { get; set; }
    public bool ShowRunstates { get; set; }
    public bool ShowStructuredCompartments { get; set; }
    public bool ShowTags { get; set; }

    public int ElementID { get; set; }

    private EntArchElement? _element;

    /// <summary>
    /// The element shown; loaded by ElementID, again whenever ElementID no longer matches it.
    /// </summary>
    public EntArchElement Element
    {
        get
        {
            // The element reloads when nothing is cached or the cached Id differs, so writing
            // ElementID alone switches the element; Result blocks on the async call.
            if (_element == null || _element.Id != ElementID) _element = Repository.GetElementAsync(ElementID).Result;
            return _element;
        }
        set
        {
            _element = value;
            // Copying the element's Id into ElementID lets the getter's Id check keep using this
            // cached element instead of fetching it again.
            ElementID = value.Id;
        }
    }

    #endregion

    #region Constructors

    public EntArchDiagramObject(EntArchDiagram diagram, EntArchElement element) : this(null, null, diagram, element) { }

    public EntArchDiagramObject(IEntArchRepo? repository, object? self, EntArchDiagram? diagram, EntArchElement? element)
        : base(repository, self, diagram)
    {
        // A null element leaves ElementID at 0 and nothing cached, so the first read of Element
        // fetches id 0.
        if (element != null) Element = element;
    }

    #endregion

    #region Common

    /// <summary>
    /// A detached copy showing the same element.
    /// </summary>
    public object Clone()
    {
        // The copy shares the cached _element, and ElementID still matches it, so its Element
        // getter returns that element without any repository call even though Repository is null.
        var clone = (EntArchDiagramObject)MemberwiseClone();
        clone.Self = null;
        clone.Repository = null;
        clone.Parent = null;
        clone.DiagramID = 0;
        clone.Id = 0;
        clone.InstanceGuid = null;
        return clone;
    }

    public override string ToString() => $"DiagramObject: {ElementID} on {DiagramID} <{Id}>";

    public override Task<string> UpdateAsync() => Repository.UpdateAsync(this);

    /// <summary>
    /// Removal goes through the parent diagram so its cached object list drops this entry as well;
    /// Parent must be set.
    /// </summary>
    public override Task<string> DeleteAsync() => Parent!.InternalRemoveAsync(this);

    #endregion
}
