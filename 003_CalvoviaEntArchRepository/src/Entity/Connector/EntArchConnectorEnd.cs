/*
 * Holds the aggregation value for one end of a connector.
 */
namespace Calvovia.EntArch.Repository.Entity.Connector
{
    public class EntArchConnectorEnd
    {
        public int Aggregation { get; set; }
    }
}
