/*
 * Holds one parts line with item, description, and double quantity, price, core charge, discount
 * and amount. The class computes nothing, so amount is whatever the source set.
 */
#nullable enable

namespace eForms.Model.FormEngine
{
    public class TS_Parts
    {
        public string? PARTS_ITEM { get; set; }
        public string? PARTS_DESC { get; set; }
        public double PARTS_QTY { get; set; }
        public double PARTS_PRICE { get; set; }
        public double PARTS_CORE_CHARGE { get; set; }
        public double PARTS_DIS_AMT { get; set; }
        public double PARTS_AMOUNT { get; set; }
    }
}
