namespace Calvovia.EntArch.Repository.Entity._Extensions;

public static class TestResultConvertor
{
    /// <summary>
    /// Takes an enum value and returns the string name of it.
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static string ToName(this TestResult type)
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
    public static TestResult FromName(string name)
    {
        // Null and empty names throw before the table is searched.
        if (string.IsNullOrEmpty(name))
            throw new ArgumentException($"Test result '{name}' is null", nameof(name));

        foreach (var keyValuePair in _stringValues)
        {
            // Exact, case-sensitive match: "Not Run" maps to NotRun, while "NotRun" throws.
            if (keyValuePair.Value == name)
                return keyValuePair.Key;
        }
            
        throw new ArgumentException($"Test name '{name}' for Test result", nameof(name));
    }
        
    /// <summary>
    /// Names must stay unique so the reverse lookup is unambiguous; "Not Run" is the only entry
    /// that differs from its identifier.
    /// </summary>
    private static readonly Dictionary<TestResult, string> _stringValues = 
        new Dictionary<TestResult, string>()
        {
            {
                TestResult.NotRun, "Not Run"
            },
            {
                TestResult.Pass, "Pass"
            },
            {
                TestResult.Fail, "Fail"
            },
            {
                TestResult.Deferred, "Deferred"
            },
            {
                TestResult.Cancelled, "Cancelled"
            }
        };
}
