/*
 * Declares a record with int fields Id and Elm and a Guid field; record equality compares these
 * three field values, so instances holding the same values are equal.
 */
using System;


using Calvovia.EntArch.Repository.Interfaces.Skeleton;

using EntArchPackage = Calvovia.EntArch.Repository.Entity.Package.EntArchPackage;

using EntArchOperation = Calvovia.EntArch.Repository.Entity.Operation.EntArchOperation;

namespace Calvovia.EntArch.Repository.Repository.EF.Core
{
    public record Opr
    {
        public int        Id;
        public int        Elm;
        public Guid       Guid;
    }
}
