// A stand-in for the host modelling tool's automation API: own code written from the project's
// calls. Packages, elements and diagrams are placed by their ids, so changing them moves them.
namespace EA;

public class Package : Item
{
    public int PackageID => Key;
    public string PackageGUID => Guid;
    public int ParentID { get; set; }
    public int TreePos { get; set; }
    public int BatchLoad { get; set; }
    public int BatchSave { get; set; }
    public string Name { get; set; } = "";
    public string Notes { get; set; } = "";
    public string Alias { get; set; } = "";
    public string CodePath { get; set; } = "";
    public string Flags { get; set; } = "";
    public string Owner { get; set; } = "";
    public string StereotypeEx { get; set; } = "";
    public string UMLVersion { get; set; } = "";
    public string Version { get; set; } = "";
    public string XMLPath { get; set; } = "";
    public bool IsControlled { get; set; }
    public bool IsModel => ParentID == 0;
    public bool IsNamespace { get; set; }
    public bool IsProtected { get; set; }
    public bool IsVersionControlled { get; set; }
    public bool LogXML { get; set; }
    public bool UseDTD { get; set; }
    public DateTime Created { get; set; } = DateTime.Now;
    public DateTime Modified { get; set; } = DateTime.Now;
    public DateTime LastLoadDate { get; set; }
    public DateTime LastSaveDate { get; set; }
    /// <summary>
    /// The element that stands for the package, of type "Package" and in the parent package; a
    /// model has none.
    /// </summary>
    public Element Element => PackageElement.Cast<Element>().FirstOrDefault()!;

    public Collection Packages => Of(x => x.ParentID == PackageID, (name, type) => new Package { Name = name, ParentID = PackageID });
    public Collection Elements => Of(x => x.PackageID == PackageID && x.ParentID == 0 && x.Type != "Package", (name, type) => new Element { Name = name, Type = type, PackageID = PackageID });
    public Collection Diagrams => Of(x => x.PackageID == PackageID && x.ParentID == 0, (name, type) => new Diagram { Name = name, Type = type, PackageID = PackageID });
    private Collection PackageElement => Of<Element>(x => x.Owner == this && x.Type == "Package", (name, type) => new Element { Name = name, Type = type });

    /// <summary>
    /// Saves the package, then its element with the package's name in the parent package.
    /// </summary>
    public override bool Update()
    {
        base.Update();
        if (IsModel) return true;
        var element = Element ?? (Element)PackageElement.AddNew(Name, "Package");
        element.Name = Name;
        element.PackageID = ParentID;
        return element.Update();
    }

    internal override IEnumerable<Collection> Owned() => [Packages, Elements, Diagrams, PackageElement];
}

public class Element : Item
{
    public int ElementID => Key;
    public string ElementGUID => Guid;
    public int ParentID { get; set; }
    public int PackageID { get; set; }
    public int ClassifierID { get; set; }
    public int AssociationClassConnectorID { get; set; }
    public int PropertyType { get; set; }
    public int TreePos { get; set; }
    public int Subtype { get; set; }
    public string Name { get; set; } = "";
    public string Type { get; set; } = "";
    public string Notes { get; set; } = "";
    public string Stereotype { get; set; } = "";
    /// <summary>
    /// Only the one stereotype here, where the host's StereotypeEx lists every stereotype applied
    /// to the element.
    /// </summary>
    public string StereotypeEx => Stereotype;
    public string StyleEx { get; set; } = "";
    public string Abstract { get; set; } = "0";
    public string ActionFlags { get; set; } = "";
    public string Alias { get; set; } = "";
    public string Author { get; set; } = "";
    public string ClassifierName { get; set; } = "";
    public string ClassifierType { get; set; } = "";
    public string Complexity { get; set; } = "";
    public string Difficulty { get; set; } = "";
    public string EventFlags { get; set; } = "";
    public string ExtensionPoints { get; set; } = "";
    /// <summary>
    /// Just the element's own name in this stub, while the host's FQName also gives the names of
    /// the packages that enclose it.
    /// </summary>
    public string FQName => Name;
    /// <summary>
    /// The bare stereotype here, where the host puts the name of its profile in front of it.
    /// </summary>
    public string FQStereotype => Stereotype;
    public string Genfile { get; set; } = "";
    public string Genlinks { get; set; } = "";
    public string Gentype { get; set; } = "";
    public object Header1 { get; set; } = "";
    public object Header2 { get; set; } = "";
    /// <summary>
    /// The type, unless a meta type is set.
    /// </summary>
    public string MetaType { get => string.IsNullOrEmpty(field) ? Type : field; set; } = "";
    public string Multiplicity { get; set; } = "";
    public string Persistence { get; set; } = "";
    public string Phase { get; set; } = "";
    public string Priority { get; set; } = "";
    public string RunState { get; set; } = "";
    public string Status { get; set; } = "";
    public string Tablespace { get; set; } = "";
    public string Tag { get; set; } = "";
    public string Version { get; set; } = "";
    public string Visibility { get; set; } = "Public";
    public object PropertyTypeName => null!;
    /// <summary>
    /// Always null in this stub, even for an element with IsComposite set, while the host gives the
    /// composite diagram when one is set.
    /// </summary>
    public object CompositeDiagram => null!;
    public bool IsActive { get; set; }
    public bool IsComposite { get; set; }
    public bool IsLeaf { get; set; }
    public bool IsNew { get; set; }
    public bool IsRoot { get; set; }
    public bool IsSpec { get; set; }
    public bool Locked { get; set; }
    public DateTime Created { get; set; } = DateTime.Now;
    public DateTime Modified { get; set; } = DateTime.Now;

