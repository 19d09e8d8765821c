/*
 * Creates typed child items such as issues, requirements, tests and resources inside a package.
 * Each method first resolves the package's associated element and throws if there is none, then
 * builds the item from its arguments, converting enum choices to text, and inserts it under that
 * element. A non-null error string from the insert becomes an InvalidOperationException; otherwise
 * the newly built object is returned.
 */
using Calvovia.EntArch.Repository.Entity._Extensions;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Package;

namespace Calvovia.EntArch.Repository.Factories;

public static class EntArchFactoryPackageLeafs
{
    public static async Task<EntArchIssue> InsertIssueAsync(this EntArchPackage parent, string name, string reporter, IssueStatus status = IssueStatus.New,
        Priority priority = Priority.Low,
        string completedBy = "", DateOnly? resolvedOn = null)
    {
        // Items are stored under the package's associated element, not the package itself, so a
        // package without one cannot hold issues; the same lookup opens every method here.
        var associatedElement = await parent.GetAssociatedElementAsync() ??
                                throw new InvalidOperationException($"Package does not have associated element {parent}!");

        var issue = new EntArchIssue
        {
            Name = name,
            Type = "Issue",
            Status = IssueStatusConvertor.ToName(status),
            Priority = priority.ToString(),
            Resolver = completedBy,
            DateResolved = resolvedOn,
            DateReported = DateOnly.FromDateTime(DateTime.Now),
            Reporter = reporter
        };

        // InsertAsync reports failure as a message string and success as null; the message is
        // rethrown, so callers get the item only when the insert returned no error.
        var err = await associatedElement.InsertAsync(issue);
        if (err != null) throw new InvalidOperationException(err);

        return issue;
    }

    /// <summary>
    /// The defaults create a medium-priority functional requirement in Proposed state with medium
    /// difficulty and moderate stability.
    /// </summary>
    public static async Task<EntArchRequirement> InsertRequirementAsync(this EntArchPackage parent,
        string name,
        string notes = "",
        RequirementStatus status = RequirementStatus.Proposed,
        RequirementDifficulty difficulty = RequirementDifficulty.Medium,
        Priority priority = Priority.Medium,
        RequirementStability stability = RequirementStability.Moderate,
        RequirementType type = RequirementType.Functional
    )
    {
        var associatedElement = await parent.GetAssociatedElementAsync() ??
                                throw new InvalidOperationException($"Package does not have associated element {parent}!");

        var requirement = new EntArchRequirement
        {
            Name = name,
            Type = type.ToString(),
            Status = status.ToString(),
            Priority = priority.ToString(),
            Stability = stability.ToString(),
            LastUpdate = DateTime.Now,
            Difficulty = difficulty.ToString(),
            Notes = notes
        };

        var err = await associatedElement.InsertAsync(requirement);
        if (err != null) throw new InvalidOperationException(err);

        return requirement;
    }

    public static async Task<EntArchElementConstraint> InsertConstraintAsync(this EntArchPackage parent,
        string name,
        ConstraintType type = ConstraintType.Invariant,
        ElementConstraintStatus status = ElementConstraintStatus.Approved,
        string notes = "")
    {
        var associatedElement = await parent.GetAssociatedElementAsync() ??
                                throw new InvalidOperationException($"Package does not have associated element {parent}!");

        var constraint = new EntArchElementConstraint
        {
            Name = name,
            Type = type.ToString(),
            Status = status.ToString(),
            Notes = notes
        };

        var err = await associatedElement.InsertAsync(constraint);
        if (err != null) throw new InvalidOperationException(err);

        return constraint;
    }


    /// <summary>
    /// The scenario type is stored by enum name, so the default ScenarioType.BasicPath becomes
    /// BasicPath.
    /// </summary>
    public static async Task<EntArchScenario> InsertScenarioAsync(this EntArchPackage parent,
        string name,
        ScenarioType type = ScenarioType.BasicPath,
        string notes = "")
    {
        var associatedElement = await parent.GetAssociatedElementAsync() ??
                                throw new InvalidOperationException($"Package does not have associated element {parent}!");

        var scenario = new EntArchScenario
        {
            Name = name,
            Type = type.ToString(),
            Notes = notes
        };

        var err = await associatedElement.InsertAsync(scenario);
        if (err != null) throw new InvalidOperationException(err);

        return scenario;
    }


