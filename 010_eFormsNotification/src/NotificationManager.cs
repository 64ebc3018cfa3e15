/*
 * Sends a user notification by email and SMS according to a tenant's notification setup for an
 * activity and module. SendUserNotification loads the setup rows, picks the one for the given
 * company and service center or else the "all"/"all" row, and walks its advanced rows. For each
 * row it chooses an email and an SMS template, fills their placeholders through
 * FillSubjectBodyUser, and either queues the message through SaveNotifOnStagging or sends the
 * email directly over SMTP. Configuration and data come through per-tenant repositories and a
 * DBHelper, each built from the tenant code on every call. Missing setup or templates are reported
 * through the returned user's ErrorMsg rather than by exceptions.
 */
using eForms.Common;
using eForms.Data.Common;
using eForms.Data.Local;
using eForms.Data.Local.Models;
using eForms.Model.Master;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace eForms.Notification
{
    /// <summary>
    /// This class is used to send user notifications by email and SMS.
    /// </summary>
    public class NotificationManager
    {
        /// <summary>
        /// This "ConnectionSetting" class is used to set connection string.
        /// </summary>
        private ConnectionSetting cs = new ConnectionSetting();

        /// <summary>
        /// This method is used to send notifications to a user as per notification setup.
        /// </summary>
        /// <param name="activityNo">enter activity number.</param>
        /// <param name="moduleNo">enter module number.</param>
        /// <param name="company">enter company details.</param>
        /// <param name="serviceCenter">enter service center details.</param>
        /// <param name="tenantCode">enter tenant code.</param>
        /// <param name="clientId">enter client id.</param>
        /// <param name="tenantId">enter tenant id.</param>
        /// <param name="clientSecret">enter client secret.</param>
        /// <param name="user">enter userdetails.</param>
        /// <param name="link">enter link.</param>
        /// <param name="password">enter password.</param>
        /// <param name="time">enter time.</param>
        /// <returns>returns user details.</returns>
        /// <exception cref="Exception">returns message of genric exception handling.</exception>
        public UserDetails SendUserNotification(int activityNo, int moduleNo, string company, string serviceCenter, string tenantCode, string clientId, string tenantId, string clientSecret, UserDetails user = null, string link = "", string password = "", string time = "")
        {
            try
            {
                // This repository is bound to the tenant's context and supplies the vendor list
                // and the application configuration; the setup and template lookups below each
                // build their own repository for the same tenant.
                LocalRepository notificationManagementRepo = new LocalRepository(cs.SetContext(tenantCode));
                // moduleNo is narrowed to a short, so a value outside -32768..32767 (for example
                // 40000) throws OverflowException before any lookup runs.
                List<TrnNotifSetup> notifSetup = GetNotifSetupByFP(tenantCode, activityNo, Convert.ToInt16(moduleNo));
                TrnNotifSetup notifSpecific = null;

                // A company- and service-center-specific setup is tried first, using exact,
                // case-sensitive equality; it is skipped when either argument is null or empty.
                if (!string.IsNullOrEmpty(company) && !string.IsNullOrEmpty(serviceCenter) && notifSetup.Count() > 0)
                {
                    notifSpecific = notifSetup.Where(a => a.Company == company && a.ServiceCenter == serviceCenter).FirstOrDefault();
                }

                if (notifSpecific == null && notifSetup.Count() > 0)
                {
                    // Fallback: a setup whose Company and ServiceCenter are both "all", compared
                    // after trimming and lower-casing, so " ALL " also matches.
                    notifSpecific = notifSetup.Where(a => a.Company.Trim().ToLower() == "all" && a.ServiceCenter.Trim().ToLower() == "all").FirstOrDefault();
                }

                // With no matching setup, nothing is sent and the else branch below reports
                // NotifSetupMissing.
                if (notifSpecific != null)
                {
                    // Advanced rows are looked up by the chosen setup's id; each row describes one
                    // recipient kind with its own email and SMS settings.
                    List<TrnNotifSetupAdvanced> notifAdv = GetNotifSetupAdvByFP(tenantCode, notifSpecific.NotifSetupId);
                    if (notifAdv != null && notifAdv.Count() > 0)
                    {
                        List<MstVendorMapping> vendors = new List<MstVendorMapping>();
                        // The empty list created above is replaced by the repository's result.
                        vendors = notificationManagementRepo.GetAllVendors();

                        // Application configuration is a key/value list; the lookups below read
                        // keys such as AdminEmailId, EmailPriority, SMSPriority, ApplicationName,
                        // SendDataByStagging and the SMTP settings.
                        List<MstApplicationConfiguration> appConfigList = notificationManagementRepo.GetAllAppConfigDetails(tenantCode);

                        // Templates are loaded once per call and filtered separately for each
                        // advanced row and channel.
                        List<TrnNotifTemplateSetup> templateSetup = GetNotifTemplateSetupByFP(tenantCode, activityNo, Convert.ToInt16(moduleNo));

                        // Each advanced row is handled on its own: it may produce one email, one
                        // SMS, both, or neither, depending on whether its Email and Sms fields are
                        // filled.
                        foreach (var notifAdvanced in notifAdv)
                        {
                            #region Email Template
                            // A non-empty Email field switches email on for this row; its content
                            // is not used as an address.
                            if (!string.IsNullOrEmpty(notifAdvanced.Email))
                            {
                                TrnNotifTemplateSetup template = null;
                                if (!string.IsNullOrEmpty(company) && !string.IsNullOrEmpty(serviceCenter) && templateSetup.Count() > 0)
                                {
                                    // A template must match the setup's IsDefault flag, type
                                    // "email" (case-insensitive), the row's SendToId and its
                                    // EmailIsSum flag, plus the exact company and service center.
                                    template = templateSetup.Where(a => a.IsDefault == notifSpecific.IsDefault && a.Type.ToLower() == "email" && a.SendToId == notifAdvanced.SendToId && a.IsSummarized == notifAdvanced.EmailIsSum && a.Company == company && a.ServiceCenter == serviceCenter).FirstOrDefault();
                                }

                                if (template == null && templateSetup.Count() > 0)
                                {
                                    // Same criteria, but with the "all"/"all" company and service
                                    // center as the fallback.
                                    template = templateSetup.Where(a => a.IsDefault == notifSpecific.IsDefault && a.Type.ToLower() == "email" && a.SendToId == notifAdvanced.SendToId && a.IsSummarized == notifAdvanced.EmailIsSum && a.Company.Trim().ToLower() == "all" && a.ServiceCenter.Trim().ToLower() == "all").FirstOrDefault();
                                }

                                if (template != null)
                                {

                                    // Line breaks in the subject become spaces. The explicit casts
                                    // require user to be a User at runtime, otherwise an
                                    // InvalidCastException is thrown.
                                    string subject = FillSubjectBodyUser(template.Subject.Trim().Replace('\r', ' ').Replace('\n', ' '), ((User)user).UserName, link, time, user.EmployeeName, password, ((User)user).EmployeeCode, company, serviceCenter);
                                    string body = FillSubjectBodyUser(template.Body, ((User)user).UserName, link, time, user.EmployeeName, password, ((User)user).EmployeeCode, company, serviceCenter);
                                    body = body.Trim();

                                    // The sender address comes from the AdminEmailId key; if that
                                    // key is absent, FirstOrDefault yields null and reading Value
                                    // throws NullReferenceException.
                                    string sendNotificationBy = appConfigList.Where(x => x.Key == "AdminEmailId").FirstOrDefault().Value;

                                    bool isHTML = true;
                                    string SheduleTime = null;
                                    // Without an EmailTime, SheduleTime stays null and no schedule
                                    // parameter is sent to staging.
                                    if (!string.IsNullOrEmpty(notifAdvanced.EmailTime))
                                    {

                                        DateTime scheduleTime = DateTime.Parse(notifAdvanced.EmailTime);
                                        // Formatting to "yyyy-MM-dd HH:mm" and parsing back drops
                                        // seconds, for example 14:30:45 becomes 14:30:00.
                                        scheduleTime = Convert.ToDateTime(scheduleTime.ToString("yyyy-MM-dd HH:mm"));
                                        // The time is treated as being in the user's time zone and
                                        // converted to UTC, then kept as a string that
                                        // SaveNotifOnStagging parses back into a DateTime.
                                        SheduleTime = eForms.Common.UserTimeZone.GetUtcTime(scheduleTime, ((User)user).TimeZone).ToString();
                                    }

                                    // SingleOrDefault throws InvalidOperationException if the key
                                    // appears more than once, and a missing key gives null so
                                    // reading Value throws; the value must parse as an integer.
                                    int priority = Convert.ToInt32(appConfigList.SingleOrDefault(x => x.Key.Trim() == "EmailPriority").Value);
                                    string otherData = null;
                                    string createdDate = "";

                                    string appname = appConfigList.SingleOrDefault(x => x.Key.Trim() == "ApplicationName").Value;
                                    // Only the exact, case-sensitive string "true" routes the
                                    // email through staging; any other value sends it directly
                                    // over SMTP.
                                    if (appConfigList.SingleOrDefault(x => x.Key.Trim() == "SendDataByStagging").Value == "true")
                                    {
                                        string notifType = "mail";
                                        // The email vendor is the single vendor mapping whose
                                        // DeviceType trims and lower-cases to "emailvendor".
                                        string vendor = vendors.SingleOrDefault(x => x.DeviceType.Trim().ToLower() == "emailvendor").Vendor;
                                        string ccs = null;

                                        string notifTo = "";
                                        // The user's own address is included only when the row's
                                        // SendToId equals the User value of AppEnums.NotifSendTo.
                                        if (notifAdvanced.SendToId == Convert.ToInt16(AppEnums.NotifSendTo.User))
                                        {
                                            notifTo = user.Email;
                                        }

                                        if (!string.IsNullOrEmpty(notifSpecific.EmailGenTo))
                                        {
                                            // General recipients are joined with a comma: with the
                                            // user address U and EmailGenTo "G1,G2", notifTo
                                            // becomes "U,G1,G2"; without U it is just "G1,G2".
                                            notifTo = string.IsNullOrEmpty(notifTo) ? notifSpecific.EmailGenTo : notifTo + "," + notifSpecific.EmailGenTo;
                                        }

                                        string notifCC = "";
                                        if (!string.IsNullOrEmpty(notifSpecific.EmailGenCc))
                                        {
                                            notifCC = notifSpecific.EmailGenCc;
                                        }

                                        // Arguments bind by position: the third one, ccs (null),
                                        // fills the createdDate parameter, and the ninth one,
                                        // createdDate (""), fills attachments.
                                        SaveNotifOnStagging(notifType, vendor, ccs, subject, body, notifTo, notifCC, sendNotificationBy, createdDate, isHTML, SheduleTime, priority, otherData, appname, tenantCode);
                                    }
                                    else
                                    {
                                        // For direct sending, the To and CC values go in as list
                                        // entries; EmailGenTo and EmailGenCc are each added as one
                                        // entry, whatever separators they contain.
                                        List<string> tos = new List<string>();
                                        List<string> ccs = new List<string>();
                                        if (notifAdvanced.SendToId == Convert.ToInt16(AppEnums.NotifSendTo.User))
                                        {
                                            tos.Add(user.Email);
                                        }

                                        if (!string.IsNullOrEmpty(notifSpecific.EmailGenTo))
                                        {
                                            tos.Add(notifSpecific.EmailGenTo);
                                        }

                                        if (!string.IsNullOrEmpty(notifSpecific.EmailGenCc))
                                        {
                                            ccs.Add(notifSpecific.EmailGenCc);
                                        }

                                        // The SMTP password is kept encrypted in configuration and
                                        // decrypted just before sending.
                                        string passphrase = new GeneratePassword().Decrypt(appConfigList.Where(x => x.Key == "SMTPAuthPwd").FirstOrDefault().Value);
                                        EmailManager emailManager = new EmailManager();
                                        // Every SMTP key is read with FirstOrDefault().Value, so a
                                        // missing key throws, except IsSMTPModernAuth, which
                                        // defaults to "false"; the client id, tenant id and client
                                        // secret from the caller are passed straight through.
                                        emailManager.SendEmail(appConfigList.Where(x => x.Key == "SMTPServer").FirstOrDefault().Value,
                                        appConfigList.Where(x => x.Key == "IsSSL").FirstOrDefault().Value,
                                        appConfigList.Where(x => x.Key == "SMTPPort").FirstOrDefault().Value,
                                        appConfigList.Where(x => x.Key == "SMTPAuthUser").FirstOrDefault().Value,
                                        passphrase, tos, ccs, subject, body, sendNotificationBy, null,
                                        appConfigList.Where(x => x.Key == "IsSMTPModernAuth").FirstOrDefault()?.Value ?? "false", clientId, tenantId, clientSecret);
                                    }
                                }
                                else
                                {

                                    // A missing email template does not stop the loop; the SMS
                                    // part and later rows still run, and a later error message
                                    // overwrites this one.
                                    user.ErrorMsg = "EmailTemplateMissing";
                                }
                            }
                            #endregion

                            #region SMS Template
                            // A non-empty Sms field switches SMS on for this row.
                            if (!string.IsNullOrEmpty(notifAdvanced.Sms))
                            {
                                TrnNotifTemplateSetup template = null;
                                if (!string.IsNullOrEmpty(company) && !string.IsNullOrEmpty(serviceCenter) && templateSetup.Count() > 0)
                                {
                                    // Matching mirrors the email template search, with type "sms"
                                    // and the row's SmsisSum flag in place of EmailIsSum.
                                    template = templateSetup.Where(a => a.IsDefault == notifSpecific.IsDefault && a.Type.ToLower() == "sms" && a.SendToId == notifAdvanced.SendToId && a.IsSummarized == notifAdvanced.SmsisSum && a.Company == company && a.ServiceCenter == serviceCenter).FirstOrDefault();
                                }

                                if (template == null && templateSetup.Count() > 0)
                                {
                                    // Fallback to the "all"/"all" SMS template with the same other
                                    // criteria.
                                    template = templateSetup.Where(a => a.IsDefault == notifSpecific.IsDefault && a.Type.ToLower() == "sms" && a.SendToId == notifAdvanced.SendToId && a.IsSummarized == notifAdvanced.SmsisSum && a.Company.Trim().ToLower() == "all" && a.ServiceCenter.Trim().ToLower() == "all").FirstOrDefault();
                                }

                                if (template != null)
                                {

                                    string subject = FillSubjectBodyUser(template.Subject.Trim().Replace('\r', ' ').Replace('\n', ' '), ((User)user).UserName, link, time, user.EmployeeName, password, ((User)user).EmployeeCode, company, serviceCenter);
                                    string body = FillSubjectBodyUser(template.Body, ((User)user).UserName, link, time, user.EmployeeName, password, ((User)user).EmployeeCode, company, serviceCenter);
                                    body = body.Trim();

                                    // No sender is set for SMS, so an empty string is passed as
                                    // the from value.
                                    string sendNotificationBy = "";

                                    // SMS bodies are queued as plain text.
                                    bool isHTML = false;
                                    string SheduleTime = null;
                                    // Scheduling follows the email path: Smstime is parsed, cut to
                                    // whole minutes and converted from the user's time zone to
                                    // UTC.
                                    if (!string.IsNullOrEmpty(notifAdvanced.Smstime))
                                    {
                                        DateTime scheduleTime = DateTime.Parse(notifAdvanced.Smstime);
                                        scheduleTime = Convert.ToDateTime(scheduleTime.ToString("yyyy-MM-dd HH:mm"));
                                        SheduleTime = eForms.Common.UserTimeZone.GetUtcTime(scheduleTime, ((User)user).TimeZone).ToString();
                                    }

                                    // SMS priority has its own key, SMSPriority, with the same
                                    // SingleOrDefault rules as EmailPriority.
                                    int priority = Convert.ToInt32(appConfigList.SingleOrDefault(x => x.Key.Trim() == "SMSPriority").Value);
                                    string otherData = null;
                                    string createdDate = "";

                                    string appname = appConfigList.SingleOrDefault(x => x.Key.Trim() == "ApplicationName").Value;
                                    // SMS is handled only through staging; when SendDataByStagging
                                    // is not "true", nothing is queued or sent for this SMS.
                                    if (appConfigList.SingleOrDefault(x => x.Key.Trim() == "SendDataByStagging").Value == "true")
                                    {

                                        string notifType = "sms";
                                        // The SMS vendor is the single mapping whose DeviceType
                                        // normalizes to "smsvendor".
                                        string vendor = vendors.SingleOrDefault(x => x.DeviceType.Trim().ToLower() == "smsvendor").Vendor;
                                        string ccs = null;

                                        string notifTo = "";
                                        // notifTo is still empty at this point, so SmsgenTo is
                                        // taken as it is; the user's own number is not added on
                                        // this path.
                                        if (!string.IsNullOrEmpty(notifSpecific.SmsgenTo))
                                        {
                                            if (!string.IsNullOrEmpty(notifTo))
                                            {
                                                notifTo = notifTo + "," + notifSpecific.SmsgenTo;
                                            }
                                            else
                                            {
                                                notifTo = notifSpecific.SmsgenTo;
                                            }

                                        }

                                        string notifCC = null;
                                        // SMS CC numbers are appended to the To list with a comma,
                                        // so notifCC stays null; for example, To "A" and CC "B"
                                        // give notifTo "A,B".
                                        if (!string.IsNullOrEmpty(notifSpecific.SmsgenCc))
                                        {
                                            if (!string.IsNullOrEmpty(notifTo))
                                            {
                                                notifTo = notifTo + "," + notifSpecific.SmsgenCc;
                                            }
                                            else
                                            {
                                                notifTo = notifSpecific.SmsgenCc;
                                            }
                                        }

                                        // Same positional binding as the email call: null goes to
                                        // createdDate and "" to attachments.
                                        SaveNotifOnStagging(notifType, vendor, ccs, subject, body, notifTo, notifCC, sendNotificationBy, createdDate, isHTML, SheduleTime, priority, otherData, appname, tenantCode);
                                    }
                                }
                                else
                                {

                                    // SMSTemplateMissing replaces any earlier message, including
                                    // EmailTemplateMissing from the same row.
                                    user.ErrorMsg = "SMSTemplateMissing";
                                }
                            }
                            #endregion
                        }
                    }
                    else
                    {
                        // The setup exists but has no advanced rows, so neither email nor SMS is
                        // attempted. Without a user, a new one carries the error back.
                        user ??= new UserDetails();
                        user.ErrorMsg = "AdvNotifMissing";
                    }
                }
                else
                {
                    // With no setup, a new UserDetails is created when none was passed, so the
                    // caller always gets an object that carries the error.
                    user ??= new UserDetails();
                    user.ErrorMsg = "NotifSetupMissing";
                }
                // The same user instance is returned, or on a missing setup a new one when none was
                // passed. ErrorMsg is set only on the missing-setup paths and is never cleared, so a
                // value passed in by the caller survives a successful run.
                return user;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This method is used to get notification setup by FP.
        /// </summary>
        /// <param name="tenantCode">enter tenant code.</param>
        /// <param name="fuctionalPointNo">enter fuctional point number.</param>
        /// <param name="moduleId">enter module id.</param>
        /// <returns>get notification setup.</returns>
        /// <exception cref="Exception">returns message of genric exception handling.</exception>
        public List<TrnNotifSetup> GetNotifSetupByFP(string tenantCode, int fuctionalPointNo, short moduleId)
        {
            try
            {
                // Each lookup opens its own repository for the tenant's context; results are not
                // cached between calls.
                LocalRepository notificationManagementRepo = new(cs.SetContext(tenantCode));
                // Returns all setup rows for the functional point and module; SendUserNotification
                // then picks the specific or the "all" row.
                return notificationManagementRepo.GetNotifSetup(fuctionalPointNo, moduleId);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// This method is used to get notification setup by advanced.
        /// </summary>
        /// <param name="tenantCode">enter tenant code.</param>
        /// <param name="notifSetupId">enter notification setup id.</param>
        /// <returns>get notification setup.</returns>
        /// <exception cref="Exception">returns message of genric exception handling.</exception>
        public List<TrnNotifSetupAdvanced> GetNotifSetupAdvByFP(string tenantCode, int notifSetupId)
        {
            try
            {
                LocalRepository notificationManagementRepo = new(cs.SetContext(tenantCode));
                // Returns the advanced rows that belong to one setup id.
                return notificationManagementRepo.GetNotifSetupAdv(notifSetupId);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// This method is used to get notification setup template by FP.
        /// </summary>
        /// <param name="tenantCode">enter tenant code.</param>
        /// <param name="fuctionalPointNo">enter fuctional point number.</param>
        /// <param name="moduleId">enter module id.</param>
        /// <returns>get notification setup template.</returns>
        /// <exception cref="Exception">returns message of genric exception handling.</exception>
        public List<TrnNotifTemplateSetup> GetNotifTemplateSetupByFP(string tenantCode, int fuctionalPointNo, short moduleId)
        {
            try
            {
                LocalRepository notificationManagementRepo = new(cs.SetContext(tenantCode));
                // Returns every template for the functional point and module; the caller filters
                // them by type, recipient, summary flag and company.
                return notificationManagementRepo.GetNotifTemplateSetupByFP(fuctionalPointNo, moduleId);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// This method is used to fill subject and body user.
        /// </summary>
        /// <param name="mailStructure">enter mail structure.</param>
        /// <param name="username">enter username.</param>
        /// <param name="link">enter link.</param>
        /// <param name="time">enter time.</param>
        /// <param name="employeeName">enter employee name.</param>
        /// <param name="password">enter password.</param>
        /// <param name="employeeCode">enter employee code.</param>
        /// <param name="company">enter company details.</param>
        /// <param name="serviceCenter">enter service center details.</param>
        /// <returns>returns email structure.</returns>
        /// <exception cref="Exception">returns message of genric exception handling.</exception>
        public string FillSubjectBodyUser(string mailStructure, string username = "", string link = "", string time = "", string employeeName = "", string password = "", string employeeCode = "", string company = "", string serviceCenter = "")
        {
            try
            {
                // For each placeholder, the raw form such as <%UserName%> is replaced if present;
                // only if it is absent is the HTML-encoded form &lt;%UserName%&gt; tried, so when
                // both occur, the encoded one stays. Example: "Hi <%UserName%>" with username
                // "abc" becomes "Hi abc".
                if (mailStructure.Contains("<%UserName%>"))
                {
                    // String.Replace replaces every occurrence, and a null value removes the
                    // placeholder instead of inserting text.
                    mailStructure = mailStructure.Replace("<%UserName%>", username);
                }
                else if (mailStructure.Contains("&lt;%UserName%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%UserName%&gt;", username);
                }

                if (mailStructure.Contains("<%Link%>"))
                {
                    mailStructure = mailStructure.Replace("<%Link%>", link);
                }
                else if (mailStructure.Contains("&lt;%Link%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%Link%&gt;", link);
                }

                if (mailStructure.Contains("<%Time%>"))
                {
                    mailStructure = mailStructure.Replace("<%Time%>", time);
                }
                else if (mailStructure.Contains("&lt;%Time%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%Time%&gt;", time);
                }


                if (mailStructure.Contains("<%EmployeeName%>"))
                {
                    mailStructure = mailStructure.Replace("<%EmployeeName%>", employeeName);
                }
                else if (mailStructure.Contains("&lt;%EmployeeName%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%EmployeeName%&gt;", employeeName);
                }


                // The plain password text is put straight into the subject or body wherever the
                // template asks for it.
                if (mailStructure.Contains("<%Password%>"))
                {
                    mailStructure = mailStructure.Replace("<%Password%>", password);
                }
                else if (mailStructure.Contains("&lt;%Password%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%Password%&gt;", password);
                }


                if (mailStructure.Contains("<%EmployeeCode%>"))
                {
                    mailStructure = mailStructure.Replace("<%EmployeeCode%>", employeeCode);
                }
                else if (mailStructure.Contains("&lt;%EmployeeCode%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%EmployeeCode%&gt;", employeeCode);
                }


                if (mailStructure.Contains("<%Company%>"))
                {
                    mailStructure = mailStructure.Replace("<%Company%>", company);
                }
                else if (mailStructure.Contains("&lt;%Company%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%Company%&gt;", company);
                }


                if (mailStructure.Contains("<%ServiceCenter%>"))
                {
                    // The service center is trimmed only when its placeholder is present, so a
                    // null serviceCenter matters only for templates that use it.
                    mailStructure = mailStructure.Replace("<%ServiceCenter%>", serviceCenter.Trim());
                }
                else if (mailStructure.Contains("&lt;%ServiceCenter%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%ServiceCenter%&gt;", serviceCenter.Trim());
                }

                // Placeholders not in the list above are left as they are in the result.
                return mailStructure;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This method is used to save notification on stagging.
        /// </summary>
        /// <param name="notifType">enter notification type.</param>
        /// <param name="vendor">enter vendor.</param>
        /// <param name="createdDate">enter created date.</param>
        /// <param name="subject">enter subject.</param>
        /// <param name="body">enter body.</param>
        /// <param name="notifTo">enter notification to.</param>
        /// <param name="notifCC">enter notification CC.</param>
        /// <param name="notifFrom">enter notification from.</param>
        /// <param name="attachments">enter attachments.</param>
        /// <param name="isHTML">enter bool.</param>
        /// <param name="ScheduleTime">enter schedule time.</param>
        /// <param name="priority">enter priority.</param>
        /// <param name="otherData">enter other data.</param>
        /// <param name="appname">enter application name.</param>
        /// <param name="tenantCode">enter tenant code.</param>
        /// <exception cref="Exception">returns message of genric exception handling.</exception>
        public void SaveNotifOnStagging(string notifType, string vendor, string createdDate, string subject, string body, string notifTo, string notifCC, string notifFrom, string attachments, bool isHTML, string ScheduleTime, int priority, string otherData, string appname, string tenantCode)
        {
            try
            {
                // Connects to the tenant's eservicejob database, the target of the staging stored
                // procedure.
                DBHelper dBHelper = new(new TenantHelper().GetTenantData(tenantCode), DBHelper.DatabaseType.eservicejob);
                // Every parameter is always sent, null values included; the order follows the
                // method's parameters and not the caller's variable names.
                List<DbParameter> parameters = new()
                {
                    dBHelper.GetParameter(DBParameterLocal.NotificationType, notifType),
                    dBHelper.GetParameter(DBParameterLocal.Vendor, vendor),
                    dBHelper.GetParameter(DBParameterLocal.CreatedDate, createdDate),
                    dBHelper.GetParameter(DBParameterLocal.Subject, subject),
                    dBHelper.GetParameter(DBParameterLocal.Body, body),
                    dBHelper.GetParameter(DBParameterLocal.notificationTO, notifTo),
                    dBHelper.GetParameter(DBParameterLocal.notificationCC, notifCC),
                    dBHelper.GetParameter(DBParameterLocal.NotificationFrom, notifFrom),
                    dBHelper.GetParameter(DBParameterLocal.Attachments, attachments),
                    dBHelper.GetParameter(DBParameterLocal.IsBodyHtml, isHTML),
                    dBHelper.GetParameter(DBParameterLocal.Priority, priority),
                    dBHelper.GetParameter(DBParameterLocal.OtherData, otherData),
                    dBHelper.GetParameter(DBParameterLocal.ApplicationName, appname),
                    dBHelper.GetParameter(DBParameterLocal.TenantCode, tenantCode)
                };

                // The schedule parameter is added only when a time was given; it is parsed with
                // Convert.ToDateTime under the current culture, the same culture that produced the
                // string.
                if (!string.IsNullOrEmpty(ScheduleTime))
                {
                    parameters.Add(dBHelper.GetParameter(DBParameterLocal.ScheduleDateTime, Convert.ToDateTime(ScheduleTime)));
                }

                // The staging row is written by the SetNotificationStagging stored procedure, run
                // through a data reader; the using block disposes the reader when it is done.
                using (DbDataReader reader = dBHelper.GetDataReader(DBPropertyLocal.SetNotificationStagging,
                    parameters, CommandType.StoredProcedure))
                {
                    if (reader is not null && reader.HasRows)
                    {

                        // Rows returned by the procedure are read to the end and discarded;
                        // nothing from them reaches the caller.
                        while (reader.Read())
                        {

                        }
                    }
                }

            }
            catch (Exception)
            {
                throw;
            }
        }
    }

}
