/*
 * Adapts lower-case shape-script calls to the drawing methods of ShapeScript, in two modes chosen
 * by the ShapeCanvas field. When it is null, the lower-case calls draw at once. When it holds a
 * canvas, the capitalised calls and some lower-case ones append steps to it, and AddSubShape nests
 * child canvases with a layout position. CanvasRender later walks that tree: it sets the origin
 * and default size to an area, replays each recorded step through the immediate methods, then
 * splits the area among the child canvases by the parent's layout type and recurses. _DefSize is
 * also shared, since addsubshape with percentages scales it for a named shape method and then puts
 * it back.
 */
using System.Drawing;
using System.Reflection;
using Calvovia.EntArch.Canvas.EntArch.Wrappers;
using Calvovia.EntArch.Canvas.Drawer;
using Calvovia.EntArch.Canvas.Shape;
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Repository.Entity.Diagram;

namespace Calvovia.EntArch.Canvas.MDG;

public class MdgObject : ShapeScript
{
	public bool noshadow;
	public string fixedAspectRatio;
	public string layouttype;
	public string h_align;
	public string v_align;
	public int preferredHeight;
	public int preferredWidth;
	public int preferredheight;
	public int preferredwidth;
	public bool scalable;
	public string orientation;

	public bool rotatable;

	public int endpointx;
	public int endpointy;

	/// <summary>
	/// The size last passed to defsize. _ShrinkDefSize treats it as 100 percent, and
	/// addsubshape(string, x, y) restores it afterwards.
	/// </summary>
	private Size _DefSize;


	public Size _ActualPosition { get; set; }

	/// <summary>
	/// Scales by percent, multiplying before the integer division: with _DefSize 200x100, (50, 30)
	/// gives 100x30, and 33 percent of 10 gives 3, not 3.3.
	/// </summary>
	private Size _ShrinkDefSize(Size size)
	{
		return new Size(size.Width * _DefSize.Width / 100, size.Height * _DefSize.Height / 100);
	}

	public bool hastag(string tag, string val)
	{
		return ShapeHasTag(tag, val);
	}

	/// <summary>
	/// Another casing of hastag, so scripts written with any casing reach the same tag check.
	/// </summary>
	public bool hasTag(string tag, string def)
	{
		return hastag(tag, def);
	}

	public bool HasTag(string tag, string def)
	{
		return hastag(tag, def);
	}

	/// <summary>
	/// A missing key matches only an empty default, so when x is absent hasproperty("x", "") is
	/// true and hasproperty("x", "a") is false. A present value must equal def exactly, case
	/// included.
	/// </summary>
	public bool hasproperty(string tag, string def)
	{
		return Properties.ContainsKey(tag) ? Properties[tag] == def : def == "";
	}

	public bool HasProperty(string tag, string def)
	{
		return hasproperty(tag, def);
	}

	/// <summary>
	/// While a ShapeCanvas is recorded, style, arc and curve steps are recorded too, so they act in
	/// their order on replay; otherwise they act at once.
	/// </summary>
	public void setlinestyle(string linestyle)
	{
		if (ShapeCanvas != null) ShapeCanvas.CanvasDraws.Add(new CanvasDrawSetLineStyle(linestyle));
		else ShapeSetLineStyle(linestyle);
	}

	/// <summary>
	/// Recorded or applied at once, following the same split as setlinestyle.
	/// </summary>
	public void setpenwidth(int width)
	{
		if (ShapeCanvas != null) ShapeCanvas.CanvasDraws.Add(new CanvasDrawSetPenWidth(width));
		else ShapeSetPenWidth(width);
	}

	/// <summary>
	/// Applies at once even while a canvas is being recorded, so it is not replayed in order with
	/// the recorded steps.
	/// </summary>
	public void SetPenWidth(int width)
	{
		ShapeSetPenWidth(width);
	}

	/// <summary>
	/// Reports a fixed pen size of 1 whatever the user setting.
	/// </summary>
	public int getuserpensize()
	{
		return 1;
	}

	public Color getuserbordercolor()
	{
		return ShapeGetUserBorderColor();
	}

