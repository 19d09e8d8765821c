/*
 * Converts between Enterprise Architect automation objects from the EA interop library and this
 * program's EntArch entities, with a Pull extension method for each kind of EA object and a
 * matching Push for most of them. Most Pulls create a new entity by passing the repository, the EA
 * object and the parent entity to its constructor, then copy EA properties in the object
 * initializer, converting some on the way (int or string flags to bool, DateTime to DateOnly,
 * visibility names through FromName). Each Push copies the entity's editable values onto an EA
 * object the caller already holds, and none of them calls a save or update method. The two
 * directions often cover different fields: IDs, GUIDs and parent IDs are read by Pull but mostly
 * not written back. The element pair also uses the static Dcom.EntArchRepoDcom.Repository to turn
 * the classifier ID into a GUID on Pull and back into an ID on Push, so that repository must be
 * set before either call.
 */
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Repository.Entity._Extensions;
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Operation;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Repository;
using EA;

namespace Calvovia.EntArch.Repository.Repository
{
    /// <summary>
    /// A repository class to hold methods for getting and setting EA dcom items
    /// </summary>
    internal static class DcomPushPull
    {
        /// <summary>
        /// Gets an <see cref="EntArchAttribute"/> from the <see cref="EA.Attribute"/> dcom item.
        /// </summary>
        internal static EntArchAttribute Pull(this EA.Attribute dcomObject, IEntArchRepo entArchRepo, EntArchElement parent = null) =>
            new (entArchRepo, dcomObject, parent)
            {
                ParentId = dcomObject.ParentID,
                Name = dcomObject.Name,
                Type = dcomObject.Type,
                Id = dcomObject.AttributeID,
                Guid = dcomObject.AttributeGUID,
                Notes = dcomObject.Notes,
                Stereotype = dcomObject.Stereotype,
                Alias = dcomObject.Alias,
                AllowDuplicates = dcomObject.AllowDuplicates,
                ClassifierId = dcomObject.ClassifierID,
                Container = dcomObject.Container,
                Containment = dcomObject.Containment,
                Default = dcomObject.Default,
                FQStereotype = dcomObject.FQStereotype,
                IsCollection = dcomObject.IsCollection,
                IsConst = dcomObject.IsConst,
                IsDerived = dcomObject.IsDerived,
                IsId = dcomObject.IsID,
                IsOrdered = dcomObject.IsOrdered,
                IsStatic = dcomObject.IsStatic,
                Length = dcomObject.Length,
                LowerBound = dcomObject.LowerBound,
                TreePos = dcomObject.Pos,
                Precision = dcomObject.Precision,
                RedefinedProperty = dcomObject.RedefinedProperty,
                Scale = dcomObject.Scale,
                StereotypeEx = dcomObject.StereotypeEx,
                Style = dcomObject.Style,
                StyleEx = dcomObject.StyleEx,
                SubsettedProperty = dcomObject.SubsettedProperty,
                UpperBound = dcomObject.UpperBound,
                Visibility = dcomObject.Visibility.FromName(),
            };

        /// <summary>
        /// Pushes the attribute to the <see cref="EA.Attribute"/> dcom item.
        /// </summary>
        internal static void Push(this EntArchAttribute attribute, EA.Attribute dcomObject)
        {
            // Copies the editable attribute fields onto an existing EA attribute. ParentId, Id,
            // Guid, FQStereotype and StyleEx are read by Pull but not written here, so the EA
            // object keeps its own identity and owner whatever the entity holds for them.
            dcomObject.Name = attribute.Name;
            dcomObject.Type = attribute.Type;
            dcomObject.Notes = attribute.Notes;
            dcomObject.Stereotype = attribute.Stereotype;
            // Stereotype is written first, then StereotypeEx only when it is non-empty. A null or
            // empty StereotypeEx on the entity therefore leaves the EA object's current
            // StereotypeEx value as it is rather than clearing it.
            if (!string.IsNullOrEmpty(attribute.StereotypeEx))
                dcomObject.StereotypeEx = attribute.StereotypeEx;
            dcomObject.Alias = attribute.Alias;
            dcomObject.AllowDuplicates = attribute.AllowDuplicates;
            // The classifier is written as a raw ID taken straight from the entity. The element
            // Push below instead looks the classifier up by GUID.
            dcomObject.ClassifierID = attribute.ClassifierId;
            dcomObject.Container = attribute.Container;
            dcomObject.Containment = attribute.Containment;
            dcomObject.Default = attribute.Default;
            dcomObject.IsCollection = attribute.IsCollection;
            dcomObject.IsConst = attribute.IsConst;
            dcomObject.IsDerived = attribute.IsDerived;
            dcomObject.IsID = attribute.IsId;
            dcomObject.IsOrdered = attribute.IsOrdered;
            dcomObject.IsStatic = attribute.IsStatic;
            // Length, LowerBound, Precision, Scale and UpperBound are copied as they stand.
            // Nothing here checks ranges, for example whether LowerBound is below UpperBound.
            dcomObject.Length = attribute.Length;
            dcomObject.LowerBound = attribute.LowerBound;
            // The entity keeps its tree position as TreePos, and EA names the same value Pos. Pull
            // reads Pos into TreePos, so the value round-trips unchanged.
            dcomObject.Pos = attribute.TreePos;
            dcomObject.Precision = attribute.Precision;
            dcomObject.RedefinedProperty = attribute.RedefinedProperty;
            dcomObject.Scale = attribute.Scale;
            dcomObject.Style = attribute.Style;
            dcomObject.SubsettedProperty = attribute.SubsettedProperty;
            dcomObject.UpperBound = attribute.UpperBound;
            // ToName turns the entity's Visibility back into the name form that Pull converted
            // with FromName. Both helpers must agree on the mapping, or a pulled attribute pushed
            // back unchanged would get a different visibility.
            dcomObject.Visibility = attribute.Visibility.ToName();
        }
        
        /// <summary>
        /// Gets a <see cref="EntArchConnector"/> from the <see cref="EA.Connector"/> dcom item.
        /// </summary>
        internal static EntArchConnector Pull(this EA.Connector dcomObject, IEntArchRepo entArchRepo) =>
            new (entArchRepo, dcomObject)
            {
                Id = dcomObject.ConnectorID,
                Guid = dcomObject.ConnectorGUID,
                EndId = dcomObject.SupplierID,
                StartId = dcomObject.ClientID,
                Type = dcomObject.Type,
                Name = dcomObject.Name,
                Stereotype = dcomObject.Stereotype,
                MetaType = dcomObject.MetaType,
                Subtype = dcomObject.Subtype,
                ClientRole = dcomObject.ClientEnd.Role,
                SupplierRole = dcomObject.SupplierEnd.Role,
                ClientCardinality = dcomObject.ClientEnd.Cardinality,
                SupplierCardinality = dcomObject.SupplierEnd.Cardinality,
                StyleEx = dcomObject.StyleEx,
                Direction = dcomObject.Direction,
                StartPointX = dcomObject.StartPointX,
                StartPointY = dcomObject.StartPointY,
                EndPointX = dcomObject.EndPointX,
                EndPointY = dcomObject.EndPointY,
                Notes = dcomObject.Notes,
                PData4 = dcomObject.MiscData[3],
                PData5 = dcomObject.MiscData[4]
            };

