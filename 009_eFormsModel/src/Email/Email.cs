/*
 * Defines two plain holders: an attachment's file name, type and path, and SMTP mail settings with
 * server, user name, password, port and SSL setting.
 */
#nullable enable

namespace eForms.Model.Email
{
    public class FileAttachment
    {
        public string? filename { get; set; }
        public string? filetype { get; set; }
        public string? filepath { get; set; }
    }

    public class MailCredentials
    {
        public string? Server { get; set; }
        public string? Username { get; set; }
        public string? Password { get; set; }
        /// <summary>
        /// Port and SSL setting are strings, so a sender must parse them.
        /// </summary>
        public string? SMTPPort { get; set; }
        public string? SMTPSSLEnabled { get; set; }
    }
}
