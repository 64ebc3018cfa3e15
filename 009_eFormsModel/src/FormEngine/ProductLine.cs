/*
 * Pairs a product line id with its name, both strings.
 */
namespace eForms.Model.FormEngine
{
    public class ProductLine
    {
        public string ProductLineId { get; set; }
        public string ProductLineName { get; set; }
    }
}
