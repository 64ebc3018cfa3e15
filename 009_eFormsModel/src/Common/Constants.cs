namespace eForms.Model.Common;

public class Constants
{
    /// <summary>
    /// Form designer module ids: Rental is the rental inspection module (eInspection, 2), whose check-ins may
    /// name a serial number instead of a unit.
    /// </summary>
    public enum DesignerModuleId
    {
        Rental = 2
    }
}
