namespace QuaveRen.Client.Core.Protocols.InternetPrintingProtocol.Messaging
{
    /// <summary>
    /// Who sends a print job: a login (with its cached token) or a card number
    /// </summary>
    public class IppClientCredentials
    {
        public static IppClientCredentials ForLogin(string login)
        {
            return new IppClientCredentials(login, true);
        }

        public static IppClientCredentials ForCardNumber(string number)
        {
            return new IppClientCredentials(number, false);
        }

        private IppClientCredentials(string userName, bool isLogin)
        {
            UserName = userName;
            IsLogin = isLogin;
        }

        /// <summary>
        /// The login or the card number, sent as requesting-user-name
        /// </summary>
        public string UserName { get; }

        public bool IsLogin { get; }
    }
}
