/*
 * Builds action URLs whose route values travel as one encrypted q parameter. Three methods turn
 * route values into the same payload: a random ten-character prefix, the values as key=value pairs
 * joined by semicolons, and the current local time, separated by [ characters. EncryptString and
 * CreateQueryString protect that payload with ASP.NET Core Data Protection. The
 * EncryptStringMobile overloads instead encrypt it with AES through EncryptMobile and URL-encode
 * the Base64 result, and DecryptMobile reverses EncryptMobile given the same key and IV.
 */
using Microsoft.AspNetCore.DataProtection;
using Microsoft.AspNetCore.Routing;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace eForms.Common
{
    /// <summary>
    /// Purpose: Purpose: To Encrypt Query String. The final qry string after this function is encrypted.
    /// </summary>
    public class EncryptQueryStringHelper
    {

        /// <summary>
        /// Returns /controllerName/actionName, or /areas/controllerName/actionName when areas is
        /// set, and appends ?q= with the protected payload only when routeValues is not null.
        /// </summary>
        public string EncryptString(string areas, string actionName, string controllerName, object routeValues)
        {
            try
            {
                // Any code that unprotects q must use the same application name and purpose
                // strings, or Unprotect fails.
                IDataProtector protector = DataProtectionProvider.Create("WebQuery").CreateProtector("WebQuery.QueryStrings");
                string url;
                string strRealQueryString = string.Empty;
                RouteValueDictionary dictionary = new RouteValueDictionary(routeValues);
                IList<string> queries = new List<string>();

                if (routeValues != null)
                {
                    for (int i = 0; i < dictionary.Keys.Count; i++)
                    {
                        if (dictionary.Values.ElementAt(i) != null)
                        {
                            // A value whose type name contains list is not added to queries, so it
                            // is absent from the payload.
                            if (dictionary.Values.ElementAt(i).GetType().FullName.ToLower().Contains("list"))
                            {
                                var t = string.Join(",", (List<string>)dictionary.Values.ElementAt(i));
                            }
                            else
                            {
                                queries.Add(dictionary.Keys.ElementAt(i) + "=" + dictionary.Values.ElementAt(i));
                            }
                        }
                        else
                        {
                            // A null value concatenates as empty text, giving an entry such as
                            // Note= with nothing after the equals sign.
                            queries.Add(dictionary.Keys.ElementAt(i) + "=" + dictionary.Values.ElementAt(i));
                        }
                    }

                    // Example: new { Id = 5, Mode = "edit" } gives Id=5;Mode=edit, in the object's
                    // property order.
                    strRealQueryString += string.Join(";", queries);

                    CultureInfo dtfi = new CultureInfo("en-GB");

                    // Ten upper-case hex digits taken from a new GUID, so the same route values
                    // produce a different token on each call.
                    string guid = Guid.NewGuid().ToString("N").Substring(0, 10).ToUpper();
                    // Gives text such as 3F9A0C1B2D[Id=5;Mode=edit[ followed by the local time in
                    // en-GB format, with the day before the month.
                    string dataToProtect = string.Join("[",
                        new string[]
                        {
                            guid,
                            strRealQueryString,
                            DateTime.Now.ToString(dtfi)
                        });

                    if (string.IsNullOrEmpty(areas))
                    {
                        // The protected string is Base64url text, so it goes into the URL without
                        // further encoding.
                        url = $"/{controllerName}/{actionName}?q={protector.Protect(dataToProtect)}";
                    }
                    else
                    {
                        url = $"/{areas}/{controllerName}/{actionName}?q={protector.Protect(dataToProtect)}";
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(areas))
                    {
                        // Without route values, no q parameter is added at all.
                        url = "/" + controllerName + "/" + actionName;
                    }
                    else
                    {
                        url = $"/{areas}/{controllerName}/{actionName}";
                    }
                }

                return url;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds the same payload as EncryptString but returns only the protected token, or an
        /// empty string when routeValues is null.
        /// </summary>
        public string CreateQueryString(object routeValues)
        {
            try
            {
                IDataProtector protector = DataProtectionProvider.Create("WebQuery").CreateProtector("WebQuery.QueryStrings");

                string encryptedQueryString = string.Empty;
                string strRealQueryString = string.Empty;
                RouteValueDictionary dictionary = new RouteValueDictionary(routeValues);
                IList<string> queries = new List<string>();

                if (routeValues != null)
                {
                    for (int i = 0; i < dictionary.Keys.Count; i++)
                    {
                        if (dictionary.Values.ElementAt(i) != null)
                        {
                            if (dictionary.Values.ElementAt(i).GetType().FullName.ToLower().Contains("list"))
                            {
                                var t = string.Join(",", (List<string>)dictionary.Values.ElementAt(i));
                            }
                            else
                            {
                                queries.Add(dictionary.Keys.ElementAt(i) + "=" + dictionary.Values.ElementAt(i));
                            }
                        }
                        else
                        {
                            queries.Add(dictionary.Keys.ElementAt(i) + "=" + dictionary.Values.ElementAt(i));
                        }
                    }

                    strRealQueryString += string.Join(";", queries);

                    CultureInfo dtfi = new CultureInfo("en-GB");

                    string guid = Guid.NewGuid().ToString("N").Substring(0, 10).ToUpper();
                    string dataToProtect = string.Join("[",
                        new string[]
                        {
                            guid,
                            strRealQueryString,
                            DateTime.Now.ToString(dtfi)
                        });

                    encryptedQueryString = protector.Protect(dataToProtect);
                }

                return encryptedQueryString;
            }
            catch (Exception)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Copies each key of collection into a new dictionary; a key with several values receives
        /// them as one comma-separated string, as the NameValueCollection indexer returns them.
        /// </summary>
        public RouteValueDictionary ToRouteValueDictionary(NameValueCollection collection)
        {
            try
            {
                RouteValueDictionary rvd = new RouteValueDictionary();

                foreach (string key in collection)
                    rvd[key] = collection[key];

                return rvd;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Encrypts the route values into q with the application's mobile link key (AES-256) and IV; the report and
        /// gallery links (DocumentManager, TransactionManager) call it without a key.
        /// </summary>
        public string EncryptStringMobile(string areas, string actionName, string controllerName, object routeValues)
        {
            // Uses the class's fixed key and IV, whose UTF-8 bytes must have lengths that AES
            // accepts.
            return EncryptStringMobile(areas, actionName, controllerName, routeValues, MobileLinkKey, MobileLinkIV);
        }

        private const string MobileLinkKey = "eFormsMobileImageDisplayLinkKey!";
        private const string MobileLinkIV = "eFormsMobileIV16";

        /// <summary>
        /// Same URL shape and payload as EncryptString, but q holds the Base64 ciphertext that
        /// EncryptMobile makes with the given key and IV.
        /// </summary>
        public string EncryptStringMobile(string areas, string actionName, string controllerName, object routeValues, string EncryptionKey, string EncryptionIV)
        {
            try
            {
                string url = "";
                string strRealQueryString = string.Empty;
                RouteValueDictionary dictionary = new RouteValueDictionary(routeValues);
                IList<string> queries = new List<string>();

                if (routeValues != null)
                {
                    for (int i = 0; i < dictionary.Keys.Count; i++)
                    {
                        if (dictionary.Values.ElementAt(i) != null)
                        {
                            if (dictionary.Values.ElementAt(i).GetType().FullName.ToLower().Contains("list"))
                            {
                                var t = string.Join(",", (List<string>)dictionary.Values.ElementAt(i));
                            }
                            else
                            {
                                queries.Add(dictionary.Keys.ElementAt(i) + "=" + dictionary.Values.ElementAt(i));
                            }
                        }
                        else
                        {
                            queries.Add(dictionary.Keys.ElementAt(i) + "=" + dictionary.Values.ElementAt(i));
                        }
                    }

                    strRealQueryString += string.Join(";", queries);

                    CultureInfo dtfi = new CultureInfo("en-GB");

                    string guid = Guid.NewGuid().ToString("N").Substring(0, 10).ToUpper();
                    string dataToProtect = string.Join("[",
                        new string[]
                        {
                            guid,
                            strRealQueryString,
                            DateTime.Now.ToString(dtfi)
                        });

                    if (string.IsNullOrEmpty(areas))
                    {
                        // Standard Base64 may contain +, / and =, so the ciphertext is URL-encoded
                        // before it goes into the query string.
                        string enc = HttpUtility.UrlEncode(EncryptMobile(dataToProtect, EncryptionKey, EncryptionIV));
                        url = $"/{controllerName}/{actionName}?q={enc}";
                    }
                    else
                    {
                        url = $"/{areas}/{controllerName}/{actionName}?q={HttpUtility.UrlEncode(EncryptMobile(dataToProtect, EncryptionKey, EncryptionIV))}";
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(areas))
                    {
                        url = "/" + controllerName + "/" + actionName;
                    }
                    else
                    {
                        url = $"/{areas}/{controllerName}/{actionName}";
                    }
                }
                return url;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Encrypt Mobile
        /// </summary>
        /// <param name="clearText"></param>
        /// <param name="EncryptionKey"></param>
        /// <param name="IV"></param>
        /// <returns></returns>
        public string EncryptMobile(string clearText, string EncryptionKey,string IV)
        {
            try
            {
                // Null input is encrypted as empty text, which still gives one 16-byte padding
                // block, or 24 Base64 characters.
                if (clearText == null)
                {
                    clearText = "";
                }

                byte[] encryptArr;
                // Key and IV are the UTF-8 bytes of the strings; setting aes.Key or aes.IV throws
                // CryptographicException unless the key is 16, 24 or 32 bytes and the IV is 16
                // bytes.
                byte[] key = Encoding.UTF8.GetBytes(EncryptionKey);
                byte[] _iv = Encoding.UTF8.GetBytes(IV);
                byte[] clearArr = Encoding.UTF8.GetBytes(clearText);

                // Aes.Create defaults to CBC mode with PKCS7 padding, and DecryptMobile relies on
                // the same defaults.
                using (Aes aes = Aes.Create())
                {
                    aes.Key = key;
                    aes.IV = _iv;
                    using (ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV))
                    {
                        encryptArr = encryptor.TransformFinalBlock(clearArr, 0, clearArr.Length);
                    }
                    clearText = Convert.ToBase64String(encryptArr);
                }
            }
            catch (Exception)
            {
                throw;
            }

            return clearText;
        }
        /// <summary>
        /// Decrypt Mobile
        /// </summary>
        /// <param name="cipherText"></param>
        /// <param name="EncryptionKey"></param>
        /// <param name="IV"></param>
        /// <returns></returns>
        public string DecryptMobile(string cipherText, string EncryptionKey, string IV)
        {
            // Reverses EncryptMobile: the Base64 text is decoded, decrypted with the same key and
            // IV, and read back as UTF-8.
            try
            {
                if (cipherText == null)
                {
                    cipherText = "";
                }

                byte[] key = Encoding.UTF8.GetBytes(EncryptionKey);
                byte[] _iv = Encoding.UTF8.GetBytes(IV);

                byte[] clearArr = null;
                // Text that is not valid Base64 throws FormatException here, before any
                // decryption.
                byte[] cipherArr = Convert.FromBase64String(cipherText);

                using (Aes aes = Aes.Create())
                {
                    aes.Key = key;
                    aes.IV = _iv;
                    using (ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV))
                    {
                        // A wrong key or altered ciphertext usually fails the padding check with
                        // CryptographicException; a wrong IV only garbles the first 16 bytes of
                        // output.
                        clearArr = decryptor.TransformFinalBlock(cipherArr, 0, cipherArr.Length);
                    }
                    cipherText = System.Text.Encoding.UTF8.GetString(clearArr);
                }
            }
            catch (Exception)
            {
                throw;
            }

            return cipherText;
        }
    }
}
