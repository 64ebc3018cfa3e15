/*
 * Pairs a checklist id with its name, both kept as strings.
 */
namespace eForms.Model.FormEngine;

public class CheckList
{
    public string CheckListId { get; set; }
    public string CheckListName { get; set; }
}
