namespace Calvovia.EntArch.Canvas.EntArch.Types;

public enum HorizontalAlign { Left, Center, Right }

/// <summary>
/// None places text at the current Row; Top and Center ignore it.
/// </summary>
public enum VerticalAlign { None, Top, Center }
