/*
 * Holds an answer category id and name plus the id of an answer type.
 */
namespace eForms.Model.FormEngine;

public class AnswerCategory
{
    public int AnswerCategoryId { get; set; }
    public string AnswerCategoryName { get; set; }
    public int AnswerTypeId { get; set; }
}
