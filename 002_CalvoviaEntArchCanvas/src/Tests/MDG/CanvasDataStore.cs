/*
 * Draws a data store as a cylinder and labels it. Render fills Informations with the element's
 * name, its classifier name and an empty dataState entry before shape_main and shape_label run.
 * Those keys match the placeholders that shape_label prints.
 */
using Calvovia.EntArch.Canvas.MDG;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.Shape;

namespace Calvovia.EntArch.Canvas.Tests.MDG;

public class CanvasDataStore : MdgObject
{
    public CanvasDataStore(EntArchDiagramObject diagramObject, IDrawer drawer, Theme theme, DiagramCanvas diagramCanvas)
        : base(diagramObject, drawer, theme, diagramCanvas) {}
    public override void Render()
    {
        base.Render();
        
        // This cast assumes the element is an EntArchTreeEntity. Informations is set again on
        // every render.
        Informations["NAME"] = ((EntArchTreeEntity)DiagramObject.Element).Name;
        Informations["CLASSIFIER"] = DiagramObject.Element.ClassifierName;
        Informations["TAG:dataState"] = "";

        shape_main();
        shape_label();
    }
    public override void shape_main()
    {
        layouttype = "border";
               defsize(50,50);
               // The body runs down both sides and has a curved bottom edge. The 0–20 ellipse then
               // forms the top, and the two curves at y 20 and y 30 add rim lines.
               startpath();
                     moveto(0,10);
                     lineto(0,80);
                     bezierto(30,100,70,100,100,80);
                     lineto(100,10);
               endpath();
               fillandstrokepath();
 
               ellipse(0,0,100,20);
               moveto(0,20);
                    bezierto(30,32,70,32,100,20);
               moveto(0,30);
                    bezierto(30,42,70,42,100,30);
 
        
    }
 
    public override void shape_label() 
    {
       
 
       setOrigin("SW", 0, 0);
       // Prints the name alone when the classifier property is empty, otherwise the name followed
       // by the classifier. The bracketed dataState is added only when that tag is not empty.
       if (hasproperty("classifier", ""))
              println("#NAME#");
       else
              println("#NAME# :#CLASSIFIER#"); 
 
       if (hastag("dataState", ""))
              { }
       else
              print("[#TAG:dataState#]");
    }
}