        /// <summary>
        /// Writes the connector's ends, type, labels, roles, cardinalities, route points and notes
        /// onto an existing EA connector. Id, Guid and the PData4 and PData5 values that Pull takes
        /// from MiscData[3] and MiscData[4] are not written back.
        /// </summary>
        internal static void Push(this EntArchConnector connector, EA.Connector dcom)
        {
            // The end IDs come from the EndElement and StartElement entities, not from the EndId
            // and StartId fields Pull fills. Both entities must therefore be set before calling.
            // Supplier maps to the end and client to the start, matching Pull's mapping.
            dcom.SupplierID = connector.EndElement.Id;
            dcom.ClientID = connector.StartElement.Id;
            dcom.Type = connector.Type;
            dcom.Name = connector.Name;
            dcom.Stereotype = connector.Stereotype;
            dcom.MetaType = connector.MetaType;
            dcom.Subtype = connector.Subtype;
            // Roles and cardinalities live on the connector's ClientEnd and SupplierEnd
            // sub-objects, so they are set through those objects rather than on the connector
            // itself.
            dcom.ClientEnd.Role = connector.ClientRole;
            dcom.SupplierEnd.Role = connector.SupplierRole;
            dcom.ClientEnd.Cardinality = connector.ClientCardinality;
            dcom.SupplierEnd.Cardinality = connector.SupplierCardinality;
            // StyleEx and Direction are copied verbatim as strings from the entity, without any
            // parsing or checking here.
            dcom.StyleEx = connector.StyleEx;
            dcom.Direction = connector.Direction;
            // The start and end point coordinates are copied as they stand, in the same X and Y
            // fields Pull read them from.
            dcom.StartPointX = connector.StartPointX;
            dcom.StartPointY = connector.StartPointY;
            dcom.EndPointX = connector.EndPointX;
            dcom.EndPointY = connector.EndPointY;
            dcom.Notes = connector.Notes;
            // Only the supplier end's aggregation is written, and its value comes from the
            // entity's SupplierEnd. Pull reads no aggregation at all, so this value is not one
            // that the shown Pull filled.
            dcom.SupplierEnd.Aggregation = connector.SupplierEnd.Aggregation;
        }

        /// <summary>
        /// Gets a <see cref="EntArchAttributeConstraint"/> from the <see cref="EA.AttributeConstraint"/> dcom item.
        /// </summary>
        internal static EntArchAttributeConstraint Pull(this EA.AttributeConstraint dcomObject, IEntArchRepo entArchRepo, EntArchAttribute parent) =>
            new (entArchRepo, dcomObject, parent)
            {
                Name = dcomObject.Name,
                Notes = dcomObject.Notes,
            };

        /// <summary>
        /// Gets a <see cref="EntArchElementCustomProperty"/> from the <see cref="EA.CustomProperty"/> dcom item.
        /// </summary>
        internal static EntArchElementCustomProperty Pull(this EA.CustomProperty dcomObject, IEntArchRepo entArchRepo, EntArchElement parent) =>
            new (entArchRepo, dcomObject, parent)
            {
                Name = dcomObject.Name,
                Value = dcomObject.Value,
            };

        /// <summary>
        /// Only Value is written back to the EA custom property. The Name that Pull reads stays as
        /// EA has it.
        /// </summary>
        internal static void Push(this EntArchElementCustomProperty element, CustomProperty dcomObject)
        {
            dcomObject.Value = element.Value;
        }
        
        /// <summary>
        /// Gets an <see cref="EntArchDiagram"/> from the <see cref="EA.Diagram"/> dcom item.
        /// </summary>
        internal static EntArchDiagram Pull(this EA.Diagram dcomObject, IEntArchRepo entArchRepo, EntArchBranchEntity parent = null) =>
            new (entArchRepo, dcomObject, parent)
            {
                ParentId = dcomObject.ParentID,
                Name = dcomObject.Name,
                Type = dcomObject.Type,
                Id = dcomObject.DiagramID,
                Guid = dcomObject.DiagramGUID,
                Notes = dcomObject.Notes,
                Stereotype = dcomObject.Stereotype,
                Author = dcomObject.Author,
                CreatedDate = dcomObject.CreatedDate,
                Cx = dcomObject.cx,
                Cy = dcomObject.cy,
                ExtendedStyle = dcomObject.ExtendedStyle,
                FilterElements = dcomObject.FilterElements,
                HighlightImports = dcomObject.HighlightImports,
                IsLocked = dcomObject.IsLocked,
                MetaType = dcomObject.MetaType,
                ModifiedDate = dcomObject.ModifiedDate,
                Orientation = dcomObject.Orientation,
                PackageId = dcomObject.PackageID,
                PageHeight = dcomObject.PageHeight,
                PageWidth = dcomObject.PageWidth,
                Scale = dcomObject.Scale,
                ShowDetails = dcomObject.ShowDetails == 1,
                ShowPackageContents = dcomObject.ShowPackageContents,
                ShowPrivate = dcomObject.ShowPrivate,
                ShowProtected = dcomObject.ShowProtected,
                ShowPublic = dcomObject.ShowPublic,
                StyleEx = dcomObject.StyleEx,
                Swimlanes = dcomObject.Swimlanes,
                Version = dcomObject.Version
            };

        /// <summary>
        /// Writes the diagram's editable settings onto an existing EA diagram. ParentId, Type, Id,
        /// Guid, PackageId, PageHeight and PageWidth are read by Pull but not written, so the
        /// diagram stays in its own package with its own type.
        /// </summary>
        internal static void Push(this EntArchDiagram diagram, EA.Diagram dcomObject)
        {
            dcomObject.Name = diagram.Name;
            dcomObject.Notes = diagram.Notes;
            dcomObject.Stereotype = diagram.Stereotype;
            // Author, CreatedDate and ModifiedDate are copied from the entity unchanged. Nothing
            // here stamps the current time or user.
            dcomObject.Author = diagram.Author;
            dcomObject.CreatedDate = diagram.CreatedDate;
            // EA exposes the diagram size as the lower-case cx and cy properties, which the entity
            // holds as Cx and Cy.
            dcomObject.cx = diagram.Cx;
            dcomObject.cy = diagram.Cy;
            dcomObject.ExtendedStyle = diagram.ExtendedStyle;
            dcomObject.FilterElements = diagram.FilterElements;
            dcomObject.HighlightImports = diagram.HighlightImports;
            // IsLocked is copied as a plain flag value. This method does not check it before
            // writing the other fields.
            dcomObject.IsLocked = diagram.IsLocked;
            dcomObject.MetaType = diagram.MetaType;
            dcomObject.ModifiedDate = diagram.ModifiedDate;
            dcomObject.Orientation = diagram.Orientation;
            dcomObject.Scale = diagram.Scale;
            // EA stores ShowDetails as an int, and Pull treats only 1 as true. Pushing back writes
            // 1 for true and 0 for false. For example, an EA value of 2 is pulled as false and
            // then pushed as 0.
            dcomObject.ShowDetails = diagram.ShowDetails ? 1 : 0;
            // The Show flags for package contents and for private, protected and public members
            // are copied one to one, with no conversion.
            dcomObject.ShowPackageContents = diagram.ShowPackageContents;
            dcomObject.ShowPrivate = diagram.ShowPrivate;
            dcomObject.ShowProtected = diagram.ShowProtected;
            dcomObject.ShowPublic = diagram.ShowPublic;
            // StyleEx and ExtendedStyle are both written as the strings the entity holds, so any
            // settings packed inside them pass through unchanged.
            dcomObject.StyleEx = diagram.StyleEx;
            dcomObject.Swimlanes = diagram.Swimlanes;
            dcomObject.Version = diagram.Version;
        }

