/*
 * Links a key to a dynamic data source and an autopopulate value.
 */
namespace eForms.Model.Transaction
{
    public class HrefAutopopulate
    {
        public string Key { get; set; }
        public string DynamicDataSource { get; set; }
        public string Autopopulate { get; set; }

    }
}
