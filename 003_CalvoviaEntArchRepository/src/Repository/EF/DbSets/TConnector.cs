using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Calvovia.EntArch.Repository.Extensions;

namespace Calvovia.EntArch.Repository.Repository.EF.DbSets;

/// <summary>
/// Represents an Enterprise Architect Connector.
/// </summary>
[Table("t_connector")]
public sealed class TConnector()
{
	/// <summary>
	/// This is the unique ID for this connector. Each connector must have its own, unique, ID. This column is
	/// flagged as Primary Key and Not Null.
	/// <para>Database ID: <c>t_connector.Connector_ID</c></para>
	/// </summary>
	[Key]
	[Column("Connector_ID")]
	public int ConnectorId { get; set; }

	/// <summary>
	/// The name of the connector.
	/// <para>Database ID: <c>t_connector.Name</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? Name { get; set; }

	/// <summary>
	/// Specifies the direction of the connector.
	/// <list type="bullet">
	/// <item><description>Source -&gt; Destination (unspecified),</description></item>
	/// <item><description>Destination -&gt; Source (unspecified),</description></item>
	/// <item><description>Bi-Directional</description></item>
	/// </list>
	/// <para>Database ID: <c>t_connector.Direction</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Direction { get; set; }

	/// <summary>
	/// Any notes relating to the connector.
	/// <para>Database ID: <c>t_connector.Notes</c></para>
	/// </summary>
	public string? Notes { get; set; }

	/// <summary>
	/// The type of connection between the source and target elements of the connector. Options are:
	/// <list type="bullet">
	/// <item><description>Activity,</description></item>
	/// <item><description>Aggregation,</description></item>
	/// <item><description>Assembly,</description></item>
	/// <item><description>Association,</description></item>
	/// <item><description>Collaboration,</description></item>
	/// <item><description>CommunicationPath,</description></item>
	/// <item><description>Connector,</description></item>
	/// <item><description>ControlFlow,</description></item>
	/// <item><description>Delegate,</description></item>
	/// <item><description>Dependency,</description></item>
	/// <item><description>Deployment,</description></item>
	/// <item><description>EntityRelationship,</description></item>
	/// <item><description>ERLink,</description></item>
	/// <item><description>Generalization,</description></item>
	/// <item><description>InformationFlow,</description></item>
	/// <item><description>Instanceof,</description></item>
	/// <item><description>InterruptFlow,</description></item>
	/// <item><description>Realisation,</description></item>
	/// <item><description>Sequence,</description></item>
	/// <item><description>StateFlow,</description></item>
	/// <item><description>Timing,</description></item>
	/// <item><description>Use Case</description></item>
	/// </list>
	/// <para>Database ID: <c>t_connector.Connector_Type</c></para>
	/// </summary>
	[MaxLength(50)]
	public required string Connector_Type { get; set; }

	/// <summary>
	/// The sub-type of the connection. For example, for a Dependency Connector, the sub-type might be "use"
	/// or "instantiate", or, for Realisation Connectors, the sub-type might be "Trace" or "use" or
	/// "instantiate".
	/// <para>Database ID: <c>t_connector.SubType</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? SubType { get; set; }

	//
	//     ROLE LAYER
	//

	// Source Element Information

	/// <summary>
	/// The cardinality (number of occurrences) of the role for the source element, in the format "
	/// <c>lower...upper</c>".
	/// <para>Database ID: <c>t_connector.SourceCard</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? SourceCard { get; set; }

	/// <summary>
	/// The access specifier of the source element (typically set to Public).
	/// <para>Database ID: <c>t_connector.SourceAccess</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? SourceAccess { get; set; }

	/// <summary>
	/// The name of the source element.
	/// <para>Database ID: <c>t_connector.SourceElement</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? SourceElement { get; set; }

	// Target Element Information

