/*
 * Declares a record with int fields Id, Par and Pck and a Guid field; record equality compares all
 * four field values, so matching instances are equal.
 */
using System;


using Calvovia.EntArch.Repository.Interfaces.Skeleton;

using EntArchDiagram = Calvovia.EntArch.Repository.Entity.Diagram.EntArchDiagram;
using Calvovia.EntArch.Repository.Entity.Diagram;

namespace Calvovia.EntArch.Repository.Repository.EF.Core
{
    public record Dia
    {
        public int        Id;
        public int        Par;
        public int        Pck;
        public Guid       Guid;
    }
}
