using System;
using Foundation;
using QuaveRen.Client.Core.Data.Models;
using QuaveRen.Client.Core.Protocols.InternetPrintingProtocol.Messaging;

namespace QuaveRen.Client.macOS.Views.Models
{
    /// <summary>
    /// Login form model for macOS
    /// </summary>
    public class LoginModel
    {
        /// <summary>
        /// Login form modes
        /// </summary>
        public enum Modes
        {
            /// <summary>
            /// Each mode exposes only its own fields. Reading a field of the other mode throws.
            /// </summary>
            Credentials,
            CardNumber
        }

        /// <summary>
        /// The fields that belong to the mode that was not chosen stay null.
        /// </summary>
        private readonly string _username;
        private readonly string _password;
        private readonly string _cardNumber;
        
        /// <summary>
        /// Current mode
        /// </summary>
        public Modes Mode { get; }
        
        /// <summary>
        /// Username
        /// </summary>
        public string Username
        {
            get
            {
                // Callers must check Mode before reading. Password does not throw for a
                // cached-token login, but it returns null.
                if (Mode != Modes.Credentials)
                {
                    throw new Exception($"Invalid usage of view model. Username is not available unless " +
                                        $"the mode {Modes.Credentials} is selected");
                }

                return _username;
            }
        }

        /// <summary>
        /// Password
        /// </summary>
        public string Password
        {
            get
            {
                if (Mode != Modes.Credentials)
                {
                    throw new Exception($"Invalid usage of view model. Password is not available unless " +
                                        $"the mode {Modes.Credentials} is selected");
                }

                return _password;
            }
        }

        /// <summary>
        /// Card number
        /// </summary>
        public string CardNumber
        {
            get
            {
                if (Mode != Modes.CardNumber)
                {
                    throw new Exception($"Invalid usage of view model. CardNumber is not available unless " +
                                        $"the mode {Modes.CardNumber} is selected");
                }

                return _cardNumber;
            }
        }

        /// <summary>
        /// Static private constructor
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="cardNumber"></param>
        private LoginModel(Modes mode, string username, string password, string cardNumber)
        {
            Mode = mode;
            _username = username;
            _password = password;
            _cardNumber = cardNumber;
        }

        /// <summary>
        /// Create instance by cache token for login mode
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public static LoginModel ForCacheLoginToken(LoginToken token)
        {
            // Only the login name is restored from the cached token, so the password is null.
            return new LoginModel(Modes.Credentials, token.Login, null, null);
        }
        
        /// <summary>
        /// Create instance for credentials login mode
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static LoginModel ForCredentials(string username, string password)
        {
            return new LoginModel(Modes.Credentials, username, password, null);
        }

        /// <summary>
        /// Create instance for card number login mode
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static LoginModel ForCardNumber(string number)
        {
            return new LoginModel(Modes.CardNumber, null, null, number);
        }

        /// <summary>
        /// Create ipp credentials
        /// </summary>
        /// <returns></returns>
        public IppClientCredentials ToIppCredentials()
        {
            // Only the username or the card number goes into the IPP credentials. The password is
            // never passed here.
            switch (Mode)
            {
                case Modes.Credentials: 
                    return IppClientCredentials.ForLogin(Username);
                case Modes.CardNumber: 
                    return IppClientCredentials.ForCardNumber(CardNumber);
            }

            // This is reached only for an enum value outside the two defined modes.
            return null;
        }
    }
}
