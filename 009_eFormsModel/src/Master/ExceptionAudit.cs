using System;
using System.Collections.Generic;

namespace eForms.Model.Master
{
    /// <summary>
    /// Full audit record of one exception, with context on the environment, user and request.
    /// </summary>
    public class ExceptionAudit
    {
        public int LogID { get; set; }
        public string ErrorMessage { get; set; } // Exception Msg
        public string ErrorCode { get; set; } // System Generated or custom error code
        public string SystemErrorCode { get; set; } // System generated error code (ex BIP/EES/EEA)
        public string ExceptionSource { get; set; } // Exception Source
        public string StackTrace { get; set; } // Stack Trace (Error from where)
        public DateTime CreatedDate { get; set; }  // Exception Time
        public string ExceptionType { get; set; }  // Exception Type (BAL/DAL) (required for filter)
        public string Device { get; set; }  // Device 
        public string CustomerName { get; set; } // Tenant Code from Config Tenant code setting while intialize the service
        public string Environment { get; set; } // Dev/QA/UAT/Prod
        public string ApplicationName { get; set; }  // Service name (BIP,OEM,EES,EEA)
        public string ApplicationUserName { get; set; } // Current login user name
        public string Company { get; set; } // User selected company
        public string ServiceCenter { get; set; } // User selected servicecenter
        /// <summary>
        /// Per its comment, holds only the start of the request data, so a long payload is cut
        /// short.
        /// </summary>
        public string MessagePayload { get; set; } // Request data (First 1000 characters)
        /// <summary>
        /// Severity is passed in as is; this type does not check its range.
        /// </summary>
        public int Severity { get; set; } // Generic Passed Severity value
        public string OtherDetails { get; set; } // other details
        public string Culture { get; set; }
    }
}
