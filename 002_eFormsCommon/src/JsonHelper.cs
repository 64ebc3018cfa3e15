/*
 * Provides static JSON helpers: a DataContract serializer and deserializer, a Json.NET conversion
 * of JSON text into a DataTable, and two escaping routines for text placed inside JSON strings.
 * The serializer, deserializer and escaping methods give the same results as the same-named
 * methods in CommonManager.
 */
using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using Newtonsoft.Json;

namespace eForms.Common
{
    public class JsonHelper
    {
        /// <summary>
        /// Json Serializer API for eForms.
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static string JsonSerializer<T>(T t)
        {
            // Serializes with the data contract of T into a memory stream and decodes the written
            // bytes as UTF-8.
            DataContractJsonSerializer ds = new DataContractJsonSerializer(typeof(T));
            MemoryStream ms = new MemoryStream();

            ds.WriteObject(ms, t);
            string jsonString = Encoding.UTF8.GetString(ms.ToArray());
            ms.Close();
            return jsonString;
        }

        /// <summary>
        /// Json Deserialization API for eForms.
        /// </summary>
        /// <param name="jsonString"></param>
        /// <returns></returns>
        public static T JsonDeserialize<T>(string jsonString)
        {
            var result = default(T);
            // Null or empty text returns default(T), null for reference types, without
            // deserializing; other text must be valid JSON for T.
            if (jsonString != "" && jsonString != null)
            {
                DataContractJsonSerializer ds = new DataContractJsonSerializer(typeof(T));
                MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
                result = (T)ds.ReadObject(ms);
            }

            return result;
        }

        /// <summary>
        /// convert json string to data table
        /// </summary>
        /// <param name="jsonString"></param>
        /// <returns></returns>
        public static DataTable ConvertJsonStringToDataTable(string jsonString)
        {
            try
            {
                // Expects a JSON array of flat objects: [{"A":1},{"A":2}] gives a table with
                // column A and two rows.
                DataTable dataTable = JsonConvert.DeserializeObject<DataTable>(jsonString);
                return dataTable;
            }
            catch (Exception e)
            {
                // Any failure, including malformed JSON, is rethrown as an ArgumentException that
                // carries only the original message; the original exception is not attached as its
                // InnerException.
                throw new ArgumentException(e.Message);
            }
        }

        /// <summary>
        /// Escapes quote, backslash and forward slash with a leading backslash, and control
        /// characters with JSON escapes; null or empty input returns an empty string. Example:
        /// a"b/c becomes a\"b\/c.
        /// </summary>
        public static string EncodeSpecialCharacter(string content)
        {
            if (content == null || content.Length == 0)
            {
                return "";
            }

            char c = '\0';
            int i;

            int len = content.Length;

            StringBuilder sb = new StringBuilder(len + 4);
            for (i = 0; i < len; i += 1)
            {
                c = content[i];

                switch (c)
                {
                    case '\"':
                        sb.Append('\\');
                        sb.Append(c);
                        break;
                    case '\\':
                        sb.Append('\\');
                        sb.Append(c);
                        break;
                    case '/':
                        sb.Append('\\');
                        sb.Append(c);
                        break;
                    case '\b':
                        sb.Append("\\b");
                        break;
                    case '\t':
                        sb.Append("\\t");
                        break;
                    case '\n':
                        sb.Append("\\n");
                        break;
                    case '\f':
                        sb.Append("\\f");
                        break;
                    case '\r':
                        sb.Append("\\r");
                        break;
                    default:
                        if (c < ' ')
                        {
                            string t = "000" + string.Format("{0:X}", (int)c);
                            sb.Append("\\u" + t.Substring(t.Length - 4));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Same as EncodeSpecialCharacter, except that a single quote is also changed, into a
        /// backslash followed by two single quotes.
        /// </summary>
        public static string EncodeCharacter(string content)
        {
            if (content == null || content.Length == 0)
            {
                return "";
            }

            char c = '\0';
            int i;

            int len = content.Length;

            StringBuilder sb = new StringBuilder(len + 4);
            for (i = 0; i < len; i += 1)
            {
                c = content[i];

                switch (c)
                {
                    case '\"':
                        sb.Append('\\');
                        sb.Append(c);
                        break;
                    case '\\':
                        sb.Append('\\');
                        sb.Append(c);
                        break;
                    case '/':
                        sb.Append('\\');
                        sb.Append(c);
                        break;
                    case '\b':
                        sb.Append("\\b");
                        break;
                    case '\t':
                        sb.Append("\\t");
                        break;
                    case '\n':
                        sb.Append("\\n");
                        break;
                    case '\f':
                        sb.Append("\\f");
                        break;
                    case '\r':
                        sb.Append("\\r");
                        break;
                    case '\'':
                        // Example: it's becomes it\''s.
                        sb.Append("\\''");
                        break;
                    default:
                        if (c < ' ')
                        {
                            string t = "000" + string.Format("{0:X}", (int)c);
                            sb.Append("\\u" + t.Substring(t.Length - 4));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            return sb.ToString();
        }

    }
}