	/// <summary>
	/// The cardinality (number of occurrences) of the role for the target element, in the format "
	/// <c>lower...upper</c>".
	/// <para>Database ID: <c>t_connector.DestCard</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? DestCard { get; set; }

	/// <summary>
	/// The access specifier of the target element (typically set to Public).
	/// <para>Database ID: <c>t_connector.DestAccess</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? DestAccess { get; set; }

	/// <summary>
	/// The name of the target element.
	/// <para>Database ID: <c>t_connector.DestElement</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? DestElement { get; set; }

	//
	//     SOURCE ROLE Information
	//

	/// <summary>
	/// The name of the source element's role in the association.
	/// <para>Database ID: <c>t_connector.SourceRole</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? SourceRole { get; set; }

	/// <summary>
	/// The type of the source element's role in the association.
	/// <para>Database ID: <c>t_connector.SourceRoleType</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? SourceRoleType { get; set; }

	/// <summary>
	/// Notes on the source element's role in the association.
	/// <para>Database ID: <c>t_connector.SourceRoleNote</c></para>
	/// </summary>
	public string? SourceRoleNote { get; set; }

	/// <summary>
	/// A source containment indicator, which maps to a UML 2 property called Owned Elements of the Source
	/// Role of the Connector role. An association might be Composite, owned by either the source end or the
	/// destination end of the association - this is used in UML 2 to distinguish between part-whole or member
	/// relationships and other less restrictive weak-whole or container relationships. This attribute takes
	/// the following values:
	/// <list type="bullet">
	/// <item><description>Unknown,</description></item>
	/// <item><description>Mine,</description></item>
	/// <item><description>Reference,</description></item>
	/// <item><description>Owned</description></item>
	/// </list>
	/// <para>Database ID: <c>t_connector.SourceContainment</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? SourceContainment { get; set; }

	/// <summary>
	/// Specifies the whole-part relationship indicator on the association Source. An aggregation is the
	/// semantic equivalent of a Composition, but specifies that there is an UML rule violation - this
	/// translates to a connector Source end having Composite containment, with an Aggregate relationship.
	/// <para>Database ID: <c>t_connector.SourceIsAggregate</c></para>
	/// </summary>
	public int? SourceIsAggregate { get; set; }

	/// <summary>
	/// Specifies if the source end of the association is ordered.
	/// <para>Database ID: <c>t_connector.SourceIsOrdered</c></para>
	/// </summary>
	public int? SourceIsOrdered { get; set; }

	/// <summary>
	/// The contents of the source Qualifier box.
	/// <para>Database ID: <c>t_connector.SourceQualifier</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? SourceQualifier { get; set; }

	//
	//     TARGET (DEST) ROLE Information
	//

	/// <summary>
	/// The name of the target element's role in the association.
	/// <para>Database ID: <c>t_connector.DestRole</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? DestRole { get; set; }

	/// <summary>
	/// The type of the target element's role in the association.
	/// <para>Database ID: <c>t_connector.DestRoleType</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? DestRoleType { get; set; }

	/// <summary>
	/// Notes on the target element's role in the association.
	/// <para>Database ID: <c>t_connector.DestRoleNote</c></para>
	/// </summary>
	public string? DestRoleNote { get; set; }

	/// <summary>
	/// The target containment indicator, which maps to a UML 2 property called Owned Elements of the Target
	/// Role of the Connector role. An association might be Composite, owned by either the source end or the
	/// destination end of the association - this is used in UML 2 to distinguish between part-whole or member
	/// relationships and other less restrictive weak-whole or container relationships. This attribute takes
	/// the following values:
	/// <list type="bullet">
	/// <item><description>Unknown,</description></item>
	/// <item><description>Mine,</description></item>
	/// <item><description>Reference,</description></item>
	/// <item><description>Owned</description></item>
	/// </list>
	/// <para>Database ID: <c>t_connector.DestContainment</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? DestContainment { get; set; }

