/*
 * Computes diagram extents, drives an IDrawer through Initialization and then Finalization, and
 * maps reconciliation results onto per-entity strokes. DrawReconsLayers wraps DrawLayers with a
 * callback that sets color and visibility for each entity through CalcStroke. CalcStroke looks up
 * the object's ReconsDiagramNode and chooses the stroke from its Status and Choice. Object lists
 * are read by blocking on GetDiagramObjectsAsync(false).Result.
 */
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Reconciliation;
using Calvovia.EntArch.Repository.Entity.Diagram;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Calvovia.EntArch.Canvas.Layer;

public static class DiagramDrawer
{
    /// <summary>
    /// Returns the bounding box of all diagram objects. Top and Bottom are negated, so y grows
    /// downward. Example: an object with Top -10 and Bottom -60 spans y 10 to 60. If the diagram
    /// has no objects, the region is empty.
    /// </summary>
    public static Rectangle CalculateRegion(EntArchDiagram diagram)
    {
        // The sentinels start inverted so the first object replaces all four. Example: objects
        // (Left 0, Right 50, Top -10, Bottom -60) and (Left 20, Right 80, Top -30, Bottom -40)
        // give x 0..80 and y 10..60, so the result is Rectangle(0, 10, 80, 50).
        int minx = int.MaxValue;
        int miny = int.MaxValue;
        int maxx = int.MinValue;
        int maxy = int.MinValue;

        foreach (var elem in diagram.GetDiagramObjectsAsync(false).Result)
        {
            minx = Math.Min(minx, elem.Left);
            miny = Math.Min(miny, elem.Top * -1);
            maxx = Math.Max(maxx, elem.Right);
            maxy = Math.Max(maxy, elem.Bottom * -1);
        }

        if (minx > maxx) return Rectangle.Empty;

        return new Rectangle(minx, miny, maxx - minx, maxy - miny);
    }

    /// <summary>
    /// Opens the drawer on the region from CalculateRegion and then finalizes it, in that order.
    /// </summary>
    public static void Draw(EntArchDiagram diagram, IDrawer drawer)
    {
        drawer.Initialization(CalculateRegion(diagram));
        drawer.Finalization();
    }

    public static void DrawLayers(List<EntArchDiagram> layers, IDrawer drawer, Action<EntArchDiagramEntity, DrawStroke> strokeAction)
    {
        // Canvas size is the largest Cx and Cy over all layers, counted from zero, so an empty
        // list or layers with only negative sizes give a 0-by-0 rectangle at the origin.
        int cx = 0, cy = 0;

        foreach (var layer in layers)
        {
            if (layer.Cx > cx) cx = layer.Cx;
            if (layer.Cy > cy) cy = layer.Cy;
        }

        //Draw New Diagram
        drawer.Initialization(new Rectangle(0, 0, cx, cy));

        foreach (var layer in layers)
        {
        }

        drawer.Finalization();
    }

    /// <summary>
    /// An object gets its stroke straight from CalcStroke, while a link is visible only if the
    /// strokes for both its Source and its Target come out visible.
    /// </summary>
    public static void DrawReconsLayers(List<EntArchDiagram> layers, IDrawer drawer, EntArchDiagram orig, EntArchDiagram clone, List<ReconsDiagramNode> recons)
    {
        DrawLayers(layers, drawer, (obj, stroke) =>
        {
            if (obj is EntArchDiagramObject ntObj)
            {
                CalcStroke(layers, ntObj, orig, clone, recons, stroke);
            }

            if (obj is EntArchDiagramLink lnkObj)
            {
                // Each endpoint is evaluated into its own throwaway stroke so only the Visible
                // flags carry over; this branch does not set the link's color.
                var src = new DrawStroke();
                var trgt = new DrawStroke();

                CalcStroke(layers, lnkObj.Source, orig, clone, recons, src);
                CalcStroke(layers, lnkObj.Target, orig, clone, recons, trgt);

                stroke.Visible = src.Visible && trgt.Visible;
            }
        });
    }

    /// <summary>
    /// Picks the lookup by membership: if obj is among orig's objects it matches on Original,
    /// otherwise on Clone. SingleOrDefault throws when more than one node matches. With no match
    /// the stroke is left untouched, as it also is for any status not listed in the switch.
    /// </summary>
    public static void CalcStroke(List<EntArchDiagram> layers, EntArchDiagramObject obj, EntArchDiagram orig, EntArchDiagram clone, List<ReconsDiagramNode> recons, DrawStroke stroke)
    {
        var rcns = orig.GetDiagramObjectsAsync(false).Result.Contains(obj) ?
            recons.SingleOrDefault(x => x.Original == obj) :
            recons.SingleOrDefault(x => x.Clone == obj);

        if (rcns is null) return;

        switch (rcns.Status)
        {
            // Unchanged, ChangedLevel and ChangedText set only the color and leave Visible as it
            // was.
            case ReconsNodeStatus.Unchanged:
                stroke.Color = Color.White;
                break;

            case ReconsNodeStatus.ChangedLevel:
                stroke.Color = Color.Yellow;
                break;

            case ReconsNodeStatus.ChangedText:
                stroke.Color = Color.Black;
                break;

            case ReconsNodeStatus.ChangedDependsOnMe:
                stroke.Color = Color.Blue;
                // Visible when the object sits in the first layer and the choice is Clone, or when
                // it sits in another layer and the choice is anything but Clone.
                var isAssignedToObj = obj.Parent == layers[0];
                var isAssignedToLayer = rcns.Choice == ReconsNodeChoice.Clone;
                stroke.Visible = isAssignedToObj == isAssignedToLayer;
                break;

            // Added statuses are shown only when the clone was chosen and Removed statuses only
            // when the original was, with Red for added and Green for removed.
            case ReconsNodeStatus.AddedDependsOnMe:
                stroke.Color = Color.Red;
                stroke.Visible = rcns.Choice == ReconsNodeChoice.Clone;
                break;

            case ReconsNodeStatus.RemovedDependsOnMe:
                stroke.Color = Color.Green;
                stroke.Visible = rcns.Choice == ReconsNodeChoice.Original;
                break;

            case ReconsNodeStatus.AddedText:
                stroke.Color = Color.Red;
                stroke.Visible = rcns.Choice == ReconsNodeChoice.Clone;
                break;

            case ReconsNodeStatus.RemovedText:
                stroke.Color = Color.Green;
                stroke.Visible = rcns.Choice == ReconsNodeChoice.Original;
                break;
        }
    }
}