	public Color getuserfillcolor()
	{
		return ShapeGetUserFillColor();
	}

	/// <summary>
	/// Keeps the size in _DefSize as well as passing it on, so percentage sub-shapes can scale from
	/// it and restore it.
	/// </summary>
	public void defsize(int width, int height)
	{
		_DefSize = new Size(width, height);
		ShapeDefSize(width, height);
	}

	public void setOrigin(string corner, int x, int y)
	{
		ShapeSetOrigin(corner, x, y);
	}

	/// <summary>
	/// Drawn as a round rectangle with both corner values zero.
	/// </summary>
	public void rectangle(int x, int y, int width, int height)
	{
		ShapeRoundRect(x, y, width, height, 0, 0);
	}

	public void setfixedregion(int x, int y, int width, int height)
	{
	}

	public void roundrect(int x, int y, int width, int height, int a, int b)
	{
		ShapeRoundRect(x, y, width, height, a, b);
	}

	public void ellipse(int x, int y, int width, int height)
	{
		ShapeEllipse(x, y, width, height);
	}

	public void startpath()
	{
		ShapeStartPath();
	}

	public void endpath()
	{
		ShapeEndPath();
	}

	public void fillpath()
	{
		ShapeFillPath();
	}

	public void moveto(int x, int y)
	{
		ShapeMoveTo(x, y);
	}

	public void lineto(int x, int y)
	{
		ShapeLineTo(x, y);
	}

	public void fillandstrokepath()
	{
		ShapeFillAndStrokePath();
	}

	public void strokepath()
	{
		ShapeAndStrokePath();
	}

	/// <summary>
	/// Recorded or applied at once, following the same split as setlinestyle.
	/// </summary>
	public void setfillcolor(Color color)
	{
		if (ShapeCanvas != null) ShapeCanvas.CanvasDraws.Add(new CanvasDrawSetFillColor(color));
		else ShapeSetFillColor(color);
	}

	/// <summary>
	/// Color.FromArgb gives an opaque colour and throws ArgumentException when a component is
	/// outside 0 to 255.
	/// </summary>
	public void setfillcolor(int r, int g, int b)
	{
		setfillcolor(Color.FromArgb(r, g, b));
	}

	/// <summary>
	/// Always applied at once, even while a canvas is being recorded.
	/// </summary>
	public void setpencolor(Color color)
	{
		ShapeSetPenColor(color);
	}

	public void polygon(int a, int b, int c, int d, int e)
	{
		// Centre (a, b), c sides, the first corner d degrees from the east, radius e.
		ShapePolygon(a, b, c, d, e);
	}

	public void PolyBezierTo(int a, int b, int c, int d, int e, int f)
	{
		if (ShapeCanvas != null) ShapeCanvas.CanvasDraws.Add(new CanvasDrawBezierTo(a, b, c, d, e, f));
		else ShapeBezierTo(a, b, c, d, e, f);
	}

	public void polybezierto(int a, int b, int c, int d, int e, int f)
	{
		PolyBezierTo(a, b, c, d, e, f);
	}

	/// <summary>
	/// Unlike polybezierto, this always draws at once and is never recorded.
	/// </summary>
	public void bezierto(int a, int b, int c, int d, int e, int f)
	{
		ShapeBezierTo(a, b, c, d, e, f);
	}

	public void arcto(int a, int b, int c, int d, int e, int f, int g, int h)
	{
	}

	public void arc(int a, int b, int c, int d, int e, int f, int g, int h)
	{
		if (ShapeCanvas != null) ShapeCanvas.CanvasDraws.Add(new CanvasDrawArc(a, b, c, d, e, f, g, h));
		else ShapeArc(a, b, c, d, e, f, g, h);
	}

	public void setorigin(string dir, int x, int y)
	{
		ShapeSetOrigin(dir, x, y);
	}

	public void print(string msg)
	{
		println(msg);
	}

	/// <summary>
	/// Both placeholders are replaced before printing. The element must be an EntArchTreeEntity, or
	/// the cast throws InvalidCastException. A null name or classifier removes its placeholder, as
	/// string.Replace does with a null replacement.
	/// </summary>
	public void println(string msg)
	{
		msg = msg.Replace("#NAME#", ((EntArchTreeEntity)DiagramObject.Element).Name);
		msg = msg.Replace("#CLASSIFIER#", DiagramObject.Element.ClassifierName);
		ShapePrintLine(msg);
	}

