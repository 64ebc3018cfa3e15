/*
 * Sends HTTP requests from the web tier to back-end services and returns the response body as a
 * string. Requests to the main API take their base URL ("eFormsWebApiUrl") and bearer token
 * ("eFormsJwtToken") from the current session. When the API answers with an expired-token
 * challenge, RefreshToken obtains a new token using the "eFormsUser" session record and stores it
 * with SetToSession, and the request is sent once more. The eTools and eHappiness methods post to
 * separate services without an Authorization header. Each call builds and disposes its own
 * HttpClient and blocks on the result, so every method is synchronous.
 */
using eForms.Model.Master;
using eForms.Web.Models;
using Humanizer;
using Microsoft.AspNetCore.Http;
using Microsoft.Net.Http.Headers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;

namespace eForms.Web.Common
{
    public class RestClient
    {
        /// <summary>
        /// Static and shared by all instances. Every constructor call replaces it, and
        /// _sessionContext reads through whichever accessor was stored last.
        /// </summary>
        private static IHttpContextAccessor _httpContextAccessor;
        private static ISession _sessionContext => _httpContextAccessor.HttpContext.Session;

        /// <summary>
        /// Set only by the two-argument constructor. MakeEHappinessRequestPost reads it, so it
        /// needs an instance built that way.
        /// </summary>
        MyConfiguration config;

        /// <summary>
        /// Request time-outs in seconds, passed to MakeRequestPost as requestTimeout.
        /// </summary>
        public enum WebRequestType
        {
            /// <summary>
            /// For example, passing (int)WebRequestType.TemplateLoad gives a 300-second timeout
            /// instead of the default 100.
            /// </summary>
            TemplateLoad = 300
        }