    public Collection Elements => Of(x => x.ParentID == ElementID, (name, type) => new Element { Name = name, Type = type, PackageID = PackageID, ParentID = ElementID });
    public Collection Diagrams => Of(x => x.ParentID == ElementID, (name, type) => new Diagram { Name = name, Type = type, PackageID = PackageID, ParentID = ElementID });
    public Collection Attributes => Of((name, type) => new Attribute { Name = name, Type = type });
    public Collection Methods => Of((name, type) => new Method { Name = name, ReturnType = type });
    /// <summary>
    /// Connectors at either end of the element; a new one starts here.
    /// </summary>
    public Collection Connectors => Of(x => x.ClientID == ElementID || x.SupplierID == ElementID, (name, type) => new Connector { Name = name, Type = type, ClientID = ElementID });
    public Collection TaggedValues => Of((name, value) => new TaggedValue { Name = name, Value = value });
    public Collection CustomProperties => Of((name, value) => new CustomProperty { Name = name, Value = value });
    public Collection Issues => Of((name, type) => new Issue { Name = name, Type = type });
    public Collection Constraints => Of((name, type) => new Constraint { Name = name, Type = type });
    public Collection Efforts => Of((name, type) => new Effort { Name = name, Type = type });
    public Collection Files => Of((name, type) => new File { Name = name, Type = type });
    public Collection Metrics => Of((name, type) => new Metric { Name = name, Type = type });
    public Collection Requirements => Of((name, type) => new Requirement { Name = name, Type = type });
    public Collection Resources => Of((name, role) => new Resource { Name = name, Role = role });
    public Collection Risks => Of((name, type) => new Risk { Name = name, Type = type });
    public Collection Scenarios => Of((name, type) => new Scenario { Name = name, Type = type });
    public Collection Tests => Of((name, type) => new Test { Name = name, Type = type });
    private Collection DiagramObjects => Of<DiagramObject>(x => x.ElementID == ElementID, (name, type) => new DiagramObject());

    internal override IEnumerable<Collection> Owned() => [Elements, Diagrams, Attributes, Methods, Connectors, TaggedValues, CustomProperties, Issues,
        Constraints, Efforts, Files, Metrics, Requirements, Resources, Risks, Scenarios, Tests, DiagramObjects];
}

public class Diagram : Item
{
    public int DiagramID => Key;
    public string DiagramGUID => Guid;
    public int PackageID { get; set; }
    public int ParentID { get; set; }
    public int cx { get; set; }
    public int cy { get; set; }
    public int Scale { get; set; } = 100;
    public int PageHeight { get; set; }
    public int PageWidth { get; set; }
    public int ShowDetails { get; set; }
    public string Name { get; set; } = "";
    public string Type { get; set; } = "";
    public string Notes { get; set; } = "";
    public string Stereotype { get; set; } = "";
    public string Author { get; set; } = "";
    public string ExtendedStyle { get; set; } = "";
    public string FilterElements { get; set; } = "";
    public string MetaType { get; set; } = "";
    public string Orientation { get; set; } = "P";
    public string StyleEx { get; set; } = "";
    public string Swimlanes { get; set; } = "";
    public string Version { get; set; } = "";
    public bool HighlightImports { get; set; }
    public bool IsLocked { get; set; }
    public bool ShowPackageContents { get; set; }
    public bool ShowPrivate { get; set; }
    public bool ShowProtected { get; set; }
    public bool ShowPublic { get; set; }
    public DateTime CreatedDate { get; set; } = DateTime.Now;
    public DateTime ModifiedDate { get; set; } = DateTime.Now;

