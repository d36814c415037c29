using System.Collections.Generic;

namespace QuaveRen.Client.Core.Data.Storage
{
    public interface ICardNumberStorage
    {
        List<string> GetAllCardNumbers();

        void AddCardNumber(string number);

        void RemoveCardNumber(string number);

        /// <summary>
        /// The last card number, or null when there is none
        /// </summary>
        string GetSingleCardNumber();

        void SetSingleCardNumber(string number);
    }
}
