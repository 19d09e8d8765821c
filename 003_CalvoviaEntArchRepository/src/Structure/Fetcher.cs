/*
 * Loads a whole repository subtree by walking it depth-first. A package loads its child packages,
 * elements and diagrams and recurses into each; an element does the same for its child elements
 * and diagrams, then loads its attributes, operations and efforts. Every child is awaited before
 * the next starts, so fetches run one at a time. Each entity's Repository is checked just before
 * that entity is fetched, so a missing Repository deep in the tree throws after its ancestors have
 * already been loaded.
 */
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Diagram;
using System;
using System.Threading.Tasks;

namespace Calvovia.EntArch.Repository.Structure
{
    public static class Fetcher
    {
        // Package
        public static async Task FetchAllChildrenAsync(this EntArchPackage parent)
        {
            if (parent.Repository is null) throw new InvalidOperationException("This operation is useless without Repository!");

            // Child packages come first, so the whole package subtree is loaded before this
            // package's own elements.
            var packages = await parent.GetPackagesAsync();
            foreach (var item in packages)
            {
                await item.FetchAllChildrenAsync();
            }

            var elements = await parent.GetElementsAsync();
            foreach (var item in elements)
            {
                await item.FetchAllChildrenAsync();
            }

            var diagrams = await parent.GetDiagramsAsync();
            foreach (var item in diagrams)
            {
                await item.FetchAllChildrenAsync();
            }
        }

        // Element
        public static async Task FetchAllChildrenAsync(this EntArchElement parent)
        {
            if (parent.Repository is null) throw new InvalidOperationException("This operation is useless without Repository!");

            var elements = await parent.GetElementsAsync();
            foreach (var item in elements)
            {
                await item.FetchAllChildrenAsync();
            }

            var diagrams = await parent.GetDiagramsAsync();
            foreach (var item in diagrams)
            {
                await item.FetchAllChildrenAsync();
            }

            // Attributes and operations have synchronous overloads that only repeat the Repository
            // check; nothing further is loaded for them.
            var attributes = await parent.GetAttributesAsync();
            foreach (var attribute in attributes)
            {
                attribute.FetchAllChildren();
            }

            var operations = await parent.GetOperationsAsync();
            foreach (var operation in operations)
            {
                operation.FetchAllChildren();
            }

            // The returned efforts are not used; the call is made only so this element's efforts
            // get loaded.
            await parent.GetEffortsAsync();
        }

        // Diagram
        public static async Task FetchAllChildrenAsync(this EntArchDiagram parent)
        {
            if (parent.Repository is null) throw new InvalidOperationException("This operation is useless without Repository!");

            await parent.GetDiagramLinksAsync();
        }

        // Attribute
        public static void FetchAllChildren(this Entity.Attribute.EntArchAttribute parent)
        {
            if (parent.Repository is null) throw new InvalidOperationException("This operation is useless without Repository!");
        }

        // Operation
        public static void FetchAllChildren(this Entity.Operation.EntArchOperation parent)
        {
            if (parent.Repository is null) throw new InvalidOperationException("This operation is useless without Repository!");
        }
    }
}
