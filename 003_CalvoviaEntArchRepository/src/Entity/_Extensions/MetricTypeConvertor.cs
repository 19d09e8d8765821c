namespace Calvovia.EntArch.Repository.Entity._Extensions;

public static class MetricTypeConvertor
{
    /// <summary>
    /// Takes an enum value and returns the string name of it.
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static string ToName(this MetricType type)
    {
        // Unmapped values fall back to the enum identifier, so ToName never throws.
        return _stringValues.TryGetValue(type, out var val) ? val : type.ToString();
    }
        
    /// <summary>
    /// Takes a string and returns the enum.
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentException"></exception>
    public static MetricType FromName(string name)
    {
        // Null and empty names throw before the table is searched.
        if (string.IsNullOrEmpty(name))
            throw new ArgumentException($"Metric type '{name}' is null", nameof(name));

        foreach (var keyValuePair in _stringValues)
        {
            // Exact, case-sensitive match only; "cost" throws while "Cost" returns
            // MetricType.Cost.
            if (keyValuePair.Value == name)
                return keyValuePair.Key;
        }
            
        throw new ArgumentException($"Metric name '{name}' for Metric type", nameof(name));
    }
        
    /// <summary>
    /// Display names must stay unique: FromName returns the first matching entry and ignores any
    /// later duplicate.
    /// </summary>
    private static readonly Dictionary<MetricType, string> _stringValues = 
        new Dictionary<MetricType, string>()
        {
            {
                MetricType.Breakage, "Breakage"
            },
            {
                MetricType.Change, "Change"
            },
            {
                MetricType.Cost, "Cost"
            },
            {
                MetricType.Progress, "Progress"
            },
            {
                MetricType.Team, "Team"
            }
        };
}
