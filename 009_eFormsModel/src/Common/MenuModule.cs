namespace eForms.Model.Common
{
    /// <summary>
    /// Modules whose company switch lists service centres (WO, work orders) or equipment offices (EO).
    /// </summary>
    public enum MenuModule
    {
        WO = 1,
        EO = 2
    }
}
