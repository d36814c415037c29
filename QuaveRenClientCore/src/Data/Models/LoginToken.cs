namespace QuaveRen.Client.Core.Data.Models
{
    /// <summary>
    /// The token the server handed out for a login
    /// </summary>
    public class LoginToken
    {
        public LoginToken(string login, string token)
        {
            Login = login;
            Token = token;
        }

        public string Login { get; }

        public string Token { get; }
    }
}
