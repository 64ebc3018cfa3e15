/*
 * Holds a notification template: scope, type and functional point ids, culture, company and
 * service center, Cc, subject and body text, a Send flag, and audit fields.
 */
namespace eForms.Model.Master;

public class NotificationTemplate
{
    public int NotificationTemplateId { get; set; }

    public string NotificationTemplateScope { get; set; }

    public int NotificationTypeId { get; set; }

    public int FunctionalPointId { get; set; }

    public string Culture { get; set; }

    public string Company { get; set; }

    public string ServiceCenter { get; set; }

    public string Cc { get; set; }

    public string Subject { get; set; }

    public string Body { get; set; }

    public bool Send { get; set; }

    public DateTime CreatedOn { get; set; }

    public string CreatedBy { get; set; }

    public DateTime? ModifiedOn { get; set; }

    public string ModifiedBy { get; set; }
}
