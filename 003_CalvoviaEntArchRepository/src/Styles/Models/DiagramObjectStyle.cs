/*
 * Typed view of a diagram object's style string: StyleConvertor fills each flag from its attribute
 * key, and DUID from its own name.
 */
namespace Calvovia.EntArch.Repository.Styles.Models
{
    public class DiagramObjectStyle
    {
        public string DUID { get; set; } = string.Empty;

        [StyleDictionaryKey("VPartition")]
        public bool IsVerticalPartition { get; set; } = false;

        [StyleDictionaryKey("Dockable")]
        public bool IsDockable { get; set; } = false;

        [StyleDictionaryKey("HideIcon")]
        public bool IsIconHidden { get; set; } = false;
    }
}
