namespace RMHExtension.Provider
{
    /// <summary>
    /// Holds one API error; all three fields start as empty strings rather than null.
    /// </summary>
    public class APIExceptions
    {       
        public string ErrorCode = "";
        public string ErrorDescription = "";
        public string ErrorApi = "";
    }

   
}
