namespace Calvovia.EntArch.Helper;

public static class StringExtensions
{
    /// <summary>
    /// "Entity" gives "entity"; an empty string stays empty.
    /// </summary>
    public static string FirstCharToLower(this string text) =>
        string.IsNullOrEmpty(text) ? text : char.ToLower(text[0]) + text[1..];
}