        /// <summary>
        /// Gets a <see cref="EntArchDiagramObject"/> from the <see cref="EA.DiagramObject"/> dcom item.
        /// </summary>
        internal static EntArchDiagramObject Pull(this EA.DiagramObject dcom, IEntArchRepo repo, EntArchDiagram diagram, EntArchElement element = null) =>
            new (repo, dcom, diagram, element)
            {
                Id = dcom.InstanceID,
                BackgroundColor = dcom.BackgroundColor,
                BorderColor = dcom.BorderColor,
                BorderLineWidth = dcom.BorderLineWidth,
                Bottom = dcom.bottom,
                DiagramID = dcom.DiagramID,
                ElementID = dcom.ElementID,
                FeatureStereotypesToHide = dcom.FeatureStereotypesToHide,
                FontBold = dcom.FontBold,
                FontColor = dcom.FontColor,
                FontItalic = dcom.FontItalic,
                FontName = (string)dcom.fontName,
                FontSize = dcom.fontSize,
                FontUnderline = dcom.FontUnderline,
                InstanceGuid = (string)dcom.InstanceGUID,
                IsSelectable = dcom.IsSelectable,
                Left = dcom.left,
                Right = dcom.right,
                Sequence = dcom.Sequence,
                ShowComposedDiagram = dcom.ShowComposedDiagram,
                ShowConstraints = dcom.ShowConstraints,
                ShowFormattedNotes = dcom.ShowFormattedNotes,
                ShowFullyQualifiedTags = dcom.ShowFullyQualifiedTags,
                ShowInheritedAttributes = dcom.ShowInheritedAttributes,
                ShowInheritedConstraints = dcom.ShowInheritedConstraints,
                ShowInheritedOperations = dcom.ShowInheritedOperations,
                ShowInheritedResponsibilities = dcom.ShowInheritedResponsibilities,
                ShowInheritedTags = dcom.ShowInheritedTags,
                ShowNotes = dcom.ShowNotes,
                ShowPackageAttributes = dcom.ShowPackageAttributes,
                ShowPackageOperations = dcom.ShowPackageOperations,
                ShowPortType = dcom.ShowPortType,
                ShowPrivateAttributes = dcom.ShowPrivateAttributes,
                ShowPrivateOperations = dcom.ShowPrivateOperations,
                ShowProtectedAttributes = dcom.ShowProtectedAttributes,
                ShowProtectedOperations = dcom.ShowProtectedOperations,
                ShowPublicAttributes = dcom.ShowPublicAttributes,
                ShowPublicOperations = dcom.ShowPublicOperations,
                ShowResponsibilities = dcom.ShowResponsibilities,
                ShowRunstates = dcom.ShowRunstates,
                ShowStructuredCompartments = dcom.ShowStructuredCompartments,
                ShowTags = dcom.ShowTags,
                Style = (string)dcom.Style,
                Top = dcom.top
            };

        /// <summary>
        /// Writes the placement and display flags of a diagram object onto an EA diagram object.
        /// Unlike most Pushes, it also writes the identity fields InstanceID, DiagramID and
        /// ElementID. InstanceGuid, read by Pull, is not written.
        /// </summary>
        internal static void Push(this EntArchDiagramObject diagramObject, EA.DiagramObject dcom)
        {
            // InstanceID is overwritten with the entity's Id, which Pull took from InstanceID.
            // Pushing an entity onto a different EA diagram object therefore copies the first
            // object's ID onto the second.
            dcom.InstanceID = diagramObject.Id;
            dcom.BackgroundColor = diagramObject.BackgroundColor;
            dcom.BorderColor = diagramObject.BorderColor;
            dcom.BorderLineWidth = diagramObject.BorderLineWidth;
            // EA names the rectangle edges in lower case (bottom, left, right, top), while the
            // entity uses Bottom, Left, Right and Top. The four edges are written separately in
            // the order shown.
            dcom.bottom = diagramObject.Bottom;
            // DiagramID and ElementID tie the EA object to a diagram and an element by number.
            // They come from the entity's fields, not from the diagram or element entities passed
            // to Pull.
            dcom.DiagramID = diagramObject.DiagramID;
            dcom.ElementID = diagramObject.ElementID;
            dcom.FeatureStereotypesToHide = diagramObject.FeatureStereotypesToHide;
            dcom.FontBold = diagramObject.FontBold;
            // BackgroundColor, BorderColor and FontColor are copied as the raw numbers Pull read.
            // No colour conversion happens in either direction.
            dcom.FontColor = diagramObject.FontColor;
            dcom.FontItalic = diagramObject.FontItalic;
            // Pull casts fontName, InstanceGUID and Style to string, because the interop exposes
            // them as a non-string type. Here the entity's strings are assigned to those
            // properties directly.
            dcom.fontName = diagramObject.FontName;
            dcom.fontSize = diagramObject.FontSize;
            dcom.FontUnderline = diagramObject.FontUnderline;
            dcom.IsSelectable = diagramObject.IsSelectable;
            dcom.left = diagramObject.Left;
            dcom.right = diagramObject.Right;
            dcom.Sequence = diagramObject.Sequence;
            // The Show flags for compartments, inherited and scoped members, notes, tags and run
            // states are copied one to one. Each flag written here is read by Pull under the same
            // name.
            dcom.ShowComposedDiagram = diagramObject.ShowComposedDiagram;
            dcom.ShowConstraints = diagramObject.ShowConstraints;
            dcom.ShowFormattedNotes = diagramObject.ShowFormattedNotes;
            dcom.ShowFullyQualifiedTags = diagramObject.ShowFullyQualifiedTags;
            dcom.ShowInheritedAttributes = diagramObject.ShowInheritedAttributes;
            dcom.ShowInheritedConstraints = diagramObject.ShowInheritedConstraints;
            dcom.ShowInheritedOperations = diagramObject.ShowInheritedOperations;
            dcom.ShowInheritedResponsibilities = diagramObject.ShowInheritedResponsibilities;
            dcom.ShowInheritedTags = diagramObject.ShowInheritedTags;
            dcom.ShowNotes = diagramObject.ShowNotes;
            dcom.ShowPackageAttributes = diagramObject.ShowPackageAttributes;
            dcom.ShowPackageOperations = diagramObject.ShowPackageOperations;
            dcom.ShowPortType = diagramObject.ShowPortType;
            dcom.ShowPrivateAttributes = diagramObject.ShowPrivateAttributes;
            dcom.ShowPrivateOperations = diagramObject.ShowPrivateOperations;
            dcom.ShowProtectedAttributes = diagramObject.ShowProtectedAttributes;
            dcom.ShowProtectedOperations = diagramObject.ShowProtectedOperations;
            dcom.ShowPublicAttributes = diagramObject.ShowPublicAttributes;
            dcom.ShowPublicOperations = diagramObject.ShowPublicOperations;
            dcom.ShowResponsibilities = diagramObject.ShowResponsibilities;
            dcom.ShowRunstates = diagramObject.ShowRunstates;
            dcom.ShowStructuredCompartments = diagramObject.ShowStructuredCompartments;
            dcom.ShowTags = diagramObject.ShowTags;
            // Style is the string that Pull cast from the EA property, and it is written back
            // whole.
            dcom.Style = diagramObject.Style;
            dcom.top = diagramObject.Top;
        }
        
        /// <summary>
        /// Gets a <see cref="EntArchDiagramLink"/> from the <see cref="EA.DiagramLink"/> dcom item.
        /// </summary>
        internal static EntArchDiagramLink Pull(this EA.DiagramLink dcom, IEntArchRepo repo, EntArchDiagram diagram, EntArchConnector connector) =>
            new (repo, dcom, diagram, connector)
            {
                Id = dcom.InstanceID,
                ConnectorID = dcom.ConnectorID,
                Geometry = dcom.Geometry,
                HiddenLabels = dcom.HiddenLabels,
                IsHidden = dcom.IsHidden,
                LineColor = dcom.LineColor,
                LineStyle = (LineStyle)dcom.LineStyle,
                LineWidth = dcom.LineWidth,
                Path = dcom.Path,
                SourceInstanceUID = dcom.SourceInstanceUID,
                SuppressSegment = dcom.SuppressSegment,
                Style = dcom.Style,
                TargetInstanceUID = dcom.TargetInstanceUID
            };

