namespace Torvevio.Printing.Core.Protocol
{
    /// <summary>
    /// Company, client and worker lines printed at the top of tickets and invoices.
    /// </summary>
    public class HeaderData
    {
        public string worker_name { get; set; }
        public string company_name { get; set; }
        public string company_reason { get; set; }
        public string company_dni { get; set; }
        public string company_address { get; set; }
        public string company_phone { get; set; }
        public string client_name { get; set; }
        public string client_address { get; set; }
        public string client_phone { get; set; }
    }
}
