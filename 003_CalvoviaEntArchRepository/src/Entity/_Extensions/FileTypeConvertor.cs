namespace Calvovia.EntArch.Repository.Entity._Extensions;

public static class FileTypeConvertor
{
    /// <summary>
    /// Takes an enum value and returns the string name of it.
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static string ToName(this FileType type)
    {
        // Unmapped values fall back to the enum identifier, which FromName will not accept back.
        return _stringValues.TryGetValue(type, out var val) ? val : type.ToString();
    }
        
    /// <summary>
    /// Takes a string and returns the enum.
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentException"></exception>
    public static FileType FromName(string name)
    {
        if (string.IsNullOrEmpty(name))
            throw new ArgumentException($"File type '{name}' is null", nameof(name));

        foreach (var keyValuePair in _stringValues)
        {
            // Case-sensitive exact match: "Web Address" succeeds, "WebAddress" or "web address"
            // throws.
            if (keyValuePair.Value == name)
                return keyValuePair.Key;
        }
            
        throw new ArgumentException($"File name '{name}' for File type", nameof(name));
    }
        
    /// <summary>
    /// Display names must be unique for the reverse lookup in FromName to be unambiguous.
    /// </summary>
    private static readonly Dictionary<FileType, string> _stringValues = 
        new Dictionary<FileType, string>()
        {
            {
                FileType.WebAddress, "Web Address"
            },
            {
                FileType.LocalFile, "Local File"
            }
        };
}
