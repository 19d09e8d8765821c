/*
 * Declares a record with public int fields Id and Elm and a Guid field; as a record, instances
 * compare equal when all three field values match.
 */
using System;


using Calvovia.EntArch.Repository.Interfaces.Skeleton;

using EntArchAttribute = Calvovia.EntArch.Repository.Entity.Attribute.EntArchAttribute;

namespace Calvovia.EntArch.Repository.Repository.EF.Core
{
    public record Att
    {
        public int        Id;
        public int        Elm;
        public Guid       Guid;
    }
}
