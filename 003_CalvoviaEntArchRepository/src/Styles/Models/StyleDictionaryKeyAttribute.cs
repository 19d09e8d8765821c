/*
 * Names the style-string key that StyleConvertor reads for a property, in place of the property's
 * own name.
 */
namespace Calvovia.EntArch.Repository.Styles.Models
{
    [System.AttributeUsage(System.AttributeTargets.Property, AllowMultiple = false)]
    public class StyleDictionaryKeyAttribute : System.Attribute
    {
        public string Key { get; }
        public StyleDictionaryKeyAttribute(string key) => Key = key;
    }
}
