/*
 * Declares a record with int fields Id, Par and Pck plus a Guid field; record equality compares
 * all four field values.
 */
using System;


using Calvovia.EntArch.Repository.Interfaces.Skeleton;

using EntArchElement = Calvovia.EntArch.Repository.Entity.Element.EntArchElement;

namespace Calvovia.EntArch.Repository.Repository.EF.Core
{
    public record Elm
    {
        public int        Id;
        public int        Par;
        public int        Pck;
        public Guid       Guid;
    }
}
