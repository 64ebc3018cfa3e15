/*
 * Runs file, directory, HTTP and mail-address operations on values held in its public properties.
 * A caller first sets the properties a method reads, such as _filePath and _byteArray for
 * writeFile, and then calls that method. Nothing is checked beforehand, so an unset property
 * surfaces as an exception from the underlying call, and every method rethrows any exception
 * unchanged.
 */
using eForms.Model.FormEngine;
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;

namespace eForms.Common
{
    /// <summary>
    /// Purpose         : To Manage ALL Directory and File Function
    /// </summary>
    public class DirectoryFileManager
    {
        /// <summary>
        /// Read by the directory, file and size methods; the HTTP and mail methods ignore it.
        /// </summary>
        public string _filePath { get; set; }
        public byte[] _byteArray { get; set; }
        public string _httpUrl { get; set; }
        public HttpWebRequest _httpWebRequest { get; set; }
        public HttpWebResponse _httpWebResponse { get; set; }
        public string _json { get; set; }
        public HttpClient _httpClient { get; set; }
        public StringContent _stringContent { get; set; }
        public string _emailFrom { get; set; }

        //function to Create Directory
        public void createDirectory()
        {
            try
            {
                //if Folder Directory not Exist
                if (!Directory.Exists(_filePath))
                {
                    // CreateDirectory also creates any missing parent folders along the path.
                    Directory.CreateDirectory(_filePath);
                }
            }
            catch (Exception e)
            {
                throw;
            }
        }

        //function to Write File
        public void writeFile()
        {
            try
            {
                // FileMode.Create replaces the contents of an existing file. A null _byteArray
                // throws only after the file has been created or truncated, which leaves it empty.
                using (var fs = new FileStream(_filePath, FileMode.Create))
                {
                    fs.Write(_byteArray, 0, _byteArray.Length);
                    fs.Close();
                    fs.Dispose();
                }
            }
            catch (Exception e)
            {
                throw;
            }
        }
        //function to delete File
        public void deleteFile()
        {
            try
            {
                //if file Exist & the file is in the directory
                if (File.Exists(_filePath))
                {
                    File.Delete(_filePath);
                }
            }
            catch (Exception e)
            {
                throw;
            }
        }
        //function to Write Json Into Web Request
        public void writeFileStreamWriter()
        {
            try
            {
                // _httpWebRequest must already exist, for example from createWebRequest, with a
                // method that allows a body; calling GetRequestStream on a GET request throws
                // ProtocolViolationException.
                using (var streamWriter = new StreamWriter(_httpWebRequest.GetRequestStream()))
                {
                    streamWriter.Write(_json);
                    streamWriter.Flush();
                    streamWriter.Close();
                }
            }
            catch (Exception e)
            {
                throw;
            }
        }

        //read Web Response
        public ReportBytes readFileStreamReader()
        {
            try
            {
                using (var streamReader = new StreamReader(_httpWebResponse.GetResponseStream()))
                {
                    // An empty response body gives null, because JsonDeserialize returns default
                    // for empty text.
                    return CommonManager.JsonDeserialize<ReportBytes>(streamReader.ReadToEnd());
                }
            }
            catch (Exception e)
            {
                throw;
            }
        }

        //function to Write ALL File's Bytes
        public void writeAllBytes()
        {
            try
            {
                File.WriteAllBytes(_filePath, _byteArray);
            }
            catch (Exception e)
            {
                throw;
            }
        }
        //function to check File Exist or Not
        public bool checkFileExist()
        {
            try
            {
                return File.Exists(_filePath);
            }
            catch (Exception e)
            {
                throw;
            }
        }
        //function to Create HTTP Web Request
        public HttpWebRequest createWebRequest()
        {
            try
            {
                return (HttpWebRequest)WebRequest.Create(_httpUrl);
            }
            catch (Exception e)
            {
                throw;
            }
        }

        //function to Post Async HTTP Client
        public HttpResponseMessage postAsync()
        {
            try
            {
                // Blocks on .Result until the post completes; a failure arrives wrapped in an
                // AggregateException rather than as the original exception.
                return _httpClient.PostAsync(_httpUrl, _stringContent).Result;
            }
            catch (Exception e)
            {
                throw;
            }
        }

        //function to Create URI
        public Uri createUri()
        {
            try
            {
                return new Uri(_httpUrl);
            }
            catch (Exception e)
            {
                throw;
            }
        }

        //function to Create Mail Address
        public System.Net.Mail.MailAddress createMailAddress()
        {
            try
            {
                return new System.Net.Mail.MailAddress(_emailFrom);
            }
            catch (Exception e)
            {
                throw;
            }
        }


        //Get File Size
        public double GetFileSizeinMB()
        {
            try
            {
                var fileInfo = new FileInfo(_filePath);
                var fileSizeInBytes = fileInfo.Length;
                // Divides in decimal, then rounds to two places: 1,572,864 bytes gives 1.5, and
                // 1,000,000 bytes gives 0.95.
                var fileSizeinMB = Math.Round(fileSizeInBytes / 1024m / 1024m, 2);
                return Convert.ToDouble(fileSizeinMB);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
    }
}
