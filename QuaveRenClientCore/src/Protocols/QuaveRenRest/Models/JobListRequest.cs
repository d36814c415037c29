/*
 * Request body for get-jobs that identifies the user either by card number or by login. The
 * constructor is private, so instances come from the two factories, each of which sets one field
 * and leaves the other null.
 */
namespace QuaveRen.Client.Core.Protocols.QuaveRenRest.Models
{
    public class JobListRequest
    {
        public static JobListRequest ByCardNumber(string cardnumber)
        {
            return new JobListRequest(cardnumber, null);
        }

        public static JobListRequest ByLogin(string login)
        {
            return new JobListRequest(null, login);
        }

        private JobListRequest(string card, string login)
        {
            CardNumber = card;
            LoginName = login;
        }

        public string CardNumber { get; set; }
        public string LoginName { get; set; }
    }
}
