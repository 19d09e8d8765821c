/*
 * Holds the settings that SvgDrawer turns into SVG presentation text: StyleFont for text elements
 * and StyleGroup for the g element that wraps each shape. Colours become HTML colour strings.
 * Opacities are kept as whole percentages and become fractions with two decimals in invariant
 * culture, so the markup does not depend on the current culture's decimal separator. Each ToString
 * yields attribute text that is placed directly inside a tag.
 */
using System.Drawing;
using System.Globalization;

namespace Calvovia.EntArch.Canvas.Svg
{
    public class Style
    {
    }

    public class StyleFont : Style
    {
        public string FontFamily = "Calibri";
        public string FontWeight = "0";
        public string FontStyle = "normal";
        /// <summary>
        /// SvgDrawer.Text turns this back into an integer by trimming trailing x and p characters,
        /// so it must be a whole number of px; 10px gives 10.
        /// </summary>
        public string FontSize = "10px";

        public bool FontUnderline = false;
        /// <summary>
        /// This is a separate attribute placed before style, or an empty string when the text is
        /// not underlined.
        /// </summary>
        public string FontDecoration => FontUnderline ? @"text-decoration=""underline""" : "";

        public Color Fill = Color.Black;
        public string FillHexStr => ColorTranslator.ToHtml(Fill);

        public int FillOpacity = 100;
        /// <summary>
        /// 100 gives 1.00 and 45 gives 0.45; values outside 0 to 100 are written unchanged, e.g.
        /// 150 gives 1.50.
        /// </summary>
        public string FillOpacityStr => (FillOpacity / 100f).ToString("F2", CultureInfo.InvariantCulture);

        public Color Stroke = Color.Black;
        public string StrokeHexStr => ColorTranslator.ToHtml(Stroke);

        public int StrokeOpacity = 0;
        public string StrokeOpacityStr => (StrokeOpacity / 100f).ToString("F2", CultureInfo.InvariantCulture);

        public int StrokeWidth = 0;

        public override string ToString() =>
            $@"{FontDecoration} style=""font-family:{FontFamily}; font-weight:{FontWeight}; font-style:{FontStyle}; font-size:{FontSize}; fill:{FillHexStr}; fill-opacity:{FillOpacityStr}; stroke:{StrokeHexStr}; stroke-opacity:{StrokeOpacityStr}; stroke-width:{StrokeWidth}; white-space: pre;""";
    }
    public class StyleGroup : Style
    {
        public Color Fill = Color.White;
        public string FillHexStr => ColorTranslator.ToHtml(Fill);

        public int FillOpacity = 100;
        public string FillOpacityStr => (FillOpacity / 100f).ToString("F2", CultureInfo.InvariantCulture);

        public Color Stroke = Color.Black;
        public string StrokeHexStr => ColorTranslator.ToHtml(Stroke);

        public int StrokeOpacity = 0;
        public string StrokeOpacityStr => (StrokeOpacity / 100f).ToString("F2", CultureInfo.InvariantCulture);

        public int StrokeWidth = 0;
        public string StrokeLineCap = "butt";
        public string StrokeLineJoin = "miter";
        public string StrokeDasharray = "";
        /// <summary>
        /// Added after the style attribute with its own leading space, or left out when empty; the
        /// dash text is copied as given.
        /// </summary>
        public string StrokeDasharrayStr => StrokeDasharray == "" ? "" : @" stroke-dasharray=""" + StrokeDasharray + @"""";

        public override string ToString() =>
            $@"style=""fill:{FillHexStr}; fill-opacity:{FillOpacityStr}; stroke:{StrokeHexStr}; stroke-opacity:{StrokeOpacityStr}; stroke-width:{StrokeWidth}; stroke-linecap:{StrokeLineCap}; stroke-linejoin:{StrokeLineJoin}; white-space: pre;""{StrokeDasharrayStr}";
    }
}
