/*
 * Holds a user's OTP record: tenant, email, phone and user name, the OTP string and its creation
 * time, audit fields, a nullable active flag, and a SuperUsers select list.
 */
using Microsoft.AspNetCore.Mvc.Rendering;

namespace eForms.Model.Master;

public class OTPUserDetails
{
    public string TenantCode { get; set; }
    public int OTPUserDetailId { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }
    public string UserName { get; set; }
    public string OTP { get; set; }
    public DateTime OTPCreatedOn { get; set; }
    public DateTime CreatedOn { get; set; }
    public string CreatedBy { get; set; }
    public DateTime? ModifiedOn { get; set; }
    public string ModifiedBy { get; set; }
    public bool? IsActive { get; set; }

    public List<SelectListItem> SuperUsers { get; set; }
}
