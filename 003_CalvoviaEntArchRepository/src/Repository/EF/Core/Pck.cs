/*
 * Declares a record with int fields Id and Par and a Guid field; instances compare equal when all
 * three match.
 */
using System;


using Calvovia.EntArch.Repository.Interfaces.Skeleton;

using EntArchPackage = Calvovia.EntArch.Repository.Entity.Package.EntArchPackage;

namespace Calvovia.EntArch.Repository.Repository.EF.Core
{
    public record Pck
    {
        public int        Id;
        public int        Par;
        public Guid       Guid;
    }
}
