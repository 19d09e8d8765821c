/*
 * Holds the colour palette used to render diagrams. Each entry is a settable property whose
 * default is parsed from an HTML hex string by ColorTranslator.FromHtml when a Theme is created.
 * DiagramObjectCanvas falls back to these when an object's style gives no colour, picking the
 * entry by element type. DiagramRelCanvas strokes connectors with ConnectorLines.
 */
using System;
using System.Drawing;

namespace Calvovia.EntArch.Canvas.EntArch.Wrappers
{
    public  class Theme
    {      
        /// <summary>
        /// Fill for element types without an entry of their own, and the fill CanvasObjectAction
        /// uses in place of any style colour.
        /// </summary>
        public Color ElementFill { get; set; } = ColorTranslator.FromHtml("#FDF1D9");
        /// <summary>
        /// Line colour DiagramObjectCanvas uses for every element type when no LCol is set.
        /// </summary>
        public Color ElementLine { get; set; } = ColorTranslator.FromHtml("#9A8484");
        /// <summary>
        /// Text colour used for every element type when no LFol is set.
        /// </summary>
        public Color ElementText { get; set; } = ColorTranslator.FromHtml("#595959");
        public Color ElementShadow { get; set; } = ColorTranslator.FromHtml("#000000");
        public Color ElementAttribute { get; set; } = ColorTranslator.FromHtml("#66413F");
        public Color ElementOperation { get; set; } = ColorTranslator.FromHtml("#455633");
        public Color ElementBehaviors { get; set; } = ColorTranslator.FromHtml("#808080");
        public Color ElementNotes { get; set; } = ColorTranslator.FromHtml("#808080");
        
        public Color NoteFill { get; set; } = ColorTranslator.FromHtml("#FFFFFF");
        public Color NoteText { get; set; } = ColorTranslator.FromHtml("#3C3C3C");
        public Color NoteLine { get; set; } = ColorTranslator.FromHtml("#658A99");
        
        public Color ConstraintLine { get; set; } = ColorTranslator.FromHtml("#96768E");
        /// <summary>
        /// Stroke for the connector paths that DiagramRelCanvas.Render draws.
        /// </summary>
        public Color ConnectorLines { get; set; } = ColorTranslator.FromHtml("#69738C");
        public Color ScreenFill { get; set; } = ColorTranslator.FromHtml("#E1E1E1");
        public Color Hyperlinks { get; set; } = ColorTranslator.FromHtml("#00578C");

        public Color ElementTextWithStereotype { get; set; } = ColorTranslator.FromHtml("#000000");

        public Color Decision { get; set; } = ColorTranslator.FromHtml("#CCE2A0");
        public Color UseCase { get; set; } = ColorTranslator.FromHtml("#E5F2FE");
        
        /// <summary>
        /// Class elements take this colour when their stereotype is blank, and ClassWithStereotype
        /// otherwise.
        /// </summary>
        public Color Class { get; set; } = ColorTranslator.FromHtml("#FDFAF7");
        public Color ClassWithStereotype { get; set; } = ColorTranslator.FromHtml("#FAF1EC");
        /// <summary>
        /// Interface and RequiredInterface share a default, as do DataType and PrimitiveType; each
        /// can still be set separately.
        /// </summary>
        public Color Interface { get; set; } = ColorTranslator.FromHtml("#F1ECFA");
        public Color DataType { get; set; } = ColorTranslator.FromHtml("#FAF9E6");
        public Color Enumeration { get; set; } = ColorTranslator.FromHtml("#E8FDE3");
        public Color PrimitiveType { get; set; } = ColorTranslator.FromHtml("#FAF9E6");
        public Color Signal { get; set; } = ColorTranslator.FromHtml("#FFFFFF");        
        public Color Object { get; set; } = ColorTranslator.FromHtml("#DDF4F5");
        public Color Collaborate { get; set; } = ColorTranslator.FromHtml("#F4E9E1");
        public Color CollaborationUse { get; set; } = ColorTranslator.FromHtml("#F2FCFC");
        public Color State { get; set; } = ColorTranslator.FromHtml("#F5EDD8");
        public Color Component { get; set; } = ColorTranslator.FromHtml("#F9EAEA");
        public Color PortPart { get; set; } = ColorTranslator.FromHtml("#DAEAFC");
        public Color RequiredInterface { get; set; } = ColorTranslator.FromHtml("#F1ECFA");
        public Color Node { get; set; } = ColorTranslator.FromHtml("#CDE5F5");
        public Color DeploymentSpecification { get; set; } = ColorTranslator.FromHtml("#EDF4FB");
        public Color Artifact { get; set; } = ColorTranslator.FromHtml("#E2F3EE");
        public Color ArtifactImageStroke { get; set; } = ColorTranslator.FromHtml("#577AC1");
    }
}
