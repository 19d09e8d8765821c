// A stand-in for the host modelling tool's automation API: own code written from the project's
// calls. Attributes, methods, parameters and their tags belong to the object that created them.
namespace EA;

public class Attribute : Item
{
    public int AttributeID => Key;
    public string AttributeGUID => Guid;
    public int ParentID => ((Element)Owner).ElementID;
    public int ClassifierID { get; set; }
    public int Pos { get; set; }
    public string Name { get; set; } = "";
    public string Type { get; set; } = "";
    public string Notes { get; set; } = "";
    public string Stereotype { get; set; } = "";
    public string StereotypeEx { get; set; } = "";
    public string Alias { get; set; } = "";
    public string Container { get; set; } = "";
    public string Containment { get; set; } = "";
    public string Default { get; set; } = "";
    /// <summary>
    /// Returns StereotypeEx in this stub; in the real API, FQStereotype gives the fully qualified
    /// stereotype name.
    /// </summary>
    public string FQStereotype => StereotypeEx;
    public string Length { get; set; } = "";
    public string LowerBound { get; set; } = "1";
    public string UpperBound { get; set; } = "1";
    public string Precision { get; set; } = "";
    public string Scale { get; set; } = "";
    public string RedefinedProperty { get; set; } = "";
    public string SubsettedProperty { get; set; } = "";
    public string Style { get; set; } = "";
    /// <summary>
    /// Always empty in this stub, unlike the real API, where StyleEx can be read and written and
    /// keeps its stored value; the same holds for the Method and Parameter versions.
    /// </summary>
    public string StyleEx => "";
    public string Visibility { get; set; } = "Private";
    public bool AllowDuplicates { get; set; }
    public bool IsCollection { get; set; }
    public bool IsConst { get; set; }
    public bool IsDerived { get; set; }
    public bool IsID { get; set; }
    public bool IsOrdered { get; set; }
    public bool IsStatic { get; set; }

    public Collection Constraints => Of((name, type) => new AttributeConstraint { Name = name, Type = type });
    public Collection TaggedValues => Of((name, value) => new AttributeTag { Name = name, Value = value });

    internal override IEnumerable<Collection> Owned() => [Constraints, TaggedValues];
}

public class Method : Item
{
    public int MethodID => Key;
    public string MethodGUID => Guid;
    public int ParentID => ((Element)Owner).ElementID;
    public int Pos { get; set; }
    public string ClassifierID => "";
    public string Name { get; set; } = "";
    public string ReturnType { get; set; } = "";
    public string Notes { get; set; } = "";
    public string Stereotype { get; set; } = "";
    public string StereotypeEx { get; set; } = "";
    public string Behavior { get; set; } = "";
    public string Code { get; set; } = "";
    public string Concurrency { get; set; } = "";
    public string FQStereotype => StereotypeEx;
    public string StateFlags { get; set; } = "";
    public string Style { get; set; } = "";
    public string StyleEx => "";
    public string Throws { get; set; } = "";
    public string Visibility { get; set; } = "Public";
    public bool Abstract { get; set; }
    public bool IsConst { get; set; }
    public bool IsLeaf { get; set; }
    public bool IsPure { get; set; }
    public bool IsQuery { get; set; }
    public bool IsRoot { get; set; }
    public bool IsStatic { get; set; }
    public bool IsSynchronized { get; set; }
    public bool ReturnIsArray { get; set; }

    public Collection Parameters => Of((name, type) => new Parameter { Name = name, Type = type });
    public Collection TaggedValues => Of((name, value) => new MethodTag { Name = name, Value = value });
    public Collection PreConditions => Of<MethodConstraint>(x => x.Owner == this && !x.Post, (name, type) => new MethodConstraint { Name = name, Type = type });
    public Collection PostConditions => Of<MethodConstraint>(x => x.Owner == this && x.Post, (name, type) => new MethodConstraint { Name = name, Type = type, Post = true });

    internal override IEnumerable<Collection> Owned() => [Parameters, TaggedValues, PreConditions, PostConditions];
}

public class Parameter : Item
{
    public int OperationID => ((Method)Owner).MethodID;
    public string ParameterGUID => Guid;
    public int Position { get; set; }
    public string Name { get; set; } = "";
    public string Type { get; set; } = "";
    public string Notes { get; set; } = "";
    public string Stereotype { get; set; } = "";
    /// <summary>
    /// Mirrors Stereotype in this stub, while the real API keeps StereotypeEx as a property of its
    /// own.
    /// </summary>
    public string StereotypeEx => Stereotype;
    public string Alias { get; set; } = "";
    public string ClassifierID { get; set; } = "";
    public string Default { get; set; } = "";
    public string Kind { get; set; } = "in";
    public string Style { get; set; } = "";
    public string StyleEx => "";
    public bool IsConst { get; set; }

    public Collection TaggedValues => Of((name, value) => new ParamTag { Tag = name, Value = value });

    internal override IEnumerable<Collection> Owned() => [TaggedValues];
}

public class TaggedValue : Item
{
    public int PropertyID => Key;
    public string PropertyGUID => Guid;
    public int ElementID => ((Element)Owner).ElementID;
    public string Name { get; set; } = "";
    public string Value { get; set; } = "";
    public string Notes { get; set; } = "";
}

public class ConnectorTag : Item
{
    public int TagID => Key;
    public string TagGUID => Guid;
    public int ConnectorID => ((Connector)Owner).ConnectorID;
    public string Name { get; set; } = "";
    public string Value { get; set; } = "";
    public string Notes { get; set; } = "";
}

public class AttributeTag : Item
{
    public int TagID => Key;
    public string TagGUID => Guid;
    public int AttributeID => ((Attribute)Owner).AttributeID;
    public string Name { get; set; } = "";
    public string Value { get; set; } = "";
    public string Notes { get; set; } = "";
}

public class MethodTag : Item
{
    public int TagID => Key;
    public string TagGUID => Guid;
    public int MethodID => ((Method)Owner).MethodID;
    public string Name { get; set; } = "";
    public string Value { get; set; } = "";
    public string Notes { get; set; } = "";
}

public class ParamTag : Item
{
    public string PropertyGUID => Guid;
    public string Tag { get; set; } = "";
    public string Value { get; set; } = "";
}

public class CustomProperty : Item
{
    public string Name { get; set; } = "";
    public string Value { get; set; } = "";
}

public class AttributeConstraint : Item
{
    public string Name { get; set; } = "";
    public string Type { get; set; } = "";
    public string Notes { get; set; } = "";
}

public class Issue : Item
{
    public string Name { get; set; } = "";
    public string Type { get; set; } = "";
    public string Notes { get; set; } = "";
    public string Priority { get; set; } = "";
    public string Reporter { get; set; } = "";
    public string Resolver { get; set; } = "";
    public string ResolverNotes { get; set; } = "";
    public string Severity { get; set; } = "";
    public string Status { get; set; } = "";
    public string Version { get; set; } = "";
    public DateTime DateReported { get; set; }
    public DateTime DateResolved { get; set; }
}
