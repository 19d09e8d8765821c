/*
 * Turns a style string into a typed object in two steps. ConvertToDictionary splits it into
 * key/value pairs. PopulatePropertiesFromDictionary then fills a new T's writable properties from
 * those pairs, converting each text value by property type in ConvertValue. Keys come from
 * StyleDictionaryKeyAttribute or from the property name.
 */
using Calvovia.EntArch.Repository.Styles.Models;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection;

namespace Calvovia.EntArch.Repository.Styles
{
    public class StyleConvertor
    {
        /// <summary>
        /// Parses an EA style string into a dictionary of key-value pairs.
        /// </summary>
        /// <param name="style">The original string encountered in the EA API.</param>
        /// <returns>Parsed dictionary.</returns>
        public static Dictionary<string, string> ConvertToDictionary(string style)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            // Empty segments from doubled or trailing semicolons are dropped, so
            // "VPartition=1;;HideIcon=0;" gives two pairs.
            string[] pairs = style.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var pair in pairs)
            {
                // Splits at the first '=' only, so "a=b=c" keeps "b=c" as the value. A segment
                // with no '=' is skipped, and a repeated key keeps its last value.
                var keyValue = pair.Split(new[] { '=' }, 2);
                if (keyValue.Length == 2)
                {
                    dictionary[keyValue[0]] = keyValue[1];
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Converts an EA style dictionary into a class.
        /// </summary>
        /// <typeparam name="T">Target type that is going to become written to.</typeparam>
        /// <param name="dictionary">The original dictionary received from ConvertToDictionary.</param>
        /// <returns>The new object.</returns>
        public static T PopulatePropertiesFromDictionary<T>(Dictionary<string, string> dictionary) where T : new()
        {
            T obj = new T();
            Type type = typeof(T);

            foreach (PropertyInfo property in type.GetProperties().Where(p => p.CanWrite))
            {
                var attribute = property.GetCustomAttribute<StyleDictionaryKeyAttribute>();
                string key = attribute?.Key ?? property.Name;

                // Lookup is case-sensitive, and properties whose key is absent keep the values new
                // T() gave them.
                if (dictionary.TryGetValue(key, out string? value))
                {
                    object? convertedValue = ConvertValue(property.PropertyType, value);
                    property.SetValue(obj, convertedValue);
                }
            }

            return obj;
        }

        private static object ConvertValue(Type targetType, string value)
        {
            if (targetType == typeof(bool))
            {
                // Only the exact texts "1" and "on" mean true; "0", "true" and any other text give
                // false.
                return value == "1" || value == "on";
            }
            else if (targetType.IsEnum)
            {
                return Enum.Parse(targetType, value);
            }
            else if (targetType == typeof(int))
            {
                // int.Parse and double.Parse use the current culture and throw FormatException on
                // malformed text; Enum.Parse likewise throws on unknown names.
                return int.Parse(value);
            }
            else if (targetType == typeof(double))
            {
                return double.Parse(value);
            }
            else if (targetType == typeof(string))
            {
                return value;
            }
            else
            {
                // Reached only for a property whose key is present, so an unsupported type with no
                // matching key is simply left unset.
                throw new NotSupportedException($"Conversion to {targetType} is not supported.");
            }
        }
    }
}
