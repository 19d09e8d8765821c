using System;

using Microsoft.Data.Sqlite;

using Calvovia.EntArch.Repository.Interfaces.Skeleton;

using EntArchElement = Calvovia.EntArch.Repository.Entity.Element.EntArchElement;
using MetaElement = Calvovia.EntArch.Repository.Entity.Element.MetaElement;
using EntArch = Calvovia.EntArch.Repository.Entity.EntArch;

namespace Calvovia.EntArch.Repository.Repository.EF.Core
{
    /// <summary>
    /// Id and GUID of an element, plus its parent link Par and the package Pck that holds it.
    /// </summary>
    public record Elm
    {
        public int        Id;
        public int        Par;
        public int        Pck;
        public Guid       Guid;
    }
}