        /// <summary>
        /// Writes the route and appearance of a diagram link onto an EA diagram link.
        /// SourceInstanceUID and TargetInstanceUID are read by Pull but not written. InstanceID and
        /// ConnectorID are overwritten with the entity's values.
        /// </summary>
        internal static void Push(this EntArchDiagramLink diagramLink, EA.DiagramLink dcom)
        {
            dcom.InstanceID = diagramLink.Id;
            dcom.ConnectorID = diagramLink.ConnectorID;
            // Geometry and Path are strings copied whole. Their contents are neither parsed nor
            // checked here.
            dcom.Geometry = diagramLink.Geometry;
            dcom.HiddenLabels = diagramLink.HiddenLabels;
            // IsHidden and HiddenLabels are written separately, so the link's visibility and the
            // visibility of its labels are copied independently.
            dcom.IsHidden = diagramLink.IsHidden;
            dcom.LineColor = diagramLink.LineColor;
            // Pull casts EA's value to the entity's LineStyle type, and Push casts it to EA's
            // LinkLineStyle. Both casts keep the numeric value, so the two types must give each
            // style the same number, or a round trip changes the line style.
            dcom.LineStyle = (LinkLineStyle)diagramLink.LineStyle;
            dcom.LineWidth = diagramLink.LineWidth;
            dcom.Path = diagramLink.Path;
            dcom.SuppressSegment = diagramLink.SuppressSegment;
            dcom.Style = diagramLink.Style;
        }
        
        /// <summary>
        /// Gets a <see cref="EntArchElement"/> from the <see cref="EA.Element"/> dcom item.
        /// </summary>
        internal static EntArchElement Pull(this EA.Element dcomObject, IEntArchRepo entArchRepo, EntArchBranchEntity parent = null) =>
            new (entArchRepo, dcomObject, parent)
            {
                ParentId = dcomObject.ParentID,
                Name = dcomObject.Name,
                Type = dcomObject.Type,
                Id = dcomObject.ElementID,
                Guid = dcomObject.ElementGUID,
                Notes = dcomObject.Notes,
                Stereotype = dcomObject.Stereotype,
                Abstract = dcomObject.Abstract == "1",
                ActionFlags = dcomObject.ActionFlags,
                Alias = dcomObject.Alias,
                AssociationClassConnectorID = dcomObject.AssociationClassConnectorID,
                Author = dcomObject.Author,
                ClassifierID = dcomObject.ClassifierID,
                ClassifierGuid = Dcom.EntArchRepoDcom.Repository.GetElementByID(dcomObject.ClassifierID)?.ElementGUID,
                ClassifierName = dcomObject.ClassifierName,
                ClassifierType = dcomObject.ClassifierType,
                Complexity = dcomObject.Complexity,
                CompositeDiagram = dcomObject.IsComposite ? ((EA.Diagram)dcomObject.CompositeDiagram)?.DiagramGUID : null,
                Created = dcomObject.Created,
                Difficulty = dcomObject.Difficulty,
                EventFlags = dcomObject.EventFlags,
                ExtensionPoints = dcomObject.ExtensionPoints,
                FQName = dcomObject.FQName,
                FQStereotype = dcomObject.FQStereotype,
                GenFile = dcomObject.Genfile,
                Genlinks = dcomObject.Genlinks,
                GenType = dcomObject.Gentype,
                Header1 = dcomObject.Header1,
                Header2 = dcomObject.Header2,
                IsActive = dcomObject.IsActive,
                IsComposite = dcomObject.IsComposite,
                IsLeaf = dcomObject.IsLeaf,
                IsNew = dcomObject.IsNew,
                IsSpec = dcomObject.IsSpec,
                Locked = dcomObject.Locked,
                MetaType = dcomObject.MetaType,
                Modified = dcomObject.Modified,
                Multiplicity = dcomObject.Multiplicity,
                PackageId = dcomObject.PackageID,
                Persistence = dcomObject.Persistence,
                Phase = dcomObject.Phase,
                Priority = dcomObject.Priority,
                PropertyType = dcomObject.PropertyType,
                PropertyTypeName = dcomObject.PropertyTypeName?.ToString() ?? "",
                RunState = dcomObject.RunState,
                Status = dcomObject.Status,
                StereotypeEx = dcomObject.StereotypeEx,
                StyleEx = dcomObject.StyleEx,
                Subtype = dcomObject.Subtype,
                Tablespace = dcomObject.Tablespace,
                Tag = dcomObject.Tag,
                TreePos = dcomObject.TreePos,
                Version = dcomObject.Version,
                Visibility = dcomObject.Visibility.FromName(),
            };

        /// <summary>
        /// Writes the element's editable fields onto an EA element. ParentId, Id, Guid, PackageId,
        /// FQName, FQStereotype, ClassifierType, AssociationClassConnectorID, CompositeDiagram,
        /// PropertyTypeName, StereotypeEx and StyleEx are read by Pull but not written here.
        /// </summary>
        internal static void Push(this EntArchElement element, EA.Element dcomObject)
        {
            dcomObject.Name = element.Name;
            // Type and Stereotype are written as plain strings, with no check that the type is one
            // EA knows.
            dcomObject.Type = element.Type;
            dcomObject.Notes = element.Notes;
            dcomObject.Stereotype = element.Stereotype;
            // EA holds Abstract as a string, and Pull treats only "1" as true. This writes "1" or
            // "0". For example, an EA value of "" or "0" is pulled as false and pushed as "0".
            dcomObject.Abstract = element.Abstract ? "1" : "0";
            dcomObject.ActionFlags = element.ActionFlags;
            dcomObject.Alias = element.Alias;
            dcomObject.Author = element.Author;
            // Pull stored the classifier's GUID by looking up its ID in the static repository.
            // Here the GUID is looked up again to get an ID in whichever repository
            // Dcom.EntArchRepoDcom.Repository points at. When the lookup yields null, ClassifierID
            // is set to 0.
            dcomObject.ClassifierID = Dcom.EntArchRepoDcom.Repository.GetElementByGuid(element.ClassifierGuid)?.ElementID ?? 0;
            // ClassifierName is copied from the entity and is not derived from the classifier
            // found just above, so the two can disagree.
            dcomObject.ClassifierName = element.ClassifierName;
            dcomObject.Complexity = element.Complexity;
            // Created and Modified are copied from the entity as they stand, so EA's dates take
            // whatever the entity holds.
            dcomObject.Created = element.Created;
            dcomObject.Difficulty = element.Difficulty;
            dcomObject.EventFlags = element.EventFlags;
            dcomObject.ExtensionPoints = element.ExtensionPoints;
            dcomObject.Genfile = element.GenFile;
            dcomObject.Genlinks = element.Genlinks;
            dcomObject.Gentype = element.GenType;
            dcomObject.Header1 = element.Header1;
            dcomObject.Header2 = element.Header2;
            // IsRoot is written here from the entity, although Pull never reads IsRoot from EA, so
            // its value does not come from the shown Pull.
            dcomObject.IsActive = element.IsActive;
            dcomObject.IsComposite = element.IsComposite;
            dcomObject.IsLeaf = element.IsLeaf;
            dcomObject.IsNew = element.IsNew;
            dcomObject.IsRoot = element.IsRoot;
            dcomObject.IsSpec = element.IsSpec;
            // Locked is copied as a plain flag and is not checked before the other fields are
            // written.
            dcomObject.Locked = element.Locked;
            dcomObject.MetaType = element.MetaType;
            dcomObject.Modified = element.Modified;
            dcomObject.Multiplicity = element.Multiplicity;
            dcomObject.Persistence = element.Persistence;
            dcomObject.Phase = element.Phase;
            dcomObject.Priority = element.Priority;
            // Only the numeric PropertyType is written. PropertyTypeName, which Pull turned into a
            // string (or "" when EA gives null), is not written back.
            dcomObject.PropertyType = element.PropertyType;
            dcomObject.RunState = element.RunState;
            dcomObject.Status = element.Status;
            dcomObject.Subtype = element.Subtype;
            dcomObject.Tablespace = element.Tablespace;
            dcomObject.Tag = element.Tag;
            // TreePos controls the element's order among its siblings and round-trips through the
            // same EA property that Pull read.
            dcomObject.TreePos = element.TreePos;
            dcomObject.Version = element.Version;
            // ToName reverses the FromName mapping used by Pull, as in the attribute Push.
            dcomObject.Visibility = element.Visibility.ToName();
        }
        
