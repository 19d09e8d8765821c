// A stand-in for the host modelling tool's automation API: own code written from the project's
// calls. The model lives in memory; SQLQuery runs on the PostgreSQL database named by OpenFile2.
using System.Collections;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;
using Npgsql;

namespace EA;

public class Repository
{
    internal readonly List<Item> Stored = new();
    private readonly Dictionary<Type, int> lastIds = new();
    private string connect = "";

    /// <summary>
    /// Keeps the connection string for SQLQuery and starts a model with one root package, as a
    /// new project of the host has.
    /// </summary>
    public bool OpenFile2(string connect, string user, string password)
    {
        this.connect = connect;
        return ((Item)Models.AddNew("Model", "Package")).Update();
    }

    public Collection Models => new(this, o => o is Package { ParentID: 0 }, (name, type) => new Package { Name = name });

    /// <summary>
    /// Rows as &lt;EADATA&gt;&lt;Dataset_0&gt;&lt;Data&gt;&lt;Row&gt;, one element per column in query order.
    /// </summary>
    public string SQLQuery(string sql)
    {
        using var connection = new NpgsqlConnection(connect);
        connection.Open();
        using var command = new NpgsqlCommand(sql, connection);
        using var reader = command.ExecuteReader();
        var data = new XElement("Data");
        while (reader.Read())
            data.Add(new XElement("Row", Enumerable.Range(0, reader.FieldCount).Select(i =>
                new XElement(XmlConvert.EncodeLocalName(reader.GetName(i)), reader.GetValue(i) switch
                {
                    DBNull => "",
                    bool b => b ? "1" : "0",
                    DateTime d => d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                    var v => Convert.ToString(v, CultureInfo.InvariantCulture)
                }))));
        return new XElement("EADATA", new XElement("Dataset_0", data)).ToString(SaveOptions.DisableFormatting);
    }

    public Element GetElementByID(int id) => Find<Element>(x => x.ElementID == id);
    public Element GetElementByGuid(string guid) => Find<Element>(x => x.ElementGUID == guid);
    public Package GetPackageByID(int id) => Find<Package>(x => x.PackageID == id);
    public Package GetPackageByGuid(string guid) => Find<Package>(x => x.PackageGUID == guid);
    public Diagram GetDiagramByID(int id) => Find<Diagram>(x => x.DiagramID == id);
    public Diagram GetDiagramByGuid(string guid) => Find<Diagram>(x => x.DiagramGUID == guid);
    public Attribute GetAttributeByID(int id) => Find<Attribute>(x => x.AttributeID == id);
    public Attribute GetAttributeByGuid(string guid) => Find<Attribute>(x => x.AttributeGUID == guid);
    public Method GetMethodByID(int id) => Find<Method>(x => x.MethodID == id);
    public Method GetMethodByGuid(string guid) => Find<Method>(x => x.MethodGUID == guid);
    public Connector GetConnectorByID(int id) => Find<Connector>(x => x.ConnectorID == id);
    public Connector GetConnectorByGuid(string guid) => Find<Connector>(x => x.ConnectorGUID == guid);

    private T Find<T>(Func<T, bool> match) where T : Item => Stored.OfType<T>().FirstOrDefault(match)!;

    public string GetLastError() => "";

    public Project GetProjectInterface() => new();

    /// <summary>
    /// There are no windows here, so nothing is open to refresh.
    /// </summary>
    public void RefreshOpenDiagrams(bool fullReload) { }

    /// <summary>
    /// The first save gives the item its id (counting from 1 per kind) and its GUID.
    /// </summary>
    internal void Store(Item item)
    {
        if (Stored.Contains(item)) return;
        item.Key = lastIds[item.GetType()] = lastIds.GetValueOrDefault(item.GetType()) + 1;
        item.Guid = System.Guid.NewGuid().ToString("B").ToUpperInvariant();
        Stored.Add(item);
    }

    /// <summary>
    /// Removes the item and everything it owns.
    /// </summary>
    internal void Remove(Item item)
    {
        Stored.Remove(item);
        foreach (var owned in item.Owned().ToList())
            foreach (var child in owned.Cast<Item>().ToList())
                Remove(child);
    }
}

public class RepositoryClass : Repository
{
}

public class Project
{
    /// <summary>
    /// There is no window to lay the diagram out in; it reports success.
    /// </summary>
    public bool LayoutDiagramEx(string diagramGuid, int style, int iterations, int layerSpacing, int columnSpacing, bool save) => true;
}

/// <summary>
/// A live view of the stored items of one kind under one owner.
/// </summary>
public class Collection : IEnumerable
{
    private readonly Repository host;
    private readonly Func<Item, bool> holds;
    private readonly Func<string, string, Item> create;

    internal Collection(Repository host, Func<Item, bool> holds, Func<string, string, Item> create)
    {
        this.host = host;
        this.holds = holds;
        this.create = create;
    }

    private List<Item> Items => host.Stored.Where(holds).ToList();

    public short Count => (short)Items.Count;

    public object GetAt(short index) => Items[index];

    /// <summary>
    /// The new item is stored by its Update.
    /// </summary>
    public object AddNew(string name, string type)
    {
        var item = create(name, type);
        item.Host = host;
        return item;
    }

    public void Delete(short index) => host.Remove(Items[index]);

    public void DeleteAt(short index, bool refresh) => Delete(index);

    public void Refresh() { }

    public IEnumerator GetEnumerator() => Items.GetEnumerator();
}

/// <summary>
/// What every stored object has: the id and GUID given by the first save.
/// </summary>
public abstract class Item
{
    internal Repository Host = null!;
    internal int Key;
    internal string Guid = "";
    /// <summary>
    /// The object whose collection created this one, for kinds that do not move.
    /// </summary>
    internal Item Owner = null!;

    public virtual bool Update()
    {
        Host.Store(this);
        return true;
    }

    public string GetLastError() => "";

    internal virtual IEnumerable<Collection> Owned() => [];

    /// <summary>
    /// The items of kind T that this object owns; new ones are created by create and owned by it.
    /// </summary>
    protected Collection Of<T>(Func<string, string, T> create) where T : Item => Of(x => x.Owner == this, create);

    protected Collection Of<T>(Func<T, bool> holds, Func<string, string, T> create) where T : Item =>
        new(Host, x => x is T t && holds(t), (name, type) =>
        {
            var item = create(name, type);
            item.Owner = this;
            return item;
        });
}
