/*
 * Records one pairing between an original repository object and its clone, tagged with a short
 * kind code. FromPair picks that code from the runtime type of the original object. Each key comes
 * from its paired object when that object's type carries an identifier. Otherwise the key falls
 * back to a string stored through the setter or the key-only constructor. ToString renders the
 * kind and both keys.
 */
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Operation;
using Calvovia.EntArch.Repository.Entity.Package;

namespace Calvovia.EntArch.Reconciliation.Clonners;

public class Siblink
{
    /// <summary>
    /// Three-letter codes stored in Kind; FromPair picks its code from this group.
    /// </summary>
    public const string KindEntArchPackage = "pck";
    public const string KindEntArchElement = "elm";
    public const string KindEntArchDiagram = "dgr";
    public const string KindElementTaggedValue = "etg";
    public const string KindElementConstraint = "ecn";
    public const string KindEntArchAttribute = "att";
    public const string KindEntArchAttributeTaggedValue = "atg";
    public const string KindEntArchAttributeConstraint = "acn";
    public const string KindEntArchOperation = "opr";
    public const string KindEntArchOperationTaggedValue = "otg";
    public const string KindEntArchOperationPreCondition = "opc";
    public const string KindEntArchOperationPostCondition = "osc";
    public const string KindEntArchParameter = "opa";
    public const string KindEntArchParameterTaggedValue = "opt";
    public const string KindEntArchConnector = "cnc";
    public const string KindEntArchDiagramObject = "dob";
    public const string KindEntArchDiagramLink = "dli";

    /// <summary>
    /// Readable names for six of the entity types, kept apart from the three-letter codes.
    /// </summary>
    public const string LabelEntArchPackage = "package";
    public const string LabelEntArchElement = "element";
    public const string LabelEntArchDiagram = "diagram";
    public const string LabelEntArchAttribute = "attribute";
    public const string LabelEntArchOperation = "operation";
    public const string LabelEntArchConnector = "connector";

    /// <summary>
    /// Wrapper codes. KindDiagramObjectWrapper and KindEntArchDiagramObject are both "dob", and
    /// KindConnectorWrapper and KindEntArchConnector are both "cnc". A Kind comparison therefore
    /// cannot tell those pairs apart.
    /// </summary>
    public const string KindDiagramObjectWrapper = "dob";
    public const string KindConnectorConstraintWrapper = "ccn";
    public const string KindConnectorEndWrapper = "cen";
    public const string KindConnectorRoleTagWrapper = "crt";
    public const string KindConnectorTagWrapper = "ctg";
    public const string KindConnectorTemplateBindingWrapper = "ctb";
    public const string KindConnectorWrapper = "cnc";
    public const string KindElementCustomPropertyWrapper = "ecp";
    public const string KindElementEffortWrapper = "eef";
    public const string KindElementFileWrapper = "efl";
    public const string KindElementIssueWrapper = "eis";
    public const string KindElementMetricWrapper = "emt";
    public const string KindElementPartitionWrapper = "epr";
    public const string KindElementRequirementWrapper = "erq";
    public const string KindElementResourceWrapper = "ers";
    public const string KindElementRiskWrapper = "erk";
    public const string KindElementScenarioStepWrapper = "ess";
    public const string KindElementScenarioWrapper = "esc";
    public const string KindElementTemplateParameterWrapper = "etp";
    public const string KindElementTestWrapper = "ets";
    public const string KindElementTransitionWrapper = "etr";
    public const string KindElementTypeInfoPropertyWrapper = "eti";

    public const string KindWrapper = "wrp";

    /// <summary>
    /// Fallback keys, returned only when the matching object is null or is not a branch entity,
    /// connector or diagram object.
    /// </summary>
    private string orgkey = "";
    private string clnkey = "";

    public string OrgKey
    {
        // The object's own identifier wins over the stored key. A branch entity or connector
        // yields its Guid, and a diagram object yields its InstanceGuid. While OrgObj holds one of
        // those types, assigning OrgKey changes nothing that the getter returns.
        get => OrgObj is EntArchBranchEntity ope
            ? ope.Guid
            : OrgObj is EntArchConnector oce
                ? oce.Guid
                : OrgObj is EntArchDiagramObject ode
                    ? ode.InstanceGuid
                    : orgkey;
        set => orgkey = value;
    }

