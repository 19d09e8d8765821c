/*
 * Creates an attribute constraint under a given attribute and returns it once stored. The
 * constraint is filled from the arguments, inserted through the parent, and any error text from
 * the insert is raised as an exception.
 */
using System;
using System.Threading.Tasks;
using Calvovia.EntArch.Repository.Entity._Extensions;
using Calvovia.EntArch.Repository.Entity.Attribute;

namespace Calvovia.EntArch.Repository.Factories
{
    public static class EntArchFactoryAttributeLeafs
    {
        // ***********************************************************************************************************************
        // EntArchAttribute
        // ***********************************************************************************************************************

        public static async Task<EntArchAttributeConstraint> InsertAttributeConstraintAsync(this EntArchAttribute parent, string name, ConstraintType type, string notes = "")
        {
            EntArchAttributeConstraint attributeTag = new EntArchAttributeConstraint {
                Name = name,
                Type = type.ToName(),
                Notes = notes
            };
            string result = await parent.InsertAsync(attributeTag);
            // InsertAsync reports success with null; any other string is its error text, and it is
            // raised here so callers never get back a constraint that was not stored.
            if (result != null) throw new InvalidOperationException(result);
            // The same instance passed to InsertAsync is returned, so any changes the insert made
            // to it are visible to the caller.
            return attributeTag;
        }
    }
}
