namespace eForms.Common
{
    /// <summary>
    /// Names the web front end shares between its controllers: the session key of the signed-in user,
    /// the localization key of the invalid Azure AD setup message, and the login route.
    /// </summary>
    public static class CommonConstants
    {
        public const string EFORMS_USER = "eFormsUser";
        public const string INVALIDAZURESETUP = "INVALIDAZURESETUP";
        public const string INDEX = "Index";
        public const string LOGIN = "Login";
    }
}
