/*
 * Pairs a string job code id with its display name.
 */
namespace eForms.Model.FormEngine
{
    public class JobCode
    {
        public string JobCodeId { get; set; }
        public string JobCodeName { get; set; }
    }
}
