/*
 * Queries Active Directory through System.DirectoryServices using the path and credentials held in
 * the instance properties, which must be set before either method is called. getLDAPUser binds
 * with the stored credentials and looks up the stored userName by UPN or sAMAccountName, handing
 * back the supplied users if the account is found and null if it is not. getAllAdUsers builds a
 * search root from ldapPath, adFilter and adRoot, runs a paged subtree search for enabled person
 * accounts, and maps the results into a list with no repeated userName. EscapeLdapFilterValue
 * escapes filter-special characters in the value placed into the single-user filter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace eForms.Common
{
    public class LDAPManager
    {
        /// <summary>
        /// Gets the LDAP path.
        /// </summary>
        /// <value>The LDAP path.</value>
        public string ldapPath { get; set; }
        /// <summary>
        /// Gets the name of the user.
        /// </summary>
        /// <value>The name of the user.</value>
        public string userName { get; set; }
        /// <summary>
        /// Gets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        public string password { get; set; }
        /// <summary>
        /// Gets the ad root.
        /// </summary>
        /// <value>
        /// The ad root.
        /// </value>
        public string adRoot { get; set; }
        /// <summary>
        /// Gets the ad filter.
        /// </summary>
        /// <value>
        /// The ad filter.
        /// </value>
        public string adFilter { get; set; }

        /// <summary>
        /// Gets the LDAP user.
        /// </summary>
        /// <param name="mstUser">The users to return when the account is found.</param>
        /// <param name="userPrincipleName">The kind of account name to search by.</param>
        /// <returns></returns>
        public IEnumerable<Data.Local.Models.MstUser> getLDAPUser(IEnumerable<Data.Local.Models.MstUser> mstUser, string userPrincipleName)
        {
            try
            {
                // Trim('/') strips leading and trailing slashes from ldapPath before it is used as
                // the search root.
                DirectorySearcher adsearch = new DirectorySearcher(new DirectoryEntry(ldapPath.Trim('/'), userName, password)
                {
                    AuthenticationType = AuthenticationTypes.Secure,
                });
                // The match is exact and case-sensitive, so only the lowercase "userprincipalname"
                // selects the UPN filter; any other value, null included, searches by
                // sAMAccountName.
                if (userPrincipleName == "userprincipalname")
                {
                    // For example, a userName of "a*b" becomes the filter
                    // "(userPrincipalName=a\2ab)", so the asterisk is not read as a wildcard.
                    adsearch.Filter = "(userPrincipalName=" + EscapeLdapFilterValue(userName) + ")";
                }
                else
                {
                    adsearch.Filter = "(SAMAccountName=" + EscapeLdapFilterValue(userName) + ")";
                }
                // Load the properties to be retrieved.
                adsearch.PropertiesToLoad.Add("cn");
                SearchResult adUser = adsearch.FindOne();
                if (adUser == null)
                {
                    // A missing account yields null rather than an empty sequence, so callers must
                    // test for null.
                    mstUser = null;
                }

            }
            catch (Exception)
            {
                throw;
            }
            return mstUser;
        }
        /// <summary>Gets all ad users.
        /// </summary>
        /// <param name="adUserLimit">The ad user limit.</param>
        /// <param name="searchcriteria">The searchcriteria.</param>
        /// <param name="isVerfiyAdSetup">if set to <c>true</c> [is verfiy ad setup].</param>
        /// <param name="validationType">Type of the validation.</param>
        /// <returns></returns>
        public List<Model.Master.ADUsers> getAllAdUsers(string FilterByRoot, string adUserLimit, string searchcriteria, bool isVerfiyAdSetup, string validationType)
        {
            List<Model.Master.ADUsers> adUsers = new List<Model.Master.ADUsers>();

            try
            {
                DirectoryEntry authenticationEntry = null;
                if (FilterByRoot == "true" && string.IsNullOrEmpty(adFilter))
                {
                    authenticationEntry = new DirectoryEntry(ldapPath + adRoot, userName, password);
                }
                else if (FilterByRoot == "true" && !string.IsNullOrEmpty(adFilter))
                {
                    authenticationEntry = new DirectoryEntry(ldapPath + adFilter + adRoot, userName, password);
                }
                else if (FilterByRoot != "true" && !string.IsNullOrEmpty(adFilter))
                {
                    authenticationEntry = new DirectoryEntry(ldapPath + adFilter, userName, password);
                }
                else
                {
                    // With neither filter nor root applied, the bare path is used with its slashes
                    // trimmed.
                    authenticationEntry = new DirectoryEntry(ldapPath.Trim('/'), userName, password);
                }

                DirectorySearcher searcher = null;
                SearchResultCollection searcherResults = null;
                try
                {
                    // searchcriteria is inserted unescaped and must itself be a well-formed
                    // fragment such as "(sn=Smith)". The bitwise-AND matching rule on
                    // userAccountControl with flag 2 drops disabled accounts.
                    string ldapQuery = "(&(objectClass=user)(objectCategory=person)" + searchcriteria + "(!userAccountControl:1.2.840.113556.1.4.803:=2))";

                    // PageSize sets the page size, not a cap, and FindAll still returns matches
                    // across all pages. Convert.ToInt32 turns a null adUserLimit into 0, which
                    // turns paging off, and throws FormatException on non-numeric text.
                    searcher = new DirectorySearcher
                    {
                        Filter = ldapQuery,
                        SearchRoot = authenticationEntry,
                        SearchScope = SearchScope.Subtree,
                        PageSize = Convert.ToInt32(adUserLimit)
                    };
                    searcherResults = searcher.FindAll();

                    // In verify mode only the search runs, proving that the bind and filter work,
                    // and the returned list stays empty.
                    if (!isVerfiyAdSetup)
                    {
                        foreach (SearchResult result in searcherResults)
                        {
                            DirectoryEntry userEntity = result.GetDirectoryEntry();
                            // Results with no cn value are skipped.
                            if (userEntity.Properties["objectClass"].Contains("user") && userEntity.Properties["cn"].Count > 0)
                            {
                                Model.Master.ADUsers ADUser = new Model.Master.ADUsers();

                                // This test expects "UserPrincipalName" in this exact casing,
                                // unlike the lowercase value tested in getLDAPUser.
                                if (validationType == "UserPrincipalName")
                                    ADUser.userName = Convert.ToString(userEntity.Properties["userPrincipalName"].Value);
                                else
                                    ADUser.userName = Convert.ToString(userEntity.Properties["sAMAccountName"].Value);
                                // Convert.ToString turns a missing attribute, whose Value is null,
                                // into an empty string.
                                ADUser.fullName = Convert.ToString(userEntity.Properties["name"].Value);
                                ADUser.emailId = Convert.ToString(userEntity.Properties["mail"].Value);
                                ADUser.UPNUsername = Convert.ToString(userEntity.Properties["userPrincipalName"].Value);
                                ADUser.SAMUsername = Convert.ToString(userEntity.Properties["sAMAccountName"].Value);

                                // The first account seen with a given userName is kept and later
                                // ones are dropped. Because missing names become "", only one
                                // account without that attribute survives.
                                if (!adUsers.Exists(p => p.userName == ADUser.userName))
                                {
                                    adUsers.Add(ADUser);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // authenticationEntry is assigned in every branch above, so it can be disposed
                    // here without a null check.
                    if (searcherResults != null)
                        searcherResults.Dispose();
                    if (searcher != null)
                        searcher.Dispose();
                    authenticationEntry.Dispose();
                }
            }
            catch (Exception)
            {
                throw;
            }
            return adUsers;
        }

        /// <summary>
        /// Escapes a value for use inside an LDAP search filter.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            // Null or empty input is returned unchanged.
            if (string.IsNullOrEmpty(value))
                return value;

            StringBuilder escaped = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    // Each special character becomes a backslash followed by its two-digit hex
                    // code, as the LDAP filter string format requires. Each character is handled
                    // once, so the order of the cases does not matter.
                    case '\\': escaped.Append("\\5c"); break;
                    case '*': escaped.Append("\\2a"); break;
                    case '(': escaped.Append("\\28"); break;
                    case ')': escaped.Append("\\29"); break;
                    case '\0': escaped.Append("\\00"); break;
                    // Every other character, slashes and non-ASCII included, is copied as it is.
                    default: escaped.Append(c); break;
                }
            }
            return escaped.ToString();
        }
    }
}