	/// <summary>
	/// Specifies the whole-part relationship indicator on the association Target. An aggregation is the
	/// semantic equivalent of a Composition, but specifies that there is an UML rule violation - this
	/// translates to a connector target end having Composite containment, with an Aggregate relationship.
	/// <para>Database ID: <c>t_connector.DestIsAggregate</c></para>
	/// </summary>
	public int? DestIsAggregate { get; set; }

	/// <summary>
	/// Specifies if the target end of the association is ordered.
	/// <para>Database ID: <c>t_connector.DestIsOrdered</c></para>
	/// </summary>
	public int? DestIsOrdered { get; set; }

	/// <summary>
	/// The contents of the target Qualifier box.
	/// <para>Database ID: <c>t_connector.DestQualifier</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? DestQualifier { get; set; }

	/// <summary>
	/// The ID of the element into which the connector flows.
	/// <para>Database ID: <c>t_connector.Start_Object_ID</c></para>
	/// </summary>
	[Column("Start_Object_ID")]
	public int Start_ObjectID { get; set; }

	/// <summary>
	/// The ID of the element from which the connector flows.
	/// <para>Database ID: <c>t_connector.End_Object_ID</c></para>
	/// </summary>
	[Column("End_Object_ID")]
	public int End_ObjectID { get; set; }

	/// <summary>
	/// Specifies the text for the label at the very start of the connector.
	/// <para>Database ID: <c>t_connector.Top_Start_Label</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Top_Start_Label { get; set; }

	/// <summary>
	/// Specifies the text for any label in the centre of the connector.
	/// <para>Database ID: <c>t_connector.Top_Mid_Label</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Top_Mid_Label { get; set; }

	/// <summary>
	/// Specifies the text for the content of the label at the very end of the connector.
	/// <para>Database ID: <c>t_connector.Top_End_Label</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Top_End_Label { get; set; }

	/// <summary>
	/// Specifies the content of any label below the start of the connector.
	/// <para>Database ID: <c>t_connector.Btm_Start_Label</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Btm_Start_Label { get; set; }

	/// <summary>
	/// Specifies the content of the label below the middle of the connector.
	/// <para>Database ID: <c>t_connector.Btm_Mid_Label</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Btm_Mid_Label { get; set; }

