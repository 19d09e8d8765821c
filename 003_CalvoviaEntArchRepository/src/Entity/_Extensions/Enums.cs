/*
 * Fixed choice lists for element leaf data such as constraints, efforts, issues, metrics,
 * requirements, scenarios and tests, plus member visibility. Most take implicit values from 0 in
 * declaration order, so reordering members changes their numbers.
 */
namespace Calvovia.EntArch.Repository.Entity._Extensions;

public enum ConstraintType
{
	Invariant,
	PostCondition,
	PreCondition,
	Process,
	OCL,
}

public enum EffortType
{
	Analysis,
	Coding,
	Construction,
	Design,
	Elaboration,
	Transition,
}

public enum ElementConstraintStatus
{
	Build,
	Validated,
	Proposed,
	Approved,
	Mandatory,
	Implemented
}

public enum FileType
{
	WebAddress,
	LocalFile,
}

public enum IssueStatus
{
	Active,
	Complete,
	Deferred,
	New,
	NoAction,
	Paused,
	Merged,
	Rejected,
	Rework,
	Verified
}

public enum MetricType
{
	Breakage,
	Change,
	Cost,
	Progress,
	Team
}

public enum Priority
{
	Low,
	Medium,
	High
}

public enum RequirementDifficulty
{
	Low,
	Medium,
	High
}

public enum RequirementStability
{
	High,
	Low,
	Moderate,
	Undetermined
}

public enum RequirementStatus
{
	Approved,
	Implemented,
	Mandatory,
	Proposed,
	Validated
}

public enum RequirementType
{
	Display,
	Functional,
	Performance,
	Printing,
	Report,
	Validate,
	Testing,
}

public enum ScenarioType
{
	Exception,
	Alternate,
	BasicPath,
}

/// <summary>
/// Values are explicit and not in declaration order: Unit is 1 and Inspection is 6.
/// </summary>
public enum TestClass
{
	Unit = 1,
	Inspection = 6,
	Integration = 2,
	System = 3,
	Scenario = 5,
	Acceptance = 4,
}

public enum TestResult
{
	NotRun,
	Pass,
	Fail,
	Deferred,
	Cancelled
}

public enum TestType
{
	Load,
	Regression,
	Standard
}

/// <summary>
/// Each value is a character code, so casting to char gives the UML visibility symbol, for example
/// (char)Visibility.Public is '+'.
/// </summary>
public enum Visibility : int
{
	/// ASCII decimal code for '+'
	Public = 43,
	
	/// ASCII decimal code for '#'
	Protected = 35,
	
	/// ASCII decimal code for '-' 
	Private = 45,
	
	/// ASCII decimal code for '~'
	Package = 126
}