	/// <summary>
	/// Recorded like the other capitalised steps, so the text is drawn over the outline, in the
	/// area its canvas is given.
	/// </summary>
	public void Printwrapped(string msg)
	{
		// Needs a recording canvas: the null-forgiving operator only silences the warning, so a
		// null ShapeCanvas throws NullReferenceException.
		ShapeCanvas!.CanvasDraws.Add(new CanvasDrawPrintWrapped(msg));
	}

	public void DrawComposedDiagram()
	{
	}

	public Rectangle Position { get; }

	public void addsubshape(Action shape, string pos)
	{
		// While a ShapeCanvas is recorded, the sub-shape records into a child canvas at pos, as
		// AddSubShape; otherwise it draws at once. Restores the current canvas afterwards, so a
		// sub-shape that changes ShapeCanvas does not leak that change to the caller.
		var save = ShapeCanvas;
		if (save != null) AddSubShape(shape, pos);
		else shape();
		ShapeCanvas = save;
	}

	/// <summary>
	/// Runs the shape method of that name, drawing in x by y percent of this shape from its origin.
	/// </summary>
	public void addsubshape(string shape, int x, int y)
	{
		// For example, with _DefSize 200x100, addsubshape("shape_label", 50, 20) sets the size to
		// 100x20, runs shape_label, then sets 200x100 again.
		var save = _DefSize;
		var size = _ShrinkDefSize(new Size(x, y));
		defsize(size.Width, size.Height);
		// The method is looked up by exact, case-sensitive name, public or not, and invoked with
		// no arguments, so it must take none. An unknown name yields null and throws
		// NullReferenceException, and an overloaded name throws AmbiguousMatchException.
		GetType().GetMethod(shape, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)!.Invoke(this, null);
		defsize(save.Width, save.Height);
	}

	public void addsubshape(string shape, int x, int y, int w, int h)
	{
	}

	public void addsubshape(string shape, string pos)
	{
	}

	public void addsubshape(string shape)
	{
	}

	// wrappers
	public void addSubShape(string shape)
	{
		addsubshape(shape);
	}
	// defaults
	
	public virtual void shape_main()
	{
	}

	/// <summary>
	/// This and the other empty virtual shape methods are defaults that a derived shape overrides
	/// for the parts it draws. As public instance methods they can be named in addsubshape(string,
	/// x, y).
	/// </summary>
	public virtual void shape_label()
	{
	}

	public virtual void shape_target()
	{
	}

	public virtual void Shape_Source()
	{
	}

	public virtual void shape_Source()
	{
	}

	public virtual void shape_source()
	{
	}

	public virtual void shape_MiddleBottomLabel()
	{
	}
	
	protected Dictionary<string, string> Tags = new();
	protected Dictionary<string, string> Properties = new();
	
	/// <summary>
	/// Null means immediate drawing. Otherwise it is the canvas that recorded steps and
	/// sub-canvases go into, swapped to a child by AddSubShape while its callback runs.
	/// </summary>
	public ShapeCanvas? ShapeCanvas = null;

	public MdgObject(EntArchDiagramObject diagramObject, IDrawer drawer, Theme theme,
		DiagramCanvas diagramCanvas) : base(diagramObject, drawer, theme, diagramCanvas)
	{
	}

