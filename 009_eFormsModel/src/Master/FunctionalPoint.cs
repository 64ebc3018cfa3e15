/*
 * Numbered functional point with its description, a visibility flag and an absent-equipment
 * allowance flag.
 */
namespace eForms.Model.Master
{
    public class FunctionalPoint
    {
        public int FunctionalPointNo { get; set; }

        public string FunctionalPointDesc { get; set; }

        public bool IsAllowForAbsentEqp { get; set; }

        public bool IsVisible { get; set; }

    }
}
