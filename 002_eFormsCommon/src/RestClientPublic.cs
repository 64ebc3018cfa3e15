/*
 * Serializes objects to and from XML with XmlSerializer, and posts a JSON or XML body to a URL,
 * returning the response text. The instance properties only record an endpoint, verb, content type
 * and body set by the constructor; the static MakeRequest takes its own arguments and does not
 * read them. Unlike RestClient.MakeRequest, this version can add a bearer token and passes
 * WebException on to the caller.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Serialization;


namespace eForms.Common
{
    public class RestClientPublic
    {
        /// <summary>
        /// Getter and Setters for Endpoint, Method, ContentType and PostData
        /// </summary>
        public string EndPoint { get; set; }
        public HttpVerb Method { get; set; }
        public string ContentType { get; set; }
        public string PostData { get; set; }

        /// <summary>
        /// ToXML - takes an object to be parsed to XML for the Body of the Http Request POST
        /// </summary>
        /// <param name="oObject"></param>
        /// <returns></returns>
        public static string ToXML(Object oObject)
        {
            var xmlDoc = new XmlDocument();
            // The object's runtime type picks the serializer, so a null oObject throws
            // NullReferenceException here.
            var xmlSerializer = new XmlSerializer(oObject.GetType());
            try
            {
                using (var xmlStream = new MemoryStream())
                {
                    xmlSerializer.Serialize(xmlStream, oObject);
                    // Position is reset to 0 after serializing so that XmlDocument.Load reads from
                    // the start of the stream. Without this, Load would find no content left to
                    // read and fail.
                    xmlStream.Position = 0;
                    xmlDoc.Load(xmlStream);
                    // InnerXml returns the markup of the whole document, including the XML
                    // declaration the serializer wrote.
                    return xmlDoc.InnerXml;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// XMLToObject - takes an XML string to populate into an object of Type
        /// </summary>
        /// <param name="XMLString"></param>
        /// <param name="oObject"></param>
        /// <returns></returns>
        public static object XMLToObject(string XMLString, Object oObject)
        {
            // oObject is used only for its runtime type. The value passed in is replaced by a new
            // deserialized instance, not filled in.
            var xmlSerializer = new XmlSerializer(oObject.GetType());
            var reader = XmlReader.Create(new StringReader(XMLString));
            try
            {
                // CanDeserialize checks whether the root element matches the serializer's type.
                // When it does not, null is returned instead of an exception.
                if (xmlSerializer.CanDeserialize(reader))
                {
                    oObject = (Object)xmlSerializer.Deserialize(reader);
                    return oObject;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public RestClientPublic(string endpoint, HttpVerb method, string postData, string uri, bool isJson)
        {
            try
            {
                // The uri is appended as plain text with no handling of separators. For example,
                // base "api" and uri "/orders" give "api/orders", and a missing or doubled slash
                // is kept as given.
                EndPoint = endpoint + uri;
                Method = method;
                if (isJson)
                    ContentType = "application/json; charset=UTF-8";
                else
                    ContentType = "application/xml; charset=UTF-8";
                PostData = postData;
            }
            catch (Exception)
            {
                throw;
            }
        }




        public static string MakeRequest(string accessToken, string PostData, string RequestUrl, bool isJson)
        {
            var strResponseValue = string.Empty;
            try
            {
                DirectoryFileManager directoryFileManager = new DirectoryFileManager();
                directoryFileManager._httpUrl = RequestUrl;
                //Creating the HttpWebRequest
                HttpWebRequest request = directoryFileManager.createWebRequest();

                request.Method = "POST";
                request.ContentLength = 0;
                request.Timeout = (1000 * 60 * 10); //We set 10 minutes for Time out.

                //Setting the Authorization if required Add "Bearer " + accessToken if token is there.
                if (accessToken != string.Empty)
                {
                    // Only a value equal to string.Empty skips this header; any other accessToken
                    // adds an Authorization header beginning with "Bearer ".
                    request.Headers.Add("Authorization", "Bearer " + accessToken);
                }

                // isJson sets both the Accept and Content-Type headers, so the reply is requested
                // in the same format as the body.
                if (isJson)
                {
                    request.Accept = "application/json; charset=UTF-8";
                    request.ContentType = "application/json; charset=UTF-8";
                }
                else
                {
                    request.Accept = "application/xml; charset=UTF-8";
                    request.ContentType = "application/xml; charset=UTF-8";
                }

                //Making sure that the post data is serialized and sent in the request
                if (!string.IsNullOrEmpty(PostData))
                {
                    UTF8Encoding encoding = new UTF8Encoding();
                    Byte[] postBytes = Encoding.GetEncoding("UTF-8").GetBytes(PostData);
                    request.ContentLength = postBytes.Length;
                    using (Stream writeStream =   request.GetRequestStream())
                    {
                        writeStream.Write(postBytes, 0, postBytes.Length);
                    }
                }

                // Error statuses come out of GetResponse as WebException. The != OK branch covers
                // other statuses, such as 201 or 204, and reports them as ApplicationException.
                using (HttpWebResponse HttpResponse =  request.GetResponse() as HttpWebResponse)
                {
                    if (HttpResponse.StatusCode != HttpStatusCode.OK)
                    {
                        throw new ApplicationException(string.Format("Request failed. Received HTTP {0}", HttpResponse.StatusCode));
                    }
                    else
                    {
                        //Reading response after getting the response from the call.
                        using (Stream strResponse =   HttpResponse.GetResponseStream())
                        {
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
                var strResponseException = string.Empty;
                if (wexc.Response != null)
                {
                    using (var exceptionResponse = wexc.Response)
                    {
                        var httpResponse = (HttpWebResponse)exceptionResponse;
                        using (Stream exceptionStream =   exceptionResponse.GetResponseStream())
                        {
                            StreamReader exceptionReader = new StreamReader(exceptionStream);
                            strResponseException =   exceptionReader.ReadToEnd();
                        }
                    }
                }
                // After its error body has been read, the WebException is rethrown unchanged, so
                // failures reach the caller.
                throw;
            }
            return strResponseValue;
        }

    }

    /// <summary>
    /// Enum for HttpVerb
    /// </summary>
    public enum HttpVerb
    {
        /// <summary>
        /// MakeRequest in this class sends POST whatever Method holds.
        /// </summary>
        GET, POST, PUT, DELETE
    }
}
