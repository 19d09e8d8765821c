/*
 * Renders a branch entity and every child it enumerates, recursively. One method appends an
 * indented text outline to a StringBuilder; the other builds a YAML-like string from each entity's
 * ToYaml output.
 */
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Package;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Calvovia.EntArch.Repository.Tree
{
    public static class TreePrinter
    {
        public static void ToStructureStringAsync(this EntArchBranchEntity entity, StringBuilder builder, int indentLevel = 0)
        {
            // Each level adds two spaces before "- " and the entity's ToString(), so level 2 gets
            // four spaces.
            builder.AppendLine($"{new string(' ', indentLevel * 2)}- {entity}");
            if (entity is IEnumerable<EntArchBranchEntity> children)
            {
                foreach(var child in children)
                    child.ToStructureStringAsync(builder, indentLevel + 1);
            }
        }

        public static string ToStructureYaml(this EntArchBranchEntity entity, int indentLevel = 0)
        {
            var str = entity.ToYaml(indentLevel) ?? "";
            if (entity is IEnumerable<EntArchBranchEntity> children)
            {
                string? cachedType = null;
                // Sorting by type name groups children of one type together, so each group's
                // header is written once.
                foreach (var child in children.OrderBy(x => x.GetType().Name))
                {
                    string type = child.GetType().Name;
                    // Drops the first seven characters and appends "_Collection", so
                    // EntArchPackage becomes "package_collection"; a type name shorter than seven
                    // characters throws.
                    string shortType = (type.Substring("EntArch".Length, type.Length - "EntArch".Length) + "_Collection").ToLower();
                    if (shortType != cachedType)
                    {
                        str += new string(' ', (indentLevel + 2) * 2) + shortType + ":\n";
                        cachedType = shortType;
                    }

                    str += child.ToStructureYaml(indentLevel + 4);
                }
            }

            return str;
        }
    }
}
