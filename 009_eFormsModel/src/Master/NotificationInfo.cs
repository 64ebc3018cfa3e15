namespace eForms.Model.Master
{
    /// <summary>
    /// A notification posted to the eTools notification Web API (UserManager.SendNotificationToETools)
    /// as JSON and read back from its reply.
    /// </summary>
    public class NotificationInfo
    {
    }
}
