/*
 * Maps rows from the EF table types into repository entities, with one Pull extension per row
 * type. Each Pull hands the repository, the row and any parent entity to the entity's constructor.
 * An object initializer then copies the columns onto properties, so these values are set after the
 * constructor runs. Most nullable text columns become empty strings, nullable ids become 0, and
 * the ValueToBool helpers turn flag columns into booleans. Where a parent object is optional, the
 * id pointing to it is still read from the row.
 */
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Repository.Entity._Extensions;
using Calvovia.EntArch.Repository.Repository.EF.DbSets;
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Operation;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Repository.EF.Core;
using TAttribute = Calvovia.EntArch.Repository.Repository.EF.DbSets.TAttribute;

namespace Calvovia.EntArch.Repository.Repository.EF.PullPush;

internal static class EFPullPush
{
    #region Values to bools
    /// <summary>
    /// Converts a nullable integer value to a boolean value indicating if it is not 0
    /// </summary>
    /// <param name="value">The nullable integer value to convert</param>
    /// <returns>True if the value is not null and is not 0, otherwise false</returns>
    private static bool ValueToBool(this int? value) => value.HasValue && value.Value != 0;

    /// <summary>
    /// Converts a string value to a boolean value
    /// </summary>
    /// <param name="value">The string value to be converted</param>
    /// <returns>True if the string value is "1", otherwise false</returns>
    private static bool ValueToBool(this string value) => value == "1";
    #endregion

    #region Pull
    #region Diagram
    /// <summary>
    /// Even without the diagram and connector objects, the link carries both DiagramID and
    /// ConnectorID from the row; Id takes the row's InstanceId.
    /// </summary>
    internal static EntArchDiagramLink Pull(this TDiagramLinks diagramLink, EntArchRepoEF entArchRepo, EntArchDiagram? diagram = null, EntArchConnector? connector = null) => new(entArchRepo, diagramLink, diagram, connector)
    {
        ConnectorID = diagramLink.ConnectorId,
        Id = diagramLink.InstanceId,
        DiagramID = diagramLink.DiagramId
    };
    
    /// <summary>
    /// ObjectID becomes ElementID and InstanceID becomes Id; a null ObjectStyle yields an empty
    /// Style rather than null.
    /// </summary>
    internal static EntArchDiagramObject Pull(this TDiagramObjects diagramObject, EntArchRepoEF entArchRepo, EntArchDiagram? diagram = null, EntArchElement? element = null) => new(entArchRepo, diagramObject, diagram, element)
    {
        ElementID = diagramObject.ObjectID,
        Id = diagramObject.InstanceID,
        DiagramID = diagramObject.DiagramID,
        Style = diagramObject.ObjectStyle ?? string.Empty
    };
    #endregion

    #region Attribute
    /// <summary>
    /// The owning attribute is required, yet ParentId is still taken from the row's ElementID
    /// column; every nullable text column falls back to an empty string.
    /// </summary>
    internal static EntArchAttributeTaggedValue Pull(this TAttributeTag taggedValue, EntArchRepoEF entArchRepo, EntArchAttribute parent)
    => new(entArchRepo, taggedValue, parent)
    {
        Id = taggedValue.PropertyID,
        Guid = taggedValue.EaGuid ?? string.Empty,
        Name = taggedValue.Property ?? string.Empty,
        Notes = taggedValue.Notes ?? string.Empty,
        Value = taggedValue.TagValue ?? string.Empty,
        ParentId = taggedValue.ElementID
    };

    /// <summary>
    /// ParentId comes from ObjectID even when parent is null; AllowDuplicates goes through
    /// ValueToBool, so a missing value reads as false.
    /// </summary>
    internal static EntArchAttribute Pull(this TAttribute attribute, EntArchRepoEF entArchRepo, EntArchElement? parent = null)
    => new(entArchRepo, attribute, parent)
    {
        ParentId = attribute.ObjectID,
        Id = attribute.AttributeID,
        Guid = attribute.AttributeGUID ?? string.Empty,
        Name = attribute.Name ?? string.Empty,
        Type = attribute.Type ?? string.Empty,
        Stereotype = attribute.Stereotype ?? string.Empty,
        Notes = attribute.Notes ?? string.Empty,
        AllowDuplicates = attribute.AllowDuplicates.ValueToBool(),
        Container = attribute.Container ?? string.Empty,
        Containment = attribute.Containment ?? string.Empty,
        Default = attribute.Default ?? string.Empty
    };
    #endregion

    #region Connector
    /// <summary>
    /// Takes no parent; StartId and EndId hold the two end object ids. A null DiagramId becomes 0,
    /// a null Direction or Stereotype becomes "", and Type and Guid are copied as they are.
    /// </summary>
    internal static EntArchConnector Pull(this TConnector connector, EntArchRepoEF entArchRepo)
    => new(entArchRepo, connector)
    {
        StartId = connector.Start_ObjectID,
        EndId = connector.End_ObjectID,
        Id = connector.ConnectorId,
        DiagramId = connector.DiagramId.GetValueOrDefault(),
        Type = connector.Connector_Type,
        Direction = connector.Direction ?? "",
        Guid = connector.Ea_Guid,
        Stereotype = connector.Stereotype ?? ""
    };
    #endregion

