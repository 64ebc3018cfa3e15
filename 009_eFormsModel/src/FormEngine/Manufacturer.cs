namespace eForms.Model.FormEngine
{
    /// <summary>
    /// Manufacturer master data(Equipment constants)
    /// </summary>
    public class Manufacturer
    {
        /// <summary>
        /// Id is a string code, not an int.
        /// </summary>
        public string ManufacturerId { get; set; }
        public string ManufacturerName { get; set; }
    }
}
