/*
 * Creates maintenance items (features, changes, documents, issues, defects and tasks) under an
 * element, all stored as EntArchIssue records that differ only in their Type string. Each named
 * wrapper fixes that string and forwards to InsertMaintenance, which fills Type, Name, Status and
 * Priority from plain strings and hands the record to the parent's InsertAsync. Unlike
 * InsertIssueAsync, no reporter or report date is set, and status and priority are taken as given
 * rather than from enums.
 */
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity._Extensions;

using System.ComponentModel.Design;

namespace Calvovia.EntArch.Repository.Factories
{
    /// <summary>
    /// Rozšiřující metody pro EntArchElement - tvorba listů stromové struktury
    /// </summary>
    public static class EntArchFactoryMaintenance
    {
        [Obsolete("Refactor s enums podle InsertIssueAsync")]
        public static async Task<EntArchIssue> InsertMaintenance(this EntArchElement parent, string type, string name, string status = "New", string priority = "Low")
        {
            // Only these four fields are assigned, so DateReported, Reporter, Resolver and
            // DateResolved keep whatever defaults the class gives them.
            EntArchIssue feature = new EntArchIssue() 
            {
                Type = type,
                Name = name,
                Status = status,
                Priority = priority
            };

            string message = await parent.InsertAsync(feature);

            // A non-null message from InsertAsync means the insert was refused; the exception
            // carries that text and the record is not returned to the caller.
            if (message is not null) throw new InvalidOperationException(message);

            return feature;
        }

        public static async Task<EntArchIssue> InsertFeature(this EntArchElement parent, string name, string status = "New", string priority = "Low")
        {
            return await parent.InsertMaintenance("Feature", name, status, priority);
        }


        public static async Task<EntArchIssue> InsertChange(this EntArchElement parent, string name, string status = "New", string priority = "Low")
        {
            return await parent.InsertMaintenance("Change", name, status, priority);
        }

        public static async Task<EntArchIssue> InsertDocument(this EntArchElement parent, string name, string status = "New", string priority = "Low")
        {
            return await parent.InsertMaintenance("Document", name, status, priority);
        }

        public static async Task<EntArchIssue> InsertIssue(this EntArchElement parent, string name, string status = "New", string priority = "Low")
        {
            return await parent.InsertMaintenance("Issue", name, status, priority);
        }

        public static async Task<EntArchIssue> InsertDefect(this EntArchElement parent, string name, string status = "New", string priority = "Low")
        {
            return await parent.InsertMaintenance("Defect", name, status, priority);
        }

        public static async Task<EntArchIssue> InsertTask(this EntArchElement parent, string name, string status = "New", string priority = "Low")
        {
            return await parent.InsertMaintenance("ToDo", name, status, priority);
        }

    }
}