        public RestClient(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        public RestClient(IHttpContextAccessor httpContextAccessor, MyConfiguration _config)
        {
            _httpContextAccessor = httpContextAccessor;
            config = _config;
        }

        /// <summary>
        /// PostData is sent as a UTF-8 JSON body to EndPoint, resolved against the session's API
        /// URL. On success the body is returned. On failure an Exception is thrown whose message is
        /// the response body, or the request description when the body is empty.
        /// </summary>
        public string MakeRequestPost(string PostData, string EndPoint, int requestTimeout= 100)
        {
            string strResponseValue = string.Empty;
            try
            {
               
                var contentData = new StringContent(PostData, Encoding.UTF8, "application/json");
                using (var handler = new HttpClientHandler())
                {
                    using (var httpClient = new HttpClient(handler))
                    {
                        httpClient.BaseAddress = new Uri(_sessionContext.GetString("eFormsWebApiUrl"));

                        httpClient.DefaultRequestHeaders.Clear();
                        httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", _sessionContext.GetString("eFormsJwtToken"));
                        httpClient.Timeout = TimeSpan.FromSeconds(requestTimeout);

                        // .Result blocks the calling thread until the response arrives or the
                        // timeout elapses. Errors surface wrapped in an AggregateException.
                        HttpResponseMessage response = httpClient.PostAsync(EndPoint, contentData).Result;

                        // Retries only when the WWW-Authenticate header mentions both "The token"
                        // and "expire". Any other failure, including a second expired-token reply,
                        // goes to the error branch below.
                        if (!response.IsSuccessStatusCode && response.Headers.WwwAuthenticate.ToString().Contains("The token") && response.Headers.WwwAuthenticate.ToString().Contains("expire"))
                        {
                            // RefreshToken writes the new token to session, so the header is
                            // rebuilt from session after it returns. The same contentData is sent
                            // on the retry.
                            this.RefreshToken();
                            httpClient.DefaultRequestHeaders.Clear();
                            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", _sessionContext.GetString("eFormsJwtToken"));
                            response = httpClient.PostAsync(EndPoint, contentData).Result;
                        }

                        if (response.IsSuccessStatusCode)
                        { 
                            strResponseValue = response.Content.ReadAsStringAsync().Result;
                        }
                        else
                        {
                            strResponseValue = response.Content.ReadAsStringAsync().Result;
                            // An empty body would give an empty exception message, so the request
                            // line and headers from RequestMessage are used instead.
                            if (strResponseValue == string.Empty)
                            {
                                strResponseValue = response.RequestMessage.ToString();
                            }
                            throw new Exception(strResponseValue);
                        }
                    }
                } 
            }
            catch (Exception)
            {
                throw;
            }
            return strResponseValue;
        }

        /// <summary>
        /// PostData is appended as a path segment: EndPoint "api/Form/Get" with PostData "7"
        /// requests "api/Form/Get/7". Unlike the POST and DELETE methods, a failed status does not
        /// throw; the method returns an empty string.
        /// </summary>
        public string MakeRequestGet(string PostData, string EndPoint)
        {
            string strResponseValue = string.Empty;
            try
            {   
                using (var handler = new HttpClientHandler())
                {
                    using (var httpClient = new HttpClient(handler))
                    {
                        httpClient.BaseAddress = new Uri(_sessionContext.GetString("eFormsWebApiUrl"));


                        httpClient.DefaultRequestHeaders.Clear();
                        httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", _sessionContext.GetString("eFormsJwtToken"));

                        HttpResponseMessage response = httpClient.GetAsync(EndPoint + "/" + PostData).Result;
                        // This check needs the exact phrase "The token is expired", which is
                        // narrower than the test in MakeRequestPost.
                        if (!response.IsSuccessStatusCode && response.Headers.WwwAuthenticate.ToString().Contains("The token is expired"))
                        {
                            this.RefreshToken();
                            httpClient.DefaultRequestHeaders.Clear();
                            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", _sessionContext.GetString("eFormsJwtToken"));
                            response = httpClient.GetAsync(EndPoint + "/" + PostData).Result;
                        }


                        if (response.IsSuccessStatusCode)
                        {
                            strResponseValue = response.Content.ReadAsStringAsync().Result;
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return strResponseValue;
        }



        /// <summary>
        /// Posts the stored user's email, user name, id and tenant code to the token endpoint
        /// without an Authorization header. On success the reply is read as a JSON string and saved
        /// as the session token. On a failed status the session token is left as it was and nothing
        /// is thrown, so the caller's retry uses the old token.
        /// </summary>
        public void RefreshToken()
        {
            string strResponseValue = string.Empty;
            try
            {
                var existingUser = _sessionContext.GetString("eFormsUser");
                // Needs "eFormsUser" to hold a serialized User. An absent or empty record makes
                // this method throw before any request is sent.
                var user = JsonConvert.DeserializeObject<User>(existingUser);

                 var PostData = new Dictionary<string, string>
                {
                    { "email", user.Email},
                    { "userName", user.UserName},
                    { "userId", user.UserId.ToString()},
                    { "tenantCode", user.TenantCode}
                };

                string Content = JsonConvert.SerializeObject(PostData);
                var contentData = new StringContent(Content, Encoding.UTF8, "application/json");

                using (var handler = new HttpClientHandler())
                {
                    using (var httpClient = new HttpClient(handler))
                    {
                        httpClient.BaseAddress = new Uri(_sessionContext.GetString("eFormsWebApiUrl"));

                        httpClient.DefaultRequestHeaders.Clear();

                        HttpResponseMessage response = httpClient.PostAsync("api/User/generateJwtToken/", contentData).Result;

                        if (response.IsSuccessStatusCode)
                        {
                            string resp = response.Content.ReadAsStringAsync().Result;
                            // The reply body is a JSON string literal, so it is deserialized to
                            // remove the quotes and escapes before it is stored.
                            strResponseValue = JsonConvert.DeserializeObject<string>(resp);
                            SetToSession(strResponseValue);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Stores the token as ASCII bytes, and session GetString decodes them back as UTF-8, which
        /// gives the same text for ASCII tokens. The method is static, so it writes through the
        /// shared accessor.
        /// </summary>
        public static void SetToSession(string token)
        {
            _sessionContext.Set("eFormsJwtToken", Encoding.ASCII.GetBytes(token));
        }

        /// <summary>
        /// Posts PostData as JSON to EndPoint under the fixed eTools service base, with no
        /// Authorization header and no token retry. A failed status throws with the body or the
        /// request description.
        /// </summary>
        public string MakeEToolsRequestPost(string PostData, string EndPoint)
        {
            string strResponseValue = string.Empty;
            try
            {
                var contentData = new StringContent(PostData, Encoding.UTF8, "application/json");
                using (var handler = new HttpClientHandler())
                {
                    using (var httpClient = new HttpClient(handler))
                    {
                        httpClient.BaseAddress = new Uri("https://services.example:10000/eTools/eServiceJob/Services/");

                        httpClient.DefaultRequestHeaders.Clear();

                        // The full URL is built by string concatenation rather than relative
                        // resolution, so EndPoint is appended directly after the base's trailing
                        // slash.
                        HttpResponseMessage response = httpClient.PostAsync(httpClient.BaseAddress?.ToString() + EndPoint, contentData).Result;

                        if (response.IsSuccessStatusCode)
                        {
                            strResponseValue = response.Content.ReadAsStringAsync().Result;
                        }
                        else
                        {
                            strResponseValue = response.Content.ReadAsStringAsync().Result;
                            if (strResponseValue == string.Empty)
                            {
                                strResponseValue = response.RequestMessage.ToString();
                            }
                            throw new Exception(strResponseValue);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return strResponseValue;
        }

        /// <summary>
        /// Posts to config.eHappinessServiceUrl followed by EndPoint, joined as plain strings, so
        /// the configured URL must end where EndPoint can follow it. No base address or
        /// Authorization header is set, and failures throw as in MakeRequestPost.
        /// </summary>
        public string MakeEHappinessRequestPost(string PostData, string EndPoint)
        {
            string strResponseValue = string.Empty;
            try
            {
                var contentData = new StringContent(PostData, Encoding.UTF8, "application/json");
                using (var handler = new HttpClientHandler())
                {
                    using (var httpClient = new HttpClient(handler))
                    {
                        // config is null when the instance came from the one-argument constructor,
                        // and reading it then throws NullReferenceException.
                        var src= config.eHappinessServiceUrl;

                        httpClient.DefaultRequestHeaders.Clear();

                        HttpResponseMessage response = httpClient.PostAsync(src+EndPoint, contentData).Result;

                        if (response.IsSuccessStatusCode)
                        {
                            strResponseValue = response.Content.ReadAsStringAsync().Result;
                        }
                        else
                        {
                            strResponseValue = response.Content.ReadAsStringAsync().Result;
                            if (strResponseValue == string.Empty)
                            {
                                strResponseValue = response.RequestMessage.ToString();
                            }
                            throw new Exception(strResponseValue);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return strResponseValue;
        }

        /// <summary>
        /// Sends DELETE to EndPoint with the session token and retries once after an expired-token
        /// reply. A failed status throws with the body or the request description.
        /// </summary>
        public string MakeRequestDelete(string PostData, string EndPoint)
        {
            string strResponseValue = string.Empty;
            try
            {
                var contentData = new StringContent(PostData, Encoding.UTF8, "application/json");
                using (var handler = new HttpClientHandler())
                {
                    using (var httpClient = new HttpClient(handler))
                    {
                        httpClient.BaseAddress = new Uri(_sessionContext.GetString("eFormsWebApiUrl"));

                        httpClient.DefaultRequestHeaders.Clear();
                        httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", _sessionContext.GetString("eFormsJwtToken"));

                        HttpResponseMessage response = httpClient.DeleteAsync(EndPoint).Result;
                        if (!response.IsSuccessStatusCode && response.Headers.WwwAuthenticate.ToString().Contains("The token is expired"))
                        {
                            this.RefreshToken();
                            httpClient.DefaultRequestHeaders.Clear();
                            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", _sessionContext.GetString("eFormsJwtToken"));

                            response = httpClient.DeleteAsync(EndPoint).Result;
                        }


                        if (response.IsSuccessStatusCode)
                        {
                            strResponseValue = response.Content.ReadAsStringAsync().Result;
                        }
                        else
                        {
                            strResponseValue = response.Content.ReadAsStringAsync().Result;
                            if (strResponseValue == string.Empty)
                            {
                                strResponseValue = response.RequestMessage.ToString();
                            }
                            throw new Exception(strResponseValue);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return strResponseValue;
        }
    }
}
