namespace QuaveRen.Client.Core.Configuration.Models
{
    public enum CardNumberMode
    {
        /// <summary>
        /// The card number is asked for each time
        /// </summary>
        NoCache,

        /// <summary>
        /// The last card number is offered again
        /// </summary>
        SingleTemporary,

        /// <summary>
        /// The user keeps a list of card numbers to choose from
        /// </summary>
        MutiplePermanent
    }
}
