namespace eForms.Web.Common
{
    public class CommonEnums
    {
        /// <summary>
        /// File kinds of the transaction attachments; the names are what the Web API stores as FileType.
        /// </summary>
        public enum MimeTypes
        {
            Document,
            Video,
            Image,
            Other,
            Report
        }
    }
}
