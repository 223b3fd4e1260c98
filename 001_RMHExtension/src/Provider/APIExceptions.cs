/*
 * Holds an error code, description and API name, each defaulting to empty.
 */
namespace RMHExtension.Provider
{
    public class APIExceptions
    {
        public string ErrorCode = "";
        public string ErrorDescription = "";
        public string ErrorApi = "";
    }
}
