/*
 * Looks up one tagged value by exact name on an element, connector, attribute, operation or
 * parameter. Each overload loads the owner's full tagged-value list and then filters it in memory,
 * so every lookup queries again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Operation;
using Calvovia.EntArch.Repository.Entity.Element;

namespace Calvovia.EntArch.Repository.Interfaces.Own
{
    public static class OwnTaggedValuesExtension
    {
        /// <summary>
        /// Returns null when no tag has the name. SingleOrDefault throws InvalidOperationException
        /// when two or more tags share it.
        /// </summary>
        public static async Task<EntArchElementTaggedValue> GetTagByName(this EntArchElement owner, string name)
        {
            IEnumerable<EntArchElementTaggedValue> taggedValues = await owner.GetTaggedValuesAsync(false);
            // String.Equals with no comparison argument is ordinal and case-sensitive, so "Status"
            // does not match "status".
            return taggedValues.SingleOrDefault(tg => tg.Name.Equals(name));
        }
        public static async Task<EntArchConnectorTaggedValue> GetTagByName(this EntArchConnector owner, string name)
        {
            IEnumerable<EntArchConnectorTaggedValue> taggedValues = await owner.GetTaggedValuesAsync(false);
            return taggedValues.SingleOrDefault(tg => tg.Name.Equals(name));
        }
        public static async Task<EntArchAttributeTaggedValue> GetTagByName(this EntArchAttribute owner, string name)
        {
            IEnumerable<EntArchAttributeTaggedValue> taggedValues = await owner.GetTaggedValuesAsync(false);
            return taggedValues.SingleOrDefault(tg => tg.Name.Equals(name));
        }
        public static async Task<EntArchOperationTaggedValue> GetTagByName(this EntArchOperation owner, string name)
        {
            IEnumerable<EntArchOperationTaggedValue> taggedValues = await owner.GetTaggedValuesAsync(false);
            return taggedValues.SingleOrDefault(tg => tg.Name.Equals(name));
        }
        public static async Task<EntArchParameterTaggedValue> GetTagByName(this EntArchParameter owner, string name)
        {
            // Unlike the other overloads, this one passes no argument and relies on the default of
            // the parameter's GetTaggedValuesAsync.
            IEnumerable<EntArchParameterTaggedValue> taggedValues = await owner.GetTaggedValuesAsync();
            return taggedValues.SingleOrDefault(tg => tg.Name.Equals(name));
        }
    }
}
