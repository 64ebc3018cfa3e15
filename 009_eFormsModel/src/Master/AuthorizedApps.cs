namespace eForms.Model.Master
{
    /// <summary>
    /// A client application allowed to sign in with its client id and secret key.
    /// </summary>
    public class AuthorizedApps
    {
        public int Id { get; set; }
        public string ClientId { get; set; }
        public string ClientName { get; set; }
        public string ClientSecretKey { get; set; }
        public string Description { get; set; }
        public int ModuleId { get; set; }
        public int UserId { get; set; }
        public string TenantCode { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public int TotalCount { get; set; }
        public bool ChkDuplicateRecord { get; set; }
    }
}
