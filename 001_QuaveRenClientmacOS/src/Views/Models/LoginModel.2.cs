using QuaveRen.Client.Core.Data.Models;
using QuaveRen.Client.Core.Protocols.InternetPrintingProtocol.Messaging;

namespace QuaveRen.Client.macOS.Views.Models
{
    /// <summary>
    /// Carries either user name and password or a card number, never both; the getters enforce
    /// which one is readable.
    /// </summary>
    public class LoginModel
    {
        public enum Modes
        {
            Credentials,
            CardNumber
        }
        
        private readonly string _username;
        private readonly string _password;
        private readonly string _cardNumber;
            
        public Modes Mode { get; }
        
        public string Username
        {
            get
            {
                // Reading a field of the other mode throws rather than returning null, so callers
                // must check Mode first.
                if (Mode != Modes.Credentials)
                    throw new System.Exception(
                        $"Invalid usage of view model. Username is not available unless the mode {Modes.Credentials} is selected");
                
                return _username;
            }
        }

        public string Password
        {
            get
            {
                if (Mode != Modes.Credentials)
                    throw new System.Exception(
                        $"Invalid usage of view model. Password is not available unless the mode {Modes.Credentials} is selected");
                
                return _password;
            }
        }

        public string CardNumber
        {
            get
            {
                if (Mode != Modes.CardNumber)
                    throw new System.Exception(
                        $"Invalid usage of view model. CardNumber is not available unless the mode {Modes.CardNumber} is selected");
                
                return _cardNumber;
            }
        }
            
        private LoginModel(Modes mode, string username, string password, string cardNumber)
        {
            Mode = mode;
            _username = username;
            _password = password;
            _cardNumber = cardNumber;
        }

        /// <summary>
        /// A cached token restores only the login; Password stays null even though the mode is
        /// Credentials.
        /// </summary>
        public static LoginModel ForCacheLoginToken(LoginToken token)
        {
            return new LoginModel(LoginModel.Modes.Credentials, token.Login, null, null);
        }
        
        public static LoginModel ForCredentials(string username, string password)
        {
            return new LoginModel(LoginModel.Modes.Credentials, username, password, null);
        }
        
        public static LoginModel ForCardNumber(string number)
        {
            return new LoginModel(LoginModel.Modes.CardNumber, null, null, number);
        }

        /// <summary>
        /// Only the user name or card number is passed on; the password is not part of the IPP
        /// credentials.
        /// </summary>
        public IppClientCredentials ToIppCredentials()
        {
            switch (Mode)
            {
                case Modes.Credentials:
                    return IppClientCredentials.ForLogin(Username);
                case Modes.CardNumber:
                    return IppClientCredentials.ForCardNumber(CardNumber);
            }

            // Reached only for a Mode value outside the two enum members.
            return null;
        }
    }
}
