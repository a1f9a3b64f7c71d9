/*
 * Ticket content for models 1 to 4, passed whole to the layout methods. Only serial and created_at
 * are read directly, for logging. Products come both as a flat array and as groups. The nullable
 * fields let a missing tip, per-person price or guest count be told apart from zero.
 */
using System;
namespace Torvevio.Printing.Core.Protocol
{
    public class Data
    {
        public int id { get; set; }
        public string table_name { get; set; }
        public string serial { get; set; }
        public bool is_invoice { get; set; }
        public DateTime created_at { get; set; }
        public HeaderData headerData { get; set; }
        public string qr { get; set; }
        public bool is_active { get; set; }
        public bool credit_card { get; set; }
        public Products[] products { get; set; }
        public ProductsGroup[] products_groups {get;set;}
        public double total { get; set; }
        public double? tip_amount { get; set; }
        public string details { get; set; }
        public string ticket_text { get; set; }
        public IvaData ivaData { get; set; }
        public Discount discount { get; set; }
        public double? price_per_person { get; set; }
        public int? command_guests { get; set; }
    }
}
