/*
 * Plain data read by CalculateLifeline: a line plus return and supplier flags.
 */
using Calvovia.EntArch.Repository.Entity.Diagram;

namespace Calvovia.EntArch.Canvas.Helpers;

public class LifelineGeometry
{
    public Geometry Geometry = null;

    public bool IsReturn;
    public bool IsSupplier;
    public GraphicsHelper.Line Line;
}
