/*
 * Nests an upload payload: uploadDocument wraps one item holding an ACL name, an entity name, name
 * and value attributes, and resources. Each resource pairs a file name with content held as a
 * base64 string rather than bytes.
 */
namespace eForms.Model.IDM;

public class uploadDocument
{
    public uploadDocumentItem item { get; set; }
}

public class uploadDocumentAcl
{
    public string name { get; set; }
}

public class uploadDocumentAttr
{
    public string name { get; set; }
    public string value { get; set; }
}

public class uploadDocumentAttrs
{
    public List<uploadDocumentAttr> attr { get; set; }
}

public class uploadDocumentRe
{
    public string filename { get; set; }
    public string base64 { get; set; }
}

public class uploadDocumentResrs
{
    public List<uploadDocumentRe> res { get; set; }
}

public class uploadDocumentItem
{
    public uploadDocumentAcl acl { get; set; }
    public string entityName { get; set; }
    public uploadDocumentAttrs attrs { get; set; }
    public uploadDocumentResrs resrs { get; set; }
}
