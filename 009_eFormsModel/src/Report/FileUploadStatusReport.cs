/*
 * One row of a file upload status report: the transaction's date, id, company, user, unit and
 * activity; the file's name, size, staging path and template; its status; separate APP, STAGING
 * and IDM string fields; a duplicate signature, media details and email status.
 */
using System;

namespace eForms.Model.Report
{
    public class FileUploadStatusReport
    {
        public DateTime  TransactionDate { get; set; }
        public string Company { get; set; }
        public int TransactionId  { get; set; }
        public string UserName  { get; set; }
        public string UnitNo  { get; set; }
        public string Activity  { get; set; }
        public string FileName  { get; set; }
        public string Status  { get; set; }
        public string APP  { get; set; }
        public string STAGING  { get; set; }
        public string IDM {get; set; }
        public string FileStagingPath { get; set; }
        public string DuplicateSignature { get; set; }
        public string TemplateName { get; set; }
        public string FileSize { get; set; }
        public string TotalMediaDetails { get; set; }
        public string EmailStatus { get; set; }
    }
}
