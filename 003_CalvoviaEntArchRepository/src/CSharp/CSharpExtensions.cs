/*
 * Generates C# source text that rebuilds repository entities: for an entity and, recursively, each
 * child it enumerates, it emits an object initializer from simple-typed public properties and an
 * awaited InsertAsync on the parent's variable. Names come from GetFormattedName, and parents are
 * emitted before their children, so each child's insert targets a variable declared earlier in the
 * same output. Values are written as invariant-culture literals, and properties holding default
 * values are left out.
 */
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Operation;
using Calvovia.EntArch.Repository.Interfaces.Have;

namespace Calvovia.EntArch.Repository.CSharp;

public static class CSharpExtensions
{
    extension(IHaveParent entity)
    {
        // A non-empty parentName replaces entity.Parent as the insert target for this top-level
        // entity only, which lets a root without a Parent be generated.
        public string ToStructureCSharp(string parentName = "")
        {
            if (entity.Parent == null && string.IsNullOrEmpty(parentName))
                throw new InvalidDataException($@"The entity you are trying to generate C# code for does not have an assigned Parent property. Please assign a Parent property; otherwise, I won't proceed with the code generation! {entity}");
            
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(entity.ToMainStructureCSharp(parentName));
            return sb.ToString();
        }

        // Children get an empty parentName, so each one must carry its own Parent. Entities that
        // are not collections of IHaveParent emit only their own block.
        private string ToMainStructureCSharp(string parentName = "")
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(entity.ToInsertCSharp(parentName));

            switch (entity)
            {
                case IEnumerable<IHaveParent> haveParents:
                {
                    foreach (var haveParent in haveParents)
                        sb.AppendLine(haveParent.ToMainStructureCSharp(""));
                    break;
                }
            }
            return sb.ToString();
        }
        
        // Emits the initializer, the awaited insert, and a line that throws if the insert returns
        // a non-null string. An entity named A with Id 4 under parent P gives var
        // result_Name_A_ID_4 = await P.InsertAsync(Name_A_ID_4);.
        private string ToInsertCSharp(string parentName = "")
        {
            StringBuilder sb = new();
            
            var entityName = entity.GetFormattedName();
            var parentCsName = !string.IsNullOrEmpty(parentName) ? parentName : entity.Parent.GetFormattedName()
                ?? throw new InvalidOperationException($"{entity} does not have parent!");
            
            sb.AppendLine(entity.ToCSharp());
            sb.AppendLine($"var result_{entityName} = await {parentCsName}.InsertAsync({entityName});");
            sb.AppendLine($"if (result_{entityName} is not null) throw new InvalidOperationException(result_{entityName});");
            return sb.ToString();
        }

        // Reflects over public instance properties of simple types only, so collections and entity
        // references never appear. Null and default values are skipped, so Id = 0 or an empty Name
        // emits no line.
        public string ToCSharp()
        {
            var entityType = entity.GetType();
            var properties = entityType
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => IsSimpleType(p.PropertyType));

            StringBuilder sb = new();
            sb.AppendLine(entity.NewVariable(entityType));
            sb.AppendLine("{");

            foreach (var prop in properties)
            {
                var value = prop.GetValue(entity);

                if (value == null || IsDefaultValue(prop.PropertyType, value))
                    continue;

                sb.AppendLine($"    {prop.Name} = {FormatValue(value)},");
            }
            sb.AppendLine("};");
            
