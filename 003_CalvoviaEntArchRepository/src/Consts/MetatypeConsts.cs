/*
 * String constants for metatype names, grouped by prefix: DIA_ for diagrams, ELM_ for elements,
 * CON_ for connectors, and unprefixed names for other node types. Several constants share one
 * value, so a string equal to one of them cannot show which group it came from.
 */
namespace Calvovia.EntArch.Repository.Consts;

public static class MetatypeConsts
{
	/// <summary>
	/// Same text as ELM_Class; only the constant's prefix tells diagram from element.
	/// </summary>
	public const string DIA_Class = "Class";
	
	public const string ELM_Class = "Class";
	public const string ELM_Interface = "Interface";
	public const string ELM_DataType = "DataType";
	public const string ELM_Enumeration = "Enumeration";
	public const string ELM_PrimitiveType = "PrimitiveType";
	public const string ELM_Signal = "Signal";
	public const string ELM_Association = "Association";
	public const string ELM_Actor = "Actor";
	public const string ELM_Object = "Object";
	public const string ELM_Collaborate = "Collaborate";
	public const string ELM_CollaborationUse = "CollaborationUse";
	public const string ELM_Package = "Package";
	public const string ELM_Component = "Component";
	
	public const string Boundary = "Boundary";
	public const string StateNode = "StateNode";
	public const string Action = "Action";
	public const string Decision = "Decision";
	public const string UseCase = "UseCase";
	public const string State = "State";
	/// <summary>
	/// Same value as ELM_Component.
	/// </summary>
	public const string Component = "Component";
	public const string Port = "Port";
	public const string Part = "Part";
	public const string ProvidedInterface = "ProvidedInterface";
	public const string RequiredInterface = "RequiredInterface";
	public const string Node = "Node";
	public const string Artifact = "Artifact";
	public const string DeploymentSpecification = "DeploymentSpecification";
	public const string Sequence = "Sequence";

	
	public const string CON_StateFlow = "StateFlow";
	/// <summary>
	/// Equals ELM_Association, just as CON_Sequence below equals Sequence.
	/// </summary>
	public const string CON_ASSOCIATION = "Association";
	public const string CON_Delegate = "Delegate";
	/// <summary>
	/// Unlike the other values, this one contains a space.
	/// </summary>
	public const string CON_InformationFlow = "Information Flow";
	public const string CON_Dependency = "Dependency";

	public const string CON_Deployment = "Deployment";
	public const string CON_Sequence = "Sequence";
	public const string CON_REALISATION = "Realisation";
}
