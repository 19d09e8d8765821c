/*
 * Turns a repository package into an XML string through XmlSerializer. Export builds a Package
 * object whose constructor copies the name and the flags of the package's associated element,
 * appends a fixed, ordered list of tagged values, and maps each element of the package to a Class
 * that holds only its name. The serialization attributes on Package, TaggedValue and the
 * owned-element classes decide the element and attribute names written. Loading the elements
 * blocks on an asynchronous call before serializing.
 */
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Entity._Extensions;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Calvovia.EntArch.Reconciliation.XMI
{
    public static class ExportImportXmi
    {
        public static string Export(this EntArchPackage package)
        {
            var root = new Package(package);
            var serializer = new XmlSerializer(typeof(Package));
            // A StringWriter is UTF-16, so the XML declaration written names utf-16 encoding
            // however the string is stored later.
            using (StringWriter stringWriter = new StringWriter())
            {
                serializer.Serialize(stringWriter, root);
                return stringWriter.ToString();
            }
        }
    }
    public class Package
    {
        [XmlAttribute("isRoot")] public bool IsRoot { get; set; }
        [XmlAttribute("isLeaf")] public bool IsLeaf { get; set; }
        [XmlAttribute("isAbstract")] public bool IsAbstract { get; set; }
        /// <summary>
        /// XmlSerializer leaves out attributes whose string value is null, so a null Name or
        /// Visibility simply omits that attribute.
        /// </summary>
        [XmlAttribute("name")] public string Name { get; set; } = null!;
        [XmlAttribute("visibility")] public string Visibility { get; set; } = null!;

        /// <summary>
        /// Written as a wrapper element named ModelElement.taggedValue that holds one TaggedValue
        /// element per entry.
        /// </summary>
        [XmlArray("ModelElement.taggedValue")]
        [XmlArrayItem(typeof(TaggedValue))]
        public List<TaggedValue> TaggedValues { get; set; } = null!;

        /// <summary>
        /// Each item is written as a Class or Comment element according to its runtime type; these
        /// attributes let the serializer accept those subclasses here.
        /// </summary>
        [XmlArray("Namespace.ownedElement")]
        [XmlArrayItem(typeof(Class))]
        [XmlArrayItem(typeof(Comment))]
        public List<OwnedElement> OwnedElement { get; set; } = null!;
        
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the type.
        /// </summary>
        public Package()
        {
        }

        public Package(EntArchPackage package)
        {
            Name = package.Name;
            // With no associated element, the three flags fall back to false and visibility to an
            // empty string.
            IsRoot = package.AssociatedElement?.IsRoot ?? false;
            IsLeaf = package.AssociatedElement?.IsLeaf ?? false;
            IsAbstract = package.AssociatedElement?.Abstract ?? false;
            Visibility = package.AssociatedElement?.Visibility.ToName() ?? string.Empty;
                
            // Tags are added in a fixed order, which is also the order they appear in the output.
            TaggedValues = new List<TaggedValue>();
            // The parent tag always carries this bare prefix with nothing appended.
            TaggedValues.Add(new TaggedValue()
            {
                Tag = "parent",
                Value = "EAPK_"
            });
            // Non-string values are written with their default ToString, so their text follows
            // that method's formatting.
            TaggedValues.Add(new TaggedValue()
            {
                Tag = "created",
                Value = package.Created.ToString()
            });
            TaggedValues.Add(new TaggedValue()
            {
                Tag = "modified",
                Value = package.Modified.ToString()
            });
            TaggedValues.Add(new TaggedValue()
            {
                Tag = "iscontrolled",
                Value = package.IsControlled.ToString()
            });
            TaggedValues.Add(new TaggedValue()
            {
                Tag = "isnamespace",
                Value = package.IsNamespace.ToString()
            });
            TaggedValues.Add(new TaggedValue()
            {
                Tag = "lastloaddate",
                Value = package.LastLoadDate.ToString()
            });
            TaggedValues.Add(new TaggedValue()
            {
                Tag = "lastsavedate",
                Value = package.LastSaveDate.ToString()
            });
            TaggedValues.Add(new TaggedValue()
            {
                Tag = "version",
                Value = package.Version
            });
            TaggedValues.Add(new TaggedValue()
            {
                Tag = "isprotected",
                Value = package.IsProtected.ToString()
            });
            TaggedValues.Add(new TaggedValue()
            {
                Tag = "usedtd",
                Value = package.UseDTD.ToString()
            });
            TaggedValues.Add(new TaggedValue()
            {
                Tag = "logxml",
                Value = package.LogXML.ToString()
            });
            TaggedValues.Add(new TaggedValue()
            {
                Tag = "tpos",
                Value = package.TreePos.ToString()
            });
            TaggedValues.Add(new TaggedValue()
            {
                Tag = "batchsave",
                Value = package.BatchSave.ToString()
            });
            TaggedValues.Add(new TaggedValue()
            {
                Tag = "batchload",
                Value = package.BatchLoad.ToString()
            });
            // Phase, status and complexity are empty when there is no associated element or the
            // value is null.
            TaggedValues.Add(new TaggedValue()
            {
                Tag = "phase",
                Value = package.AssociatedElement?.Phase?.ToString() ?? string.Empty
            });
            TaggedValues.Add(new TaggedValue()
            {
                Tag = "status",
                Value = package.AssociatedElement?.Status?.ToString() ?? string.Empty
            });
            TaggedValues.Add(new TaggedValue()
            {
                Tag = "complexity",
                Value = package.AssociatedElement?.Complexity?.ToString() ?? string.Empty
            });
            // These three tags are always written with empty values.
            TaggedValues.Add(new TaggedValue()
            {
                Tag = "ea_stype",
                Value = ""
            });
            TaggedValues.Add(new TaggedValue()
            {
                Tag = "eventflags",
                Value = ""
            });
            TaggedValues.Add(new TaggedValue()
            {
                Tag = "gentype",
                Value = ""
            });
            // The package's own elements, each through Instance; sub-packages and diagrams are
            // not written.
            OwnedElement = package.GetElementsAsync().Result.Select(XMI.OwnedElement.Instance).ToList();
        }
    }
    
    public class Content
    {
        public List<ContentItem> contentItems;
        public List<TaggedValue> tags;
    }
    
    /// <summary>
    /// XmlInclude registers Model and Diagram as serializable subtypes wherever ContentItem is
    /// declared.
    /// </summary>
    [XmlInclude(typeof(Model))]
    [XmlInclude(typeof(Diagram))]
    public abstract class ContentItem
    {
    }

    public class Model : ContentItem
    {
        [XmlAttribute("name")] public string Name { get; set; } = null!;
    }

    public class Diagram : ContentItem
    {
        [XmlAttribute("name")] public string Name { get; set; } = null!;
    }

    public class TaggedValue
    {
        [XmlAttribute("tag")] public string Tag { get; set; } = null!;
        [XmlAttribute("value")] public string Value { get; set; } = null!;
    }

    /// <summary>
    /// Base type for the entries of Package.OwnedElement; Instance is the mapping the Package
    /// constructor applies to each element.
    /// </summary>
    public class OwnedElement
    {
        /// <summary>
        /// Every call returns a new Class with the element's name.
        /// </summary>
        public static OwnedElement Instance(EntArchElement element)
        {
            return new Class { Name = element.Name };
        }
    }

    public class Class : OwnedElement
    {
        [XmlAttribute("name")] public string Name { get; set; } = null!;
    }
    
    /// <summary>
    /// Carries only a visibility attribute and is written as a Comment element inside the
    /// owned-element list.
    /// </summary>
    public class Comment : OwnedElement
    {
        [XmlAttribute("visibility")] public string Visibility { get; set; } = null!;
    }
}
