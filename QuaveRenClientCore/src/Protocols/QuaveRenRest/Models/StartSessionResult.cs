/*
 * Reply of start-session; SessionCode holds the base64 encrypted code that the auth context
 * decrypts into its token.
 */
namespace QuaveRen.Client.Core.Protocols.QuaveRenRest.Models
{
    public class StartSessionResult
    {
        public string SessionCode { get; set; }

        public override string ToString()
        {
            return "Code: " + SessionCode;
        }
    }
}
