/*
 * Validation that throws ArgumentNullException for a leaf entity with no Parent instead of
 * returning false. Any other value, including null, passes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Repository.Entity.Attribute;

namespace Calvovia.EntArch.Repository.Validations
{
    internal sealed class ParentNotNullAttribute : ValidationAttribute
    {
        public override bool IsValid(object? value)
        {
            if(value is EntArchLeafEntity entity)
            {
                if(entity.Parent is null) throw new ArgumentNullException(nameof(entity.Parent), $"Parent is null of {entity}");
            }
            return true;
        }
    }
}
