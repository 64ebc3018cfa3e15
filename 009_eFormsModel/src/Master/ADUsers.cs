namespace eForms.Model.Master
{
    /// <summary>
    /// An Active Directory user found by LDAP; userName is the UPN or the SAM account name,
    /// depending on the tenant's ValidationType.
    /// </summary>
    public class ADUsers
    {
        public string userName { get; set; }
        public string fullName { get; set; }
        public string emailId { get; set; }
        public string UPNUsername { get; set; }
        public string SAMUsername { get; set; }
    }
}
