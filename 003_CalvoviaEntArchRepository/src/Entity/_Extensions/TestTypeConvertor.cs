namespace Calvovia.EntArch.Repository.Entity._Extensions;

public static class TestTypeConvertor
{
    /// <summary>
    /// Takes an enum value and returns the string name of it.
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static string ToName(this TestType type)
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
    public static TestType FromName(string name)
    {
        // Null and empty names throw before the table is searched.
        if (string.IsNullOrEmpty(name))
            throw new ArgumentException($"Test type '{name}' is null", nameof(name));

        foreach (var keyValuePair in _stringValues)
        {
            // Exact, case-sensitive comparison; "load" does not match "Load".
            if (keyValuePair.Value == name)
                return keyValuePair.Key;
        }
            
        throw new ArgumentException($"Test name '{name}' for Test type", nameof(name));
    }
        
    /// <summary>
    /// Display names must stay unique for FromName to give one answer.
    /// </summary>
    private static readonly Dictionary<TestType, string> _stringValues = 
        new Dictionary<TestType, string>()
        {
            {
                TestType.Load, "Load"
            },
            {
                TestType.Regression, "Regression"
            },
            {
                TestType.Standard, "Standard"
            }
        };
}
