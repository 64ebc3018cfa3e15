/*
 * Holds one other-cost line: a cost component code, a description and a double quantity.
 */
#nullable enable

namespace eForms.Model.FormEngine
{
    public class TS_Others
    {
        public string? COST_COMP { get; set; }
        public string? OTHERS_DESC { get; set; }
        public double OTHERS_QTY { get; set; }
    }
}
