namespace Calvovia.EntArch.Repository.Entity._Extensions;

public static class ScenarioTypeConvertor
{
    /// <summary>
    /// Takes an enum value and returns the string name of it.
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static string ToName(this ScenarioType type)
    {
        // Values missing from the table fall back to the enum identifier, so ToName never throws;
        // that fallback text is not accepted back by FromName.
        return _stringValues.TryGetValue(type, out var val) ? val : type.ToString();
    }
        
    /// <summary>
    /// Takes a string and returns the enum.
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentException"></exception>
    public static ScenarioType FromName(string name)
    {
        // Null and empty input are rejected before the lookup, so the loop only sees real text.
        if (string.IsNullOrEmpty(name))
            throw new ArgumentException($"Scenario type '{name}' is null", nameof(name));

        foreach (var keyValuePair in _stringValues)
        {
            // The match is ordinal and case-sensitive, so "basic path" or "BasicPath" fails; only
            // "Basic Path" maps to BasicPath.
            if (keyValuePair.Value == name)
                return keyValuePair.Key;
        }
            
        throw new ArgumentException($"Scenario name '{name}' for Scenario type", nameof(name));
    }
        
    /// <summary>
    /// Each display name must stay unique, because FromName returns the first entry whose value
    /// matches.
    /// </summary>
    private static readonly Dictionary<ScenarioType, string> _stringValues = 
        new Dictionary<ScenarioType, string>()
        {
            {
                ScenarioType.Exception, "Exception"
            },
            {
                ScenarioType.Alternate, "Alternate"
            },
            {
                ScenarioType.BasicPath, "Basic Path"
            }
        };
}
