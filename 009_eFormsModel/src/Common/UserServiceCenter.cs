/*
 * Pairs a company with a service centre and its description, plus default company and centre
 * values and a Selected flag.
 */
namespace eForms.Model.Common;

public class UserServiceCenter
{
    public string Company { get; set; }
    public string ServCntr { get; set; }
    public string ServCntrDesc { get; set; }
    public string DefaultCompany { get; set; }
    public string DefaultServiceCenter { get; set; }
    public bool Selected { get; set; }
    public string? Address { get; set; }
}
