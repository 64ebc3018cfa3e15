/*
 * Describes one downloadable file: its name with and without extension, and file, thumbnail,
 * gallery and SMS URLs. It also holds type, long size, caption, upload date and completion flag,
 * an images-uploaded count, and the question, answer, transaction and module ids it is tied to.
 */
namespace eForms.Model.FormEngine;

public class DownloadUrl
{
    public string filename { get; set; }
    public string fileurl { get; set; }
    public string reportName { get; set; }
    public string reportPid { get; set; }
    public string thumbnailUrl { get; set; }
    public string filenameWOExt { get; set; }
    public string transactionId { get; set; }
    public string IDM_PID { get; set; }
    public int fileId { get; set; }
    public bool isFileUploadComplete { get; set; }
    public string fileType { get; set; }
    public DateTime fileUploadedDate { get; set; }
    public int questionId { get; set; }
    public int answerId { get; set; }
    public bool isSales { get; set; }
    public string galleryURL { get; set; }
    public long size { get; set; }
    public string caption { get; set; }
    public string segPosNo { get; set; }
    public int moduleId { get; set; }
    public string smsURL { get; set; }
    public int imagesUploaded { get; set; }
}
