/*
 * Reads the packages whose ParentId equals a given package's Id, pairing each with the element row
 * whose ObjectGUID matches its PackageGUID. FindContainer composes a single query over the
 * context's package and element sets. The query joins them on those GUIDs, filters on the parent
 * id, then projects each match into a TPackageElementPair. The query runs once, at ToListAsync,
 * and the materialized pairs are then mapped through PullPush.Pull into the EntArchPackage values
 * returned to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Data.Sqlite;

using Calvovia.EntArch.Repository;
using Calvovia.EntArch.Repository.Skeleton;
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo.IRead;
using Calvovia.EntArch.Repository.Interfaces.Skeleton;
using Calvovia.EntArch.Repository.Repository.EF.Contexts;
using Calvovia.EntArch.Repository.Repository.EF.PullPush;
using Calvovia.EntArch.Repository.Entity.Element;

using EA;
using Feature = EA.Feature;
using RepositoryType = EA.RepositoryType;
using PrefixAttribute = Calvovia.EntArch.Repository.Entity.Attribute.EntArchAttribute;
using EntArchPackage = Calvovia.EntArch.Repository.Entity.Package.EntArchPackage;
using EntArchElement = Calvovia.EntArch.Repository.Entity.Element.EntArchElement;
using EntArchDiagram = Calvovia.EntArch.Repository.Entity.Diagram.EntArchDiagram;
using EntArchDiagramObject = Calvovia.EntArch.Repository.Entity.Diagram.EntArchDiagramObject;
using EntArchDiagramLink = Calvovia.EntArch.Repository.Entity.Diagram.EntArchDiagramLink;
using EntArchAttribute = Calvovia.EntArch.Repository.Entity.Attribute.EntArchAttribute;
using EntArchAttributeTaggedValue = Calvovia.EntArch.Repository.Entity.Attribute.EntArchAttributeTaggedValue;
using EntArchAttributeConstraint = Calvovia.EntArch.Repository.Entity.Attribute.EntArchAttributeConstraint;
using EntArchOperation = Calvovia.EntArch.Repository.Entity.Operation.EntArchOperation;
using EntArchParameter = Calvovia.EntArch.Repository.Entity.Operation.EntArchParameter;
using EntArchOperationTaggedValue = Calvovia.EntArch.Repository.Entity.Operation.EntArchOperationTaggedValue;
using EntArchParameterTaggedValue = Calvovia.EntArch.Repository.Entity.Operation.EntArchParameterTaggedValue;
using EntArchOperationPost = Calvovia.EntArch.Repository.Entity.Operation.EntArchOperationPost;
using EntArchOperationPre = Calvovia.EntArch.Repository.Entity.Operation.EntArchOperationPre;
using EntArchConnector = Calvovia.EntArch.Repository.Entity.Connector.EntArchConnector;
using EntArchConnectorTaggedValue = Calvovia.EntArch.Repository.Entity.Connector.EntArchConnectorTaggedValue;
using EntArchConnectorConstraint = Calvovia.EntArch.Repository.Entity.Connector.EntArchConnectorConstraint;
using TPackageElementPair = Calvovia.EntArch.Repository.Repository.EF.PullPush.EFPullPutPush.TPackageElementPair;

using TElement = Calvovia.EntArch.Repository.Repository.EF.DbSets.TObject;
using TPackage = Calvovia.EntArch.Repository.Repository.EF.DbSets.TPackage;
using TDiagram = Calvovia.EntArch.Repository.Repository.EF.DbSets.TDiagram;
using TAttribute = Calvovia.EntArch.Repository.Repository.EF.DbSets.TAttribute;
using TOperation = Calvovia.EntArch.Repository.Repository.EF.DbSets.TMethod;
using TParameter = Calvovia.EntArch.Repository.Repository.EF.DbSets.TMethodParameter;
using TConnector = Calvovia.EntArch.Repository.Repository.EF.DbSets.TConnector;
using TElementTaggedValue = Calvovia.EntArch.Repository.Repository.EF.DbSets.TObjectDetail;
using TAttributeTaggedValue = Calvovia.EntArch.Repository.Repository.EF.DbSets.TAttributeTag;
using TOperationTaggedValue = Calvovia.EntArch.Repository.Repository.EF.DbSets.TMethodTag;
using TParameterTaggedValue = Calvovia.EntArch.Repository.Repository.EF.DbSets.TMethodParameterBase;
using TConnectorTaggedValue = Calvovia.EntArch.Repository.Repository.EF.DbSets.TConnectorTag;
using TConnectorConstraint = Calvovia.EntArch.Repository.Repository.EF.DbSets.TConnectorConstraint;
using TDiagramObject = Calvovia.EntArch.Repository.Repository.EF.DbSets.TDiagramObject;
using TDiagramLink = Calvovia.EntArch.Repository.Repository.EF.DbSets.TDiagramLink;
using TRequirement = Calvovia.EntArch.Repository.Repository.EF.DbSets.TRequirement;
using TScenario = Calvovia.EntArch.Repository.Repository.EF.DbSets.TScenario;
using TIssue = Calvovia.EntArch.Repository.Repository.EF.DbSets.TIssue;
using TFile = Calvovia.EntArch.Repository.Repository.EF.DbSets.TFile;
using TAttributeConstraint = Calvovia.EntArch.Repository.Repository.EF.DbSets.TAttributeConstraint;
using TElementConstraint = Calvovia.EntArch.Repository.Repository.EF.DbSets.TObjectConstraint;
using TOperationPostcondition = Calvovia.EntArch.Repository.Repository.EF.DbSets.TMethodPostcondition;
using TOperationPrecondition = Calvovia.EntArch.Repository.Repository.EF.DbSets.TMethodPrecondition;
using TEffort = Calvovia.EntArch.Repository.Repository.EF.DbSets.TEffort;
using TMetric = Calvovia.EntArch.Repository.Repository.EF.DbSets.TMetric;
using TRisk = Calvovia.EntArch.Repository.Repository.EF.DbSets.TRisk;
using TResource = Calvovia.EntArch.Repository.Repository.EF.DbSets.TResource;
using TTest = Calvovia.EntArch.Repository.Repository.EF.DbSets.TTest;
using TElementCustomProperty = Calvovia.EntArch.Repository.Repository.EF.DbSets.TObjectCustomProperty;
using Hardening.Repository.Repository.EF.Core;
using System.Data;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Diagnostics.Internal;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Calvovia.EntArch.Repository.Skeleton.Helper;
using Calvovia.EntArch.Repository.Util;
using Calvovia.EntArch.Repository.IO.EA;
using Microsoft.Extensions.FileSystemGlobbing;
using Calvovia.EntArch.Repository.Repository.EF.Util.SqliteLinq;
using Microsoft.EntityFrameworkCore.Infrastructure;


namespace Calvovia.EntArch.Repository.Repository.EF.Core
{
    using Calvovia.EntArch.Repository.Repository.EF.Exceptions;

    public partial class EntArchRepoEF : IEntArchRepo,
                                 IEntArchRepoCRUD<EntArchPackage>,
                                 IEntArchRepoCRUD<EntArchElement>,
                                 IEntArchRepoCRUD<EntArchDiagram>,
                                 IEntArchRepoCRUD<EntArchAttribute>,
                                 IEntArchRepoCRUD<EntArchOperation>,
                                 IEntArchRepoCRUD<EntArchParameter>,
                                 IEntArchRepoCRUD<EntArchConnector>,
                                 IEntArchRepoCRUD<EntArchElementTaggedValue>,
                                 IEntArchRepoCRUD<EntArchAttributeTaggedValue>,
                                 IEntArchRepoCRUD<EntArchOperationTaggedValue>,
                                 IEntArchRepoCRUD<EntArchParameterTaggedValue>,
                                 IEntArchRepoCRUD<EntArchConnectorTaggedValue>,
                                 IEntArchRepoCRUD<EntArchConnectorConstraint>,
                                 IEntArchRepoCRUD<EntArchDiagramObject>,
                                 IEntArchRepoCRUD<EntArchDiagramLink>,
                                 IEntArchRepoCRUD<EntArchIssue>,
                                 IEntArchRepoCRUD<EntArchRequirement>,
                                 IEntArchRepoCRUD<EntArchScenario>,
                                 IEntArchRepoCRUD<EntArchFile>,
                                 IEntArchRepoCRUD<EntArchAttributeConstraint>,
                                 IEntArchRepoCRUD<EntArchElementConstraint>,
                                 IEntArchRepoCRUD<EntArchOperationPost>,
                                 IEntArchRepoCRUD<EntArchOperationPre>,
                                 IEntArchRepoCRUD<EntArchEffort>,
                                 IEntArchRepoCRUD<EntArchMetric>,
                                 IEntArchRepoCRUD<EntArchRisk>,
                                 IEntArchRepoCRUD<EntArchResource>,
                                 IEntArchRepoCRUD<EntArchTest>,
                                 IEntArchRepoCRUD<EntArchElementCustomProperty>,
                                 IEntArchRepoActions,
                                 IReadConnectors,
                                 IReadElements,
                                 IReadDiagrams,
                                 IReadPackages,
                                 IReadAttributes,
                                 IReadOperations,
                                 IReadElementLeafs,
                                 IReadOperationLeafs,
                                 IReadAttributeLeafs,
                                 IReadConnectorLeafs,
                                 IReadOperationParameterLeafs,
                                 IReadDiagramsLeafs,
                                 IEntArchRepoSkeleton
    {
        // Returns the direct children of package, that is, rows whose ParentId equals package.Id;
        // grandchildren are not reached because nothing recurses. The given package itself appears
        // only if its own ParentId equals its Id. Only package.Id is read from the argument, so
        // its other fields play no part in the result. When no row has that ParentId, the query
        // yields no pairs and the result is an empty sequence, not null.
        public async Task<IEnumerable<EntArchPackage>> FindContainer(EntArchPackage package)
        {

            // Both sets are used only as query roots here; nothing is loaded from the database
            // until the ToListAsync call below.
            var dbPackages = _dbContext.Packages;
            // Element rows are joined in so that each child package reaches PullPush.Pull together
            // with its matching element.
            var dbElements = _dbContext.Elements;

            // This is an inner join, so a child package with no element whose ObjectGUID equals
            // its PackageGUID is dropped, and one that matches two element rows appears twice. For
            // example, with package.Id 3 and packages 5 and 6 both having ParentId 3, where only
            // package 5 has a matching element, the result is a single pair for package 5. The
            // Where comes after the Join but belongs to the same query, so the filter is applied
            // by the database rather than in memory.
            var ElmPckPairs = dbPackages
                .Join(dbElements, pck => pck.PackageGUID, elm => elm.ObjectGUID, (pck, elm) => new { pck, elm })
                .Where(pck => pck.pck.ParentId == package.Id)
                .Select(pck => new TPackageElementPair(pck.pck, pck.elm));

            // Awaiting here sends the composed query to the database and materializes every pair
            // into one list. All database work therefore finishes before the method returns, and
            // later enumeration of the result does not query again.
            var dbPackagesTmp = await ElmPckPairs.ToListAsync();

            // Select over the list is lazy: PullPush.Pull runs for a pair only when the caller
            // enumerates the result, and runs again on each further enumeration. Order follows the
            // list, which keeps whatever order the database returned, since no OrderBy is applied.
            return dbPackagesTmp.Select((item) => PullPush.Pull(item));
        }
    }
}