	/// <summary>
	/// Specifies the content of the label below the end of the connector.
	/// <para>Database ID: <c>t_connector.Btm_End_Label</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Btm_End_Label { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.Start_Edge</c></para>
	/// </summary>
	public int? Start_Edge { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.End_Edge</c></para>
	/// </summary>
	public int? End_Edge { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.PtStartX</c></para>
	/// </summary>
	public int? PtStartX { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.PtStartY</c></para>
	/// </summary>
	public int? PtStartY { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.PtEndX</c></para>
	/// </summary>
	public int? PtEndX { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.PtEndY</c></para>
	/// </summary>
	public int? PtEndY { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.SeqNo</c></para>
	/// </summary>
	public int? SeqNo { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.HeadStyle</c></para>
	/// </summary>
	public int? HeadStyle { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.LineStyle</c></para>
	/// </summary>
	public int? LineStyle { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.RouteStyle</c></para>
	/// </summary>
	public int? RouteStyle { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.IsBold</c></para>
	/// </summary>
	public int? IsBold { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.LineColor</c></para>
	/// </summary>
	public int? LineColor { get; set; }

	/// <summary>
	/// The stereotype of the connector.
	/// <para>Database ID: <c>t_connector.Stereotype</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? Stereotype { get; set; }

	/// <summary>
	/// Specifies if the connector can inherit attributes from another connector that it is associated with.
	/// It can take the value 'false', which means 'no' and 'true', which means 'yes'.
	/// <para>Database ID: <c>t_connector.VirtualInheritance</c></para>
	/// </summary>
	[MaxLength(1)]
	public char? VirtualInheritance { get; set; }

	/// <summary>
	/// Generated by ea query:<br/>
	///
	/// SELECT d.design_key 'Physical Name',t.property_name 'Logical Name'<br/>
	/// FROM t_xref x<br/>
	/// JOIN t_design_misc_type t ON t.ea_guid=x.behavior<br/>
	/// JOIN t_design_key d ON d.depend_id=x.client<br/>
	/// WHERE name='Connector' AND Client='{B668E13E-3D88-406b-8C03-059BD62AAC37}'<br/>
	///
	/// <para>Database ID: <c>t_connector.LinkAccess</c></para>
	/// </summary>
	[MaxLength(50)]
	public string? LinkAccess { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.Pdata1</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? Pdata1 { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.Pdata2</c></para>
	/// </summary>
	public string? Pdata2 { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.Pdata3</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? Pdata3 { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.Pdata4</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? Pdata4 { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.Pdata5</c></para>
	/// </summary>
	public string? Pdata5 { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.DiagramId</c></para>
	/// </summary>
	public int? DiagramId { get; set; }

	#region Additional fields created for documenting use/non-use of XREF data for selected connector properties

	/// <summary>
	/// <para>Database ID: <c>t_connector.SourceConstraint</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? SourceConstraint { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.DestConstraint</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? DestConstraint { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.SourceIsNavigable</c></para>
	/// </summary>
	public int? SourceIsNavigable { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.DestIsNavigable</c></para>
	/// </summary>
	public int? DestIsNavigable { get; set; }

	/// <summary>
	/// Specifies whether or not the connector is rooted (root) in other UML elements.
	/// <para>Database ID: <c>t_connector.IsRoot</c></para>
	/// </summary>
	public int? IsRoot { get; set; }

	/// <summary>
	/// Specifies whether or not the connector is a leaf of the UML element.
	/// <para>Database ID: <c>t_connector.IsLeaf</c></para>
	/// </summary>
	public int? IsLeaf { get; set; }

	/// <summary>
	/// Specifies whether or not the connector is a specification in another UML model.
	/// <para>Database ID: <c>t_connector.IsSpec</c></para>
	/// </summary>
	public int? IsSpec { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.SourceChangeable</c></para>
	/// </summary>
	[MaxLength(12)]
	public string? SourceChangeable { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.DestChangeable</c></para>
	/// </summary>
	[MaxLength(12)]
	public string? DestChangeable { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.SourceTs</c></para>
	/// </summary>
	[MaxLength(12)]
	public string? SourceTs { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.DestTs</c></para>
	/// </summary>
	[MaxLength(12)]
	public string? DestTs { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.StateFlags</c></para>
	/// </summary>
	public string? StateFlags { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.ActionFlags</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? ActionFlags { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.IsSignal</c></para>
	/// </summary>
	public int? IsSignal { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.isStimulus</c></para>
	/// </summary>
	public int? IsStimulus { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.DispatchAction</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? DispatchAction { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.Target2</c></para>
	/// </summary>
	public int? Target2 { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.StyleEx</c></para>
	/// </summary>
	public string? StyleEx { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.SourceStereotype</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? SourceStereotype { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.DestStereotype</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? DestStereotype { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.SourceStyle</c></para>
	/// </summary>
	public string? SourceStyle { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.DestStyle</c></para>
	/// </summary>
	public string? DestStyle { get; set; }

	/// <summary>
	/// <para>Database ID: <c>t_connector.EventFlags</c></para>
	/// </summary>
	[MaxLength(255)]
	public string? EventFlags { get; set; }

	#endregion Additional fields created for documenting use/non-use of XREF data for selected connector
		   // properties

	#region GUID field

	/// <summary>
	/// The GUID for this connector.
	/// <para>NOTE: Required due to null constraint.</para>
	/// <para>Database ID: <c>t_connector.ea_guid</c></para>
	/// </summary>
	[MaxLength(40)]
	[Required]
	public string Ea_Guid { get; set; } = EaGuid.NewEaGuid();

	#endregion GUID field
}