        /// <summary>
        /// Gets a <see cref="EntArchIssue"/> from the <see cref="EA.Issue"/> dcom item.
        /// </summary>
        internal static EntArchIssue Pull(this EA.Issue dcomObject, IEntArchRepo entArchRepo, EntArchElement parent) =>
            new (entArchRepo, dcomObject, parent)
            {
                Name = dcomObject.Name,
                Type = dcomObject.Type,
                DateReported = DateOnly.FromDateTime(dcomObject.DateReported),
                DateResolved = DateOnly.FromDateTime(dcomObject.DateResolved),
                Notes = dcomObject.Notes,
                Priority = dcomObject.Priority,
                Reporter = dcomObject.Reporter,
                Resolver = dcomObject.Resolver,
                ResolverNotes = dcomObject.ResolverNotes,
                Severity = dcomObject.Severity,
                Status = dcomObject.Status,
                Version = dcomObject.Version,
            };

        /// <summary>
        /// Writes an issue's fields onto an EA issue, converting the DateOnly dates back to
        /// DateTime. Pull drops the time of day, so every date written here is at midnight.
        /// </summary>
        internal static void Push(this EntArchIssue element, EA.Issue dcomObject)
        {
            dcomObject.Name = element.Name;
            dcomObject.Type = element.Type;
            // DateReported becomes a DateTime at midnight (TimeOnly.MinValue). For example, an EA
            // value of 14:30 on a given day is pulled as that day and pushed back as 00:00 on the
            // same day.
            dcomObject.DateReported = element.DateReported.ToDateTime(TimeOnly.MinValue);
            // DateResolved is nullable on the entity. When it is null, the EA value is left as it
            // was rather than cleared. Pull always sets it from EA, so it is null only if set so
            // after the Pull.
            if (element.DateResolved != null) dcomObject.DateResolved = element.DateResolved.Value.ToDateTime(TimeOnly.MinValue);
            dcomObject.Notes = element.Notes;
            // Priority, Severity and Status are copied as they stand, without checking them
            // against any fixed list.
            dcomObject.Priority = element.Priority;
            dcomObject.Reporter = element.Reporter;
            dcomObject.Resolver = element.Resolver;
            dcomObject.ResolverNotes = element.ResolverNotes;
            dcomObject.Severity = element.Severity;
            dcomObject.Status = element.Status;
            dcomObject.Version = element.Version;

        }

        /// <summary>
        /// Gets a <see cref="EntArchOperation"/> from the <see cref="EA.Method"/> dcom item.
        /// </summary>
        internal static EntArchOperation Pull(this EA.Method dcomObject, IEntArchRepo entArchRepo, EntArchElement parent = null) =>
            new (entArchRepo, dcomObject, parent)
            {
                ParentId = dcomObject.ParentID,
                Name = dcomObject.Name,
                Type = dcomObject.ReturnType,
                Id = dcomObject.MethodID,
                Guid = dcomObject.MethodGUID,
                Notes = dcomObject.Notes,
                Stereotype = dcomObject.Stereotype,
                Abstract = dcomObject.Abstract,
                Behaviour = dcomObject.Behavior,
                Classifier = dcomObject.ClassifierID,
                Code = dcomObject.Code,
                Concurrency = dcomObject.Concurrency,
                FQStereotype = dcomObject.FQStereotype,
                IsConst = dcomObject.IsConst,
                IsLeaf = dcomObject.IsLeaf,
                IsPure = dcomObject.IsPure,
                IsQuery = dcomObject.IsQuery,
                IsRoot = dcomObject.IsRoot,
                IsStatic = dcomObject.IsStatic,
                IsSynchronized = dcomObject.IsSynchronized,
                TreePos = dcomObject.Pos,
                ReturnIsArray = dcomObject.ReturnIsArray,
                StateFlags = dcomObject.StateFlags,
                StereotypeEx = dcomObject.StereotypeEx,
                Style = dcomObject.Style,
                StyleEx = dcomObject.StyleEx,
                Throws = dcomObject.Throws,
                Scope = dcomObject.Visibility.FromName(),
            };

        /// <summary>
        /// Writes an operation's editable fields onto an EA method. ParentId, Id, Guid, Classifier,
        /// FQStereotype and StyleEx are read by Pull but not written here.
        /// </summary>
        internal static void Push(this EntArchOperation operation, EA.Method dcomObject)
        {
            dcomObject.Name = operation.Name;
            // The return type is written from operation.ReturnType, whereas Pull stores EA's
            // ReturnType into the entity's Type. A Pull followed by a Push carries the return type
            // only if ReturnType reflects Type on the entity.
            dcomObject.ReturnType = operation.ReturnType;
            dcomObject.Notes = operation.Notes;
            dcomObject.Stereotype = operation.Stereotype;
            // As with attributes, StereotypeEx is written only when non-empty. An empty value
            // keeps EA's current StereotypeEx, and it is written after Stereotype.
            if (!string.IsNullOrEmpty(operation.StereotypeEx))
                dcomObject.StereotypeEx = operation.StereotypeEx;
            dcomObject.Abstract = operation.Abstract;
            // The entity spells the field Behaviour, while EA spells it Behavior. Code and
            // Concurrency are copied verbatim.
            dcomObject.Behavior = operation.Behaviour;
            dcomObject.Code = operation.Code;
            dcomObject.Concurrency = operation.Concurrency;
            dcomObject.IsConst = operation.IsConst;
            dcomObject.IsLeaf = operation.IsLeaf;
            dcomObject.IsPure = operation.IsPure;
            dcomObject.IsQuery = operation.IsQuery;
            dcomObject.IsRoot = operation.IsRoot;
            dcomObject.IsStatic = operation.IsStatic;
            dcomObject.IsSynchronized = operation.IsSynchronized;
            // Pull reads Pos into TreePos, so the operation's position round-trips unchanged.
            dcomObject.Pos = operation.TreePos;
            dcomObject.ReturnIsArray = operation.ReturnIsArray;
            // StateFlags and Throws are copied as raw strings without any parsing here.
            dcomObject.StateFlags = operation.StateFlags;
            dcomObject.Style = operation.Style;
            dcomObject.Throws = operation.Throws;
            // The entity names visibility Scope. ToName turns it back into the form FromName read
            // in Pull.
            dcomObject.Visibility = operation.Scope.ToName();
        }
        
        /// <summary>
        /// Gets a <see cref="EntArchPackage"/> from the <see cref="EA.Package"/> dcom item.
        /// </summary>
        internal static EntArchPackage Pull(this EA.Package dcomObject, IEntArchRepo entArchRepo, EntArchBranchEntity parent = null) =>
            new(entArchRepo, dcomObject, parent)
            {
                ParentId = dcomObject.ParentID,
                Name = dcomObject.Name,
                Type = dcomObject.Element?.Type ?? "",
                Id = dcomObject.PackageID,
                Guid = dcomObject.PackageGUID,
                Notes = dcomObject.Notes,
                Stereotype = dcomObject.Element?.Stereotype,
                Alias = dcomObject.Alias,
                BatchLoad = dcomObject.BatchLoad,
                BatchSave = dcomObject.BatchSave,
                CodePath = dcomObject.CodePath,
                Created = dcomObject.Created,
                Flags = dcomObject.Flags,
                IsControlled = dcomObject.IsControlled,
                IsModel = dcomObject.IsModel,
                IsNamespace = dcomObject.IsNamespace,
                IsProtected = dcomObject.IsProtected,
                IsVersionControlled = dcomObject.IsVersionControlled,
                LastLoadDate = dcomObject.LastLoadDate,
                LastSaveDate = dcomObject.LastSaveDate,
                LogXML = dcomObject.LogXML,
                Modified = dcomObject.Modified,
                Owner = dcomObject.Owner,
                StereotypeEx = dcomObject.StereotypeEx,
                TreePos = dcomObject.TreePos,
                UMLVersion = dcomObject.UMLVersion,
                UseDTD = dcomObject.UseDTD,
                Version = dcomObject.Version,
                XMLPath = dcomObject.XMLPath,
            };