	/// <summary>
	/// Recurses over the canvas tree. Any step type not matched in the switch below throws
	/// NotImplementedException, so each CanvasDraw type that can be recorded needs a case here.
	/// </summary>
	public void CanvasRender(ShapeCanvas shapeCanvas, Rectangle canvasArea)
	{
		#pragma warning disable CA1416 // Validate platform compatibility

		System.Diagnostics.Debug.WriteLine(canvasArea.ToString());
		// Specify the origin offset for the diagram object
		Origin = new Size(canvasArea.Location);

		// Specify the default width and height
		DefSize(canvasArea.Width, canvasArea.Height);

		
		// Steps replay in the order they were recorded, each through the immediate drawing
		// methods, after Origin and the default size have been set to canvasArea.
		foreach (CanvasDraw step in shapeCanvas.CanvasDraws)
		{
			switch (step)
			{
				// ReSharper disable once PatternIsRedundant
				case CanvasDrawStartPath startPath:
					startpath();
					break;
				// ReSharper disable once PatternIsRedundant
				case CanvasDrawEndPath endPath:
					endpath();
					break;
				// ReSharper disable once PatternIsRedundant
				case CanvasDrawFillAndStrokePath fillAndStrokePath:
					fillandstrokepath();
					break;
				// ReSharper disable once PatternIsRedundant
				case CanvasDrawFillPath fillPath:
					fillpath();
					break;
				// ReSharper disable once PatternIsRedundant
				case CanvasDrawStrokePath strokePath:
					strokepath();
					break;
				// ReSharper disable once PatternIsRedundant
				case CanvasDrawMoveTo loc:
					moveto(loc.X, loc.Y);
					break;
				// ReSharper disable once PatternIsRedundant
				case CanvasDrawLineTo loc:
					lineto(loc.X, loc.Y);
					break;
				// ReSharper disable once PatternIsRedundant
				case CanvasDrawRectangle CD:
					// Recorded as corners but drawn as a size: Left 10 and Right 60 give width 50.
					rectangle(CD.Left, CD.Top, CD.Right - CD.Left, CD.Bottom - CD.Top);
					break;
				case CanvasDrawPrintWrapped print:
					// The wrapped lines start at the top of this canvas's area, aligned as it is.
					Row = canvasArea.Top - Contour.Top;
					// Only Left stays left; Center and Right both centre the text.
					HorizAlign = shapeCanvas.HorizontalAlign == ShapeHorizontalAlign.Left ? EntArch.Types.HorizontalAlign.Left : EntArch.Types.HorizontalAlign.Center;
					RenderPrintWrapped(print.Text.Replace("#NAME#", ((EntArchTreeEntity)DiagramObject.Element).Name));
					break;
				// ReSharper disable once PatternIsRedundant
				case CanvasDrawRoundRect CD:
					// The recorded A and B are halved before drawing, so 20 and 10 become 10 and
					// 5.
					roundrect(CD.Left, CD.Top, CD.Right - CD.Left, CD.Bottom - CD.Top, CD.A / 2, CD.B / 2);
					break;
				case CanvasDrawSetFillColor fill:
					ShapeSetFillColor(fill.Color);
					break;
				case CanvasDrawSetPenWidth pen:
					ShapeSetPenWidth(pen.Width);
					break;
				case CanvasDrawSetLineStyle line:
					ShapeSetLineStyle(line.LineStyle);
					break;
				case CanvasDrawArc CD:
					// Unlike Rectangle and RoundRect, the arc's corners are passed on as recorded,
					// not turned into width and height.
					ShapeArc(CD.Left, CD.Top, CD.Right, CD.Bottom, CD.X1, CD.Y1, CD.X2, CD.Y2);
					break;
				case CanvasDrawBezierTo CD:
					ShapeBezierTo(CD.Cx, CD.Cy, CD.Dx, CD.Dy, CD.X, CD.Y);
					break;
				default:
					throw new NotImplementedException();
			}
		}

		// Children are laid out only after this canvas's own steps, so they draw over it. None and
		// TopDown place no children.
		switch (shapeCanvas.LayoutType)
		{
			case ShapeLayoutType.None:
				break;

			// Each child takes a band off the area still free, in the order the children were
			// added. In 0,0,200x100, a North child of preferred height 20 gets 0,0,200x20 and
			// leaves 0,20,200x80; a West child of width 30 then gets 0,20,30x80 and leaves
			// 30,20,170x80. A Center child takes whatever is free when its turn comes, and a child
			// with position None is not drawn.
			case ShapeLayoutType.Border:
				foreach (ShapeCanvas subCanvas in shapeCanvas.ShapeCanvases)
				{
					var subCanvasArea = canvasArea;

					switch (subCanvas.LayoutPosition)
					{
						case ShapeLayoutPosition.None:
							break;
						case ShapeLayoutPosition.North:
							subCanvasArea.Height = subCanvas.PreferredHeight;
							CanvasRender(subCanvas, subCanvasArea);
							canvasArea.Y += subCanvasArea.Height;
							canvasArea.Height -= subCanvasArea.Height;
							break;
						case ShapeLayoutPosition.West:
							subCanvasArea.Width = subCanvas.PreferredWidth;
							CanvasRender(subCanvas, subCanvasArea);
							canvasArea.X += subCanvasArea.Width;
							canvasArea.Width -= subCanvasArea.Width;
							break;
						case ShapeLayoutPosition.East:
							subCanvasArea.Width = subCanvas.PreferredWidth;
							// East and South keep the free area's X or Y and only shrink its width
							// or height.
							subCanvasArea.X = canvasArea.Right - subCanvasArea.Width;
							CanvasRender(subCanvas, subCanvasArea);
							canvasArea.Width -= subCanvasArea.Width;
							break;
						case ShapeLayoutPosition.South:
							subCanvasArea.Height = subCanvas.PreferredHeight;
							subCanvasArea.Y = canvasArea.Bottom - subCanvasArea.Height;
							CanvasRender(subCanvas, subCanvasArea);
							canvasArea.Height -= subCanvasArea.Height;
							break;
						case ShapeLayoutPosition.Center:
							CanvasRender(subCanvas, subCanvasArea);
							break;
					}
				}

				break;

			case ShapeLayoutType.TopDown:

				break;

			case ShapeLayoutType.LeftRight:
			{
				// Enumerable.Max throws InvalidOperationException when there are no children, so a
				// LeftRight canvas needs at least one.
				var totalWidth = shapeCanvas.ShapeCanvases.Sum(x => x.PreferredWidth);
				var totalHeight = shapeCanvas.ShapeCanvases.Max(x => x.PreferredHeight);

				// The row is aligned inside the area: children of widths 40 and 60 and heights 20
				// and 30, centred in 0,0,200x100, give a 100x30 row at 50,35.
				if (shapeCanvas.VerticalAlign == ShapeVerticalAlign.Top) canvasArea.Height = totalHeight;
				if (shapeCanvas.VerticalAlign == ShapeVerticalAlign.Bottom)
				{
					canvasArea.Y = canvasArea.Bottom - totalHeight;
					canvasArea.Height = totalHeight;
				}
				if (shapeCanvas.VerticalAlign == ShapeVerticalAlign.Center)
				{
					canvasArea.Y = canvasArea.Top + (canvasArea.Height - totalHeight) / 2;
					canvasArea.Height = totalHeight;
				}


				if (shapeCanvas.HorizontalAlign == ShapeHorizontalAlign.Left) canvasArea.Width = totalWidth;
				if (shapeCanvas.HorizontalAlign == ShapeHorizontalAlign.Right)
					canvasArea.X = canvasArea.Right - totalWidth;
				if (shapeCanvas.HorizontalAlign == ShapeHorizontalAlign.Center)
				{
					canvasArea.X = canvasArea.Left + (canvasArea.Width - totalWidth) / 2;
					canvasArea.Width = totalWidth;
				}

				// Children sit side by side from the row's left edge, each as wide as its
				// preferred width and as tall as the area. In the example above they start at x 50
				// and 90.
				var subCanvasArea = canvasArea;
				foreach (ShapeCanvas subCanvas in shapeCanvas.ShapeCanvases)
				{
					subCanvasArea.Width = subCanvas.PreferredWidth;
					CanvasRender(subCanvas, subCanvasArea);
					subCanvasArea.X += subCanvas.PreferredWidth;
				}

				break;
			}
		}
	}


