/*
 * Converts between EffortType values and their text names through one static dictionary. ToName
 * looks the value up and falls back to the enum's own identifier, while FromName searches the
 * dictionary values for an exact, case-sensitive match and throws ArgumentException for null,
 * empty or unknown names.
 */
namespace Calvovia.EntArch.Repository.Entity._Extensions;

public static class EffortTypeConvertor
{
    /// <summary>
    /// Takes an enum value and returns the string name of it.
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static string ToName(this EffortType type)
    {
        // For example, EffortType.Coding yields "Coding"; a value missing from the map yields its
        // identifier, which FromName will not accept back.
        return _stringValues.TryGetValue(type, out var val) ? val : type.ToString();
    }
        
    /// <summary>
    /// Takes a string and returns the enum.
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentException"></exception>
    public static EffortType FromName(string name)
    {
        if (string.IsNullOrEmpty(name))
            throw new ArgumentException($"Effort type '{name}' is null", nameof(name));

        // Reverse lookup by linear scan over the six entries; the values are distinct, so scan
        // order does not change the result.
        foreach (var keyValuePair in _stringValues)
        {
            if (keyValuePair.Value == name)
                return keyValuePair.Key;
        }
            
        throw new ArgumentException($"Effort name '{name}' for Effort type", nameof(name));
    }
        
    /// <summary>
    /// Each name must stay unique so that FromName(ToName(x)) returns x for every listed value.
    /// </summary>
    private static readonly Dictionary<EffortType, string> _stringValues = 
        new Dictionary<EffortType, string>()
        {
            {
                EffortType.Analysis, "Analysis"
            },
            {
                EffortType.Coding, "Coding"
            },
            {
                EffortType.Construction, "Construction"
            },
            {
                EffortType.Design, "Design"
            },
            {
                EffortType.Elaboration, "Elaboration"
            },
            {
                EffortType.Transition, "Transition"
            }
        };
}