    public string ClnKey
    {
        // Resolves the key the same way as OrgKey, applied to the clone object.
        get => ClnObj is EntArchBranchEntity cpe
            ? cpe.Guid
            : ClnObj is EntArchConnector cce
                ? cce.Guid
                : ClnObj is EntArchDiagramObject cde
                    ? cde.InstanceGuid
                    : clnkey;
        set => clnkey = value;
    }

    public EntArchWhatever? OrgObj { get; set; }
    public EntArchWhatever? ClnObj { get; set; }

    /// <summary>
    /// For a package pair this prints [pck], followed by the original key, an arrow pointing from
    /// the clone, and the clone key.
    /// </summary>
    public override string ToString() => $"[{Kind}], '{OrgKey}' <- '{ClnKey}'";

    /// <summary>
    /// Null by default, but both constructors assign it.
    /// </summary>
    public string? Kind { get; set; } = null;

    /// <summary>
    /// Key-only pairing: both objects stay null, so the keys read back exactly as they were given.
    /// </summary>
    public Siblink(string kind, string orgKey, string clnKey)
    {
        Kind = kind;
        OrgKey = orgKey;
        ClnKey = clnKey;
        OrgObj = null;
        ClnObj = null;
    }

    public Siblink(string kind, EntArchWhatever orgObj, EntArchWhatever clnObj)
    {
        Kind = kind;
        OrgObj = orgObj;
        ClnObj = clnObj;
        // A connector falls through to the empty string here. The OrgKey getter still returns the
        // connector's Guid while OrgObj holds it, and ClnKey behaves the same for the clone.
        OrgKey = orgObj is EntArchBranchEntity ope ? ope.Guid : orgObj is EntArchDiagramObject ode ? ode.InstanceGuid : "";
        ClnKey = clnObj is EntArchBranchEntity cpe ? cpe.Guid : clnObj is EntArchDiagramObject cde ? cde.InstanceGuid : "";
    }

    /// <summary>
    /// Only the original's runtime type selects the code; the clone is stored without any check on
    /// its type. Arms are tried in order and the first match wins. Operation constraints always get
    /// the pre-condition code. A null or unlisted original reaches the discard arm and throws
    /// ArgumentException with a null message.
    /// </summary>
    public static Siblink FromPair(EntArchWhatever original, EntArchWhatever clone) => original switch
    {
        EntArchPackage p => new Siblink(KindEntArchPackage, p, clone),
        EntArchElement e => new Siblink(KindEntArchElement, e, clone),
        EntArchDiagram d => new Siblink(KindEntArchDiagram, d, clone),
        EntArchElementTaggedValue etgv => new Siblink(KindElementTaggedValue, etgv, clone),
        EntArchElementConstraint ecns => new Siblink(KindElementConstraint, ecns, clone),
        EntArchAttribute a => new Siblink(KindEntArchAttribute, a, clone),
        EntArchAttributeTaggedValue atgv => new Siblink(KindEntArchAttributeTaggedValue, atgv, clone),
        EntArchAttributeConstraint acns => new Siblink(KindEntArchAttributeConstraint, acns, clone),
        EntArchOperation o => new Siblink(KindEntArchOperation, o, clone),
        EntArchOperationTaggedValue otgv => new Siblink(KindEntArchOperationTaggedValue, otgv, clone),
        EntArchOperationConstraint ocns => new Siblink(KindEntArchOperationPreCondition, ocns, clone),
        EntArchParameter p => new Siblink(KindEntArchParameter, p, clone),
        EntArchParameterTaggedValue ptgv => new Siblink(KindEntArchParameterTaggedValue, ptgv, clone),
        EntArchConnector cc => new Siblink(KindEntArchConnector, cc, clone),
        EntArchDiagramObject dob => new Siblink(KindEntArchDiagramObject, dob, clone),
        EntArchDiagramLink dlk => new Siblink(KindEntArchDiagramLink, dlk, clone),
        _ => throw new ArgumentException(null, nameof(original)),
    };
}
