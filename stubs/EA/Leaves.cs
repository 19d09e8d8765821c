// A stand-in for the host modelling tool's automation API: own code written from the project's
// calls. The leaves of elements, connectors and methods, each found by its name under its owner.
namespace EA;

public class Constraint : Item
{
    public string Name { get; set; } = "";
    public string Type { get; set; } = "";
    public string Notes { get; set; } = "";
    public string Status { get; set; } = "";
    public double Weight { get; set; }
}

public class ConnectorConstraint : Item
{
    public string Name { get; set; } = "";
    public string Type { get; set; } = "";
    public string Notes { get; set; } = "";
}

public class MethodConstraint : Item
{
    internal bool Post;
    public string Name { get; set; } = "";
    public string Type { get; set; } = "";
    public string Notes { get; set; } = "";
}

public class Effort : Item
{
    public string Name { get; set; } = "";
    public string Type { get; set; } = "";
    public string Notes { get; set; } = "";
    public double Time { get; set; }
}

public class File : Item
{
    public string Name { get; set; } = "";
    public string Type { get; set; } = "";
    public string Notes { get; set; } = "";
    public string FileDate { get; set; } = "";
    public string Size { get; set; } = "";
}

public class Metric : Item
{
    public string Name { get; set; } = "";
    public string Type { get; set; } = "";
    public string Notes { get; set; } = "";
    public double Weight { get; set; }
}

public class Requirement : Item
{
    public string Name { get; set; } = "";
    public string Type { get; set; } = "";
    public string Notes { get; set; } = "";
    public string Difficulty { get; set; } = "";
    public string Priority { get; set; } = "";
    public string Stability { get; set; } = "";
    public string Status { get; set; } = "";
    public DateTime LastUpdate { get; set; }
}

public class Resource : Item
{
    public string Name { get; set; } = "";
    public string Role { get; set; } = "";
    public string Notes { get; set; } = "";
    public string History { get; set; } = "";
    public double Time { get; set; }
    public int ActualHours { get; set; }
    public int ExpectedHours { get; set; }
    public int PercentComplete { get; set; }
    public DateTime DateStart { get; set; }
    public DateTime DateEnd { get; set; }
}

public class Risk : Item
{
    public string Name { get; set; } = "";
    public string Type { get; set; } = "";
    public string Notes { get; set; } = "";
    public double Weight { get; set; }
}

public class Scenario : Item
{
    public string ScenarioGUID => Guid;
    public string Name { get; set; } = "";
    public string Type { get; set; } = "";
    public string Notes { get; set; } = "";
    public string XMLContent { get; set; } = "";
    public double Weight { get; set; }
}

public class Test : Item
{
    public string Name { get; set; } = "";
    public string Type { get; set; } = "";
    public string Notes { get; set; } = "";
    public string Status { get; set; } = "";
    public string AcceptanceCriteria { get; set; } = "";
    public string CheckedBy { get; set; } = "";
    public string RunBy { get; set; } = "";
    public string Input { get; set; } = "";
    public string TestResults { get; set; } = "";
    public int Class { get; set; }
    public DateTime DateRun { get; set; }
}
