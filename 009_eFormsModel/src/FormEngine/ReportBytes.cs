/*
 * Wraps a generated PDF as a byte array.
 */
namespace eForms.Model.FormEngine
{
    public class ReportBytes
    {
        public byte[] getPdfBytesResult { get; set; }
    }
}
