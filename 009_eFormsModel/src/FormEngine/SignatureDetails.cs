/*
 * Records one captured signature with signer, data, type, date and URL, tied to a question and
 * answer by id.
 */
namespace eForms.Model.FormEngine
{
    public class SignatureDetails
    {
        public int templateSignatureId { get; set; }
        public string signerName { get; set; }
        public string signatureData { get; set; }
        public string signatureType { get; set; }
        /// <summary>
        /// signatureDate is a string, so its format is whatever the sender used.
        /// </summary>
        public string signatureDate { get; set; }
        public string signatureURL { get; set; }
        public string displayName { get; set; }
        public int questionId { get; set; }
        public int answerId { get; set; }
    }
}
