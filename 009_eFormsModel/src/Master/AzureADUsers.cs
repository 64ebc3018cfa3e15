namespace eForms.Model.Master
{
    /// <summary>
    /// An Azure AD user read through Microsoft Graph.
    /// </summary>
    public class AzureADUsers
    {
        public string ObjectId { get; set; }
        public string userName { get; set; }
        public string fullName { get; set; }
        public string emailId { get; set; }
    }
}
