/*
 * Nests a document search response. SearchDocumentResponse holds Items, which carries the query
 * text, a count and a list of Item. Each Item has creator and change details, file name, size,
 * pid, id and version, plus nested Attrs, Resrs and an Acl.
 */
namespace eForms.Model.IDM;

public class SearchDocumentResponse
{
    public Items items { get; set; }
}

public class Items
{
    public string searchXQuery { get; set; }
    /// <summary>
    /// searchCount is a string, so treating it as a number needs parsing.
    /// </summary>
    public string searchCount { get; set; }
    public List<Item> item { get; set; }
}

public class Attr
{
    public string name { get; set; }
    public string type { get; set; }
    public string qual { get; set; }
    public string value { get; set; }
}

public class Attrs
{
    public List<Attr> attr { get; set; }
}

/// <summary>
/// Describes one resource of an item: name, size, MIME type, file name, URL and a SHA-256 value,
/// all strings.
/// </summary>
public class Re
{
    public string name { get; set; }
    public string size { get; set; }
    public string mimetype { get; set; }
    public string filename { get; set; }
    public string url { get; set; }
    public string sha256 { get; set; }
}

public class Resrs
{
    public List<Re> res { get; set; }
}

public class Acl
{
    public string name { get; set; }
}

public class Item
{
    public string createdBy { get; set; }
    public string createdByName { get; set; }
    public string createdTS { get; set; }
    public string lastChangedBy { get; set; }
    public string lastChangedByName { get; set; }
    public string lastChangedTS { get; set; }
    public string filename { get; set; }
    /// <summary>
    /// Item.size is also a string, unlike the long size used in DownloadUrl.
    /// </summary>
    public string size { get; set; }
    public string pid { get; set; }
    public string id { get; set; }
    public string version { get; set; }
    public string reprItem { get; set; }
    public string displayName { get; set; }
    public string entityName { get; set; }
    public Attrs attrs { get; set; }
    public Resrs resrs { get; set; }
    public Acl acl { get; set; }
}