    #region Diagram
    /// <summary>
    /// The parent may be any branch entity; a null ParentID becomes 0, and Name is the only text
    /// column given an empty-string default.
    /// </summary>
    internal static EntArchDiagram Pull(this TDiagram diagram, EntArchRepoEF entArchRepo, EntArchBranchEntity? parent = null)
    => new(entArchRepo, diagram, parent)
    {
        Id = diagram.DiagramID,
        Type = diagram.Type,
        ParentId = diagram.ParentID.GetValueOrDefault(),
        Guid = diagram.DiagramGUID,
        Name = diagram.Name ?? string.Empty
    };
    #endregion

    #region Element
    /// <summary>
    /// Nullable columns mostly default to empty strings, 0 or the property's default value, while
    /// Guid, Notes and Stereotype are copied unchanged. Flag columns pass through ValueToBool, so
    /// null reads as false. Visibility uses FromName: a null or empty column gives Public, but a
    /// name matching no Visibility member throws ArgumentException out of this Pull.
    /// </summary>
    internal static EntArchElement Pull(this TObject element, EntArchRepoEF entArchRepo, EntArchBranchEntity? parent = null)
    => new(entArchRepo, element, parent)
    {
        ParentId = element.ParentID.GetValueOrDefault(),
        Name = element.Name ?? string.Empty,
        Type = element.Type ?? string.Empty,
        Id = element.ObjectID,
        Guid = element.ObjectGUID,
        Notes = element.Note,
        Stereotype = element.Stereotype,
        Abstract = element.Abstract.ValueToBool(),
        ActionFlags = element.ActionFlags ?? string.Empty,
        Alias = element.Alias ?? string.Empty,
        Author = element.Author ?? string.Empty,
        ClassifierID = element.Classifier ?? 0,
        ClassifierGuid = element.Classifier_guid ?? string.Empty,
        Complexity = element.Complexity ?? string.Empty,
        Created = element.CreatedDate ?? default,
        EventFlags = element.EventFlags ?? string.Empty,
        GenFile = element.GenFile ?? string.Empty,
        Genlinks = element.GenLinks ?? string.Empty,
        GenType = element.GenType ?? string.Empty,
        Header1 = element.Header1 ?? string.Empty,
        Header2 = element.Header2 ?? string.Empty,
        IsActive = element.IsActive.ValueToBool(),
        IsLeaf = element.IsLeaf.ValueToBool(),
        IsRoot = element.IsRoot.ValueToBool(),
        IsSpec = element.IsSpec.ValueToBool(),
        Modified = element.ModifiedDate ?? default,
        Multiplicity = element.Multiplicity ?? string.Empty,
        PackageId = element.PackageID,
        Persistence = element.Persistence ?? string.Empty,
        Phase = element.Phase ?? string.Empty,
        RunState = element.RunState ?? string.Empty,
        Status = element.Status ?? string.Empty,
        StyleEx = element.StyleEx ?? string.Empty,
        TreePos = element.Tpos ?? 0,
        Version = element.Version ?? string.Empty,
        Visibility = VisibilityConverter.FromName(element.Visibility),

    };
    #endregion

    #region Operation
    /// <summary>
    /// ParentId is the owning object's ObjectID; only a null Type is replaced by an empty string.
    /// </summary>
    internal static EntArchOperation Pull(this TOperation operation, EntArchRepoEF entArchRepo, EntArchElement? parent = null)
    => new(entArchRepo, operation, parent)
    {
        Id = operation.OperationID,
        Guid = operation.OperationGUID,
        ParentId = operation.ObjectID,
        Name = operation.Name,
        Type = operation.Type ?? string.Empty
    };

    /// <summary>
    /// The owning operation is required; ParentId comes from the row's OperationID, and Name and
    /// Guid get no null defaults.
    /// </summary>
    internal static EntArchParameter Pull(this TOperationParams parameter, EntArchRepoEF entArchRepo, EntArchOperation parent)
    => new(entArchRepo, parameter, parent)
    {
        ParentId = parameter.OperationID,
        Name = parameter.Name,
        Guid = parameter.ParamGuid
    };
    #endregion

    #region Package
    /// <summary>
    /// Id and Guid come from the package row, while Type, Name and ParentId come from the paired
    /// element row, where a null ParentID becomes 0; both rows in the pair are dereferenced.
    /// </summary>
    internal static EntArchPackage Pull(this PackageElementPair pair, EntArchRepoEF entArchRepo, EntArchPackage? parent = null)
        => new(entArchRepo, pair, parent)
        {
            Id = pair.Package.PackageID,
            Type = pair.Element.Type ?? string.Empty,
            ParentId = pair.Element.ParentID ?? 0,
            Guid = pair.Package.PackageGUID,
            Name = pair.Element.Name ?? string.Empty
        };
    #endregion

    /// <summary>
    /// Pairs a package with its corresponding element
    /// </summary>
    internal record PackageElementPair(TPackage Package, TObject Element);
    
    #endregion Pull
}
