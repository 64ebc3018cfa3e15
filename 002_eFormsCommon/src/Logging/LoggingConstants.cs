namespace eForms.Logging
{
    /// <summary>
    /// Values passed to NLogger: where a traced call comes from (CALL_FROM_*), the message of each
    /// log entry (MSG_METHOD_*), and an empty value for unused arguments.
    /// </summary>
    public static class LoggingConstants
    {
        public const string CALL_FROM_EFORMS = "eForms";
        public const string CALL_FROM_AD = "AD";
        public const string CALL_FROM_COMMON = "Common";

        public const string MSG_METHOD_START = "Method Start";
        public const string MSG_METHOD_END = "Method End";
        public const string MSG_METHOD_EXCEPTION = "Method Exception";

        public const string BLANK = "";
    }
}
