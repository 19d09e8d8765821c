/*
 * Holds an integer Id, an integer Par and a Guid as one mutable record class; record equality
 * compares all three fields, so two instances holding equal values are equal.
 */
using System;
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Operation;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Repository.Xml;
using Microsoft.EntityFrameworkCore.ChangeTracking;



namespace Calvovia.EntArch.Repository.Repository.Sql
{
    public record class Pck
    {
        public int Id;
        public int Par;
        public Guid Guid;
    }
}