    /// <summary>
    /// The name given to AddNew is ignored here, so every new object starts at zero left, right,
    /// top and bottom; the host reads a position string such as "l=10;r=110;t=-20;b=-80;" from it.
    /// </summary>
    public Collection DiagramObjects => Of(x => x.DiagramID == DiagramID, (name, type) => new DiagramObject { DiagramID = DiagramID });
    public Collection DiagramLinks => Of((name, type) => new DiagramLink());

    internal override IEnumerable<Collection> Owned() => [DiagramObjects, DiagramLinks];
}

public class DiagramObject : Item
{
    /// <summary>
    /// Given by the first save; what is written to it is not kept.
    /// </summary>
    public int InstanceID { get => Key; set { } }
    public string InstanceGUID => Guid;
    public int DiagramID { get; set; }
    public int ElementID { get; set; }
    public int left { get; set; }
    public int right { get; set; }
    public int top { get; set; }
    public int bottom { get; set; }
    public int Sequence { get; set; }
    public int BackgroundColor { get; set; } = -1;
    public int BorderColor { get; set; } = -1;
    public int BorderLineWidth { get; set; } = -1;
    public int FontColor { get; set; } = -1;
    public int fontSize { get; set; }
    public string fontName { get; set; } = "";
    public string Style { get; set; } = "";
    public string FeatureStereotypesToHide { get; set; } = "";
    public bool FontBold { get; set; }
    public bool FontItalic { get; set; }
    public bool FontUnderline { get; set; }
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
}

public enum LinkLineStyle
{
    Direct = 1,
    AutoRouting,
    CustomLine,
    TreeVertical,
    TreeHorizontal,
    LateralVertical,
    LateralHorizontal,
    OrthogonalSquare,
    OrthogonalRounded
}

public class DiagramLink : Item
{
    /// <summary>
    /// Given by the first save; what is written to it is not kept.
    /// </summary>
    public int InstanceID { get => Key; set { } }
    public int ConnectorID { get; set; }
    public int LineColor { get; set; } = -1;
    public int LineWidth { get; set; }
    public LinkLineStyle LineStyle { get; set; } = LinkLineStyle.Direct;
    public string Geometry { get; set; } = "";
    public string Path { get; set; } = "";
    public string Style { get; set; } = "";
    /// <summary>
    /// Both are always empty in this stub, while the host gives the unique ids of the diagram
    /// objects at the link's two ends.
    /// </summary>
    public string SourceInstanceUID => "";
    public string TargetInstanceUID => "";
    public bool HiddenLabels { get; set; }
    public bool IsHidden { get; set; }
    public bool SuppressSegment { get; set; }
}

public class ConnectorEnd
{
    public string Role { get; set; } = "";
    public string Cardinality { get; set; } = "";
    public int Aggregation { get; set; }
}

public class Connector : Item
{
    public int ConnectorID => Key;
    public string ConnectorGUID => Guid;
    public int ClientID { get; set; }
    public int SupplierID { get; set; }
    public int StartPointX { get; set; }
    public int StartPointY { get; set; }
    public int EndPointX { get; set; }
    public int EndPointY { get; set; }
    public string Name { get; set; } = "";
    public string Notes { get; set; } = "";
    public string Type { get; set; } = "";
    public string Stereotype { get; set; } = "";
    /// <summary>
    /// The type, unless a meta type is set.
    /// </summary>
    public string MetaType { get => string.IsNullOrEmpty(field) ? Type : field; set; } = "";
    public string Subtype { get; set; } = "";
    public string StyleEx { get; set; } = "";
    public string Direction { get; set; } = "";
    /// <summary>
    /// Read by index; [3] and [4] are the fourth and fifth data fields.
    /// </summary>
    public string[] MiscData { get; } = ["", "", "", "", ""];
    public ConnectorEnd ClientEnd { get; } = new();
    public ConnectorEnd SupplierEnd { get; } = new();

    public Collection TaggedValues => Of((name, value) => new ConnectorTag { Name = name, Value = value });
    public Collection Constraints => Of((name, type) => new ConnectorConstraint { Name = name, Type = type });
    private Collection DiagramLinks => Of<DiagramLink>(x => x.ConnectorID == ConnectorID, (name, type) => new DiagramLink());

    internal override IEnumerable<Collection> Owned() => [TaggedValues, Constraints, DiagramLinks];
}
