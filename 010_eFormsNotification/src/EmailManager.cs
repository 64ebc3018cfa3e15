/*
 * Sends one HTML email by one of two routes, chosen by the isSMTPAuth string. The SMTP route
 * builds a MailMessage with a sanitised sender, To and CC recipients and file attachments, then
 * sends it asynchronously through SmtpClient; a SendCompleted handler logs any error and disposes
 * the message and client. The other route signs in to Microsoft Graph with a tenant, client id and
 * client secret, and posts the message as the user named by emailFrom. Exceptions from either
 * route are rethrown to the caller.
 */
using eForms.Common;
using eForms.Model.Email;
using Microsoft.Graph;
using System.Net;
using System.Net.Mail;

namespace eForms.Notification
{
    public class EmailManager
    {
        /// <summary>
        /// Function for Send Email api_v2
        /// </summary>
        /// <param name="SMTPServer"></param>
        /// <param name="isSSL"></param>
        /// <param name="SMTPPort"></param>
        /// <param name="SMTPAuthUser"></param>
        /// <param name="SMTPPassword"></param>
        /// <param name="emailTo"></param>
        /// <param name="ccTo"></param>
        /// <param name="subject"></param>
        /// <param name="body"></param>
        /// <param name="emailFrom"></param>
        /// <param name="attachments"></param>
        /// <param name="isSMTPAuth"></param>
        /// <param name="clientId"></param>
        /// <param name="tenantId"></param>
        /// <param name="clientSecret"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public bool SendEmail(string SMTPServer, string isSSL, string SMTPPort, string SMTPAuthUser, string SMTPPassword, List<string> emailTo,
             List<string> ccTo, string subject, string body, string emailFrom, List<FileAttachment> attachments, string isSMTPAuth, string clientId, string tenantId, string clientSecret)
        {
            bool emailStatus = false;
            try
            {
                // The comparison ignores case, so only "false" in any casing picks SMTP. Any other
                // value, such as "true" or "no", goes to Graph, and a null isSMTPAuth throws.
                if (isSMTPAuth.ToLower() == "false") // default logic for sendemail..
                {
                    MailCredentials _email = new MailCredentials();
                    _email.Server = SMTPServer;
                    _email.SMTPSSLEnabled = isSSL;
                    _email.SMTPPort = SMTPPort;
                    _email.Username = SMTPAuthUser;
                    _email.Password = SMTPPassword;

                    SmtpClient client = new(_email.Server);
                    client.UseDefaultCredentials = false;
                    client.Credentials = new NetworkCredential(_email.Username, _email.Password);
                    // Convert.ToBoolean accepts "true" or "false" in any case and throws
                    // FormatException for other text such as "1"; a null setting turns SSL off.
                    client.EnableSsl = _email.SMTPSSLEnabled != null ? Convert.ToBoolean(_email.SMTPSSLEnabled) : false;
                    // The configured port is applied with SSL or whenever one is set; otherwise
                    // SmtpClient keeps its default port.
                    if (client.EnableSsl || !string.IsNullOrEmpty(_email.SMTPPort))
                    {
                        // A non-numeric port string makes Convert.ToInt32 throw FormatException,
                        // which reaches the caller through the rethrow.
                        client.Port = Convert.ToInt32(_email.SMTPPort);
                    }
                    MailMessage mail = new MailMessage();
                    DirectoryFileManager fm = new DirectoryFileManager();
                    // The sender is cleaned by RemoveInvalidChar and stored on the file manager,
                    // which then builds the From address from it.
                    fm._emailFrom = CommonManager.RemoveInvalidChar(emailFrom);
                    mail.From = fm.createMailAddress();
                    if (emailTo == null || emailTo.Count == 0)
                    {
                        emailTo = ccTo;
                    }
                    else if (ccTo != null)
                    {
                        foreach (string email in ccTo)
                        {
                            // Empty and null entries are skipped, but a malformed address makes
                            // MailAddress throw FormatException.
                            if (email != ""  && email != null)
                                mail.CC.Add(new MailAddress(email));
                        }
                    }
                    if (emailTo != null)
                    {
                        foreach (string email in emailTo)
                        {
                            if (email != "" && email != null)
                                mail.To.Add(new MailAddress(email));
                        }
                    }

                    mail.Body = body;
                    mail.Subject = subject;
                    mail.IsBodyHtml = true;

                    if (attachments != null && attachments.Count > 0)
                    {
                        foreach (var attach in attachments)
                        {
                            // Each attachment is opened from its file path, so a missing file
                            // throws before anything is sent.
                            Attachment data = new Attachment(attach.filepath);
                            mail.Attachments.Add(data);
                        }
                    }
                    // The handler runs when the asynchronous send ends. That is why the
                    // attachments, message and client are disposed here and not at the end of the
                    // method.
                    client.SendCompleted += (sender, e) =>
                    {
                        if (e.Error != null)
                            System.Diagnostics.Trace.TraceError("SMTP send failed: " + e.Error);
                        mail.Attachments.Clear();
                        mail.Attachments.Dispose();
                        mail.Dispose();
                        client.Dispose();
                    };
                    var userState = mail;
                    // Send only when at least one list has entries. The check counts list items,
                    // not the valid addresses added above.
                    if ((emailTo != null && emailTo.Count > 0) || (ccTo != null && ccTo.Count > 0))
                        client.SendAsync(mail, userState);
                    // True means the send was started or skipped, not that it was delivered.
                    // Delivery errors are only traced in the handler.
                    emailStatus = true;
                }
                else
                {
                    //For SMTPServer Authentication.api_v2
                    _ = new MailMessage(emailFrom, emailTo[0]);
                    var clientSecretCredential = new Azure.Identity.ClientSecretCredential(tenantId, clientId, clientSecret);
                    var graphClient = new GraphServiceClient(clientSecretCredential);
                    var message = new Microsoft.Graph.Message
                    {
                        Subject = subject,
                        Body = new Microsoft.Graph.ItemBody
                        {
                            ContentType = Microsoft.Graph.BodyType.Html,
                            Content = body,
                        },
                        ToRecipients = new List<Recipient>()
                       {
                          new Recipient
                          {
                             // Only emailTo[0] becomes a Graph recipient. The CC list and
                             // attachments are not passed on this route.
                             EmailAddress = new Microsoft.Graph.EmailAddress
                             {
                                 Address = emailTo[0],
                             }
                          }
                       }
                    };

                    // True keeps a copy in the sender's Sent Items.
                    var saveToSentItems = true;
                    // The request task is discarded without awaiting, so the method returns before
                    // Graph replies.
                    _ = graphClient.Users[emailFrom].SendMail(message, saveToSentItems).Request().PostAsync();
                }
            }
            catch (Exception)
            {
                throw;
            }
            return emailStatus;
        }
    }
}
