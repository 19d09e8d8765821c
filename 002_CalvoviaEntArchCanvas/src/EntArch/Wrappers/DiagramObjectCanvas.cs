/*
 * Wraps one diagram object and turns it into drawing calls on an IDrawer. The constructor parses
 * the object's style string and works out the fill, line and text colours and the pen width once.
 * Where the style gives no colour, it falls back to Theme colours chosen by element type.
 * Subclasses override Render and call the base version to load those values into the current
 * drawing state. They then adjust colours, alignment, margin and font before calling the shape and
 * print helpers, which read that state at call time. Printing advances Row, so successive lines
 * stack downwards inside Contour.
 */
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.EntArch.Types;
using Calvovia.EntArch.Canvas.Helpers;
using Calvovia.EntArch.Canvas.Svg;
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Calvovia.EntArch.Canvas.EntArch.Wrappers
{
    public abstract class DiagramObjectCanvas
    {
        public readonly EntArchDiagramObject DiagramObject;
        protected IDrawer Drawer;
        protected Theme Theme;
        protected DiagramCanvas DiagramCanvas;

        protected Dictionary<string, string> Informations = new();

        protected Dictionary<string, string> Style;
        protected Color ElementFillColor;
        protected Color ElementLineColor;
        protected Color ElementTextColor;
        protected int ElementStyleWidth;

        /// <summary>
        /// Offset in pixels of the next text line below the contour's top. Line-ending and wrapped
        /// prints advance it, and BreakLine draws at it.
        /// </summary>
        protected int Row { get; set; } = 0;

        protected Color FillColor { get; set; } = Color.White;
        protected Color LineColor { get; set; } = Color.Black;
        protected Color TextColor { get; set; } = Color.Black;
        public int FillOpacity { get; set; } = 100;
        public int PenOpacity { get; set; } = 100;

        protected int PenWidth { get; set; } = 1;
        protected bool Dash { get; set; } = false;



        protected HorizontalAlign HorizAlign { get; set; } = HorizontalAlign.Left;
        protected VerticalAlign VerticAlign { get; set; } = VerticalAlign.None;
        
        protected int FontSize { get; set; } = 10;
        protected FontStyle FontStyle { get; set; } = FontStyle.Regular;

        /// <summary>
        /// Reference area for the percent-based _Shape methods: ProcToPix scales against its size,
        /// and drawn points are offset by its location.
        /// </summary>
        public Rectangle Frame;
        private Size PositionPresent;

        public DiagramObjectCanvas(EntArchDiagramObject diagramObject, IDrawer drawer, Theme theme, DiagramCanvas diagramCanvas)
        {
            DiagramObject = diagramObject;
            Drawer = drawer;
            Theme = theme;
            DiagramCanvas = diagramCanvas;

            // Turns "BCol=255;LWth=2;" into the pairs BCol→255 and LWth→2, dropping empty
            // segments. A segment without '=' or a repeated key makes the constructor throw, and
            // any text after a second '=' in a segment is lost.
            Style = diagramObject.Style.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(x => x.Split('=')).ToDictionary(x => x[0], y => y[1]);

            ElementFillColor = SolveElementFillColor();
            ElementLineColor = SolveElementLineColor();
            ElementTextColor = SolveElementTextColor();
            ElementStyleWidth = SolveElementStyleWidth();
        }

        /// <summary>
        /// Reads the stored integer with its low byte as red, which swaps red and blue relative to
        /// Color.FromArgb, and forces full opacity. "255" gives red 255, green 0, blue 0. A null
        /// string counts as "0", which is black, and a non-numeric string throws.
        /// </summary>
        protected Color ColorByStyle(string? colorStr)
        {
            Color col = Color.FromArgb(int.Parse(colorStr ?? "0"));
            return Color.FromArgb(col.B, col.G, col.R);
        }

        /// <summary>
        /// "Class" gets its own colour, chosen by whether a stereotype is set, and the class-like
        /// types get theirs. The cast assumes every "Class" element is an EntArchBranchEntity.
        /// </summary>
        protected Color ElementFillColorByType => DiagramObject.Element.Type switch
        {
            "Class" => string.IsNullOrWhiteSpace(((EntArchBranchEntity)DiagramObject.Element).Stereotype) ? Theme.Class : Theme.ClassWithStereotype,
            "Interface" => Theme.Interface,
            "DataType" => Theme.DataType,
            "Enumeration" => Theme.Enumeration,
            "PrimitiveType" => Theme.PrimitiveType,
            "Signal" => Theme.Signal,
            _ => Theme.ElementFill
        };

        /// <summary>
        /// A BCol of -1 means no custom colour, so the type-based theme colour is used, as it is
        /// when the key is absent. LCol and LFol below follow the same rule.
        /// </summary>
        protected Color SolveElementFillColor()
        {
            if (Style.TryGetValue("BCol", out var colorStr) && colorStr != "-1")
                return ColorByStyle(colorStr);
            return ElementFillColorByType;
        }

        protected Color ElementLineColorByType => DiagramObject.Element.Type switch
        {
            "Class" => Theme.ElementLine,
            _ => Theme.ElementLine
        };

        protected Color SolveElementLineColor()
        {
            if (Style.TryGetValue("LCol", out var colorStr) && colorStr != "-1")
                return ColorByStyle(colorStr);
            return ElementLineColorByType;
        }

        protected Color ElementTextColorByType => DiagramObject.Element.Type switch
        {
            "Class" => Theme.ElementText,
            _ => Theme.ElementText
        };

        protected Color SolveElementTextColor()
        {
            if (Style.TryGetValue("LFol", out var colorStr) && colorStr != "-1")
                return ColorByStyle(colorStr);
            return ElementTextColorByType;
        }

        /// <summary>
        /// Takes the pen width from LWth, or 1 when the key is absent; a non-integer value throws.
        /// </summary>
        protected int SolveElementStyleWidth()
        {
            if (Style.TryGetValue("LWth", out var lwth))
                return int.Parse(lwth);
            return 1;
        }

        /// <summary>
        /// Negates the stored Top to get y, and uses Top minus Bottom as the height. For example,
        /// Left 10, Right 110, Top -20, Bottom -80 gives x 10, y 20, width 100, height 60.
        /// </summary>
        public Rectangle Contour => new(
            DiagramObject.Left,
            -DiagramObject.Top,
            DiagramObject.Right - DiagramObject.Left,
            -DiagramObject.Bottom + DiagramObject.Top);

        /// <summary>
        /// Integer centre of Contour; the example above gives (60, 50). DiagramRelCanvas reads its
        /// X for connector ends.
        /// </summary>
        public virtual Point Middle => new(
            Contour.Left + Contour.Width / 2,
            Contour.Top + Contour.Height / 2);

        public (Rectangle Rectangle, EntArchElement? Element) Zone => (Contour, DiagramObject.Element);

        public virtual void RenderIcon()
        {
        }

        /// <summary>
        /// Loads the values resolved in the constructor into the current drawing state; subclasses
        /// call this first and then override what they need.
        /// </summary>
        public virtual void Render()
        {
            FillColor = ElementFillColor;
            LineColor = ElementLineColor;
            TextColor = ElementTextColor;
            PenWidth = ElementStyleWidth;
        }

        public override string ToString() => $"DOC:<{DiagramObject}>";

        protected Rectangle Margin { get; set; }

        /// <summary>
        /// Draws with the current fill, line colour, opacities and pen width; round is passed to
        /// the drawer unchanged.
        /// </summary>
        protected void RenderRectangle(Rectangle rect, int round = 0)
        {
            Drawer.Rect(
                rect,
                round,
                new()
                {
                    Fill = FillColor,
                    FillOpacity = FillOpacity,
                    Stroke = LineColor,
                    StrokeOpacity = PenOpacity,
                    StrokeWidth = PenWidth
                });
        }

        protected void RenderEllipse(Rectangle rect, int round = 0)
        {
            Drawer.Ellipse(
                rect,
                round,
                new()
                {
                    Fill = FillColor,
                    FillOpacity = FillOpacity,
                    Stroke = LineColor,
                    StrokeOpacity = PenOpacity,
                    StrokeWidth = PenWidth,
                    StrokeDasharray = Dash ? "6,3" : ""
                });
        }

        protected void RenderDiamond(Rectangle rect, int round = 0)
        {
            Drawer.Diamond(
                rect,
                new()
                {
                    Fill = FillColor,
                    FillOpacity = FillOpacity,
                    Stroke = LineColor,
                    StrokeOpacity = PenOpacity,
                    StrokeWidth = PenWidth
                });
        }

        /// <summary>
        /// Draws text inside the contour as one line, or as word-wrapped lines, using the current
        /// alignment, margin, font flags and text colour. Blank or null text draws nothing and
        /// leaves Row as it is.
        /// </summary>
        private void RenderPrintInternal(string text, bool lineEnd, bool wrap)
        {
            if (string.IsNullOrWhiteSpace(text))
                return;

            // Font size 10 gives a line height of 12; the cast truncates, so size 11 gives 13.
            var lineHeight = (int)(FontSize * 1.2);

            var texts = new List<string> { text };

            if (wrap)
            {
                texts.Clear();
                // Width is the contour minus the left and right margins. Height is the contour's
                // height less the bottom margin and Row, so earlier lines shrink the room left.
                var limit = new Size(Contour.Right - Contour.Left - Margin.Left - Margin.Right, Contour.Height - Margin.Bottom - Row);
                // Splits on single spaces only, so a run of spaces yields empty words, and each
                // adds one extra space.
                var splitted = text.Split(' ');
                var line = "";
                var usedHeight = 0;
                foreach (var item in splitted)
                {
                    // Greedy fill: the line is flushed when the next word would pass the width as
                    // measured by TextLength. The non-empty check gives a word wider than the
                    // limit a line of its own.
                    if (line != "" && (line + item).TextLength() > limit.Width)
                    {
                        line = line.TrimEnd(' ');
                        texts.Add(line);
                        line = "";
                        usedHeight += lineHeight;
                        // Once the stacked lines exceed the height left, the current word and all
                        // later ones are dropped; the line just flushed is kept.
                        if (usedHeight > limit.Height)
                        {
                            break;
                        }
                    }
                    line += item + " ";
                }
                // Adds the last partial line, which the loop never flushes; after a break, line is
                // empty and nothing is added.
                if (line != "")
                {
                    line = line.TrimEnd(' ');
                    texts.Add(line);
                }
            }

            foreach (var item in texts)
            {
                var tl = item.TextLength();
                // Center offsets x by (width - text length - right margin) / 2, so width 100, text
                // 40 and margin 0 give 30. Left uses only the left margin, Right only the right
                // margin, and any other value throws.
                var x = HorizAlign switch
                {
                    HorizontalAlign.Left => new Rectangle(Contour.Left + Margin.Left, 0, tl, 0),
                    HorizontalAlign.Center => new Rectangle(Contour.Left + (Contour.Width - tl - Margin.Right) / 2, 0, tl, 0),
                    HorizontalAlign.Right => new Rectangle(Contour.Left + (Contour.Width - tl - Margin.Right), 0, tl, 0),
                    _ => throw new NotImplementedException()
                };

                // None places each line Row below the top margin, so lines stack. Top and Center
                // ignore Row, so every line lands at the same y; Center puts it at (height - line
                // height) / 2.
                var y = VerticAlign switch
                {
                    VerticalAlign.None => new Rectangle(0, Contour.Top + Margin.Top + Row, 0, lineHeight),
                    VerticalAlign.Top => new Rectangle(0, Contour.Top + Margin.Top, 0, lineHeight),
                    VerticalAlign.Center => new Rectangle(0, Contour.Top + (Contour.Height - lineHeight) / 2, 0, lineHeight),
                    _ => throw new NotImplementedException()
                };

                var rect = new Rectangle(x.Left, y.Top, x.Width, y.Height);

                StyleFont font = new()
                {
                    FontStyle = FontStyle.HasFlag(System.Drawing.FontStyle.Italic) ? "italic" : "normal",
                    FontWeight = FontStyle.HasFlag(System.Drawing.FontStyle.Bold) ? "bold" : "normal",
                    FontUnderline = FontStyle.HasFlag(System.Drawing.FontStyle.Underline),
                    Fill = TextColor
                };

                Drawer.Text(
                    rect,
                    item,
                    font);

                // Plain RenderPrint leaves Row unchanged, so with VerticalAlign.None the next
                // print lands on the same line.
                if (lineEnd | wrap)
                    Row += lineHeight + 1;
            }

        }

        protected void RenderPrint(string text) => RenderPrintInternal(text, false, false);
        protected void RenderPrintLine(string text) => RenderPrintInternal(text, true, false);
        protected void RenderPrintWrapped(string text) => RenderPrintInternal(text, true, true);


        /// <summary>
        /// Converts percentages of Frame's size to pixels, truncating: 33 of a 50-wide frame gives
        /// 16.
        /// </summary>
        private Size ProcToPix(Size proc)
        {
            return new Size(
                proc.Width * Frame.Width / 100,
                proc.Height * Frame.Height / 100);
        }

        /// <summary>
        /// Draws a segment from PositionPresent to (x, y), both in percent of Frame, stroked with
        /// the text colour.
        /// </summary>
        public void _ShapeLineTo(int x, int y)
        {
            Drawer.Path([
                Frame.Location + ProcToPix(PositionPresent),
                Frame.Location + ProcToPix(new(x, y))
            ], new()
            {
                Fill = FillColor,
                FillOpacity = FillOpacity,
                Stroke = TextColor,
                StrokeOpacity = PenOpacity,
                StrokeWidth = PenWidth,
                StrokeLineCap = "round",
                StrokeLineJoin = "bevel"
            });
        }

        /// <summary>
        /// Corners are in percent of Frame. For example, (10,10) to (60,30) on a 200 by 100 frame
        /// gives a 100 by 20 rectangle at Frame's location plus (20, 10).
        /// </summary>
        public void _ShapeRectangle(int x1, int y1, int x2, int y2)
        {
            Drawer.Rect(
                new(
                    Frame.Location + ProcToPix(new(x1, y1)),
                    ProcToPix(new(x2 - x1, y2 - y1))),
                0,
                new()
                {
                    Fill = FillColor,
                    FillOpacity = FillOpacity,
                    Stroke = TextColor,
                    StrokeOpacity = PenOpacity,
                    StrokeWidth = PenWidth,
                    StrokeLineCap = "round",
                    StrokeLineJoin = "bevel"
                });
        }

        /// <summary>
        /// Draws a horizontal rule Row below the contour's top, inset by the left and right
        /// margins. It always uses width 1 and full opacity, whatever the pen state.
        /// </summary>
        public void BreakLine()
        {
            Drawer.Path([
                Contour.Location + new Size(Margin.Left, Row),
                Contour.Location + new Size(-Margin.Right, Row) + new Size(Contour.Width, 0)
            ], new()
            {
                Fill = Color.Black,
                Stroke = LineColor,
                StrokeOpacity = 100,
                StrokeWidth = 1,
            });
        }
    }
}
