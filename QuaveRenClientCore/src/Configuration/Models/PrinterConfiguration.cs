namespace QuaveRen.Client.Core.Configuration.Models
{
    /// <summary>
    /// A printer queue the client installs for its LPR port
    /// </summary>
    public class PrinterConfiguration
    {
        public string QueueName { get; set; }

        public string Driver { get; set; }

        public string Description { get; set; }
    }
}
