/*
 * Converts between the Entity Framework row types (the T-prefixed tables) and the repository's
 * EntArch entity objects, mostly through three methods per table. Pull builds an entity from a row
 * read from the database, passing the repository, the row and an optional parent to the entity's
 * constructor and filling its properties from the columns, with most null columns turned into
 * empty text, zero or a fixed default. Push takes the row from the entity's Self, throwing
 * InvalidOperationException when there is none, overwrites its columns from the entity and returns
 * that same row object. Put builds a new row for insertion and never reads Self. Flags are stored
 * as 0/1 numbers, "1"/"0" text or '1'/'0' characters depending on the column, and the small
 * helpers at the top turn numeric and textual columns into booleans and integers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Repository.Entity._Extensions;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Extensions.XRef;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Repository.EF.Core;
using Calvovia.EntArch.Repository.Repository.EF.DbSets;
using EaObnorixT3.Models.Repository;
using EntArchAttribute = Calvovia.EntArch.Repository.Entity.Attribute.EntArchAttribute;
using EntArchAttributeConstraint = Calvovia.EntArch.Repository.Entity.Attribute.EntArchAttributeConstraint;
using EntArchAttributeTaggedValue = Calvovia.EntArch.Repository.Entity.Attribute.EntArchAttributeTaggedValue;
using EntArchConnector = Calvovia.EntArch.Repository.Entity.Connector.EntArchConnector;
using EntArchConnectorConstraint = Calvovia.EntArch.Repository.Entity.Connector.EntArchConnectorConstraint;
using EntArchConnectorTaggedValue = Calvovia.EntArch.Repository.Entity.Connector.EntArchConnectorTaggedValue;
using EntArchDiagram = Calvovia.EntArch.Repository.Entity.Diagram.EntArchDiagram;
using EntArchDiagramLink = Calvovia.EntArch.Repository.Entity.Diagram.EntArchDiagramLink;
using EntArchDiagramObject = Calvovia.EntArch.Repository.Entity.Diagram.EntArchDiagramObject;
using EntArchElement = Calvovia.EntArch.Repository.Entity.Element.EntArchElement;
using EntArchElementConstraint = Calvovia.EntArch.Repository.Entity.Element.EntArchElementConstraint;
using EntArchElementCustomProperty = Calvovia.EntArch.Repository.Entity.Element.EntArchElementCustomProperty;
using EntArchElementTaggedValue = Calvovia.EntArch.Repository.Entity.Element.EntArchElementTaggedValue;
using EntArchEffort = Calvovia.EntArch.Repository.Entity.Element.EntArchEffort;
using EntArchFile = Calvovia.EntArch.Repository.Entity.Element.EntArchFile;
using EntArchIssue = Calvovia.EntArch.Repository.Entity.Element.EntArchIssue;
using EntArchMetric = Calvovia.EntArch.Repository.Entity.Element.EntArchMetric;
using EntArchOperation = Calvovia.EntArch.Repository.Entity.Operation.EntArchOperation;
using EntArchOperationPost = Calvovia.EntArch.Repository.Entity.Operation.EntArchOperationPost;
using EntArchOperationPre = Calvovia.EntArch.Repository.Entity.Operation.EntArchOperationPre;
using EntArchOperationTaggedValue = Calvovia.EntArch.Repository.Entity.Operation.EntArchOperationTaggedValue;
using EntArchPackage = Calvovia.EntArch.Repository.Entity.Package.EntArchPackage;
using EntArchParameter = Calvovia.EntArch.Repository.Entity.Operation.EntArchParameter;
using EntArchParameterTaggedValue = Calvovia.EntArch.Repository.Entity.Operation.EntArchParameterTaggedValue;
using EntArchRequirement = Calvovia.EntArch.Repository.Entity.Element.EntArchRequirement;
using EntArchResource = Calvovia.EntArch.Repository.Entity.Element.EntArchResource;
using EntArchRisk = Calvovia.EntArch.Repository.Entity.Element.EntArchRisk;
using EntArchScenario = Calvovia.EntArch.Repository.Entity.Element.EntArchScenario;
using EntArchTest = Calvovia.EntArch.Repository.Entity.Element.EntArchTest;
using TAttribute = Calvovia.EntArch.Repository.Repository.EF.DbSets.TAttribute;
using TAttributeConstraint = Calvovia.EntArch.Repository.Repository.EF.DbSets.TAttributeConstraint;
using TAttributeTag = Calvovia.EntArch.Repository.Repository.EF.DbSets.TAttributeTag;
using TConnector = Calvovia.EntArch.Repository.Repository.EF.DbSets.TConnector;
using TConnectorConstraint = Calvovia.EntArch.Repository.Repository.EF.DbSets.TConnectorConstraint;
using TConnectorTag = Calvovia.EntArch.Repository.Repository.EF.DbSets.TConnectorTag;
using TDiagram = Calvovia.EntArch.Repository.Repository.EF.DbSets.TDiagram;
using TDiagramLinks = Calvovia.EntArch.Repository.Repository.EF.DbSets.TDiagramLinks;
using TDiagramObjects = Calvovia.EntArch.Repository.Repository.EF.DbSets.TDiagramObjects;
using TObject = Calvovia.EntArch.Repository.Repository.EF.DbSets.TObject;
using TObjectConstraint = Calvovia.EntArch.Repository.Repository.EF.DbSets.TObjectConstraint;
using TObjectEffort = Calvovia.EntArch.Repository.Repository.EF.DbSets.TObjectEffort;
using TObjectFiles = Calvovia.EntArch.Repository.Repository.EF.DbSets.TObjectFiles;
using TObjectMetrics = Calvovia.EntArch.Repository.Repository.EF.DbSets.TObjectMetrics;
using TObjectProblems = Calvovia.EntArch.Repository.Repository.EF.DbSets.TObjectProblems;
using TObjectProperties = Calvovia.EntArch.Repository.Repository.EF.DbSets.TObjectProperties;
using TObjectRequires = Calvovia.EntArch.Repository.Repository.EF.DbSets.TObjectRequires;
using TObjectResource = Calvovia.EntArch.Repository.Repository.EF.DbSets.TObjectResource;
using TObjectRisks = Calvovia.EntArch.Repository.Repository.EF.DbSets.TObjectRisks;
using TObjectScenarios = Calvovia.EntArch.Repository.Repository.EF.DbSets.TObjectScenarios;
using TObjectTests = Calvovia.EntArch.Repository.Repository.EF.DbSets.TObjectTests;
using TOperation = Calvovia.EntArch.Repository.Repository.EF.DbSets.TOperation;
using TOperationParams = Calvovia.EntArch.Repository.Repository.EF.DbSets.TOperationParams;
using TOperationTag = Calvovia.EntArch.Repository.Repository.EF.DbSets.TOperationTag;
using TTaggedValue = Calvovia.EntArch.Repository.Repository.EF.DbSets.TTaggedValue;
using TXRef = Calvovia.EntArch.Repository.Repository.EF.DbSets.TXRef;
using TPackage = Calvovia.EntArch.Repository.Repository.EF.DbSets.TPackage;
using TOperationPosts = EaObnorixT3.Models.Repository.TOperationPosts;
using TOperationPres = EaObnorixT3.Models.Repository.TOperationPres;

namespace Calvovia.EntArch.Repository.Repository.EF.PullPush;

/// <summary>
/// Extensions for EF entities to a PullPush entities, and back.
/// </summary>
internal static class EFPullPutPush
{
    /// <param name="value">Database value</param>
    /// <returns>True if the value is set and not zero.</returns>
    private static bool ValueToBool(this int? value) => value is not (null or 0);

    /// <param name="value">Database value</param>
    /// <returns>True if the value is "1".</returns>
    private static bool ValueToBool(this string value) => value is "1";

    /// <param name="value">Database text of a number</param>
    /// <returns>The number, or null when the text is not one.</returns>
    private static int? ValueToInt(this string? value) => int.TryParse(value, out var number) ? number : null;


    // DIAGRAM LINK
    
    /// <summary>
    /// Converts an entity received from Entity Framework to an Pull entity.
    /// </summary>
    internal static EntArchDiagramLink Pull(this TDiagramLinks diagramLink, EntArchRepoEF entArchRepo,
        EntArchDiagram? diagram = null, EntArchConnector? connector = null)
    {
        // LineStyle is derived from the Style text alone, and a null Style is passed as empty text
        // so DetermineLineStyle always gets a string. Push and Put write Style but never
        // LineStyle, so the stored line style changes only through Style. Hidden goes through the
        // int? helper, so null or 0 reads as visible and any other number, such as 2, reads as
        // hidden.
        return new EntArchDiagramLink(entArchRepo, diagramLink, diagram, connector)
        {
            ConnectorID = diagramLink.ConnectorId,
            Id          = diagramLink.InstanceId,
            DiagramID   = diagramLink.DiagramId,
            Geometry    = diagramLink.Geometry,
            Path        = diagramLink.Path,
            Style       = diagramLink.Style,
            LineStyle   = Factories.EntArchFactoryDiagramLeafs.DetermineLineStyle(diagramLink.Style ?? ""),
            IsHidden    = diagramLink.Hidden.ValueToBool(),
        };
    }

    /// <summary>
    /// Converts an entity to an Push entity.
    /// </summary>
    internal static TDiagramLinks Push(this EntArchDiagramLink entity)
    {
        // Push only updates a row the entity already holds; with no row in Self there is nothing
        // to update, so InvalidOperationException is raised and a new link needs Put instead.
        if (entity.Self == null) throw new InvalidOperationException();
        // The cast expects a TDiagramLinks in Self, and a row of another type throws
        // InvalidCastException. The row is changed in place, so the returned object is the same
        // instance Self refers to.
        var diagramLink = (TDiagramLinks)entity.Self;
        // InstanceId is not written, so the row keeps its identity and only the link's content
        // columns change.
        diagramLink.ConnectorId = entity.ConnectorID;
        diagramLink.DiagramId   = entity.DiagramID;
        diagramLink.Geometry    = entity.Geometry;
        diagramLink.Path        = entity.Path;
        diagramLink.Style       = entity.Style;
        // A hidden flag read as any non-zero number comes back as 1 here, so a stored 2 becomes 1
        // after a Push even when IsHidden was not edited.
        diagramLink.Hidden      = entity.IsHidden ? 1 : 0;
        return diagramLink;
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TDiagramLinks Put(this EntArchDiagramLink diagramLink)
    {
        // The new link row gets no InstanceId from the entity and keeps the new row's initial
        // value; Geometry, Path and Style are copied unchanged.
        return new TDiagramLinks
        {
            ConnectorId = diagramLink.ConnectorID,
            DiagramId   = diagramLink.DiagramID,
            Geometry    = diagramLink.Geometry,
            Path        = diagramLink.Path,
            Style       = diagramLink.Style,
            Hidden      = diagramLink.IsHidden ? 1 : 0,
        };
    }


    // DIAGRAM OBJECT
    
    /// <summary>
    /// Converts an entity received from Entity Framework to an Pull entity.
    /// </summary>
    internal static EntArchDiagramObject Pull(this TDiagramObjects diagramObject, EntArchRepoEF entArchRepo,
        EntArchDiagram? diagram = null, EntArchElement? element = null)
    {
        // Missing rectangle coordinates and sequence become 0 and a missing style becomes empty.
        // The table has no instance GUID, so the instance id, unique in the model, stands for it.
        return new EntArchDiagramObject(entArchRepo, diagramObject, diagram, element)
        {
            Id        = diagramObject.InstanceId,
            InstanceGuid = diagramObject.InstanceId.ToString(CultureInfo.InvariantCulture),
            Bottom    = diagramObject.RectBottom  ?? 0,
            DiagramID = diagramObject.DiagramId,
            ElementID = diagramObject.ObjectId,
            Left      = diagramObject.RectLeft    ?? 0,
            Right     = diagramObject.RectRight   ?? 0,
            Sequence  = diagramObject.Sequence    ?? 0,
            Style     = diagramObject.ObjectStyle ?? "",
            Top       = diagramObject.RectTop     ?? 0,
        };
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TDiagramObjects Put(this EntArchDiagramObject diagramObject)
    {
        // The insert row leaves InstanceId at its initial value. Values that Pull turned from null
        // into 0 or empty text are written as 0 or empty text, not as null.
        return new TDiagramObjects
        {
            ObjectId    = diagramObject.ElementID,
            DiagramId   = diagramObject.DiagramID,
            ObjectStyle = diagramObject.Style,
            RectLeft    = diagramObject.Left,
            RectTop     = diagramObject.Top,
            RectRight   = diagramObject.Right,
            RectBottom  = diagramObject.Bottom,
            Sequence    = diagramObject.Sequence,
        };
    }

    /// <summary>
    /// Converts an entity to an Push entity.
    /// </summary>
    internal static TDiagramObjects Push(this EntArchDiagramObject entity)
    {
        // Push throws InvalidOperationException when the entity has no row, so it only applies to
        // an object that already carries its TDiagramObjects row.
        if (entity.Self == null) throw new InvalidOperationException();
        // The row in Self is edited directly. The InstanceGuid that Pull built from InstanceId has
        // no column of its own and is not written back.
        var diagramObject = (TDiagramObjects)entity.Self;
        // ElementID and DiagramID are written as well, so changing them points this placement at
        // another element or diagram.
        diagramObject.ObjectId    = entity.ElementID;
        diagramObject.DiagramId   = entity.DiagramID;
        diagramObject.ObjectStyle = entity.Style;
        // The four rectangle edges are copied one by one and nothing compares them, so whatever
        // edge values the entity holds reach the row.
        diagramObject.RectLeft    = entity.Left;
        diagramObject.RectTop     = entity.Top;
        diagramObject.RectRight   = entity.Right;
        diagramObject.RectBottom  = entity.Bottom;
        // Sequence is copied as held; a row that had a null Sequence was pulled as 0 and now
        // stores 0.
        diagramObject.Sequence    = entity.Sequence;
        return diagramObject;
    }


    // ATTRIBUTE TAGGED VALUE

    /// <summary>
    /// Converts an entity received from Entity Framework to an Pull entity.
    /// </summary>
    internal static EntArchAttributeTaggedValue Pull(this TAttributeTag taggedValue, EntArchRepoEF entArchRepo,
        EntArchAttribute parent)
    {
        // The tag's owner is the ElementId column, kept as ParentId. Id and Guid come from
        // PropertyId and EaGuid, and neither Push nor Put writes them, so both describe the row as
        // it was loaded.
        return new EntArchAttributeTaggedValue(entArchRepo, taggedValue, parent)
        {
            Id          = taggedValue.PropertyId,
            Guid        = taggedValue.EaGuid ?? string.Empty,
            Name        = taggedValue.Property ?? string.Empty,
            Notes       = taggedValue.Notes    ?? string.Empty,
            Value       = taggedValue.TagValue ?? string.Empty,
            ParentId    = taggedValue.ElementId,
        };
    }

    /// <summary>
    /// Converts an entity to an Push entity.
    /// </summary>
    internal static TAttributeTag Push(this EntArchAttributeTaggedValue entity)
    {
        // Push requires the row the tagged value was built around; without one it throws
        // InvalidOperationException.
        if (entity.Self == null) throw new InvalidOperationException();
        // A row of the wrong type in Self fails here with InvalidCastException; otherwise the
        // loaded row itself is changed and returned.
        var taggedValue = (TAttributeTag)entity.Self;
        // ParentId is written back, so reassigning it moves the tag to another attribute.
        taggedValue.ElementId   = entity.ParentId;
        taggedValue.Property    = entity.Name;
        taggedValue.Notes       = entity.Notes;
        // The entity's Value lands in the TagValue column, the same column Pull read it from.
        taggedValue.TagValue    = entity.Value;
        return taggedValue;
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TAttributeTag Put(this EntArchAttributeTaggedValue entity)
    {
        // The new row carries owner, name, notes and value only; PropertyId and EaGuid keep the
        // new row's initial values.
        return new TAttributeTag
        {
            ElementId   = entity.ParentId,
            Property    = entity.Name,
            Notes       = entity.Notes,
            TagValue    = entity.Value
        };
    }


    // ATTRIBUTE
    
    /// <summary>
    /// Converts an entity received from Entity Framework to an Pull entity.
    /// </summary>
    internal static EntArchAttribute Pull(this TAttribute attribute, EntArchRepoEF entArchRepo,
        EntArchElement? parent = null)
    {
        // Every nullable text column becomes empty text, so after Pull a null Name, Type or Notes
        // cannot be told from an empty one, and a later Push stores empty text. Length, Precision
        // and Scale turn from numbers into invariant text, and a null number stays null.
        // ClassifierId parses the Classifier text, so "12" gives 12 while null or "abc" gives 0.
        // IsDerived is true only for the character '1', and the numeric flags use the helper where
        // null and 0 are false.
        return new EntArchAttribute(entArchRepo, attribute, parent)
        {
            ParentId          = attribute.ObjectId,
            Name              = attribute.Name         ?? string.Empty,
            Type              = attribute.Type         ?? string.Empty,
            Id                = attribute.AttributeID,
            Guid              = attribute.AttributeGUID,
            Notes             = attribute.Notes        ?? string.Empty,
            Stereotype        = attribute.Stereotype   ?? string.Empty,
            AllowDuplicates   = attribute.AllowDuplicates.ValueToBool(),
            Container         = attribute.Container    ?? string.Empty,
            Containment       = attribute.Containment  ?? string.Empty,
            Default           = attribute.Default      ?? string.Empty,
            TreePos           = attribute.Pos          ?? 0,
            Visibility        = attribute.Scope        .FromName(),
            // The host keeps an attribute's alias in the Style column, so both read it.
            Alias             = attribute.Style        ?? string.Empty,
            Style             = attribute.Style        ?? string.Empty,
            StyleEx           = attribute.StyleEx      ?? string.Empty,
            IsStatic          = attribute.IsStatic     .ValueToBool(),
            IsCollection      = attribute.IsCollection .ValueToBool(),
            IsOrdered         = attribute.IsOrdered    .ValueToBool(),
            IsConst           = attribute.Const        .ValueToBool(),
            IsDerived         = attribute.Derived == '1',
            LowerBound        = attribute.LowerBound   ?? string.Empty,
            UpperBound        = attribute.UpperBound   ?? string.Empty,
            Length            = attribute.Length       ?.ToString(CultureInfo.InvariantCulture),
            Precision         = attribute.Precision    ?.ToString(CultureInfo.InvariantCulture),
            Scale             = attribute.Scale        ?.ToString(CultureInfo.InvariantCulture),
            ClassifierId      = attribute.Classifier   .ValueToInt() ?? 0,
        };
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TAttribute Push(this EntArchAttribute entity)
    {
        // Push needs the attribute's row in Self; a null Self throws InvalidOperationException
        // before any column changes.
        if (entity.Self == null) throw new InvalidOperationException();
        // The Id and Guid read by Pull are not written back, so the row keeps its key and GUID.
        var attribute = (TAttribute)entity.Self;
        // Writing ObjectId from ParentId means a changed ParentId moves the attribute to another
        // element.
        attribute.ObjectId        = entity.ParentId;
        attribute.Name            = entity.Name;
        attribute.Type            = entity.Type;
        attribute.Notes           = entity.Notes;
        attribute.Stereotype      = entity.Stereotype;
        // Each boolean is written as 1 or 0, so a column Pull read as, say, 5 is stored as 1 after
        // a Push.
        attribute.AllowDuplicates = entity.AllowDuplicates ? 1 : 0;
        attribute.Container       = entity.Container;
        attribute.Containment     = entity.Containment;
        attribute.Default         = entity.Default;
        attribute.Pos             = entity.TreePos;
        // Visibility is turned back into the Scope text with ToName.
        attribute.Scope           = entity.Visibility.ToName();
        // Alias and Style share the Style column; the alias is what is written.
        attribute.Style           = entity.Alias;
        attribute.StyleEx         = entity.StyleEx;
        attribute.IsStatic        = entity.IsStatic ? 1 : 0;
        attribute.IsCollection    = entity.IsCollection ? 1 : 0;
        attribute.IsOrdered       = entity.IsOrdered ? 1 : 0;
        attribute.Const           = entity.IsConst ? 1 : 0;
        // Derived is a character column, so the flag becomes '1' or '0' rather than a number, the
        // same character Pull compares against.
        attribute.Derived         = entity.IsDerived ? '1' : '0';
        attribute.LowerBound      = entity.LowerBound;
        attribute.UpperBound      = entity.UpperBound;
        // Length, Precision and Scale are held as text on the entity and parsed back here: "10"
        // gives 10, while empty or non-numeric text gives null and clears the column.
        attribute.Length          = entity.Length.ValueToInt();
        attribute.Precision       = entity.Precision.ValueToInt();
        attribute.Scale           = entity.Scale.ValueToInt();
        // ClassifierId is written as invariant text, so an attribute with no classifier, which is
        // 0 after Pull, stores "0" rather than null.
        attribute.Classifier      = entity.ClassifierId.ToString(CultureInfo.InvariantCulture);
        return attribute;
    }

    /// <summary>
    /// Converts an entity to an Push entity.
    /// </summary>
    internal static TAttribute Put(this EntArchAttribute attribute)
    {
        // The insert row takes the same values Push writes, except that Notes, Container,
        // Containment and Default become empty text when null; Stereotype and the other texts are
        // copied unchanged. AttributeID and AttributeGUID are not set, so they keep the new row's
        // initial values.
        return new TAttribute
        {
            ObjectId        = attribute.ParentId,
            Name            = attribute.Name,
            Type            = attribute.Type,
            Notes           = attribute.Notes       ?? string.Empty,
            Stereotype      = attribute.Stereotype,
            AllowDuplicates = attribute.AllowDuplicates ? 1 : 0,
            Container       = attribute.Container   ?? string.Empty,
            Containment     = attribute.Containment ?? string.Empty,
            Default         = attribute.Default     ?? string.Empty,
            Pos             = attribute.TreePos,
            Scope           = attribute.Visibility.ToName(),
            Style           = attribute.Alias,
            StyleEx         = attribute.StyleEx,
            IsStatic        = attribute.IsStatic ? 1 : 0,
            IsCollection    = attribute.IsCollection ? 1 : 0,
            IsOrdered       = attribute.IsOrdered ? 1 : 0,
            Const           = attribute.IsConst ? 1 : 0,
            Derived         = attribute.IsDerived ? '1' : '0',
            LowerBound      = attribute.LowerBound,
            UpperBound      = attribute.UpperBound,
            Length          = attribute.Length.ValueToInt(),
            Precision       = attribute.Precision.ValueToInt(),
            Scale           = attribute.Scale.ValueToInt(),
            Classifier      = attribute.ClassifierId.ToString(CultureInfo.InvariantCulture),
        };
    }


    // ATTRIBUTE CONSTRAINT
    
    /// <summary>
    /// Converts an entity received from Entity Framework to an Pull entity.
    /// </summary>
    internal static EntArchAttributeConstraint Pull(this TAttributeConstraint constraint, EntArchRepoEF entArchRepo,
        EntArchAttribute parent)
    {
        // Id comes from the row's Id column and ParentId from ObjectId, with a null owner read as
        // 0. Name is the Constraint text and AttributeName comes from the AttName column.
        return new EntArchAttributeConstraint(entArchRepo, constraint, parent)
        {
            Id            = constraint.Id,
            Name          = constraint.Constraint ?? string.Empty,
            Notes         = constraint.Notes      ?? string.Empty,
            Type          = constraint.Type       ?? string.Empty,
            ParentId      = constraint.ObjectId   ?? 0,
            AttributeName = constraint.AttName    ?? string.Empty,
        };
    }

    /// <summary>
    /// Converts an entity to an Push entity.
    /// </summary>
    internal static TAttributeConstraint Put(this EntArchAttributeConstraint constraint)
    {
        // Only the four text columns are set; the key and ObjectId keep the new row's initial
        // values.
        return new TAttributeConstraint
        {
            Constraint  = constraint.Name,
            AttName     = constraint.AttributeName,
            Notes       = constraint.Notes,
            Type        = constraint.Type
        };
    }

    /// <summary>
    /// Converts an entity to an Push entity.
    /// </summary>
    internal static TAttributeConstraint Push(this EntArchAttributeConstraint entity)
    {
        // Without a row in Self there is nothing to update, so InvalidOperationException is
        // raised.
        if (entity.Self == null) throw new InvalidOperationException();
        // The row is updated in place. Id and ObjectId keep their loaded values, because only the
        // four text columns are written.
        var constraint = (TAttributeConstraint)entity.Self;
        constraint.Constraint = entity.Name;
        constraint.AttName  = entity.AttributeName;
        constraint.Notes    = entity.Notes;
        constraint.Type     = entity.Type;
        return constraint;
    }


    // CONNECTOR
    
    /// <summary>
    /// Converts an entity received from Entity Framework to an Pull entity.
    /// </summary>
    internal static EntArchConnector Pull(this TConnector connector, EntArchRepoEF entArchRepo)
    {
        // Type and MetaType are both read from Connector_Type. The Client properties come from the
        // Source columns and the Supplier properties from the Dest columns. A null diagram,
        // coordinate, sequence, route style or colour becomes 0, and IsLeaf, IsRoot and IsSpec are
        // true for any non-zero number.
        return new EntArchConnector(entArchRepo, connector)
        {
            StartId     = connector.Start_ObjectID,
            EndId       = connector.End_ObjectID,
            Id          = connector.ConnectorId,
            DiagramId   = connector.DiagramId ?? 0,
            Type        = connector.Connector_Type,
            MetaType    = connector.Connector_Type,
            Direction   = connector.Direction ?? "",
            Guid        = connector.Ea_Guid,
            Stereotype  = connector.Stereotype ?? "",
            Name        = connector.Name ?? "",
            Notes       = connector.Notes ?? "",
            Subtype     = connector.SubType,
            StartPointX = connector.PtStartX ?? 0,
            StartPointY = connector.PtStartY ?? 0,
            EndPointX   = connector.PtEndX ?? 0,
            EndPointY   = connector.PtEndY ?? 0,
            SequenceNo  = connector.SeqNo ?? 0,
            RouteStyle  = connector.RouteStyle ?? 0,
            Color       = connector.LineColor ?? 0,
            IsLeaf      = connector.IsLeaf.ValueToBool(),
            IsRoot      = connector.IsRoot.ValueToBool(),
            IsSpec      = connector.IsSpec.ValueToBool(),
            StateFlags  = connector.StateFlags,
            EventFlags  = connector.EventFlags,
            StyleEx     = connector.StyleEx,
            PData4      = connector.Pdata4,
            PData5      = connector.Pdata5,
            ClientRole  = connector.SourceRole,
            SupplierRole = connector.DestRole,
            ClientCardinality = connector.SourceCard,
            SupplierCardinality = connector.DestCard,
        };
    }

    /// <summary>
    /// Converts an entity to an Push entity.
    /// </summary>
    internal static TConnector Push(this EntArchConnector entity)
    {
        // An entity without a row cannot be pushed; InvalidOperationException stops the call
        // before any column is touched.
        if (entity.Self == null) throw new InvalidOperationException();
        // The loaded connector row is changed in place. ConnectorId and Ea_Guid are not assigned,
        // so the key and GUID stay as loaded.
        var connector = (TConnector)entity.Self;
        // Connector_Type is taken from Type only, so an edit made only to MetaType is not stored.
        connector.Connector_Type   = entity.Type;
        // Start and end object ids are written straight through, so changing StartId or EndId
        // attaches the connector to other elements.
        connector.Start_ObjectID   = entity.StartId;
        connector.End_ObjectID     = entity.EndId;
        // DiagramId was pulled with null mapped to 0, so a connector that had no diagram is stored
        // with 0 after this assignment.
        connector.DiagramId        = entity.DiagramId;
        connector.Direction        = entity.Direction;
        connector.Stereotype       = entity.Stereotype;
        connector.Name             = entity.Name;
        connector.Notes            = entity.Notes;
        connector.SubType          = entity.Subtype;
        // The four end-point coordinates are copied one by one; a null coordinate that was read as
        // 0 is written back as 0.
        connector.PtStartX         = entity.StartPointX;
        connector.PtStartY         = entity.StartPointY;
        connector.PtEndX           = entity.EndPointX;
        connector.PtEndY           = entity.EndPointY;
        connector.SeqNo            = entity.SequenceNo;
        connector.RouteStyle       = entity.RouteStyle;
        connector.LineColor        = entity.Color;
        // Flags become 1 or 0, so any other non-zero value read by Pull comes back as 1.
        connector.IsLeaf           = entity.IsLeaf ? 1 : 0;
        connector.IsRoot           = entity.IsRoot ? 1 : 0;
        connector.IsSpec           = entity.IsSpec ? 1 : 0;
        connector.StateFlags       = entity.StateFlags;
        connector.EventFlags       = entity.EventFlags;
        connector.StyleEx          = entity.StyleEx;
        connector.Pdata4           = entity.PData4;
        connector.Pdata5           = entity.PData5;
        // Client maps to Source and Supplier to Dest, the same direction Pull used, so roles and
        // cardinalities do not swap on a round trip.
        connector.SourceRole       = entity.ClientRole;
        connector.DestRole         = entity.SupplierRole;
        connector.SourceCard       = entity.ClientCardinality;
        connector.DestCard         = entity.SupplierCardinality;
        return connector;
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TConnector Put(this EntArchConnector connector)
    {
        // The insert row carries the same columns Push writes, with the same Source/Dest mapping.
        // ConnectorId and Ea_Guid are not set and keep the new row's initial values.
        return new TConnector
        {
            Connector_Type   = connector.Type,
            Start_ObjectID   = connector.StartId,
            End_ObjectID     = connector.EndId,
            DiagramId        = connector.DiagramId,
            Direction        = connector.Direction,
            Stereotype       = connector.Stereotype,
            Name             = connector.Name,
            Notes            = connector.Notes,
            SubType          = connector.Subtype,
            PtStartX         = connector.StartPointX,
            PtStartY         = connector.StartPointY,
            PtEndX           = connector.EndPointX,
            PtEndY           = connector.EndPointY,
            SeqNo            = connector.SequenceNo,
            RouteStyle       = connector.RouteStyle,
            LineColor        = connector.Color,
            IsLeaf           = connector.IsLeaf ? 1 : 0,
            IsRoot           = connector.IsRoot ? 1 : 0,
            IsSpec           = connector.IsSpec ? 1 : 0,
            StateFlags       = connector.StateFlags,
            EventFlags       = connector.EventFlags,
            StyleEx          = connector.StyleEx,
            Pdata4           = connector.PData4,
            Pdata5           = connector.PData5,
            SourceRole       = connector.ClientRole,
            DestRole         = connector.SupplierRole,
            SourceCard       = connector.ClientCardinality,
            DestCard         = connector.SupplierCardinality,
        };
    }


    // CONNECTOR CONSTRAINT
    
    /// <summary>
    /// Converts an entity received from Entity Framework to an Pull entity.
    /// </summary>
    internal static EntArchConnectorConstraint Pull(this TConnectorConstraint constraint, EntArchRepoEF entArchRepo,
        EntArchConnector parent)
    {
        // The Constraint text becomes Name and ConstraintType becomes Type, with nulls turned into
        // empty text; ParentId is the owning ConnectorId.
        return new EntArchConnectorConstraint(entArchRepo, constraint, parent)
        {
            Name          = constraint.Constraint        ?? string.Empty,
            Notes         = constraint.Notes             ?? string.Empty,
            Type          = constraint.ConstraintType    ?? string.Empty,
            ParentId      = constraint.ConnectorId,
        };
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TConnectorConstraint Put(this EntArchConnectorConstraint constraint)
    {
        // Only the constraint text, type and notes are set; ConnectorId keeps the new row's
        // initial value.
        return new TConnectorConstraint
        {
            Constraint     = constraint.Name,
            ConstraintType = constraint.Type,
            Notes          = constraint.Notes,
        };
    }

    /// <summary>
    /// Converts an entity to an Push entity.
    /// </summary>
    internal static TConnectorConstraint Push(this EntArchConnectorConstraint entity)
    {
        // Push only works on an entity that already holds its constraint row; otherwise it throws
        // InvalidOperationException.
        if (entity.Self == null) throw new InvalidOperationException();
        // The loaded row is changed in place and returned. ConnectorId is left as loaded.
        var constraint = (TConnectorConstraint)entity.Self;
        constraint.Constraint       = entity.Name;
        constraint.ConstraintType   = entity.Type;
        constraint.Notes            = entity.Notes;
        return constraint;
    }


    // CONNECTOR TAGGED VALUE
    
    /// <summary>
    /// Converts an entity received from Entity Framework to an Pull entity.
    /// </summary>
    internal static EntArchConnectorTaggedValue Pull(this TConnectorTag taggedValue, EntArchRepoEF entArchRepo,
        EntArchConnector parent)
    {
        // The Guid column becomes Guid and PropertyID becomes Id. Null text columns turn into
        // empty text, and ParentId is the owning ConnectorID.
        return new EntArchConnectorTaggedValue(entArchRepo, taggedValue, parent)
        {
            Id          = taggedValue.PropertyID,
            Guid        = taggedValue.Guid     ?? string.Empty,
            Name        = taggedValue.Property ?? string.Empty,
            Notes       = taggedValue.Notes    ?? string.Empty,
            Value       = taggedValue.Value    ?? string.Empty,
            ParentId    = taggedValue.ConnectorID
        };
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TConnectorTag Put(this EntArchConnectorTaggedValue taggedValue)
    {
        // A new tag row carries owner, name, notes and value; PropertyID and Guid keep the new
        // row's initial values.
        return new TConnectorTag
        {
            ConnectorID = taggedValue.ParentId,
            Property    = taggedValue.Name,
            Notes       = taggedValue.Notes,
            Value       = taggedValue.Value
        };
    }

    /// <summary>
    /// Converts an entity to an Push entity.
    /// </summary>
    internal static TConnectorTag Push(this EntArchConnectorTaggedValue entity)
    {
        // Throws InvalidOperationException when no row is attached, since there is nothing to
        // update.
        if (entity.Self == null) throw new InvalidOperationException();
        // The cast expects a TConnectorTag. That same row is edited and returned, with PropertyID
        // and Guid kept as loaded.
        var taggedValue = (TConnectorTag)entity.Self;
        // ConnectorID is written from ParentId, so a changed ParentId moves the tag to another
        // connector.
        taggedValue.ConnectorID = entity.ParentId;
        taggedValue.Property    = entity.Name;
        taggedValue.Notes       = entity.Notes;
        taggedValue.Value       = entity.Value;
        return taggedValue;
    }

    

    // DIAGRAM
    
    /// <summary>
    /// Converts an entity received from Entity Framework to an Pull entity.
    /// </summary>
    /// <param name="diagram">The diagram entity were are converting.</param>
    /// <param name="entArchRepo">The <see cref="EntArchRepoEF">EntArchRepo</see> where the entity was received from.</param>
    /// <param name="parent">Optional; a parent element.</param>
    internal static EntArchDiagram Pull(this TDiagram diagram, EntArchRepoEF entArchRepo, EntArchBranchEntity? parent = null)
    {
        // Missing values take fixed defaults: dates become DateTime.MinValue, Cx and Cy become 0,
        // Orientation becomes "P" and Scale becomes 100. The five Show flags are true only when
        // the column is exactly 1, so null, 0 and 2 all read as false, a stricter test than the
        // helper used elsewhere. Notes, Stereotype, Type, Swimlanes and Version are passed through
        // without a default.
        return new EntArchDiagram(entArchRepo, diagram, parent)
        {
            ParentId                = diagram.ParentId          ?? 0,
            Name                    = diagram.Name              ?? string.Empty,
            Type                    = diagram.Type,
            Id                      = diagram.DiagramId,
            Guid                    = diagram.DiagramGUID,
            Notes                   = diagram.Notes,
            Stereotype              = diagram.Stereotype,
            Author                  = diagram.Author            ?? string.Empty,
            CreatedDate             = diagram.CreatedDate       ?? DateTime.MinValue,
            Cx                      = diagram.Cx                ?? 0,
            Cy                      = diagram.Cy                ?? 0,
            ModifiedDate            = diagram.ModifiedDate      ?? DateTime.MinValue,
            Orientation             = diagram.Orientation       ?? "P",
            PackageId               = diagram.PackageID,
            Scale                   = diagram.Scale             ?? 100,
            ShowDetails             = (diagram.ShowDetails ?? 0) == 1,
            ShowPackageContents     = (diagram.ShowPackageContents ?? 0) == 1,
            ShowPublic              = (diagram.AttPub ?? 0) == 1,
            ShowPrivate             = (diagram.AttPri ?? 0) == 1,
            ShowProtected           = (diagram.AttPro ?? 0) == 1,
            StyleEx                 = diagram.StyleEx           ?? string.Empty,
            Swimlanes               = diagram.Swimlanes,
            Version                 = diagram.Version,
        };
    }

    /// <summary>
    /// Converts an entity to an Push entity.
    /// </summary>
    /// <param name="entity">The element entity.</param>
    internal static TDiagram Push(this EntArchDiagram entity)
    {
        // Push is refused with InvalidOperationException when the diagram carries no row.
        if (entity.Self == null) throw new InvalidOperationException();
        // The loaded TDiagram is updated in place. DiagramId and DiagramGUID are not written, so
        // the key and GUID stay as they were.
        var diagram = (TDiagram)entity.Self;
        // ParentId and PackageID are both written, so changing either one moves the diagram to
        // another place in the model tree.
        diagram.ParentId                 = entity.ParentId;
        diagram.Name                     = entity.Name;
        diagram.Type                     = entity.Type;
        diagram.Notes                    = entity.Notes;
        diagram.Stereotype               = entity.Stereotype;
        diagram.Author                   = entity.Author;
        // Dates are copied as held. A date that was null when pulled is now DateTime.MinValue and
        // is stored that way.
        diagram.CreatedDate              = entity.CreatedDate;
        diagram.Cx                       = entity.Cx;
        diagram.Cy                       = entity.Cy;
        diagram.ModifiedDate             = entity.ModifiedDate;
        // Orientation and Scale also carry Pull's defaults back, so a diagram read with null
        // orientation and scale is stored as "P" and 100.
        diagram.Orientation              = entity.Orientation;
        diagram.PackageID                = entity.PackageId;
        diagram.Scale                    = entity.Scale;
        // Each display flag is written as 1 or 0, the only values Pull treats as meaningful for
        // these columns.
        diagram.ShowDetails              = entity.ShowDetails ? 1 : 0;
        diagram.ShowPackageContents      = entity.ShowPackageContents ? 1 : 0;
        // ShowPublic, ShowPrivate and ShowProtected map to AttPub, AttPri and AttPro, the same
        // columns Pull read them from.
        diagram.AttPub                   = entity.ShowPublic ? 1 : 0;
        diagram.AttPri                   = entity.ShowPrivate ? 1 : 0;
        diagram.AttPro                   = entity.ShowProtected ? 1 : 0;
        diagram.StyleEx                  = entity.StyleEx;
        // Version is written as the entity holds it, with no fallback.
        diagram.Version = entity.Version;
        return diagram;
    }

    /// <summary>
    /// Converts an entity to an Push entity.
    /// </summary>
    internal static TDiagram Put(this EntArchDiagram diagram)
    {
        // A new diagram row holds the same columns Push writes; DiagramId and DiagramGUID keep the
        // new row's initial values.
        return new TDiagram
        {
            ParentId                 = diagram.ParentId,
            Name                     = diagram.Name,
            Type                     = diagram.Type,
            Notes                    = diagram.Notes,
            Stereotype               = diagram.Stereotype,
            Author                   = diagram.Author,
            CreatedDate              = diagram.CreatedDate,
            Cx                       = diagram.Cx,
            Cy                       = diagram.Cy,
            ModifiedDate             = diagram.ModifiedDate,
            Orientation              = diagram.Orientation,
            PackageID                = diagram.PackageId,
            Scale                    = diagram.Scale,
            ShowDetails              = diagram.ShowDetails ? 1 : 0,
            ShowPackageContents      = diagram.ShowPackageContents ? 1 : 0,
            AttPub                   = diagram.ShowPublic ? 1 : 0,
            AttPri                   = diagram.ShowPrivate ? 1 : 0,
            AttPro                   = diagram.ShowProtected ? 1 : 0,
            StyleEx                  = diagram.StyleEx,
            Version                  = diagram.Version
        };
    }


    // ELEMENT
    
    /// <summary>
    /// Converts an entity received from Entity Framework to an Pull entity.
    /// </summary>
    internal static EntArchElement Pull(this TObject element, EntArchRepoEF entArchRepo, EntArchBranchEntity? parent = null)
    {
        // Type fills both Type and MetaType, and Ntype becomes Subtype. Text columns fall back to
        // empty text, numbers to 0 and the two dates to the default DateTime, while Notes,
        // Stereotype, Guid and PackageID are taken as they are. The five flags go through
        // ValueToBool, and Visibility is parsed with FromName.
        return new EntArchElement(entArchRepo, element, parent)
        {
            ParentId        = element.ParentId        ?? 0,
            Name            = element.Name            ?? string.Empty,
            Type            = element.Type            ?? string.Empty,
            MetaType        = element.Type            ?? string.Empty,
            Subtype         = element.Ntype           ?? 0,
            Id              = element.ObjectId,
            Guid            = element.ObjectGUID,
            Notes           = element.Note,
            Stereotype      = element.Stereotype,
            Abstract        = element.Abstract       .ValueToBool(),
            ActionFlags     = element.ActionFlags    ?? string.Empty,
            Alias           = element.Alias          ?? string.Empty,
            Author          = element.Author         ?? string.Empty,
            ClassifierID    = element.Classifier      ?? 0,
            ClassifierGuid  = element.Classifier_guid ?? string.Empty,
            Complexity      = element.Complexity     ?? string.Empty,
            Created         = element.CreatedDate     ?? default,
            EventFlags      = element.EventFlags     ?? string.Empty,
            GenFile         = element.GenFile        ?? string.Empty,
            Genlinks        = element.GenLinks       ?? string.Empty,
            GenType         = element.GenType        ?? string.Empty,
            Header1         = element.Header1        ?? string.Empty,
            Header2         = element.Header2        ?? string.Empty,
            IsActive        = element.IsActive       .ValueToBool(),
            IsLeaf          = element.IsLeaf         .ValueToBool(),
            IsRoot          = element.IsRoot         .ValueToBool(),
            IsSpec          = element.IsSpec         .ValueToBool(),
            Modified        = element.ModifiedDate    ?? default,
            Multiplicity    = element.Multiplicity   ?? string.Empty,
            PackageId       = element.PackageID,
            Persistence     = element.Persistence    ?? string.Empty,
            Phase           = element.Phase          ?? string.Empty,
            RunState        = element.RunState       ?? string.Empty,
            Status          = element.Status         ?? string.Empty,
            StyleEx         = element.StyleEx        ?? string.Empty,
            TreePos         = element.Tpos            ?? 0,
            Version         = element.Version        ?? string.Empty,
            Visibility      = element.Visibility     .FromName()
        };
    }

    /// <summary>
    /// Converts an entity to an Push entity.
    /// </summary>
    /// <param name="entity">The element entity.</param>
    internal static TObject Push(this EntArchElement entity)
    {
        // The fields Put writes are written back, except parent and package, which MoveIntoAsync
        // changes. Edits to every other pulled field stay in memory and are not stored.
        if (entity.Self == null) throw new InvalidOperationException();
        // The cast needs a TObject in Self; that same row is updated and returned.
        var element = (TObject)entity.Self;
        element.Name                = entity.Name;
        element.Note                = entity.Notes;
        // Type is written from Type; MetaType, which Pull copied from the same column, is not
        // stored.
        element.Type                = entity.Type;
        element.Stereotype          = entity.Stereotype;
        element.Alias               = entity.Alias;
        // TreePos goes into the Tpos column; a row that had no position was pulled as 0 and now
        // stores 0.
        element.Tpos                = entity.TreePos;
        // The classifier id and its GUID are copied independently, and nothing here derives one
        // from the other.
        element.Classifier          = entity.ClassifierID;
        element.Classifier_guid     = entity.ClassifierGuid;
        return element;
    }

    /// <summary>
    /// Converts an entity to an Push entity.
    /// </summary>
    internal static TObject Put(this EntArchElement entity)
    {
        // An insert sets name, type, notes, stereotype, subtype, alias, position, classifier, parent
        // and package. The identity and the rest of the columns are left at the row type's defaults.
        return new TObject
        {
            Name                    = entity.Name,
            Type                    = entity.Type,
            Note                    = entity.Notes,
            Stereotype              = entity.Stereotype,
            Ntype                   = entity.Subtype,
            Alias                   = entity.Alias,
            Tpos                    = entity.TreePos,
            Classifier              = entity.ClassifierID,
            Classifier_guid         = entity.ClassifierGuid,
            ParentId                = entity.ParentId,
            PackageID               = entity.PackageId
        };
    }


    // ELEMENT CONSTRAINT
    
    /// <summary>
    /// Converts an entity received from Entity Framework to an Pull entity.
    /// </summary>
    internal static EntArchElementConstraint Pull(this TObjectConstraint constraint, EntArchRepoEF entArchRepo, EntArchElement parent)
    {
        // The Constraint text becomes Name and ConstraintType becomes Type. Weight defaults to 0,
        // and ParentId is the owning ObjectID.
        return new EntArchElementConstraint(entArchRepo, constraint, parent)
        {
            Name            = constraint.Constraint     ?? string.Empty,
            Notes           = constraint.Notes          ?? string.Empty,
            Weight          = constraint.Weight         ?? 0,
            Status          = constraint.Status         ?? string.Empty,
            Type            = constraint.ConstraintType ?? string.Empty,
            ParentId        = constraint.ObjectID
        };
    }

    /// <summary>
    /// Converts an entity to an Push entity.
    /// </summary>
    /// <param name="entity">The element entity.</param>
    internal static TObjectConstraint Push(this EntArchElementConstraint entity)
    {
        // Push needs the element constraint's row in Self; without it InvalidOperationException is
        // thrown.
        if (entity.Self == null) throw new InvalidOperationException();
        // The loaded row is changed in place and returned.
        var constraint = (TObjectConstraint)entity.Self;
        // ObjectID is written from ParentId, so changing ParentId moves the constraint to another
        // element.
        constraint.ObjectID         = entity.ParentId;
        constraint.Constraint       = entity.Name;
        constraint.Notes            = entity.Notes;
        // Weight is written as held; a null weight that Pull turned into 0 is stored as 0.
        constraint.Weight           = entity.Weight;
        constraint.Status           = entity.Status;
        constraint.ConstraintType   = entity.Type;
        return constraint;
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TObjectConstraint Put(this EntArchElementConstraint entity)
    {
        // The insert row sets owner, text, type, notes, status and weight, and no other column.
        return new TObjectConstraint
        {
            Constraint      = entity.Name,
            ConstraintType  = entity.Type,
            ObjectID        = entity.ParentId,
            Notes           = entity.Notes,
            Status          = entity.Status,
            Weight          = entity.Weight
        };
    }
    

    // ELEMENT CUSTOM PROPERTY
    
    /// <summary>
    /// Converts an entity received from Entity Framework to an Pull entity.
    /// </summary>
    internal static IEnumerable<EntArchElementCustomProperty> Pulls(this TXRef custProp, EntArchRepoEF entArchRepo,
        EntArchElement parent)
    {
        // One row holds several custom properties in its Description text.
        // ToElementCustomProperies splits it into entries, and each entry becomes a separate
        // entity sharing this row and its Id. An entry's values are joined with semicolons, so the
        // values a and b give the Value "a;b". A null Description yields an empty sequence. The
        // Select is deferred, so each enumeration builds new entity objects.
        return custProp.Description?.ToElementCustomProperies().Select(x => new EntArchElementCustomProperty(entArchRepo,
            custProp, parent)
        {
            Id              = custProp.Id,
            Name            = x.Name,
            Type            = x.Type,
            Value           = string.Join(';', x.Values)
        }) ?? [];
    }

    /// <summary>
    /// Converts an entity to an Put entity: a new row of the parent element holding this one property.
    /// </summary>
    internal static TXRef Put(this EntArchElementCustomProperty entity) => new()
    {
        Id          = Guid.NewGuid().ToString("B").ToUpperInvariant(),
        Client      = ((EntArchElement)entity.Parent).Guid,
        Type        = "element property",
        Name        = "CustomProperties",
        Description = new List<XRefDescription.XRefElementCustomProperty> { new(entity.Type, entity.Name, [entity.Value]) }.ToXRefDescription()
    };

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    /// <param name="entity">The element entity.</param>
    internal static TXRef Push(this EntArchElementCustomProperty entity)
    {
        // Push edits the shared row in Self, where Put builds a fresh row holding one property
        // under the parent element's GUID. A missing row throws InvalidOperationException.
        if (entity.Self == null) throw new InvalidOperationException();
        
        // The row can also hold the element's other custom properties; all of them are read so
        // that the rewrite below keeps them.
        var custProp = (TXRef)entity.Self;
        // A null Description starts from an empty list, so writing the first property creates the
        // description.
        var properties = custProp.Description?.ToElementCustomProperies() ?? [];
        // Entries are matched by exact, case-sensitive name, and SingleOrDefault throws
        // InvalidOperationException when two entries share the name.
        var oldCustomProperty = properties.SingleOrDefault(x => x.Name == entity.Name);

        // A name not yet in the list is appended with the entity's Type and with Value as its only
        // value.
        if (oldCustomProperty == null)
        {
            properties.Add(new XRefDescription.XRefElementCustomProperty(entity.Type, entity.Name, [entity.Value]));
        }
        else
        {
            // An existing entry keeps its position and its Type; only its values are replaced, by
            // the single text of Value. A property pulled as "a;b" from the values a and b is
            // therefore written back as the single value "a;b".
            int index = properties.IndexOf(oldCustomProperty);
            properties[index] = oldCustomProperty with { Values = [entity.Value] };
        }


        // The whole list, untouched entries included, is serialized back into Description and
        // replaces the old text; the same row is returned.
        custProp.Description = properties.ToXRefDescription();
        return custProp;
    }
    

    // ELEMENT EFFORT
    
    /// <summary>
    /// Converts an entity received from Entity Framework to an Pull entity.
    /// </summary>
    internal static EntArchEffort Pull(this TObjectEffort effort, EntArchRepoEF entArchRepo,
        EntArchElement parent)
    {
        // The Effort text becomes Name and EffortType becomes Type. A missing Evalue becomes a
        // Time of 1, not 0, so Push stores 1 for a row that had none.
        return new EntArchEffort(entArchRepo, effort, parent)
        {
            Name            = effort.Effort     ?? string.Empty,
            Notes           = effort.Notes      ?? string.Empty,
            Time            = effort.Evalue     ?? 1,
            Type            = effort.EffortType ?? string.Empty,
            ParentId        = effort.ObjectID,
        };
    }

    /// <summary>
    /// Converts an entity to an Push entity.
    /// </summary>
    /// <param name="entity">The element entity.</param>
    internal static TObjectEffort Push(this EntArchEffort entity)
    {
        // Throws InvalidOperationException when the effort has no row to update.
        if (entity.Self == null) throw new InvalidOperationException();
        // The loaded row is updated in place and returned.
        var effort = (TObjectEffort)entity.Self;
        // ObjectID follows ParentId, so changing ParentId moves the effort to another element.
        effort.ObjectID     = entity.ParentId;
        effort.Effort       = entity.Name;
        effort.Notes        = entity.Notes;
        effort.EffortType   = entity.Type;
        // Time goes back into the Evalue column it was read from.
        effort.Evalue       = entity.Time;
        return effort;
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TObjectEffort Put(this EntArchEffort entity)
    {
        // A new effort row carries owner, name, type, value and notes.
        return new TObjectEffort
        {
            Effort      = entity.Name,
            EffortType  = entity.Type,
            ObjectID    = entity.ParentId,
            Evalue      = entity.Time,
            Notes       = entity.Notes
        };
    }


    // ELEMENT FILE
    
    /// <summary>
    /// Converts an entity received from Entity Framework to an Pull entity.
    /// </summary>
    internal static EntArchFile Pull(this TObjectFiles entity, EntArchRepoEF entArchRepo, EntArchElement parent)
    {
        // FileDate and Size are kept as text exactly as the columns hold them, with null becoming
        // empty text; FileName becomes Name and Note becomes Notes.
        return new EntArchFile(entArchRepo, entity, parent)
        {
            Name            = entity.FileName   ?? string.Empty,
            Notes           = entity.Note       ?? string.Empty,
            FileDate        = entity.FileDate   ?? string.Empty,
            Size            = entity.FileSize   ?? string.Empty,
            Type            = entity.Type       ?? string.Empty,
            ParentId        = entity.ObjectID
        };
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    /// <param name="entity">The element entity.</param>
    internal static TObjectFiles Push(this EntArchFile entity)
    {
        // Push is refused with InvalidOperationException when there is no row.
        if (entity.Self == null) throw new InvalidOperationException();
        // The loaded file row is edited directly and returned.
        var file = (TObjectFiles)entity.Self;
        // ParentId is written to ObjectID, so changing it attaches the file to another element.
        file.ObjectID   = entity.ParentId;
        file.FileName   = entity.Name;
        file.Note       = entity.Notes;
        file.Type       = entity.Type;
        // Size and FileDate are written as text without parsing, so any string the entity holds is
        // stored.
        file.FileSize   = entity.Size;
        file.FileDate   = entity.FileDate;

        return file;
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TObjectFiles Put(this EntArchFile entity)
    {
        // The insert row sets owner, name, type, date, size and notes.
        return new TObjectFiles
        {
            FileName    = entity.Name,
            Type        = entity.Type,
            ObjectID    = entity.ParentId,
            FileDate    = entity.FileDate,
            FileSize    = entity.Size,
            Note        = entity.Notes
        };
    }

    // ELEMENT ISSUE
    
    /// <summary>
    /// Converts an entity received from Entity Framework to an Pull entity.
    /// </summary>
    internal static EntArchIssue Pull(this TObjectProblems issue, EntArchRepoEF entArchRepo,
        EntArchElement parent)
    {
        // DateReported is a DateOnly, so any time of day is dropped, and a null column gives the
        // date part of DateTime.MinValue; DateResolved stays null when the column is null. Problem
        // becomes Name, ProblemNotes becomes Notes and ProblemType becomes Type, and the reporter
        // and resolver come from ReportedBy and ResolvedBy.
        return new EntArchIssue(entArchRepo, issue, parent)
        {
            Name           = issue.Problem       ?? string.Empty,
            Notes          = issue.ProblemNotes  ?? string.Empty,
            Version        = issue.Version       ?? string.Empty,
            Type           = issue.ProblemType   ?? string.Empty,
            DateReported   = DateOnly.FromDateTime(issue.DateReported ?? DateTime.MinValue),
            DateResolved   = issue.DateResolved is { } resolved ? DateOnly.FromDateTime(resolved) : null,
            Priority       = issue.Priority      ?? string.Empty,
            Resolver       = issue.ResolvedBy    ?? string.Empty,
            Reporter       = issue.ReportedBy    ?? string.Empty,
            ResolverNotes  = issue.ResolverNotes ?? string.Empty,
            Severity       = issue.Severity      ?? string.Empty,
            Status         = issue.Status        ?? string.Empty,
            ParentId       = issue.ObjectID
        };
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    /// <param name="entity">The element entity.</param>
    internal static TObjectProblems Push(this EntArchIssue entity)
    {
        // Without a row in Self, InvalidOperationException is thrown.
        if (entity.Self == null) throw new InvalidOperationException();
        // The loaded issue row is updated in place and returned.
        var issue = (TObjectProblems)entity.Self;
        issue.Problem           = entity.Name;
        issue.ProblemNotes      = entity.Notes;
        issue.ProblemType       = entity.Type;
        // ObjectID follows ParentId, so a changed ParentId moves the issue to another element.
        issue.ObjectID          = entity.ParentId;
        // Dates are stored at midnight, so a report time of 14:30 read by Pull is written back as
        // 00:00 on the same day, and a reported date that was null is stored as DateTime.MinValue.
        issue.DateReported      = entity.DateReported.ToDateTime(TimeOnly.MinValue);
        // A null DateResolved stays null; a set one also loses its time of day.
        issue.DateResolved      = entity.DateResolved?.ToDateTime(TimeOnly.MinValue);
        issue.Priority          = entity.Priority;
        issue.ReportedBy        = entity.Reporter;
        issue.ResolvedBy        = entity.Resolver;
        issue.ResolverNotes     = entity.ResolverNotes;
        issue.Severity          = entity.Severity;
        issue.Status            = entity.Status;
        issue.Version           = entity.Version;
        return issue;
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TObjectProblems Put(this EntArchIssue entity)
    {
        // The insert row uses the same midnight conversion for both dates.
        return new TObjectProblems
        {
            Problem         = entity.Name,
            ProblemType     = entity.Type,
            ObjectID        = entity.ParentId,
            DateReported    = entity.DateReported.ToDateTime(TimeOnly.MinValue),
            DateResolved    = entity.DateResolved?.ToDateTime(TimeOnly.MinValue),
            Priority        = entity.Priority,
            ProblemNotes    = entity.Notes,
            ReportedBy      = entity.Reporter,
            ResolvedBy      = entity.Resolver,
            ResolverNotes   = entity.ResolverNotes,
            Severity        = entity.Severity,
            Status          = entity.Status,
            Version         = entity.Version
        };
    }


    // ELEMENT METRIC
    
    /// <summary>
    /// Converts an entity received from Entity Framework to an Pull entity.
    /// </summary>
    internal static EntArchMetric Pull(this TObjectMetrics entity, EntArchRepoEF entArchRepo, EntArchElement parent)
    {
        // Metric becomes Name and MetricType becomes Type with no fallback; Evalue becomes Weight,
        // with null read as 0.
        return new EntArchMetric(entArchRepo, entity, parent)
        {
            Name            = entity.Metric ,
            Notes           = entity.Notes       ?? string.Empty,
            Type            = entity.MetricType,
            Weight          = entity.Evalue      ?? 0,
            ParentId        = entity.ObjectID
        };
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    /// <param name="entity">The element entity.</param>
    internal static TObjectMetrics Push(this EntArchMetric entity)
    {
        // Push needs the metric's row; without it InvalidOperationException is thrown.
        if (entity.Self == null) throw new InvalidOperationException();
        // The loaded row is changed in place and returned.
        var metric = (TObjectMetrics)entity.Self;
        // ObjectID follows ParentId, so the metric moves with a changed ParentId.
        metric.ObjectID     = entity.ParentId;
        metric.Metric       = entity.Name;
        metric.Notes        = entity.Notes;
        metric.MetricType   = entity.Type;
        // Weight goes back into Evalue; a null value read as 0 is stored as 0.
        metric.Evalue       = entity.Weight;
        return metric;
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TObjectMetrics Put(this EntArchMetric entity)
    {
        // A new metric row sets owner, name, type, value and notes.
        return new TObjectMetrics
        {
            Metric      = entity.Name,
            MetricType  = entity.Type,
            ObjectID    = entity.ParentId,
            Evalue      = entity.Weight,
            Notes       = entity.Notes
        };
    }

    // ELEMENT REQUIREMENT
    
    /// <summary>
    /// Converts an entity received from Entity Framework to an Pull entity.
    /// </summary>
    internal static EntArchRequirement Pull(this TObjectRequires entity, EntArchRepoEF entArchRepo,
        EntArchElement parent)
    {
        // LastUpdate is stored as text and parsed with the exact pattern MM/dd/yyyy HH:mm:ss in
        // the invariant culture. A null column gives DateTime.MinValue, while empty or differently
        // shaped text throws FormatException and stops the Pull. RequireID becomes Id and ReqType
        // becomes Type.
        return new EntArchRequirement(entArchRepo, entity, parent)
        {
            Id              = entity.RequireID,
            Name            = entity.Requirement      ?? string.Empty,
            Notes           = entity.Notes            ?? string.Empty,
            Type            = entity.ReqType          ?? string.Empty,
            Difficulty      = entity.Difficulty       ?? string.Empty,
            LastUpdate      = entity.LastUpdate       == null ? DateTime.MinValue : DateTime.ParseExact(entity.LastUpdate, "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture),
            Priority        = entity.Priority         ?? string.Empty,
            Stability       = entity.Stability        ?? string.Empty,
            Status          = entity.Status           ?? string.Empty,
            ParentId        = entity.ObjectID
        };
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    /// <param name="entity">The element entity.</param>
    internal static TObjectRequires Push(this EntArchRequirement entity)
    {
        // Push needs the requirement's row; without it InvalidOperationException is thrown.
        if (entity.Self == null) throw new InvalidOperationException();
        // The loaded row is updated in place and returned.
        var requirement = (TObjectRequires)entity.Self;
        // ObjectID follows ParentId, so changing ParentId moves the requirement to another
        // element.
        requirement.ObjectID        = entity.ParentId;
        requirement.Requirement     = entity.Name;
        requirement.Notes           = entity.Notes;
        requirement.ReqType         = entity.Type;
        requirement.Difficulty      = entity.Difficulty;
        requirement.Priority        = entity.Priority;
        requirement.Status          = entity.Status;
        requirement.Stability       = entity.Stability;
        // The date is written in the same pattern Pull parses, so the text round-trips. A
        // requirement pulled with no date now stores DateTime.MinValue in that pattern instead of
        // null, and parts of a second are dropped.
        requirement.LastUpdate      = entity.LastUpdate.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        return requirement;
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TObjectRequires Put(this EntArchRequirement entity)
    {
        // A new requirement row writes LastUpdate in the same text pattern.
        return new TObjectRequires
        {
            Difficulty      = entity.Difficulty,
            LastUpdate      = entity.LastUpdate.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture),
            Priority        = entity.Priority,
            Status          = entity.Status,
            Notes           = entity.Notes,
            ReqType         = entity.Type,
            Requirement     = entity.Name,
            ObjectID        = entity.ParentId,
            Stability       = entity.Stability
        };
    }

    // ELEMENT RESOURCE
    
    /// <summary>
    /// Converts an entity received from Entity Framework to an Pull entity.
    /// </summary>
    internal static EntArchResource Pull(this TObjectResource entity, EntArchRepoEF entArchRepo,
        EntArchElement parent)
    {
        // DateStart and DateEnd become DateOnly values, with null read as the date part of
        // DateTime.MinValue. Hours, percent and time default to 0, and text columns default to
        // empty text.
        return new EntArchResource(entArchRepo, entity, parent)
        {
            Name            = entity.Resource       ?? string.Empty,
            Notes           = entity.Notes          ?? string.Empty,
            ActualHours     = entity.ActualHours    ?? 0,
            DateStart       = DateOnly.FromDateTime(entity.DateStart    ?? DateTime.MinValue),
            DateEnd         = DateOnly.FromDateTime(entity.DateEnd      ?? DateTime.MinValue),
            ExpectedHours   = entity.ExpectedHours  ?? 0,
            History         = entity.History        ?? string.Empty,
            PercentComplete = entity.PercentComplete ?? 0,
            Role            = entity.Role           ?? string.Empty,
            Time            = entity.Time           ?? 0,
            ParentId        = entity.ObjectID
        };
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    /// <param name="entity">The element entity.</param>
    internal static TObjectResource Push(this EntArchResource entity)
    {
        // Without a row in Self, Push throws InvalidOperationException.
        if (entity.Self == null) throw new InvalidOperationException();
        // The loaded resource row is changed in place and returned.
        var resource = (TObjectResource)entity.Self;
        // ObjectID follows ParentId, so the resource moves with a changed ParentId.
        resource.ObjectID           = entity.ParentId;
        resource.Resource           = entity.Name;
        resource.Notes              = entity.Notes;
        resource.ActualHours        = entity.ActualHours;
        resource.ExpectedHours      = entity.ExpectedHours;
        resource.History            = entity.History;
        resource.PercentComplete    = entity.PercentComplete;
        resource.Role               = entity.Role;
        resource.Time               = entity.Time;
        // Both dates are stored at midnight, and a resource whose dates were null is stored with
        // DateTime.MinValue dates.
        resource.DateStart          = entity.DateStart.ToDateTime(TimeOnly.MinValue);
        resource.DateEnd            = entity.DateEnd.ToDateTime(TimeOnly.MinValue);
        return resource;
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TObjectResource Put(this EntArchResource entity)
    {
        // The insert row writes the dates with the same midnight conversion.
        return new TObjectResource
        {
            Resource        = entity.Name,
            Role            = entity.Role,
            ObjectID        = entity.ParentId,
            Notes           = entity.Notes,
            ActualHours     = entity.ActualHours,
            DateEnd         = entity.DateEnd.ToDateTime(TimeOnly.MinValue),
            DateStart       = entity.DateStart.ToDateTime(TimeOnly.MinValue),
            ExpectedHours   = entity.ExpectedHours,
            History         = entity.History,
            PercentComplete = entity.PercentComplete,
            Time            = entity.Time
        };
    }

    // ELEMENT RISK

    /// <summary>
    /// Converts an entity received from Entity Framework to an Pull entity.
    /// </summary>
    internal static EntArchRisk Pull(this TObjectRisks entity, EntArchRepoEF entArchRepo, EntArchElement parent)
    {
        // Risk becomes Name with no fallback; RiskType becomes Type and Evalue becomes Weight,
        // with null read as 0.
        return new EntArchRisk(entArchRepo, entity, parent)
        {
            Name            = entity.Risk,
            Notes           = entity.Notes        ?? string.Empty,
            Type            = entity.RiskType     ?? string.Empty,
            Weight          = entity.Evalue       ?? 0,
            ParentId        = entity.ObjectID
        };
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    /// <param name="entity">The element entity.</param>
    internal static TObjectRisks Push(this EntArchRisk entity)
    {
        // Push needs the risk's row; without it InvalidOperationException is thrown.
        if (entity.Self == null) throw new InvalidOperationException();
        // The loaded row is changed in place and returned.
        var risk = (TObjectRisks)entity.Self;
        // ObjectID follows ParentId, so changing ParentId moves the risk to another element.
        risk.ObjectID   = entity.ParentId;
        risk.Risk       = entity.Name;
        risk.Notes      = entity.Notes;
        risk.RiskType   = entity.Type;
        // Weight goes back into Evalue.
        risk.Evalue     = entity.Weight;
        return risk;
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TObjectRisks Put(this EntArchRisk entity)
    {
        // A new risk row sets name, type, notes, value and owner.
        return new TObjectRisks
        {
            Risk        = entity.Name,
            RiskType    = entity.Type,
            Notes       = entity.Notes,
            Evalue      = entity.Weight,
            ObjectID    = entity.ParentId
        };
    }

    // ELEMENT SCENARIO

    /// <summary>
    /// Converts an entity received from Entity Framework to an Pull entity.
    /// </summary>
    internal static EntArchScenario Pull(this TObjectScenarios entity, EntArchRepoEF entArchRepo, EntArchElement parent)
    {
        // Scenario becomes Name with no fallback. XMLContent is carried as plain text, with null
        // read as empty text, and Evalue becomes Weight.
        return new EntArchScenario(entArchRepo, entity, parent)
        {
            Name            = entity.Scenario,
            Notes           = entity.Notes        ?? string.Empty,
            Type            = entity.ScenarioType ?? string.Empty,
            XMLContent      = entity.XMLContent   ?? string.Empty,
            Weight          = entity.Evalue       ?? 0,
            ParentId        = entity.ObjectID
        };
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    /// <param name="entity">The element entity.</param>
    internal static TObjectScenarios Push(this EntArchScenario entity)
    {
        // Push needs the scenario's row; without it InvalidOperationException is thrown.
        if (entity.Self == null) throw new InvalidOperationException();
        // The loaded scenario row is edited directly and returned.
        var scenario = (TObjectScenarios)entity.Self;
        // ObjectID follows ParentId, so a changed ParentId moves the scenario.
        scenario.ObjectID       = entity.ParentId;
        scenario.Scenario       = entity.Name;
        scenario.Notes          = entity.Notes;
        scenario.ScenarioType   = entity.Type;
        // XMLContent is stored as the entity holds it; nothing here parses or checks the XML.
        scenario.XMLContent     = entity.XMLContent;
        scenario.Evalue         = entity.Weight;
        return scenario;
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TObjectScenarios Put(this EntArchScenario entity)
    {
        // A new scenario row sets name, weight, owner, notes, type and XML content.
        return new TObjectScenarios
        {
            Scenario        = entity.Name,
            Evalue          = entity.Weight,
            ObjectID        = entity.ParentId,
            Notes           = entity.Notes,
            ScenarioType    = entity.Type,
            XMLContent      = entity.XMLContent
        };
    }

    // ELEMENT TAGGED VALUE

    /// <summary>
    /// Converts an entity received from Entity Framework to an Pull entity.
    /// </summary>
    internal static EntArchElementTaggedValue Pull(this TObjectProperties entity, EntArchRepoEF entArchRepo,
        EntArchElement parent)
    {
        // Property becomes Name and PropertyGUID becomes Guid. PropertyID is the key kept as Id,
        // and ObjectID is the owning element.
        return new EntArchElementTaggedValue(entArchRepo, entity, parent)
        {
            Name            = entity.Property     ?? string.Empty,
            Notes           = entity.Notes        ?? string.Empty,
            Value           = entity.Value        ?? string.Empty,
            Guid            = entity.PropertyGUID ?? string.Empty,
            Id              = entity.PropertyID,
            ParentId        = entity.ObjectID
        };
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TObjectProperties Push(this EntArchElementTaggedValue entity)
    {
        // The GUID stays as loaded.
        if (entity.Self == null) throw new InvalidOperationException();
        // The cast needs a TObjectProperties row; it is updated in place and returned, with
        // PropertyID kept as loaded.
        var taggedValue = (TObjectProperties)entity.Self;
        // ObjectID follows ParentId, so the tag moves when ParentId changes.
        taggedValue.ObjectID    = entity.ParentId;
        taggedValue.Property    = entity.Name;
        taggedValue.Notes       = entity.Notes;
        taggedValue.Value       = entity.Value;
        return taggedValue;
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TObjectProperties Put(this EntArchElementTaggedValue entity)
    {
        // The new row sets owner, name, notes and value; PropertyID and PropertyGUID keep the new
        // row's initial values.
        return new TObjectProperties
        {
            ObjectID    = entity.ParentId,
            Property    = entity.Name,
            Notes       = entity.Notes,
            Value       = entity.Value
        };
    }


    // ELEMENT TEST

    /// <summary>
    /// Converts an entity received from Entity Framework to an Pull entity.
    /// </summary>
    internal static EntArchTest Pull(this TObjectTests entity, EntArchRepoEF entArchRepo, EntArchElement parent)
    {
        // Test becomes Name, TestClass becomes Class, InputData becomes Input and Results becomes
        // TestResults. Class and DateRun have no fallback, while the other texts turn null into
        // empty text.
        return new EntArchTest(entArchRepo, entity, parent)
        {
            Name                = entity.Test               ?? string.Empty,
            Notes               = entity.Notes              ?? string.Empty,
            Status              = entity.Status             ?? string.Empty,
            AcceptanceCriteria  = entity.AcceptanceCriteria ?? string.Empty,
            CheckedBy           = entity.CheckBy            ?? string.Empty,
            Class               = entity.TestClass,
            DateRun             = entity.DateRun,
            RunBy               = entity.RunBy              ?? string.Empty,
            Input               = entity.InputData          ?? string.Empty,
            TestResults         = entity.Results            ?? string.Empty,
            Type                = entity.TestType           ?? string.Empty,
            ParentId            = entity.ObjectID
        };
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TObjectTests Push(this EntArchTest entity)
    {
        // Push needs the test's row; without it InvalidOperationException is thrown.
        if (entity.Self == null) throw new InvalidOperationException();
        // The loaded row is updated in place and returned.
        var test = (TObjectTests)entity.Self;
        test.Test   = entity.Name;
        test.Notes  = entity.Notes;
        test.Status = entity.Status;
        test.TestClass          = entity.Class;
        // ObjectID follows ParentId, so changing ParentId moves the test to another element.
        test.ObjectID           = entity.ParentId;
        test.TestType           = entity.Type;
        test.AcceptanceCriteria = entity.AcceptanceCriteria;
        test.CheckBy            = entity.CheckedBy;
        // DateRun is written as held, with no conversion.
        test.DateRun            = entity.DateRun;
        test.InputData          = entity.Input;
        test.Results            = entity.TestResults;
        test.RunBy              = entity.RunBy;
        return test;
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TObjectTests Put(this EntArchTest entity)
    {
        // The insert row writes the same twelve columns Push does.
        return new TObjectTests
        {
            Test                = entity.Name,
            TestClass           = entity.Class,
            ObjectID            = entity.ParentId,
            TestType            = entity.Type,
            AcceptanceCriteria  = entity.AcceptanceCriteria,
            CheckBy             = entity.CheckedBy,
            DateRun             = entity.DateRun,
            InputData           = entity.Input,
            Notes               = entity.Notes,
            Results             = entity.TestResults,
            RunBy               = entity.RunBy,
            Status              = entity.Status
        };
    }

    // OPERATION

    /// <summary>
    /// Converts an entity received from Entity Framework to an Pull entity.
    /// </summary>
    /// <param name="operation">The operation entity we are converting.</param>
    /// <param name="entArchRepo">The <see cref="EntArchRepoEF">EntArchRepo</see> where the entity was received from.</param>
    /// <param name="parent">Optional; a parent element.</param>
    internal static EntArchOperation Pull(this TOperation operation, EntArchRepoEF entArchRepo, EntArchElement? parent = null)
    {
        // Abstract, IsStatic, IsSynchronized and ReturnIsArray are text columns that read as true
        // for anything except "0", so "1", "2" and empty text are all true. Const, IsLeaf, Pure,
        // IsQuery and IsRoot are true for every value other than 0. ReturnType is a copy of Type,
        // and Scope is parsed with FromName.
        return new EntArchOperation(entArchRepo, operation, parent)
        {
            ParentId            = operation.ObjectId,
            Name                = operation.Name              ?? string.Empty,
            Type                = operation.Type              ?? string.Empty,
            Id                  = operation.OperationID,
            Guid                = operation.OperationGUID,
            Notes               = operation.Notes             ?? string.Empty,
            Stereotype          = operation.Stereotype        ?? string.Empty,
            Abstract            = operation.Abstract != "0"   ,
            Behaviour           = operation.Behaviour,
            Classifier          = operation.Classifier,
            Code                = operation.Code,
            Concurrency         = operation.Concurrency,
            IsConst             = !(operation.Const == 0),
            IsLeaf              = !(operation.IsLeaf == 0),
            IsPure              = !(operation.Pure == 0),
            IsQuery             = !(operation.IsQuery == 0),
            IsRoot              = !(operation.IsRoot == 0),
            IsStatic            = operation.IsStatic != "0",
            IsSynchronized      = operation.Synchronized != "0",
            ReturnIsArray       = operation.ReturnArray != "0",
            ReturnType          = operation.Type,
            StateFlags          = operation.StateFlags,
            Style               = operation.Style,
            StyleEx             = operation.StyleEx,
            Throws              = operation.Throws,
            Scope               = operation.Scope.FromName(),
            TreePos             = operation.Pos ?? 0,
        };
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    /// <param name="entity">The element entity.</param>
    internal static TOperation Push(this EntArchOperation entity)
    {
        // Push needs the operation's row; without it InvalidOperationException is thrown.
        if (entity.Self == null) throw new InvalidOperationException();
        // The loaded row is changed in place. OperationID and OperationGUID are not written.
        var operation = (TOperation)entity.Self;
        // ObjectId follows ParentId, so changing ParentId moves the operation to another element.
        operation.ObjectId          = entity.ParentId;
        operation.Name              = entity.Name;
        // Type is written from Type; ReturnType, which Pull copied from the same column, is not
        // stored.
        operation.Type              = entity.Type;
        operation.Notes             = entity.Notes;
        operation.Stereotype        = entity.Stereotype;
        // Text flags are written as "1" or "0", so an empty or other value that Pull read as true
        // is stored as "1".
        operation.Abstract          = entity.Abstract ? "1" : "0";
        operation.Behaviour         = entity.Behaviour;
        operation.Classifier        = entity.Classifier;
        operation.Code              = entity.Code;
        operation.Concurrency       = entity.Concurrency;
        // Numeric flags are written as 1 or 0.
        operation.Const             = entity.IsConst ? 1 : 0;
        operation.IsLeaf            = entity.IsLeaf ? 1 : 0;
        operation.Pure              = entity.IsPure ? 1 : 0;
        operation.IsQuery           = entity.IsQuery ? 1 : 0;
        operation.IsRoot            = entity.IsRoot ? 1 : 0;
        operation.IsStatic          = entity.IsStatic ? "1" : "0";
        operation.Synchronized      = entity.IsSynchronized ? "1" : "0";
        operation.ReturnArray       = entity.ReturnIsArray ? "1" : "0";
        operation.StateFlags        = entity.StateFlags;
        operation.Style             = entity.Style;
        operation.StyleEx           = entity.StyleEx;
        operation.Throws            = entity.Throws;
        // Scope is written back as the name text from ToName.
        operation.Scope             = entity.Scope.ToName();
        // TreePos goes into Pos; a null position read as 0 is stored as 0.
        operation.Pos               = entity.TreePos;
        return operation;
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TOperation Put(this EntArchOperation entity)
    {
        // The insert row writes every column Push writes; OperationID and OperationGUID keep the
        // new row's initial values.
        return new TOperation
        {
            ObjectId        = entity.ParentId,
            Name            = entity.Name,
            Type            = entity.Type,
            Notes           = entity.Notes,
            Stereotype      = entity.Stereotype,
            Abstract        = entity.Abstract ? "1" : "0",
            Behaviour       = entity.Behaviour,
            Classifier      = entity.Classifier,
            Code            = entity.Code,
            Concurrency     = entity.Concurrency,
            Const           = entity.IsConst ? 1 : 0,
            IsLeaf          = entity.IsLeaf ? 1 : 0,
            Pure            = entity.IsPure ? 1 : 0,
            IsQuery         = entity.IsQuery ? 1 : 0,
            IsRoot          = entity.IsRoot ? 1 : 0,
            IsStatic        = entity.IsStatic ? "1" : "0",
            Synchronized    = entity.IsSynchronized ? "1" : "0",
            ReturnArray     = entity.ReturnIsArray ? "1" : "0",
            StateFlags      = entity.StateFlags,
            Style           = entity.Style,
            StyleEx         = entity.StyleEx,
            Throws          = entity.Throws,
            Scope           = entity.Scope.ToName(),
            Pos             = entity.TreePos
        };
    }


    // OPERATION POST CONDITION
    
    /// <summary>
    /// Converts an entity received from Entity Framework to an Pull entity.
    /// </summary>
    internal static EntArchOperationPost Pull(this TOperationPosts operationPost, EntArchRepoEF entArchRepo,
        EntArchOperation parent)
    {
        // PostCondition becomes Name with no fallback. OperationId is the owning operation, and
        // null notes or type become empty text.
        return new EntArchOperationPost(entArchRepo, operationPost, parent)
        {
            ParentId    = operationPost.OperationId,
            Name        = operationPost.PostCondition,
            Notes       = operationPost.Notes ?? string.Empty,
            Type        = operationPost.Type  ?? string.Empty,
        };
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    /// <param name="entity">The element entity.</param>
    internal static TOperationPosts Push(this EntArchOperationPost entity)
    {
        // Push needs the post-condition's row; without it InvalidOperationException is thrown.
        if (entity.Self == null) throw new InvalidOperationException();
        // The loaded row is changed in place and returned.
        var operationPost = (TOperationPosts)entity.Self;
        // OperationId follows ParentId, so changing ParentId moves the condition to another
        // operation.
        operationPost.OperationId   = entity.ParentId;
        operationPost.PostCondition = entity.Name;
        operationPost.Notes         = entity.Notes;
        operationPost.Type          = entity.Type;
        return operationPost;
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TOperationPosts Put(this EntArchOperationPost entity)
    {
        // A new post-condition row sets text, type, owning operation and notes.
        return new TOperationPosts()
        {
            PostCondition  = entity.Name,
            Type           = entity.Type,
            OperationId    = entity.ParentId,
            Notes          = entity.Notes
        };
    }

    // OPERATION PRE CONDITION
    
    /// <summary>
    /// Converts an entity received from Entity Framework to an Pull entity.
    /// </summary>
    internal static EntArchOperationPre Pull(this TOperationPres operationPre, EntArchRepoEF entArchRepo,
        EntArchOperation parent)
    {
        // PreCondition becomes Name with no fallback. OperationId is the owning operation, and
        // null notes or type become empty text.
        return new EntArchOperationPre(entArchRepo, operationPre, parent)
        {
            ParentId    = operationPre.OperationId,
            Name        = operationPre.PreCondition,
            Notes       = operationPre.Notes ?? string.Empty,
            Type        = operationPre.Type  ?? string.Empty,
        };
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    /// <param name="entity">The element entity.</param>
    internal static TOperationPres Push(this EntArchOperationPre entity)
    {
        // Push needs the pre-condition's row; without it InvalidOperationException is thrown.
        if (entity.Self == null) throw new InvalidOperationException();
        // The loaded row is changed in place and returned.
        var operationPre = (TOperationPres)entity.Self;
        // OperationId follows ParentId, so a changed ParentId moves the condition to another
        // operation.
        operationPre.OperationId    = entity.ParentId;
        operationPre.PreCondition   = entity.Name;
        operationPre.Notes          = entity.Notes;
        operationPre.Type           = entity.Type;
        return operationPre;
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TOperationPres Put(this EntArchOperationPre entity)
    {
        // A new pre-condition row sets text, type, owning operation and notes.
        return new TOperationPres()
        {
            PreCondition = entity.Name,
            Type = entity.Type,
            OperationId = entity.ParentId,
            Notes = entity.Notes
        };
    }


    // OPERATION TAGGED VALUE
    
    /// <summary>
    /// Converts an entity received from Entity Framework to an Pull entity.
    /// </summary>
    internal static EntArchOperationTaggedValue Pull(this TOperationTag taggedValue, EntArchRepoEF entArchRepo,
        EntArchOperation parent)
    {
        // EaGuid becomes Guid and PropertyID becomes Id. The owning operation comes from the
        // ElementID column, and TagValue becomes Value.
        return new EntArchOperationTaggedValue(entArchRepo, taggedValue, parent)
        {
            Id          = taggedValue.PropertyID,
            Guid        = taggedValue.EaGuid   ?? string.Empty,
            Name        = taggedValue.Property ?? string.Empty,
            Notes       = taggedValue.Notes    ?? string.Empty,
            Value       = taggedValue.TagValue ?? string.Empty,
            ParentId    = taggedValue.ElementID
        };
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TOperationTag Push(this EntArchOperationTaggedValue entity)
    {
        // TagValue holds the entity's Value. The GUID stays as loaded.
        if (entity.Self == null) throw new InvalidOperationException();
        // The loaded row is updated in place and returned; PropertyID stays as loaded.
        var taggedValue = (TOperationTag)entity.Self;
        // ElementID holds the owning operation's id here, so changing ParentId moves the tag to
        // another operation.
        taggedValue.ElementID   = entity.ParentId;
        taggedValue.Property    = entity.Name;
        taggedValue.Notes       = entity.Notes;
        taggedValue.TagValue    = entity.Value;
        return taggedValue;
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TOperationTag Put(this EntArchOperationTaggedValue entity)
    {
        // The new row sets owner, name, notes and value; PropertyID and EaGuid keep the new row's
        // initial values.
        return new TOperationTag
        {
            ElementID   = entity.ParentId,
            Property    = entity.Name,
            Notes       = entity.Notes,
            TagValue    = entity.Value
        };
    }

    // OPERATION PARAMETER

    /// <summary>
    /// Converts an entity received from Entity Framework to an Pull entity.
    /// </summary>
    internal static EntArchParameter Pull(this TOperationParams parameter, EntArchRepoEF entArchRepo,
        EntArchOperation parent)
    {
        // Only Type falls back to empty text. Name, Notes, Default, Kind, Style, StyleEx, the
        // classifier and Pos are carried as they are. OperationID becomes ParentId and ParamGuid
        // becomes Guid.
        return new EntArchParameter(entArchRepo, parameter, parent)
        {
            ParentId     = parameter.OperationID,
            Name         = parameter.Name,
            Type         = parameter.Type ?? string.Empty,
            Guid         = parameter.ParamGuid,
            Notes        = parameter.Notes,
            ClassifierId = parameter.Classifier,
            Default      = parameter.Default,
            Kind         = parameter.Kind,
            Style        = parameter.Style,
            StyleEx      = parameter.StyleEx,
            TreePos      = parameter.Pos
        };
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TOperationParams Push(this EntArchParameter parameter)
    {
        // Push needs the parameter's row; without it InvalidOperationException is thrown.
        if (parameter.Self == null) throw new InvalidOperationException();
        // The loaded row is changed in place and returned; ParamGuid is not written.
        var operationParams = (TOperationParams)parameter.Self;
        // OperationID follows ParentId, so changing ParentId moves the parameter to another
        // operation.
        operationParams.OperationID = parameter.ParentId;
        operationParams.Name        = parameter.Name;
        // Type is coalesced again, so a null Type is stored as empty text by both Push and Put.
        operationParams.Type        = parameter.Type ?? string.Empty;
        operationParams.Notes       = parameter.Notes;
        operationParams.Classifier  = parameter.ClassifierId;
        operationParams.Default     = parameter.Default;
        operationParams.Kind        = parameter.Kind;
        operationParams.Style       = parameter.Style;
        operationParams.StyleEx     = parameter.StyleEx;
        operationParams.Pos         = parameter.TreePos;
        return operationParams;
    }


    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TOperationParams Put(this EntArchParameter parameter)
    {
        // A new parameter row takes the same columns Push writes; ParamGuid keeps the new row's
        // initial value.
        return new TOperationParams
        {
            OperationID = parameter.ParentId,
            Name = parameter.Name,
            Type = parameter.Type ?? string.Empty,
            Notes = parameter.Notes,
            Classifier = parameter.ClassifierId,
            Default = parameter.Default,
            Kind = parameter.Kind,
            Style = parameter.Style,
            StyleEx = parameter.StyleEx,
            Pos = parameter.TreePos
        };
    }


    // OPERATION PARAMETER TAGGED VALUE
    
    /// <summary>
    /// Converts an entity received from Entity Framework to an Pull entity.
    /// </summary>
    internal static EntArchParameterTaggedValue Pull(this TTaggedValue taggedValue, EntArchRepoEF entArchRepo,
        EntArchParameter parent)
    {
        // This table carries the tag crosswise: TagValue holds the name, Notes the value,
        // BaseClass the type, ElementID the owning parameter's GUID and PropertyID the tag's own
        // Guid. Push and Put use the same crossing, so values round-trip; only Value and Name fall
        // back to empty text.
        return new EntArchParameterTaggedValue(entArchRepo, taggedValue, parent)
        {
            Value    = taggedValue.Notes     ?? string.Empty,
            Name     = taggedValue.TagValue  ?? string.Empty,
            Type     = taggedValue.BaseClass,
            ParGuid  = taggedValue.ElementID,
            Guid     = taggedValue.PropertyID
        };
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TTaggedValue Push(this EntArchParameterTaggedValue taggedValue)
    {
        // Push needs the tag's row; without it InvalidOperationException is thrown.
        if (taggedValue.Self == null) throw new InvalidOperationException();

        // The loaded row is changed in place. PropertyID, read as Guid, is not written.
        var taggedValueDb = (TTaggedValue)taggedValue.Self;
        taggedValueDb.ElementID = taggedValue.ParGuid;
        taggedValueDb.BaseClass = taggedValue.Type;
        // Name goes into TagValue and Value goes into Notes, the same crossing Pull used.
        taggedValueDb.TagValue  = taggedValue.Name;
        taggedValueDb.Notes     = taggedValue.Value;

        // The returned row is the same instance held in Self.
        return taggedValueDb;
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TTaggedValue Put(this EntArchParameterTaggedValue entity)
    {
        // A new row uses the same crossing; PropertyID keeps the new row's initial value.
        return new TTaggedValue
        {
            ElementID   = entity.ParGuid,
            BaseClass   = entity.Type,
            TagValue    = entity.Name,
            Notes       = entity.Value
        };
    }


    // PACKAGE

    /// <summary>
    /// Describes a pair of TPackage and TObject.
    /// </summary>
    /// <param name="Package">The TPackage entity.</param>
    /// <param name="Element">The TObject entity.</param>
    internal record TPackageElementPair(TPackage Package, TObject Element);
    
    /// <summary>
    /// Converts a TPackageElementPair record to an Pull entity.
    /// </summary>
    internal static EntArchPackage Pull(this TPackageElementPair pair, EntArchRepoEF entArchRepo,
        EntArchPackage? parent = null) =>
        new(entArchRepo, pair.Package, parent)
        {
            AssociatedElement = pair.Element?.Pull(entArchRepo),
            ParentId        = pair.Package.ParentId,
            Name            = pair.Package.Name            ?? string.Empty,
            Type            = pair.Element?.Type           ?? string.Empty,
            Id              = pair.Package.PackageID,
            Guid            = pair.Package.PackageGUID,
            Notes           = pair.Package.Notes,
            Stereotype      = pair.Element?.Stereotype,
            Alias           = pair.Element?.Alias,
            BatchLoad       = pair.Package.BatchLoad       ?? default,
            BatchSave       = pair.Package.BatchSave       ?? default,
            CodePath        = pair.Package.CodePath        ?? string.Empty,
            Created         = pair.Package.CreatedDate     ?? default,
            Flags           = pair.Package.PackageFlags    ?? string.Empty,
            IsControlled    = pair.Package.IsControlled    .ValueToBool(),
            IsModel         = pair.Package.PackageFlags?.Contains("isModel=1")      ?? default(bool),
            IsNamespace     = pair.Package.Namespace       == "1",
            IsProtected     = pair.Package.Protected       .ValueToBool(),
            LastLoadDate    = pair.Package.LastLoadDate    ?? default,
            LastSaveDate    = pair.Package.LastSaveDate    ?? default,
            LogXML          = pair.Package.LogXml          is not 0,
            Modified        = pair.Package.ModifiedDate    ?? default,
            Owner           = pair.Package.PkgOwner        ?? string.Empty,
            TreePos         = pair.Package.Tpos            ?? default,
            UMLVersion      = pair.Package.Umlversion      ?? string.Empty,
            UseDTD          = pair.Package.UseDtd          is 1,
            Version         = pair.Package.Version         ?? string.Empty,
            XMLPath         = pair.Package.Xmlpath         ?? string.Empty
        };

    /// <summary>
    /// Converts a <see cref="TPackage"/> entity to an Pull entity.
    /// </summary>
    /// <param name="model">The TPackage entity.</param>
    internal static EntArchPackage Pull(this TPackage model, EntArchRepoEF entArchRepo,
        EntArchPackage? parent = null) =>
        new(entArchRepo, model, parent)
        {
            ParentId        = model.ParentId,
            Name            = model.Name            ?? string.Empty,
            Type            = string.Empty,
            Id              = model.PackageID,
            Guid            = model.PackageGUID,
            Notes           = model.Notes,
            Stereotype      = string.Empty,
            Alias           = string.Empty,
            BatchLoad       = model.BatchLoad       ?? default,
            BatchSave       = model.BatchSave       ?? default,
            CodePath        = model.CodePath        ?? string.Empty,
            Created         = model.CreatedDate     ?? default,
            Flags           = model.PackageFlags    ?? string.Empty,
            IsControlled    = model.IsControlled    .ValueToBool(),
            IsModel         = model.PackageFlags?.Contains("isModel=1")      ?? default(bool),
            IsNamespace     = model.Namespace       == "1",
            IsProtected     = model.Protected       .ValueToBool(),
            LastLoadDate    = model.LastLoadDate    ?? default,
            LastSaveDate    = model.LastSaveDate    ?? default,
            LogXML          = model.LogXml          is not 0,
            Modified        = model.ModifiedDate    ?? default,
            Owner           = model.PkgOwner        ?? string.Empty,
            TreePos         = model.Tpos            ?? default,
            UMLVersion      = model.Umlversion      ?? string.Empty,
            UseDTD          = model.UseDtd          is 1,
            Version         = model.Version         ?? string.Empty,
            XMLPath         = model.Xmlpath         ?? string.Empty
        };

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TPackageElementPair Push(this EntArchPackage entity)
    {
        // A package is pulled in two ways: from a TPackage alone, where Type, Stereotype and Alias
        // are empty text, or from a package and element pair, where those three come from the
        // element row, which is also pulled as AssociatedElement. Push needs the package row in
        // Self and throws InvalidOperationException without it.
        if (entity.Self == null) throw new InvalidOperationException();
        // The package row in Self is edited in place; PackageID and PackageGUID are not written.
        // IsModel has no column of its own: Pull derives it from PackageFlags containing
        // "isModel=1", and only Flags is written here, so editing IsModel alone changes nothing
        // stored. Flags are written as 1 or 0, Namespace as "1" or "0", and UseDTD as 1 only when
        // it is true.
        var package = (TPackage)entity.Self;
        package.ParentId       = entity.ParentId;
        package.Name           = entity.Name;
        package.Notes          = entity.Notes;
        package.BatchLoad      = entity.BatchLoad;
        package.BatchSave      = entity.BatchSave;
        package.CodePath       = entity.CodePath;
        package.CreatedDate    = entity.Created;
        package.PackageFlags   = entity.Flags;
        package.IsControlled   = entity.IsControlled ? 1 : 0;
        package.Namespace      = entity.IsNamespace ? "1" : "0";
        package.Protected      = entity.IsProtected ? 1 : 0;
        package.LastLoadDate   = entity.LastLoadDate;
        package.LastSaveDate   = entity.LastSaveDate;
        package.LogXml         = entity.LogXML ? 1 : 0;
        package.ModifiedDate   = entity.Modified;
        package.PkgOwner       = entity.Owner;
        package.Tpos           = entity.TreePos;
        package.Umlversion     = entity.UMLVersion;
        package.UseDtd         = entity.UseDTD is true ? 1 : 0;
        package.Version        = entity.Version;
        package.Xmlpath        = entity.XMLPath;

        // The package's element row is read from AssociatedElement.Self; a package without one
        // gives a null Element. The package and its element row are updated together and returned
        // as a pair, so both edits reach the same save.
        var objPackage = entity.AssociatedElement?.Self as TObject;
        // Only name, type, stereotype and alias are copied to the element row, the same four
        // columns that Put sets on its new element row.
        if (objPackage != null)
        {
            objPackage.Name        = entity.Name;
            objPackage.Type        = entity.Type;
            objPackage.Stereotype  = entity.Stereotype;
            objPackage.Alias       = entity.Alias;
        }

        // Both members of the pair are the objects the entity and its AssociatedElement already
        // hold, not new rows.
        return new TPackageElementPair(package, objPackage);
    }

    /// <summary>
    /// Converts an entity to an Put entity.
    /// </summary>
    internal static TPackageElementPair Put(this EntArchPackage package) => new(new TPackage()
        {
            ParentId        = package.ParentId,
            Name            = package.Name,
            Notes           = package.Notes,
            BatchLoad       = package.BatchLoad,
            BatchSave       = package.BatchSave,
            CodePath        = package.CodePath,
            CreatedDate     = package.Created,
            PackageFlags    = package.Flags,
            IsControlled    = package.IsControlled ? 1 : 0,
            Namespace       = package.IsNamespace ? "1" : "0",
            Protected       = package.IsProtected ? 1 : 0,
            LastLoadDate    = package.LastLoadDate,
            LastSaveDate    = package.LastSaveDate,
            LogXml          = package.LogXML ? 1 : 0,
            ModifiedDate    = package.Modified,
            PkgOwner        = package.Owner,
            Tpos            = package.TreePos,
            Umlversion      = package.UMLVersion,
            UseDtd          = package.UseDTD is true ? 1 : 0,
            Version         = package.Version,
            Xmlpath         = package.XMLPath
        },
        new TObject
        {
            Name            = package.Name,
            Type            = package.Type,
            Stereotype      = package.Stereotype,
            Alias           = package.Alias
        });
}
