/*
 * Builds the sign-off document in two parts: TS_Header for the job and customer fields, and
 * TS_ListBody for the task, part and other line arrays. Property names are upper case with
 * underscores throughout.
 */
namespace eForms.Model.FormEngine
{
    public class SignOffDetails
    {
        /// <summary>
        /// The names go into serialized output (CheckBDE), so renaming changes that output.
        /// </summary>
        public TS_Header HEADER { get; set; }
        public TS_ListBody CONTENT { get; set; }
    }

    /// <summary>
    /// Addresses are split into fixed numbered lines: three dealer lines, five invoice-to lines and
    /// six worksite lines, so text beyond those slots has nowhere to go.
    /// </summary>
    public class TS_Header
    {
        public string DEALER_1 { get; set; }
        public string DEALER_2 { get; set; }
        public string DEALER_3 { get; set; }
        public string DEALER_TEL { get; set; }
        public string INVOICE_TO_1 { get; set; }
        public string INVOICE_TO_2 { get; set; }
        public string INVOICE_TO_3 { get; set; }
        public string INVOICE_TO_4 { get; set; }
        public string INVOICE_TO_5 { get; set; }
        public string SERVICE_ORDER { get; set; }
        /// <summary>
        /// SEG_NO is an int while SERVICE_ORDER is a string.
        /// </summary>
        public int SEG_NO { get; set; }
        public string UNIT_NO { get; set; }
        public string MODEL_NUM { get; set; }
        public string SERIAL_NUM { get; set; }
        public string WORKSITE_ADDR_1 { get; set; }
        public string WORKSITE_ADDR_2 { get; set; }
        public string WORKSITE_ADDR_3 { get; set; }
        public string WORKSITE_ADDR_4 { get; set; }
        public string WORKSITE_ADDR_5 { get; set; }
        public string WORKSITE_ADDR_6 { get; set; }
        public string CUSTOMER_CODE { get; set; }
        public string CUSTOMER_NAME { get; set; }
        public string SERVICE_TYPE { get; set; }
        public string COMP_CLASS { get; set; }
        public string JOB_CODE { get; set; }
        public string COMPLAINT { get; set; }
        public string CAUSE { get; set; }
        public string COVERAGE { get; set; }
        public string CORRECTION { get; set; }
        /// <summary>
        /// METER_1 is a double and the only numeric reading in the header.
        /// </summary>
        public double METER_1 { get; set; }
        public string JOB_DESCRIPTION { get; set; }
        public string CONTACT_NAME { get; set; }
        public string CUSTOMER_PO { get; set; }
        public string REFERENCE_NUM { get; set; }
    }

    public class TS_ListBody
    {
        /// <summary>
        /// Arrays, not lists, so each body is sized once when built; any of the three can be null.
        /// </summary>
        public TS_Tasks[] TASKS { get; set; }
        public TS_Parts[] PARTS { get; set; }
        public TS_Others[] OTHERS { get; set; }
    }

    public class TS_Tasks
    {
        /// <summary>
        /// All four task fields are strings, HRS_SPENT and WORK_DATE included, so hours and dates
        /// pass through as preformatted text.
        /// </summary>
        public string TASK_CODE { get; set; }
        public string TASK_DESC { get; set; }
        public string HRS_SPENT { get; set; }
        public string WORK_DATE { get; set; }
    }
}
