/*
 * Adds and edits tagged values, name and value pairs with notes, on elements, packages,
 * connectors, attributes, operations and parameters. Insert methods build the tag object and pass
 * it to the owner's InsertAsync, turning a returned error string into an
 * InvalidOperationException; update methods find the tag by name, overwrite value and notes in
 * memory, then save through the tag's UpdateAsync. Package overloads work on the package's
 * associated element, so a package's tags are the tags of that element.
 */
using Calvovia.EntArch.Repository.Entity._Extensions;
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Operation;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Interfaces.Own;

namespace Calvovia.EntArch.Repository.Factories;

public static class EntArchFactoryTaggedValues
{
    // --- Element/Classifier ---------------------------------------------------------------------

    public static async Task<EntArchElementTaggedValue> InsertTagAsync(this EntArchElement parent, string property,
        string value, string notes = "")
    {
        // No check for an existing tag with the same name is made here, so calling this twice adds
        // two tags; only the operation overload InsertTagIfNotExistsAsync looks first.
        var elementTag = new EntArchElementTaggedValue
        {
            Name = property,
            Value = value,
            Notes = notes
        };

        var err = await parent.InsertAsync(elementTag);
        if (err != null) throw new InvalidOperationException(err);

        return elementTag;
    }

    /// <summary>
    /// Notes defaults to empty text, so updating without passing notes clears any notes the tag
    /// already had.
    /// </summary>
    public static async Task UpdateTagAsync(this EntArchElement parent, string property, string value, string notes = "")
    {
        // A missing tag is reported as ArgumentNullException, not as InvalidOperationException
        // like the insert paths.
        var tag = await parent.GetTagByName(property) ?? throw new ArgumentNullException($"Tag {property} not found! Element Info: {parent}");

        tag.Value = value;
        tag.Notes = notes;

        // Value and Notes are set on the fetched object first, and nothing is persisted until
        // UpdateAsync runs.
        await tag.UpdateAsync();
    }

    // --- Package --------------------------------------------------------------------------------

    public static async Task<EntArchElementTaggedValue> InsertTagAsync(this EntArchPackage parent, string property,
        string value, string notes = "")
    {
        // Package tags go onto the associated element, so a package without one cannot carry tags.
        var associatedElement = await parent.GetAssociatedElementAsync() ??
                                throw new InvalidOperationException($"Package does not have associated element {parent}!");

        var elementTag = new EntArchElementTaggedValue
        {
            Name = property,
            Value = value,
            Notes = notes
        };

        var err = await associatedElement.InsertAsync(elementTag);
        if (err != null) throw new InvalidOperationException(err);

        return elementTag;
    }

    public static async Task UpdateTagAsync(this EntArchPackage parent, string property, string value, string notes = "")
    {
        var associatedElement = await parent.GetAssociatedElementAsync() ??
                                throw new InvalidOperationException($"Package does not have associated element {parent}!");

        // The lookup searches the associated element's tags, while the error text names the
        // package.
        var tag = await associatedElement.GetTagByName(property) ?? throw new ArgumentNullException($"Tag {property} not found! Element Info: {parent}");

        tag.Value = value;
        tag.Notes = notes;

        await tag.UpdateAsync();
    }

    // --- Connector ------------------------------------------------------------------------------

    public static async Task<EntArchConnectorTaggedValue> InsertTagAsync(this EntArchConnector parent, string property,
        string value, string notes = "")
    {
        // Connector tags use their own tag type but follow the same insert-and-throw pattern as
        // element tags.
        var connectorTag = new EntArchConnectorTaggedValue
        {
            Name = property,
            Value = value,
            Notes = notes
        };

        var err = await parent.InsertAsync(connectorTag);
        if (err != null) throw new InvalidOperationException(err);

        return connectorTag;
    }

    public static async Task UpdateTagAsync(this EntArchConnector parent, string property, string value, string notes = "")
    {
        var tag = await parent.GetTagByName(property) ?? throw new ArgumentNullException($"Tag {property} not found! Element Info: {parent}");

        tag.Value = value;
        tag.Notes = notes;

        await tag.UpdateAsync();
    }

    // --- Attribute ------------------------------------------------------------------------------

    public static async Task<EntArchAttributeTaggedValue> InsertTagAsync(this EntArchAttribute parent, string property,
        string value, string notes = "")
    {
        var attributeTag = new EntArchAttributeTaggedValue
        {
            Name = property,
            Value = value,
            Notes = notes
        };

        var err = await parent.InsertAsync(attributeTag);
        if (err != null) throw new InvalidOperationException(err);

        return attributeTag;
    }

    public static async Task UpdateTagAsync(this EntArchAttribute parent, string property, string value, string notes = "")
    {
        var tag = await parent.GetTagByName(property) ?? throw new ArgumentNullException($"Tag {property} not found! Element Info:  {parent}");
        
        tag.Value = value;
        tag.Notes = notes;

        await tag.UpdateAsync();
    }

    // --- Operation ------------------------------------------------------------------------------

    public static async Task<EntArchOperationTaggedValue> InsertTagAsync(this EntArchOperation parent, string name,
        string value, string notes = "")
    {
        // This overload names its key parameter name, but it fills the same Name field that
        // property fills elsewhere.
        var operationTag = new EntArchOperationTaggedValue
        {
            Name = name,
            Value = value,
            Notes = notes
        };

        var err = await parent.InsertAsync(operationTag);
        if (err != null) throw new InvalidOperationException(err);

        return operationTag;
    }

    /// <summary>
    /// If a tag with this name exists it is returned unchanged and the given value and notes are
    /// ignored; only a missing tag is inserted.
    /// </summary>
    public static async Task<EntArchOperationTaggedValue> InsertTagIfNotExistsAsync(this EntArchOperation parent,
        string property, string value, string notes = "")
    {
        var tag = await parent.GetTagByName(property);
        if (tag != null) return tag;

        var operationTag = new EntArchOperationTaggedValue
        {
            Name = property,
            Value = value,
            Notes = notes
        };

        var err = await parent.InsertAsync(operationTag);
        if (err != null) throw new InvalidOperationException(err);

        return operationTag;
    }

    /// <summary>
    /// Call InsertTagIfNotExistsAsync first when the tag may be absent, since this overload throws
    /// on a missing tag.
    /// </summary>
    public static async Task UpdateTagAsync(this EntArchOperation parent, string property, string value, string notes = "")
    {
        var tag = await parent.GetTagByName(property) ?? throw new ArgumentNullException($"Tag {property} not found! Element Info:  {parent}");

        tag.Value = value;
        tag.Notes = notes;

        await tag.UpdateAsync();
    }

    // --- Parameter ------------------------------------------------------------------------------

    public static async Task<EntArchParameterTaggedValue> InsertTagAsync(this EntArchParameter parent, string name,
        string value)
    {
        // Parameter tags take no notes and always get the fixed type OPERATION_PARAMETER.
        var parameterTag = new EntArchParameterTaggedValue
        {
            Name = name,
            Value = value,
            Type = "OPERATION_PARAMETER"
        };

        var err = await parent.InsertAsync(parameterTag);
        if (err != null) throw new InvalidOperationException(err);

        return parameterTag;
    }
}
