/*
 * One remote print job entry from the get-jobs reply, carrying its identifier, print state,
 * estimated price, document details, page and copy counts, color flag, format and timestamp.
 */
using System;

namespace QuaveRen.Client.Core.Protocols.QuaveRenRest.Models
{
    public class ClientJobInfo
    {
        public string Identifier { get; set; }
        public bool Printed { get; set; }
        public decimal EstimatedPrice { get; set; }
        public string DocumentName { get; set; }
        public int PageCount { get; set; }
        public int CopyCount { get; set; }
        public bool Color { get; set; }
        public string Format { get; set; }
        public DateTime Timestamp { get; set; }
    }
}
