/*
 * Holds one captured file for a question and answer. It carries a staging path, an annotation
 * list, caption, type, latitude and longitude as strings, capture date, signer details, and upload
 * status and id fields.
 */
namespace eForms.Model.FormEngine;

public class FileDetails
{
    public int QuestionId { get; set; }
    public int AnswerId { get; set; }
    public string FileName { get; set; }
    public string StagingFilePath { get; set; }
    public List<AnnotationDetails> lstAnnotationDetails { get; set; }
    public string Caption { get; set; }
    public string FileType { get; set; }
    public string Latitude { get; set; }
    public string Longitude { get; set; }
    public DateTime CapturedDate { get; set; }
    public string SignerName { get; set; }
    public string SignatureType { get; set; }
    public string IDM_PID { get; set; }
    public int FileId { get; set; }
    public int eToolsId { get; set; }
    public bool IDMUploadStatus { get; set; }
    public string DRASAVELPath { get; set; }
}
