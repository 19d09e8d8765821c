/*
 * Resolves a dot-separated path such as "Model.A.B" to a branch entity, matching names one step at
 * a time. The first step picks a model and each later step picks a child package, blocking on the
 * async fetches with .Result. Path goes the other way, joining ancestor names.
 */
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calvovia.EntArch.Repository.Tree
{
    public static class RepositoryPaths
    {
        public static EntArchBranchEntity PathToBranchEntity(this IEntArchRepo repo, string path)
        {
            string step = path.Split('.').First();
            string remainingPath = path.Remove(0, step.Length).TrimStart('.');
            // Single throws unless exactly one model has that name, and the same holds for
            // packages at each later step.
            return StepsToBranchEntity(repo,
                repo.GetModelsAsync().Result.Where(x => x.Name == step).Single(),
                remainingPath, "", 0);
        }

        public static EntArchBranchEntity StepsToBranchEntity<Parent>(this IEntArchRepo repo, Parent parent, string path, string type, int index) where Parent : EntArchBranchEntity
        {
            // Split the path into the first step and the remaining path.
            string step = path.Split('.').First();
            string remainingPath = path.Remove(0, step.Length).TrimStart('.');

            return parent switch
            {
                EntArchPackage pkg => string.IsNullOrEmpty(step) ?
                    pkg :
                    StepsToBranchEntity(repo, pkg.GetPackagesAsync().Result.Where(x => x.Name == step).Single(), remainingPath, type, index),
                _ => throw new Exception(),
            };
        }

        // Method to join into path.
        // Returns a complete path of the entity from the root
        public static string Path(this EntArchBranchEntity entity, char separator = '.')
        {
            string path = "";
            // Only ancestors are joined, each followed by the separator. C under B under root A
            // yields "A.B.", and a root yields "".
            while(entity.Parent is not null)
            {
                entity = entity.Parent;
                path = entity.Name + separator + path;
            }
            return path;
        }
    }
}
