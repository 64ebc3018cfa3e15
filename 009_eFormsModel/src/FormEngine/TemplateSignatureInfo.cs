/*
 * Carries the signature details for one transaction, with its company, user, tenant, current user
 * and module. Company is an int here, as it is in TemplateTransactionInfo.
 */
using System.Collections.Generic;

#nullable enable

namespace eForms.Model.FormEngine
{
    public class TemplateSignatureInfo
    {
        public int transactionId { get; set; }
        public int company { get; set; }
        public string? userId { get; set; }
        public List<SignatureDetails>? signatures { get; set; }
        public string? tenantCode { get; set; }
        public string? currentUser { get; set; }
        public int ModuleId { get; set; }
    }

}
