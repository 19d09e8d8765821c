/*
 * Decodes HTML entities in an entity's notes, for example "&amp;" to "&", returning the plain
 * text.
 */
using System.Web;
using Calvovia.EntArch.Repository.Entity;

namespace Calvovia.EntArch.Repository.Helpers
{
    public static class NotesExtensions
    {
        public static string NotesAsText(this EntArchBranchEntity entity)
        {
            return HttpUtility.HtmlDecode(entity.Notes);
        }
    }
}
