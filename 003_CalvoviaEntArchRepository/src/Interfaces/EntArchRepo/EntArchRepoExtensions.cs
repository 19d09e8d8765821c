/*
 * Fetches the child packages, elements, diagrams, attributes, operations or parameters of a
 * package, element or operation through an IEntArchRepo, then orders each list with PositionByEA.
 * Every method awaits the repository call first and orders the finished result, so the ordering
 * rule is the same for all child kinds.
 */
using System.Threading.Tasks;
using System.Linq;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Operation;
using Calvovia.EntArch.Repository.Extensions;

namespace Calvovia.EntArch.Repository.Interfaces.EntArchRepo
{
    /// <summary>
    /// Internal, so these helpers are available only inside this assembly.
    /// </summary>
    internal static class EntArchRepoExtensions
    {
        /// <summary>
        /// Returns an IOrderedEnumerable, so callers can add further ThenBy keys to the same
        /// ordering.
        /// </summary>
        public static async Task<IOrderedEnumerable<EntArchPackage>> GetPositionedPackagesAsync(this IEntArchRepo repo, EntArchPackage package)
        {
            return (await repo.GetPackagesAsync(package))
                .PositionByEA();
        }
        public static async Task<IOrderedEnumerable<EntArchElement>> GetPositionedElementsAsync(this IEntArchRepo repo, EntArchPackage package)
        {
            return (await repo.GetElementsAsync(package))
                .PositionByEA();
        }
        /// <summary>
        /// Overloads are picked by the static type of the owner. An element owner queries the
        /// element-scoped repository method, not the package one.
        /// </summary>
        public static async Task<IOrderedEnumerable<EntArchElement>> GetPositionedElementsAsync(this IEntArchRepo repo, EntArchElement element)
        {
            return (await repo.GetElementsAsync(element))
                .PositionByEA();
        }

        public static async Task<IOrderedEnumerable<EntArchDiagram>> GetPositionedDiagramsAsync(this IEntArchRepo repo, EntArchPackage package)
        {
            return (await repo.GetDiagramsAsync(package))
                .PositionByEA();
        }
        public static async Task<IOrderedEnumerable<EntArchDiagram>> GetPositionedDiagramsAsync(this IEntArchRepo repo, EntArchElement element)
        {
            return (await repo.GetDiagramsAsync(element))
                .PositionByEA();
        }
        public static async Task<IOrderedEnumerable<EntArchAttribute>> GetPositionedAttributesAsync(this IEntArchRepo repo, EntArchElement element)
        {
            return (await repo.GetAttributesAsync(element))
                .PositionByEA();
        }
        public static async Task<IOrderedEnumerable<EntArchOperation>> GetPositionedOperationsAsync(this IEntArchRepo repo, EntArchElement element)
        {
            return (await repo.GetOperationsAsync(element))
                .PositionByEA();
        }
        /// <summary>
        /// Parameters are the only children here read from an operation, not from a package or
        /// element.
        /// </summary>
        public static async Task<IOrderedEnumerable<EntArchParameter>> GetPositionedParametersAsync(this IEntArchRepo repo, EntArchOperation operation)
        {
            return (await repo.GetParametersAsync(operation))
                .PositionByEA();
        }
    }
}