        /// <summary>
        /// Writes a package's editable fields onto an EA package. Pull takes Type and Stereotype
        /// from the package's Element (using "" and null when there is none), and neither is
        /// written back. IsModel, IsVersionControlled, LastLoadDate, LastSaveDate, StereotypeEx,
        /// Id, Guid and ParentId are not written either.
        /// </summary>
        internal static void Push(this EntArchPackage package, EA.Package dcomObject)
        {
            dcomObject.Name = package.Name;
            dcomObject.Notes = package.Notes;
            dcomObject.Alias = package.Alias;
            // BatchLoad, BatchSave, LogXML, UseDTD and XMLPath are copied from the entity without
            // any check that they fit together.
            dcomObject.BatchLoad = package.BatchLoad;
            dcomObject.BatchSave = package.BatchSave;
            dcomObject.CodePath = package.CodePath;
            dcomObject.Created = package.Created;
            dcomObject.Flags = package.Flags;
            // IsControlled, IsNamespace and IsProtected are written as the entity holds them,
            // while IsVersionControlled, read alongside them in Pull, is left to EA.
            dcomObject.IsControlled = package.IsControlled;
            dcomObject.IsNamespace = package.IsNamespace;
            dcomObject.IsProtected = package.IsProtected;
            dcomObject.LogXML = package.LogXML;
            dcomObject.Modified = package.Modified;
            dcomObject.Owner = package.Owner;
            // TreePos sets the package's order among its siblings and round-trips unchanged.
            dcomObject.TreePos = package.TreePos;
            dcomObject.UMLVersion = package.UMLVersion;
            dcomObject.UseDTD = package.UseDTD;
            dcomObject.Version = package.Version;
            dcomObject.XMLPath = package.XMLPath;
        }

        /// <summary>
        /// Gets a <see cref="EntArchParameter"/> from the <see cref="EA.Parameter"/> dcom item.
        /// </summary>
        internal static EntArchParameter Pull(this EA.Parameter dcomObject, IEntArchRepo entArchRepo, EntArchOperation parent) =>
            new (entArchRepo, dcomObject, parent)
            {
                ParentId = dcomObject.OperationID,
                Name = dcomObject.Name,
                Type = dcomObject.Type,
                Guid = dcomObject.ParameterGUID,
                Notes = dcomObject.Notes,
                Stereotype = dcomObject.Stereotype,
                Alias = dcomObject.Alias,
                ClassifierId = dcomObject.ClassifierID,
                Default = dcomObject.Default,
                IsConst = dcomObject.IsConst,
                Kind = dcomObject.Kind,
                TreePos = dcomObject.Position,
                StereotypeEx = dcomObject.StereotypeEx,
                Style = dcomObject.Style,
                StyleEx = dcomObject.StyleEx,
            };

        /// <summary>
        /// Writes a parameter's editable fields onto an EA parameter. ParentId (from OperationID),
        /// Guid, StereotypeEx and StyleEx are read by Pull but not written back.
        /// </summary>
        internal static void Push(this EntArchParameter parameter, EA.Parameter dcomObject)
        {
            dcomObject.Name = parameter.Name;
            dcomObject.Type = parameter.Type;
            dcomObject.Notes = parameter.Notes;
            dcomObject.Stereotype = parameter.Stereotype;
            dcomObject.Alias = parameter.Alias;
            // ClassifierID is written as the raw ID from the entity, as in the attribute Push,
            // with no GUID lookup.
            dcomObject.ClassifierID = parameter.ClassifierId;
            dcomObject.Default = parameter.Default;
            dcomObject.IsConst = parameter.IsConst;
            dcomObject.Kind = parameter.Kind;
            // EA names the parameter's place in the signature Position, and the entity calls it
            // TreePos. Pull maps it the same way, so the order round-trips.
            dcomObject.Position = parameter.TreePos;
            // Kind and Default above are copied as plain strings, and Style is written last,
            // without any check on its content.
            dcomObject.Style = parameter.Style;
        }

        /// <summary>
        /// Gets a <see cref="EntArchElementTaggedValue"/> from the <see cref="EA.TaggedValue"/> dcom item.
        /// </summary>
        internal static EntArchElementTaggedValue Pull(this EA.TaggedValue dcomObject, IEntArchRepo entArchRepo, EntArchElement parent) =>
            new (entArchRepo, dcomObject, parent)
            {
                Guid = dcomObject.PropertyGUID,
                Name = dcomObject.Name,
                Id = dcomObject.PropertyID,
                Notes = dcomObject.Notes,
                Value = dcomObject.Value,
            };

        /// <summary>
        /// Gets a <see cref="EntArchConnectorTaggedValue"/> from the <see cref="EA.ConnectorTag"/> dcom item.
        /// </summary>
        internal static EntArchConnectorTaggedValue Pull(this EA.ConnectorTag dcomObject, IEntArchRepo entArchRepo, EntArchConnector parent) =>
            new (entArchRepo, dcomObject, parent)
            {
                Guid = dcomObject.TagGUID,
                Name = dcomObject.Name,
                Id = dcomObject.TagID,
                Notes = dcomObject.Notes,
                Value = dcomObject.Value,
            };

        /// <summary>
        /// Gets a <see cref="EntArchAttributeTaggedValue"/> from the <see cref="EA.AttributeTag"/> dcom item.
        /// </summary>
        internal static EntArchAttributeTaggedValue Pull(this EA.AttributeTag dcomObject, IEntArchRepo entArchRepo, EntArchAttribute parent) =>
            new (entArchRepo, dcomObject, parent)
            {
                Guid = dcomObject.TagGUID,
                Name = dcomObject.Name,
                Id = dcomObject.TagID,
                Notes = dcomObject.Notes,
                Value = dcomObject.Value,
            };
        
        /// <summary>
        /// Gets a <see cref="EntArchOperationTaggedValue"/> from the <see cref="EA.MethodTag"/> dcom item.
        /// </summary>
        internal static EntArchOperationTaggedValue Pull(this EA.MethodTag dcomObject, IEntArchRepo entArchRepo, EntArchOperation parent) =>
            new (entArchRepo, dcomObject, parent)
            {
                Guid = dcomObject.TagGUID,
                Name = dcomObject.Name,
                Id = dcomObject.TagID,
                Notes = dcomObject.Notes,
                Value = dcomObject.Value,
            };
        
        /// <summary>
        /// Gets a <see cref="EntArchParameterTaggedValue"/> from the <see cref="EA.ParamTag"/> dcom item.
        /// </summary>
        internal static EntArchParameterTaggedValue Pull(this EA.ParamTag dcomObject, IEntArchRepo entArchRepo, EntArchParameter parent) =>
            new (entArchRepo, dcomObject, parent)
            {
                Guid = dcomObject.PropertyGUID,
                Name = dcomObject.Tag,
                Value = dcomObject.Value,
                ParGuid = parent.Guid,
            };

