/*
 * Describes one question section of a template, with its order, parent, audit names and signature
 * flags.
 */
namespace eForms.Model.FormEngine
{
    public class QuestionCategory
    {
        public int QuestionCategoryId { get; set; }
        public string QuestionCategoryName { get; set; }
        public string QuestionCategoryDesc { get; set; }
        public int Sequence { get; set; }
        public int Parent { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public string TenantCode { get; set; }
        public int TemplateId { get; set; }
        public bool IsSignature { get; set; }
        /// <summary>
        /// SignatureSectionId is a bool despite the Id suffix, so it holds only true or false.
        /// </summary>
        public bool SignatureSectionId { get; set; }
        public string currentUser { get; set; }
    }
}
