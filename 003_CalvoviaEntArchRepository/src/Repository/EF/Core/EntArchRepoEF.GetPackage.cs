/*
 * Loads one package, looked up by GUID or by numeric ID, by pairing its package row with the
 * element row whose ObjectGUID equals the package GUID. The pair is then turned into an
 * EntArchPackage by Pull, which receives this repository.
 */
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Operation;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Repository.EF.DbSets;
using Calvovia.EntArch.Repository.Repository.EF.PullPush;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using System.Threading.Tasks;

namespace Calvovia.EntArch.Repository.Repository.EF.Core
{
    public partial class EntArchRepoEF : IEntArchRepo
    {
        #region Package Methods
        public async Task<EntArchPackage?> GetPackageAsync(string guid)
        {
            // A package with no matching element row is dropped by the inner join, so it yields
            // null; SingleOrDefaultAsync throws if more than one pair matches.
            var pair = await (
                from pck in _dbContext.Packages
                join elem in _dbContext.Elements
                    on pck.PackageGUID equals elem.ObjectGUID
                where pck.PackageGUID == guid
                select new EFPullPutPush.TPackageElementPair(pck, elem)
            ).SingleOrDefaultAsync();
            // When nothing matched, pair is null and Pull is skipped, so null is returned.
            return pair?.Pull(this);
        }
        #endregion
        #region Package Methods
        public async Task<EntArchPackage?> GetPackageAsync(int id)
        {
            // Same join as the GUID overload, filtered on PackageID instead.
            var pair = await (
                from pck in _dbContext.Packages
                join elem in _dbContext.Elements
                    on pck.PackageGUID equals elem.ObjectGUID
                where pck.PackageID == id
                select new EFPullPutPush.TPackageElementPair(pck, elem)
            ).SingleOrDefaultAsync();
            return pair?.Pull(this);
        }
        #endregion
    }
}
