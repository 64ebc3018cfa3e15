/*
 * Pairs a directory group's display name with its identifier.
 */
namespace eForms.Model.Master
{
    public class AzureADGroups
    {
        public string groupName { get; set; }
        public string groupId { get; set; }
    }
}
