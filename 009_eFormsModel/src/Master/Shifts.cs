/*
 * Holds a service center and a nullable shift id.
 */
namespace eForms.Model.Master;

public class Shifts
{
    public string ServiceCenter { get; set; }
    public int? ShiftID { get; set; }
}
