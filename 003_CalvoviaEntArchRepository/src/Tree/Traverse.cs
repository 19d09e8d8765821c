/*
 * Loads a repository subtree selectively: EntityKind flags choose which child kinds are fetched,
 * and deep limits how many levels are descended. The public method dispatches on runtime type to
 * the package or element overload and ignores other branch entities. Only packages and elements
 * recurse; diagrams, attributes and operations are fetched at the current level only.
 */
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Repository.Entity.Diagram;
using System.Threading.Tasks;
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Operation;

namespace Calvovia.EntArch.Repository.Tree
{
    public static class Traverse
    {
        public static async Task FetchTreeChildrenAsync(this EntArchBranchEntity entity, EntityKind kind = EntityKind.All, int deep = int.MaxValue)
        {
            switch (entity)
            {
                // The typed pattern variables make these calls bind to the private overloads
                // rather than back to this method.
                case EntArchPackage package: await package.FetchTreeChildrenAsync(kind, deep); break;
                case EntArchElement element: await element.FetchTreeChildrenAsync(kind, deep); break;
            }
        }

        private static async Task FetchTreeChildrenAsync(this EntArchPackage self, EntityKind kind, int deep)
        {
            // Each recursion passes deep - 1, so deep 1 loads this level's children and stops,
            // while the default int.MaxValue is in effect unlimited.
            if (deep == 0) return;

            // A kind without Packages never enters child packages, so their contents stay unloaded
            // even when other flags are set.
            if (kind.HasFlag(EntityKind.Packages))
            {
                var packages = await self.GetPackagesAsync();
                foreach (var item in packages)
                {
                    await item.FetchTreeChildrenAsync(kind, deep - 1);
                }
            }

            if (kind.HasFlag(EntityKind.Elements))
            {
                var elements = await self.GetElementsAsync();
                foreach (var item in elements)
                {
                    await item.FetchTreeChildrenAsync(kind, deep - 1);
                }
            }

            if (kind.HasFlag(EntityKind.Diagrams))
            {
                _ = await self.GetDiagramsAsync();
            }
        }

        private static async Task FetchTreeChildrenAsync(this EntArchElement self, EntityKind kind, int deep)
        {
            if(deep == 0) return;

            if (kind.HasFlag(EntityKind.Elements))
            {
                var elements = await self.GetElementsAsync();
                foreach (var item in elements)
                {
                    await item.FetchTreeChildrenAsync(kind, deep - 1);
                }
            }

            if (kind.HasFlag(EntityKind.Diagrams))
            {
                _ = await self.GetDiagramsAsync();
            }

            if(kind.HasFlag(EntityKind.Attributes))
            {
                _ = await self.GetAttributesAsync();
            }

            if(kind.HasFlag(EntityKind.Operations))
            {
                _ = await self.GetOperationsAsync();
            }
        }
    }
}