	#region Shape shape
	public void LayoutType(string type)
	{
		// Matching ignores case, an unknown name throws NotImplementedException, and ShapeCanvas
		// must be set.
		ShapeCanvas!.LayoutType = type.ToLower() switch
		{
			"border" => ShapeLayoutType.Border,

			"leftright" => ShapeLayoutType.LeftRight,

			"topdown" => ShapeLayoutType.TopDown,

			_ => throw new NotImplementedException()
		};
	}

	public void HorizontalAlign(string type)
	{
		ShapeCanvas!.HorizontalAlign = type.ToLower() switch
		{
			"center" => ShapeHorizontalAlign.Center,
			"left" => ShapeHorizontalAlign.Left,
			"right" => ShapeHorizontalAlign.Right,
			_ => throw new NotImplementedException()
		};
	}

	public void VerticalAlign(string type)
	{
		ShapeCanvas!.VerticalAlign = type.ToLower() switch
		{
			"center" => ShapeVerticalAlign.Center,
			"top" => ShapeVerticalAlign.Top,
			"bottom" => ShapeVerticalAlign.Bottom,
			_ => throw new NotImplementedException()
		};
	}
	#endregion

	#region ScriptShape functions

	/// <summary>
	/// Makes a new child canvas current while shape runs, so the steps and sizes it records land in
	/// the child. The child is added to the parent before shape runs, which keeps children in call
	/// order, the order Border layout depends on. Needs a current canvas, and an unknown position
	/// code throws before anything changes.
	/// </summary>
	public void AddSubShape(Action shape, string position)
	{
		var save = ShapeCanvas;

		ShapeCanvas newCanvas = new();

		// Codes are matched ignoring case: n, w, e, s, center, or empty for None.
		newCanvas.LayoutPosition = position.ToLower() switch
		{
			"" => ShapeLayoutPosition.None,
			"n" => ShapeLayoutPosition.North,
			"w" => ShapeLayoutPosition.West,
			"e" => ShapeLayoutPosition.East,
			"s" => ShapeLayoutPosition.South,
			"center" => ShapeLayoutPosition.Center,
			_ => throw new NotImplementedException()
		};

		ShapeCanvas = newCanvas;
		save!.ShapeCanvases.Add(ShapeCanvas);

		shape();

		ShapeCanvas = save;
	}

