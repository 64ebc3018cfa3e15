/*
 * Nests a document search request: SearchDocumentRequest wraps Queries, which holds a Query list.
 * Each Query names entities, sets a text-search flag and holds Arguments, an Argument list.
 */
namespace eForms.Model.IDM;

public class SearchDocumentRequest
{
    public Queries queries { get; set; }
}

public class Argument
{
    public string key { get; set; }
    public string @operator { get; set; }
    public string value { get; set; }
    public string logicalType { get; set; }
}

public class Arguments
{
    public List<Argument> argument { get; set; }
}

public class Query
{
    public string entities { get; set; }
    public bool useTextSearch { get; set; }
    public Arguments arguments { get; set; }
}

public class Queries
{
    public List<Query> query { get; set; }
}
