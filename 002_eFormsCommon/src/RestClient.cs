/*
 * Sends JSON POST requests to remote services and returns the response body as a string.
 * MakeRequest uses HttpWebRequest, and a WebException there ends in an empty return value. Each of
 * the three dictionary-driven methods builds an HttpClient, sets its base address from the
 * dictionary and lets a DirectoryFileManager perform the post. Those three throw an Exception that
 * carries the server's error text when the status is not a success.
 */
using eForms.Model.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;

namespace eForms.Common
{
    public static class  RestClient
    {
        /// <summary>
        /// Post the data to the requested end point.
        /// </summary>
        public static string MakeRequest(string PostData, string RequestUrl, string accessToken)
        {
            // This stays empty unless a 200 response with a readable body arrives. A WebException
            // is caught below, so in that case the caller receives this empty string instead of an
            // exception.
            var strResponseValue = string.Empty;
            try
            {
                DirectoryFileManager directoryFileManager = new DirectoryFileManager();
                directoryFileManager._httpUrl = RequestUrl;
                //Creating the HttpWebRequest
                HttpWebRequest request = directoryFileManager.createWebRequest();
                request.Method = "POST";
                // Zero is the length for a POST with no body. It is replaced below by the byte
                // count when PostData is present.
                request.ContentLength = 0;
                request.Timeout = (1000 * 60 * 10); //We set 10 minutes for Time out.
                request.Accept = "application/json; charset=UTF-8";

                //Setting the content type
                request.ContentType = "application/json; charset=UTF-8";
                //Making sure that the post data is serialized and sent in the request
                if (!string.IsNullOrEmpty(PostData))
                {
                    UTF8Encoding encoding = new UTF8Encoding();
                    Byte[] postBytes = Encoding.GetEncoding("UTF-8").GetBytes(PostData);
                    // ContentLength must be the UTF-8 byte count, not the character count: a body
                    // of "é" is one character but two bytes. A mismatch makes HttpWebRequest throw
                    // when the stream is written or closed.
                    request.ContentLength = postBytes.Length;
                    using (Stream writeStream = request.GetRequestStream())
                    {
                        writeStream.Write(postBytes, 0, postBytes.Length);
                    }
                }
                // HttpWebRequest raises WebException for error statuses such as 404 or 500, so
                // this branch only sees other non-200 codes such as 201 or 204. The
                // ApplicationException thrown for them is not caught by the WebException handler
                // and reaches the caller.
                using (HttpWebResponse HttpResponse = (HttpWebResponse)request.GetResponse())
                {
                    if (HttpResponse.StatusCode != HttpStatusCode.OK)
                    {
                        throw new ApplicationException(string.Format("Request failed. Received HTTP {0}", HttpResponse.StatusCode));
                    }
                    else
                    {
                        //Reading response after getting the response from the call.
                        using (Stream strResponse = HttpResponse.GetResponseStream())
                        {
                            // A null response stream leaves the empty string as the result.
                            if (strResponse != null)
                            {
                                using (StreamReader readStream = new StreamReader(strResponse))
                                {
                                    strResponseValue = readStream.ReadToEnd();
                                }
                            }
                        }
                    }
                }
            }
            catch (WebException wexc)
            {
                // The error body is read into a local and the response is disposed. The method
                // then falls through to return the empty string, so to the caller a failed call
                // looks the same as an empty 200 body.
                var strResponseException = string.Empty;
                if (wexc.Response != null)
                {
                    using (var exceptionResponse = wexc.Response)
                    {
                        var httpResponse = (HttpWebResponse)exceptionResponse;
                        using (Stream exceptionStream = exceptionResponse.GetResponseStream())
                        {
                            StreamReader exceptionReader = new StreamReader(exceptionStream);
                            strResponseException = exceptionReader.ReadToEnd();
                        }
                    }
                }
            }
            return strResponseValue;
        }