        /// <summary>
        /// For element tags, Name, Notes and Value are all written. Pull reads the same three
        /// fields plus Guid and Id, which are left to EA.
        /// </summary>
        internal static void Push(this ITaggedValue element, TaggedValue dcomObject)
        {
            dcomObject.Name = element.Name;
            dcomObject.Notes = element.Notes;
            dcomObject.Value = element.Value;
        }

        /// <summary>
        /// Connector tags also get Name, Notes and Value. This mirrors Pull except for the TagGUID
        /// and TagID it reads.
        /// </summary>
        internal static void Push(this ITaggedValue element, ConnectorTag dcomObject)
        {
            dcomObject.Name = element.Name;
            dcomObject.Notes = element.Notes;
            dcomObject.Value = element.Value;
        }

        /// <summary>
        /// Attribute tags are written the same way as connector tags: Name, Notes and Value, with
        /// TagGUID and TagID left as they are.
        /// </summary>
        internal static void Push(this ITaggedValue element, AttributeTag dcomObject)
        {
            dcomObject.Name = element.Name;
            dcomObject.Notes = element.Notes;
            dcomObject.Value = element.Value;
        }
        
        /// <summary>
        /// Only Value is written to a method tag, even though Pull reads Name and Notes too.
        /// Renaming the entity or changing its notes does not reach EA through this method.
        /// </summary>
        internal static void Push(this ITaggedValue element, MethodTag dcomObject)
        {
            dcomObject.Value = element.Value;
        }
        
        /// <summary>
        /// Only Value is written to a parameter tag. Pull fills the entity's Name from the EA Tag
        /// property and ParGuid from the parent parameter, and neither goes back.
        /// </summary>
        internal static void Push(this ITaggedValue element, ParamTag dcomObject)
        {
            dcomObject.Value = element.Value;
        }

        /// <summary>
        /// Writes the name, type and notes of an attribute constraint.
        /// </summary>
        internal static void Push(this EntArchAttributeConstraint constraint, EA.AttributeConstraint dcomObject)
        {
            // Type is written here, but the attribute-constraint Pull reads only Name and Notes.
            // The Type sent comes from whatever the entity holds, not from the shown Pull.
            dcomObject.Name = constraint.Name;
            dcomObject.Type = constraint.Type;
            dcomObject.Notes = constraint.Notes;
        }

        /// <summary>
        /// Gets a <see cref="EntArchConnectorConstraint"/> from the <see cref="EA.ConnectorConstraint"/> dcom item.
        /// </summary>
        internal static EntArchConnectorConstraint Pull(this EA.ConnectorConstraint dcomObject, IEntArchRepo entArchRepo, EntArchConnector parent) =>
            new (entArchRepo, dcomObject, parent)
            {
                Name = dcomObject.Name,
                Type = dcomObject.Type,
                Notes = dcomObject.Notes,
            };

        /// <summary>
        /// Writes Name, Type and Notes, the same three fields that Pull reads, so a connector
        /// constraint round-trips fully.
        /// </summary>
        internal static void Push(this EntArchConnectorConstraint constraint, EA.ConnectorConstraint dcomObject)
        {
            dcomObject.Name = constraint.Name;
            dcomObject.Type = constraint.Type;
            dcomObject.Notes = constraint.Notes;
        }

        /// <summary>
        /// Gets a pre- or post-condition from the <see cref="EA.MethodConstraint"/> dcom item.
        /// </summary>
        internal static T Pull<T>(this EA.MethodConstraint dcomObject, T constraint) where T : EntArchOperationConstraint
        {
            // Unlike the other Pulls, this does not construct anything. It fills the instance the
            // caller passes in and returns that same instance. The caller therefore chooses the
            // concrete EntArchOperationConstraint subtype, such as a pre- or post-condition.
            constraint.Name = dcomObject.Name;
            constraint.Type = dcomObject.Type;
            constraint.Notes = dcomObject.Notes;
            return constraint;
        }

        /// <summary>
        /// Writes the three fields that the generic Pull reads, so any subtype of
        /// EntArchOperationConstraint round-trips through the same pair.
        /// </summary>
        internal static void Push(this EntArchOperationConstraint constraint, EA.MethodConstraint dcomObject)
        {
            dcomObject.Name = constraint.Name;
            dcomObject.Type = constraint.Type;
            dcomObject.Notes = constraint.Notes;
        }

        /// <summary>
        /// Gets a <see cref="EntArchElementConstraint"/> from the <see cref="EA.Constraint"/> dcom item.
        /// </summary>
        internal static EntArchElementConstraint Pull(this EA.Constraint dcomObject, IEntArchRepo entArchRepo, EntArchElement parent) =>
            new (entArchRepo, dcomObject, parent)
            {
                Name = dcomObject.Name,
                Type = dcomObject.Type,
                Notes = dcomObject.Notes,
                Status = dcomObject.Status,
                Weight = dcomObject.Weight,
            };

        /// <summary>
        /// Writes all five fields that the element-constraint Pull reads, including Status and
        /// Weight, so the pair is symmetric.
        /// </summary>
        internal static void Push(this EntArchElementConstraint constraint, EA.Constraint dcomObject)
        {
            dcomObject.Name = constraint.Name;
            dcomObject.Type = constraint.Type;
            dcomObject.Notes = constraint.Notes;
            dcomObject.Status = constraint.Status;
            dcomObject.Weight = constraint.Weight;
        }

        /// <summary>
        /// Gets a <see cref="EntArchEffort"/> from the <see cref="EA.Effort"/> dcom item.
        /// </summary>
        internal static EntArchEffort Pull(this EA.Effort dcomObject, IEntArchRepo entArchRepo, EntArchElement parent) =>
            new (entArchRepo, dcomObject, parent)
            {
                Name = dcomObject.Name,
                Type = dcomObject.Type,
                Notes = dcomObject.Notes,
                Time = dcomObject.Time,
            };

        /// <summary>
        /// Writes Name, Type, Notes and Time, the same fields Pull reads. Time is copied as the
        /// number EA gave, with no unit conversion.
        /// </summary>
        internal static void Push(this EntArchEffort effort, EA.Effort dcomObject)
        {
            dcomObject.Name = effort.Name;
            dcomObject.Type = effort.Type;
            dcomObject.Notes = effort.Notes;
            dcomObject.Time = effort.Time;
        }

        /// <summary>
        /// Gets a <see cref="EntArchFile"/> from the <see cref="EA.File"/> dcom item.
        /// </summary>
        internal static EntArchFile Pull(this EA.File dcomObject, IEntArchRepo entArchRepo, EntArchElement parent) =>
            new (entArchRepo, dcomObject, parent)
            {
                Name = dcomObject.Name,
                Type = dcomObject.Type,
                Notes = dcomObject.Notes,
                FileDate = dcomObject.FileDate,
                Size = dcomObject.Size,
            };

        /// <summary>
        /// FileDate and Size are copied as stored on the entity. Nothing here reads the actual file
        /// on disk to refresh them.
        /// </summary>
        internal static void Push(this EntArchFile file, EA.File dcomObject)
        {
            dcomObject.Name = file.Name;
            dcomObject.Type = file.Type;
            dcomObject.Notes = file.Notes;
            dcomObject.FileDate = file.FileDate;
            dcomObject.Size = file.Size;
        }

        /// <summary>
        /// Gets a <see cref="EntArchMetric"/> from the <see cref="EA.Metric"/> dcom item.
        /// </summary>
        internal static EntArchMetric Pull(this EA.Metric dcomObject, IEntArchRepo entArchRepo, EntArchElement parent) =>
            new (entArchRepo, dcomObject, parent)
            {
                Name = dcomObject.Name,
                Type = dcomObject.Type,
                Notes = dcomObject.Notes,
                Weight = dcomObject.Weight,
            };

