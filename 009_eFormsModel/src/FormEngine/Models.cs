/*
 * Pairs a model code with a model name.
 */
namespace eForms.Model.FormEngine
{
    public class Models
    {
        public string ModelCode { get; set; }
        public string ModelName { get; set; }
    }
}
