/*
 * Converts Visibility values to and from their member names and to a char; FromName treats null or
 * empty input as Public and throws on any unknown name.
 */
namespace Calvovia.EntArch.Repository.Entity._Extensions
{
    public static class VisibilityConverter
    {
        public static string ToName(this Visibility visibility) => visibility.ToString();
        public static Visibility FromName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return Visibility.Public;
            }

            // Matching ignores case, so "PUBLIC" and "public" both give Public.
            if (Enum.TryParse(name, true, out Visibility visibility))
            {
                return visibility;
            }
            else
            {
                throw new ArgumentException($"Invalid name '{name}' for Visibility", nameof(name));
            }
        }

        public static char ToChar(this Visibility visibility) => (char)visibility;
    }
}
