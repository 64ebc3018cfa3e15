/*
 * Holds one named holiday date for a company and service center, with audit fields whose
 * ModifiedOn stays null until assigned.
 */
namespace eForms.Model.Master;

public class OrganizationHoliday
{
    public int OrganizationHolidayId { get; set; }
    public string Company { get; set; }
    public string HolidayName { get; set; }
    public DateTime HolidayDate { get; set; }
    public string ServiceCenter { get; set; }
    public DateTime CreatedOn { get; set; }
    public string CreatedBy { get; set; }
    public DateTime? ModifiedOn { get; set; }
    public string ModifiedBy { get; set; }
}