            return sb.ToString();
        }

        // Diagram objects use a constructor taking the parent and element variable names. Any
        // other entity uses a parameterless constructor before the initializer braces.
        private string NewVariable(Type entityType)
        {
            return entity switch
            {
                EntArchDiagramObject diagramObject => 
                    $@"var {diagramObject.GetFormattedName()} = new {entityType.Name}" +
                    $@"({diagramObject.Parent.GetFormattedName() ?? throw new InvalidOperationException($"{diagramObject} does not have parent!")}, " +
                    $@"{diagramObject.Element.GetFormattedName() ?? throw new InvalidOperationException($"{diagramObject} does not have element!")})",
                not null => 
                    $@"var {entity.GetFormattedName()} = new {entityType.Name}()",
                _ =>
                    throw new NotSupportedException($"I dont support this entity {entity}")
            };
        }

    }
    /// <summary>
    /// Nullable value types such as int? are not primitive, so they are excluded.
    /// </summary>
    private static bool IsSimpleType(Type type) =>
        type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime) || type == typeof(decimal);
    
    /// <summary>
    /// Strings are checked separately because string has no parameterless constructor. Value types
    /// are compared with a fresh default, so 0, false, the zero enum value and DateTime.MinValue
    /// all count as default.
    /// </summary>
    private static bool IsDefaultValue(Type type, object value) =>
        type == typeof(string) ? string.IsNullOrEmpty((string)value) : Activator.CreateInstance(type)?.Equals(value) ?? false;

    /// <summary>
    /// Strings become verbatim literals with quotes doubled, so a"b becomes @"a""b". DateTime is
    /// rebuilt from its round-trip O text, and invariant culture keeps a dot as the decimal point
    /// on any machine.
    /// </summary>
    private static string FormatValue(object value) =>
        value switch
        {
            null => "null",
            string s => $"@\"{s.Replace("\"", "\"\"")}\"",
            char c => $"'{c}'",
            bool b => b.ToString().ToLower(),
            Enum e => $"{e.GetType().Name}.{e}",
            DateTime dt => $"DateTime.Parse(\"{dt:O}\")",
            decimal m => $"{m.ToString(CultureInfo.InvariantCulture)}m",
            float f => $"{f.ToString(CultureInfo.InvariantCulture)}f",
            _ => Convert.ToString(value, CultureInfo.InvariantCulture) ?? "null"
        };
    
    
    #region GetTypedFormattedName
    /// <summary>
    /// Cases are tried in order, so diagram entities and parameters keep their own naming even if
    /// they also implement IHaveNameIdGuid.
    /// </summary>
    private static string GetFormattedName(this IHaveParent entity) =>
        entity switch
        {
            EntArchDiagramEntity diagramEntity => diagramEntity.GetFormattedName(),
            EntArchParameter parameter => parameter.GetFormattedName(),
            IHaveNameIdGuid haveNameIdGuid => haveNameIdGuid.GetFormattedName(),
            _ => throw new NotSupportedException($"I dont support this entity {entity}")
        };
    
    /// <summary>
    /// Keeping the Id makes equal names distinct: My Class-1 with Id 7 gives Name_My_Class_1_ID_7,
    /// and an empty name gives NoName_ID_7.
    /// </summary>
    private static string GetFormattedName(this IHaveNameIdGuid entity)
    {
        if (entity == null) throw new InvalidDataException("Entity cannot be null!");
        if (string.IsNullOrEmpty(entity.Name)) return $"NoName_ID_{entity.Id}";
        // Emitted as a member access on a repository variable rather than as a declared variable
        // name.
        if (entity.Name == "RootMockPackage") return "repository.RootPackage";
        // Every character that is not valid in an identifier (spaces, dots, hyphens, brackets...)
        // becomes an underscore.
        return $"Name_{Regex.Replace(entity.Name, @"\W", "_")}_ID_{entity.Id}";
    }

    /// <summary>
    /// Id 3 on element 12 gives DiagramObject_3_With_12; any other diagram entity type throws.
    /// </summary>
    private static string GetFormattedName(this EntArchDiagramEntity entity) =>
        entity switch
        {
            EntArchDiagramObject diagramObject => $"DiagramObject_{diagramObject.Id}_With_{diagramObject.ElementID}",
            EntArchDiagramLink diagramLink => $"DiagramLink_{diagramLink.Id}_With_{diagramLink.ConnectorID}",
            _ => throw new InvalidCastException($"Wrong entity {entity}!")
        };

    /// <summary>
    /// Keyed by the operation id, so a parameter named count under operation 5 gives
    /// Name_count_OperationID_5.
    /// </summary>
    private static string GetFormattedName(this EntArchParameter entity)
    {
        if (entity == null) throw new InvalidDataException("Entity cannot be null!");
        return $"Name_{entity.Name}_OperationID_{entity.ParentId}";
    }

    #endregion
}
