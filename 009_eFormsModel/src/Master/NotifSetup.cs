/*
 * Holds a notification setup row for a module and functional point: a default flag, company,
 * service center and country code, email and SMS To and Cc strings, and audit fields with a
 * nullable ModifiedOn.
 */
namespace eForms.Model.Master;

public class NotifSetup
{
    public int NotifSetupId { get; set; }
    public int ModuleId { get; set; }
    public int FunctionalPointId { get; set; }
    public bool IsDefault { get; set; }
    public string Company { get; set; }
    public string ServiceCenter { get; set; }
    public string CountryCode { get; set; }
    public string EmailGenTo { get; set; }
    public string EmailGenCc { get; set; }
    public string SmsgenTo { get; set; }
    public string SmsgenCc { get; set; }
    public DateTime CreatedOn { get; set; }
    public string CreatedBy { get; set; }
    public DateTime? ModifiedOn { get; set; }
    public string ModifiedBy { get; set; }
}
