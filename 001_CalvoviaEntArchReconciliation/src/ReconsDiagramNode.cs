/*
 * Holds one diagram reconciliation entry: the original and cloned diagram entities, plus a status
 * and a merge choice that both start at None.
 */
using Calvovia.EntArch.Repository.Entity.Diagram;

namespace Calvovia.EntArch.Reconciliation
{
    public class ReconsDiagramNode : ReconsNode
    {

        public EntArchDiagramEntity Original = null;
        public EntArchDiagramEntity Clone = null;

        public ReconsNodeStatus Status = ReconsNodeStatus.None;
        public ReconsNodeChoice Choice = ReconsNodeChoice.None;

        public ReconsDiagramNode() : base () { }
    }
}