        /// <summary>
        /// Post the Inspection data to the Inspection Plus end point.
        /// </summary>
        public static string MakeInspectionRequestPost(string PostData,
            Dictionary<string, string> dictionary)
        {
            var strResponseValue = string.Empty;
            try
            {
                // This one StringContent object is handed to DirectoryFileManager both for the
                // first post and for any second post below.
                StringContent httpContent = new StringContent(PostData, Encoding.UTF8, "application/json");

                using (var handler = new HttpClientHandler())
                {
                    using (HttpClient httpClient = new HttpClient(handler))
                    {
                        DirectoryFileManager directoryFile = new DirectoryFileManager();

                        // Dictionary keys are read with the indexer. A missing
                        // inpsPlusBaseAddress, eInspPlusJWTToken or inspPlusSendNotifEndpoint
                        // entry therefore throws KeyNotFoundException before anything is sent.
                        directoryFile._httpUrl = dictionary["inpsPlusBaseAddress"].ToString();
                        httpClient.BaseAddress = directoryFile.createUri();

                        // Headers are cleared before the bearer token is attached, so this token
                        // is the only authorization sent.
                        httpClient.DefaultRequestHeaders.Clear();
                        httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", dictionary["eInspPlusJWTToken"].ToString());
                        directoryFile._httpClient = httpClient;
                        // createUri has already been called while _httpUrl held the base address;
                        // only after that is _httpUrl switched to the notification endpoint.
                        directoryFile._httpUrl = dictionary["inspPlusSendNotifEndpoint"].ToString();
                        directoryFile._stringContent = httpContent;
                        HttpResponseMessage response = directoryFile.postAsync();

                        //if it is unauthorized then  access token has expired need to recreate it again.
                        if (!response.IsSuccessStatusCode
                                && response.Headers.WwwAuthenticate.ToString().ToLower().Contains("token expired"))
                        {
                            // Reached only when the first post failed and the lowercased
                            // WWW-Authenticate header text contains "token expired". The header is
                            // rebuilt from the same eInspPlusJWTToken entry and the post is sent
                            // once more, with no further attempts.
                            httpClient.DefaultRequestHeaders.Clear();
                            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", dictionary["eInspPlusJWTToken"].ToString());
                            directoryFile._httpClient = httpClient;
                            directoryFile._httpUrl = dictionary["inspPlusSendNotifEndpoint"].ToString();
                            directoryFile._stringContent = httpContent;
                            response = directoryFile.postAsync();

                        }

                        // Success is any 2xx status, and the body is read synchronously through
                        // .Result.
                        if (response.IsSuccessStatusCode)
                        {
                            //return success response
                            strResponseValue = response.Content.ReadAsStringAsync().Result;
                        }
                        else
                        {
                            strResponseValue = response.Content.ReadAsStringAsync().Result;
                            if (strResponseValue == string.Empty)
                            {
                                // An empty error body is replaced by the text of the request
                                // message, so the thrown Exception still describes the call that
                                // failed.
                                strResponseValue = response.RequestMessage.ToString();
                            }
                            throw new Exception(strResponseValue);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The bare throw passes the original exception up unchanged, including the one
                // built from the error body.
                throw;
            }
            return strResponseValue;
        }


        /// <summary>
        /// Post the service tech data to the service tech end point.
        /// </summary>
        public static string MakeServiceTechRequestPost(string PostData, Dictionary<string,string> dictionary)
        {
            var strResponseValue = string.Empty;

            try
            {

                StringContent httpContent = new StringContent(PostData, Encoding.UTF8, "application/json");

                using (var handler = new HttpClientHandler())
                {
                    using (HttpClient httpClient = new HttpClient(handler))
                    {
                        DirectoryFileManager directoryFile = new DirectoryFileManager();

                        // This method needs eSTBaseAddress and eSTSendNotifEndpoint in the
                        // dictionary; if either key is missing, KeyNotFoundException is thrown.
                        directoryFile._httpUrl = dictionary["eSTBaseAddress"].ToString();
                        httpClient.BaseAddress = directoryFile.createUri();

                        // No Authorization header is set for this service; clearing the headers
                        // leaves the client with none.
                        httpClient.DefaultRequestHeaders.Clear();

                        directoryFile._httpClient = httpClient;
                        directoryFile._httpUrl = dictionary["eSTSendNotifEndpoint"].ToString();
                        directoryFile._stringContent = httpContent;
                        HttpResponseMessage response = directoryFile.postAsync();
                        httpClient.DefaultRequestHeaders.Clear();

                        if (response.IsSuccessStatusCode)
                        {
                            //return success response
                            strResponseValue = response.Content.ReadAsStringAsync().Result;
                        }
                        else
                        {
                            // Failure handling matches the inspection post: the error body, or the
                            // request text when the body is empty, becomes the Exception message.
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
        /// Post the logistics data to the logistics end point.
        /// </summary>
        public static string MakeLogisticsRequestPost(string PostData, Dictionary<string, string> dictionary)
        {
            var strResponseValue = string.Empty;

            try
            {
                StringContent httpContent = new StringContent(PostData, Encoding.UTF8, "application/json");

                using (var handler = new HttpClientHandler())
                {
                    using (HttpClient httpClient = new HttpClient(handler))
                    {
                        DirectoryFileManager directoryFile = new DirectoryFileManager();

                        // This method needs eLogisticsBaseAddress and eLogisticsSendNotifEndpoint
                        // in the dictionary. Like the service tech post, it sends no Authorization
                        // header.
                        directoryFile._httpUrl = dictionary["eLogisticsBaseAddress"].ToString();
                        httpClient.BaseAddress = directoryFile.createUri();

                        httpClient.DefaultRequestHeaders.Clear();

                        directoryFile._httpClient = httpClient;
                        directoryFile._httpUrl = dictionary["eLogisticsSendNotifEndpoint"].ToString();
                        directoryFile._stringContent = httpContent;
                        HttpResponseMessage response = directoryFile.postAsync();
                        httpClient.DefaultRequestHeaders.Clear();

                        if (response.IsSuccessStatusCode)
                        {
                            //return success response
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