	public void DefSize(int width, int height)
	{
		defsize(width, height);
	}

	/// <summary>
	/// Sets the current canvas's preferred width, which LeftRight layout and West and East in
	/// Border layout read. Called inside an AddSubShape callback, it sizes that child.
	/// </summary>
	public void PreferredWidth(int width)
	{
		ShapeCanvas!.PreferredWidth = width;
	}

	public void PreferredHeight(int height)
	{
		ShapeCanvas!.PreferredHeight = height;
	}
	
	#endregion
	
	#region Canvas functions

	/// <summary>
	/// The capitalised calls in this region only record into the current canvas and need one, or
	/// they throw NullReferenceException.
	/// </summary>
	public void StartPath()
	{
		ShapeCanvas!.CanvasDraws.Add(new CanvasDrawStartPath());
	}

	public void EndPath()
	{
		ShapeCanvas!.CanvasDraws.Add(new CanvasDrawEndPath());
	}

	public void FillAndStrokePath()
	{
		ShapeCanvas!.CanvasDraws.Add(new CanvasDrawFillAndStrokePath());
	}

	public void FillPath()
	{
		ShapeCanvas!.CanvasDraws.Add(new CanvasDrawFillPath());
	}

	public void StrokePath()
	{
		ShapeCanvas!.CanvasDraws.Add(new CanvasDrawStrokePath());
	}

	public void MoveTo(int x, int y)
	{
		ShapeCanvas!.CanvasDraws.Add(new CanvasDrawMoveTo(x, y));
	}

	public void LineTo(int x, int y)
	{
		ShapeCanvas!.CanvasDraws.Add(new CanvasDrawLineTo(x, y));
	}

	/// <summary>
	/// Takes the right and bottom edges, not width and height; CanvasRender converts them on
	/// replay.
	/// </summary>
	public void Rectangle(int left, int top, int right, int bottom)
	{
		ShapeCanvas!.CanvasDraws.Add(new CanvasDrawRectangle(left, top, right, bottom));
	}

	public void RoundRect(int left, int top, int right, int bottom, int a, int b)
	{
		ShapeCanvas!.CanvasDraws.Add(new CanvasDrawRoundRect(left, top, right, bottom, a, b));
	}

	#endregion
}
