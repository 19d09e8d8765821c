/*
 * Formats attributes and operations as "name: type" label text and estimates a string's drawn
 * width through GDI+ text measurement.
 */
using System.Drawing;
using System.Linq;

using System;
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Operation;
using System.Drawing.Text;

namespace Calvovia.EntArch.Canvas.Helpers;

public static class EntArchEntityExtensions
{
    public static string ToLabel(this EntArchAttribute attribute) => $"{attribute.Name}: {attribute.Type}";
    public static string ToLabel(this EntArchOperation operation) => $"{operation.Name}{operation.ToParams()}: {operation.Type}";
    public static string ToLabelWithoutType(this EntArchOperation operation) => $"{operation.Name}{operation.ToParams()}";
    /// <summary>
    /// Blocks on GetParametersAsync twice and joins only the parameter types, so int and string
    /// parameters give "(int, string)". With no parameters it returns an empty string, and ToLabel
    /// yields "Name: Type".
    /// </summary>
    public static string ToParams(this EntArchOperation operation) => operation.GetParametersAsync(false).Result.Any() ? $"({string.Join(", ", operation.GetParametersAsync(false).Result.Select(x => x.Type))})" : "";

    public static int TextLength(this string text)
    {
        using Bitmap bitmap = new Bitmap(1, 1);
        using Graphics graphics = Graphics.FromImage(bitmap);
        using Font font = new Font("Calibri", 10, FontStyle.Regular, GraphicsUnit.Pixel);
        // The text is measured in 10px Calibri on a 1x1 bitmap, which exists only to supply a
        // Graphics.
        SizeF textSize = graphics.MeasureString(text, font);

        // The measured width is scaled and reduced, so 58.025 becomes 55 - 3 = 52, and the cast
        // truncates.
        return (int) (textSize.Width / 1.055 - 3);
    }
}
