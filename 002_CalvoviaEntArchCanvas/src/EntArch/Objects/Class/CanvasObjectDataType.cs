using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Repository.Entity.Diagram;

namespace Calvovia.EntArch.Canvas.EntArch.Objects.Class
{
    /// <summary>
    /// Drawn like a class, in the theme's DataType colour.
    /// </summary>
    public class CanvasObjectDataType : CanvasObjectClass
    {
        public CanvasObjectDataType(EntArchDiagramObject diagramObject, IDrawer drawer, Theme theme, DiagramCanvas diagramCanvas) : base(diagramObject, drawer, theme, diagramCanvas)
        {
        }
    }
}
