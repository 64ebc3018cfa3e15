/*
 * Pairs a product category id with its name, both strings.
 */
namespace eForms.Model.FormEngine
{
    public class ProductCategory
    {
        public string ProductCategoryId { get; set; }
        public string ProductCategoryName { get; set; }
    }
}