    public static async Task<EntArchFile> InsertFileAsync(this EntArchPackage parent,
        string path_or_url,
        FileType type,
        string notes = "")
    {
        var associatedElement = await parent.GetAssociatedElementAsync() ??
                                throw new InvalidOperationException($"Package does not have associated element {parent}!");

        // The path or URL is stored as the item's Name, and the file type text comes from
        // FileTypeConvertor instead of the enum name.
        var file = new EntArchFile
        {
            Name = path_or_url,
            Type = FileTypeConvertor.ToName(type),
            Notes = notes
        };

        var err = await associatedElement.InsertAsync(file);
        if (err != null) throw new InvalidOperationException(err);

        return file;
    }


    public static async Task<EntArchEffort> InsertEffortAsync(this EntArchPackage parent,
        string name,
        EffortType type = EffortType.Design,
        double time = 1,
        string notes = "")
    {
        var associatedElement = await parent.GetAssociatedElementAsync() ??
                                throw new InvalidOperationException($"Package does not have associated element {parent}!");

        var effort = new EntArchEffort
        {
            Name = name,
            Type = type.ToString(),
            Notes = notes,
            Time = time
        };

        var err = await associatedElement.InsertAsync(effort);
        if (err != null) throw new InvalidOperationException(err);

        return effort;
    }

    /// <summary>
    /// Weight defaults to 1 and, like Time on efforts, is stored without any range check.
    /// </summary>
    public static async Task<EntArchMetric> InsertMetricAsync(this EntArchPackage parent,
        string name,
        MetricType type = MetricType.Cost,
        double weight = 1,
        string notes = "")
    {
        var associatedElement = await parent.GetAssociatedElementAsync() ??
                                throw new InvalidOperationException($"Package does not have associated element {parent}!");

        var metric = new EntArchMetric
        {
            Name = name,
            Type = type.ToString(),
            Notes = notes,
            Weight = weight
        };

        var err = await associatedElement.InsertAsync(metric);
        if (err != null) throw new InvalidOperationException(err);

        return metric;
    }


    public static async Task<EntArchRisk> InsertRiskAsync(this EntArchPackage parent,
        string name,
        string type = "Cost Risk",
        double weight = 0,
        string notes = "")
    {
        var associatedElement = await parent.GetAssociatedElementAsync() ??
                                throw new InvalidOperationException($"Package does not have associated element {parent}!");

        var risk = new EntArchRisk
        {
            Name = name,
            Type = type,
            Notes = notes,
            Weight = weight
        };

        var err = await associatedElement.InsertAsync(risk);
        if (err != null) throw new InvalidOperationException(err);

        return risk;
    }

    /// <summary>
    /// Role is stored as passed, and start and end are not checked against each other.
    /// </summary>
    public static async Task<EntArchResource> InsertResourceAsync(this EntArchPackage parent,
        string name,
        string role,
        DateOnly start = default, // Today.
        DateOnly end = default // Today.
    )
    {
        var associatedElement = await parent.GetAssociatedElementAsync() ??
                                throw new InvalidOperationException($"Package does not have associated element {parent}!");

        // A default DateOnly, 1 January of year 1, stands for today, so either date falls back to
        // the local current date and a caller cannot store that minimum date itself.
        if (start == default) start = DateOnly.FromDateTime(DateTime.Now);
        if (end == default) end = DateOnly.FromDateTime(DateTime.Now);

        var resource = new EntArchResource
        {
            Name = name,
            Role = role,
            DateStart = start,
            DateEnd = end
        };

        var err = await associatedElement.InsertAsync(resource);
        if (err != null) throw new InvalidOperationException(err);

        return resource;
    }

    public static async Task<EntArchTest> InsertTestAsync(this EntArchPackage parent,
        string name,
        TestClass testClass = TestClass.Unit,
        TestResult testResult = TestResult.NotRun,
        TestType testType = TestType.Standard,
        string runBy = "",
        string checkedBy = "")
    {
        var associatedElement = await parent.GetAssociatedElementAsync() ??
                                throw new InvalidOperationException($"Package does not have associated element {parent}!");

        var test = new EntArchTest
        {
            Name = name,
            Class = (int)testClass,
            Status = TestResultConvertor.ToName(testResult),
            Type = testType.ToString(),
            RunBy = runBy,
            CheckedBy = checkedBy
        };

        var err = await associatedElement.InsertAsync(test);
        if (err != null) throw new InvalidOperationException(err);

        return test;
    }
}