        /// <summary>
        /// Mirrors the metric Pull field for field. Weight is copied without range checks.
        /// </summary>
        internal static void Push(this EntArchMetric metric, EA.Metric dcomObject)
        {
            dcomObject.Name = metric.Name;
            dcomObject.Type = metric.Type;
            dcomObject.Notes = metric.Notes;
            dcomObject.Weight = metric.Weight;
        }

        /// <summary>
        /// Gets a <see cref="EntArchRequirement"/> from the <see cref="EA.Requirement"/> dcom item.
        /// </summary>
        internal static EntArchRequirement Pull(this EA.Requirement dcomObject, IEntArchRepo entArchRepo, EntArchElement parent) =>
            new (entArchRepo, dcomObject, parent)
            {
                Name = dcomObject.Name,
                Type = dcomObject.Type,
                Notes = dcomObject.Notes,
                Difficulty = dcomObject.Difficulty,
                Priority = dcomObject.Priority,
                Stability = dcomObject.Stability,
                Status = dcomObject.Status,
                LastUpdate = dcomObject.LastUpdate,
            };

        /// <summary>
        /// Writes every field the requirement Pull reads. LastUpdate is copied from the entity
        /// rather than set to the current time.
        /// </summary>
        internal static void Push(this EntArchRequirement requirement, EA.Requirement dcomObject)
        {
            dcomObject.Name = requirement.Name;
            dcomObject.Type = requirement.Type;
            dcomObject.Notes = requirement.Notes;
            dcomObject.Difficulty = requirement.Difficulty;
            dcomObject.Priority = requirement.Priority;
            dcomObject.Stability = requirement.Stability;
            dcomObject.Status = requirement.Status;
            dcomObject.LastUpdate = requirement.LastUpdate;
        }

        /// <summary>
        /// Gets a <see cref="EntArchResource"/> from the <see cref="EA.Resource"/> dcom item. The
        /// dates drop their time of day, as the issue dates do.
        /// </summary>
        internal static EntArchResource Pull(this EA.Resource dcomObject, IEntArchRepo entArchRepo, EntArchElement parent) =>
            new (entArchRepo, dcomObject, parent)
            {
                Name = dcomObject.Name,
                Role = dcomObject.Role,
                Notes = dcomObject.Notes,
                History = dcomObject.History,
                Time = dcomObject.Time,
                ActualHours = dcomObject.ActualHours,
                ExpectedHours = dcomObject.ExpectedHours,
                PercentComplete = (short)dcomObject.PercentComplete,
                DateStart = DateOnly.FromDateTime(dcomObject.DateStart),
                DateEnd = DateOnly.FromDateTime(dcomObject.DateEnd),
            };

        /// <summary>
        /// Writes every field the resource Pull reads, converting the nullable percentage and the
        /// DateOnly dates back to EA's types.
        /// </summary>
        internal static void Push(this EntArchResource resource, EA.Resource dcomObject)
        {
            dcomObject.Name = resource.Name;
            dcomObject.Role = resource.Role;
            dcomObject.Notes = resource.Notes;
            dcomObject.History = resource.History;
            dcomObject.Time = resource.Time;
            // ActualHours and ExpectedHours are copied as they stand, and nothing here checks one
            // against the other.
            dcomObject.ActualHours = resource.ActualHours;
            dcomObject.ExpectedHours = resource.ExpectedHours;
            // PercentComplete is nullable on the entity, and null is written as 0. Pull narrows
            // EA's value to short, so a value outside the short range would not survive the round
            // trip.
            dcomObject.PercentComplete = resource.PercentComplete ?? 0;
            // Both dates are written at midnight because the entity holds only DateOnly. For
            // example, a start of 09:00 pulled from EA comes back as 00:00 on the same day.
            dcomObject.DateStart = resource.DateStart.ToDateTime(TimeOnly.MinValue);
            dcomObject.DateEnd = resource.DateEnd.ToDateTime(TimeOnly.MinValue);
        }

        /// <summary>
        /// Gets a <see cref="EntArchRisk"/> from the <see cref="EA.Risk"/> dcom item.
        /// </summary>
        internal static EntArchRisk Pull(this EA.Risk dcomObject, IEntArchRepo entArchRepo, EntArchElement parent) =>
            new (entArchRepo, dcomObject, parent)
            {
                Name = dcomObject.Name,
                Type = dcomObject.Type,
                Notes = dcomObject.Notes,
                Weight = dcomObject.Weight,
            };

        /// <summary>
        /// Mirrors the risk Pull: Name, Type, Notes and Weight. Weight is copied without range
        /// checks.
        /// </summary>
        internal static void Push(this EntArchRisk risk, EA.Risk dcomObject)
        {
            dcomObject.Name = risk.Name;
            dcomObject.Type = risk.Type;
            dcomObject.Notes = risk.Notes;
            dcomObject.Weight = risk.Weight;
        }

        /// <summary>
        /// Gets a <see cref="EntArchScenario"/> from the <see cref="EA.Scenario"/> dcom item.
        /// </summary>
        internal static EntArchScenario Pull(this EA.Scenario dcomObject, IEntArchRepo entArchRepo, EntArchElement parent) =>
            new (entArchRepo, dcomObject, parent)
            {
                Guid = dcomObject.ScenarioGUID,
                Name = dcomObject.Name,
                Type = dcomObject.Type,
                Notes = dcomObject.Notes,
                XMLContent = dcomObject.XMLContent,
                Weight = dcomObject.Weight,
            };

        /// <summary>
        /// Writes the scenario's fields but not ScenarioGUID, which Pull reads into Guid.
        /// XMLContent is copied whole, without parsing or checking.
        /// </summary>
        internal static void Push(this EntArchScenario scenario, EA.Scenario dcomObject)
        {
            dcomObject.Name = scenario.Name;
            dcomObject.Type = scenario.Type;
            dcomObject.Notes = scenario.Notes;
            dcomObject.XMLContent = scenario.XMLContent;
            dcomObject.Weight = scenario.Weight;
        }

        /// <summary>
        /// Gets a <see cref="EntArchTest"/> from the <see cref="EA.Test"/> dcom item.
        /// </summary>
        internal static EntArchTest Pull(this EA.Test dcomObject, IEntArchRepo entArchRepo, EntArchElement parent) =>
            new (entArchRepo, dcomObject, parent)
            {
                Name = dcomObject.Name,
                Type = dcomObject.Type,
                Notes = dcomObject.Notes,
                Status = dcomObject.Status,
                AcceptanceCriteria = dcomObject.AcceptanceCriteria,
                CheckedBy = dcomObject.CheckedBy,
                RunBy = dcomObject.RunBy,
                Input = dcomObject.Input,
                TestResults = dcomObject.TestResults,
                Class = dcomObject.Class,
                DateRun = dcomObject.DateRun,
            };

        /// <summary>
        /// Writes every field the test Pull reads. Only DateRun needs a conversion, because it is
        /// nullable on the entity.
        /// </summary>
        internal static void Push(this EntArchTest test, EA.Test dcomObject)
        {
            dcomObject.Name = test.Name;
            dcomObject.Type = test.Type;
            dcomObject.Notes = test.Notes;
            // Status, Class and the text fields such as AcceptanceCriteria, Input and TestResults
            // are copied verbatim.
            dcomObject.Status = test.Status;
            dcomObject.AcceptanceCriteria = test.AcceptanceCriteria;
            dcomObject.CheckedBy = test.CheckedBy;
            dcomObject.RunBy = test.RunBy;
            dcomObject.Input = test.Input;
            dcomObject.TestResults = test.TestResults;
            dcomObject.Class = test.Class;
            // When DateRun is null, default(DateTime) is written, which is DateTime.MinValue. A
            // null run date therefore reaches EA as that minimum value rather than leaving the EA
            // date unchanged.
            dcomObject.DateRun = test.DateRun ?? default;
        }
    }
}
