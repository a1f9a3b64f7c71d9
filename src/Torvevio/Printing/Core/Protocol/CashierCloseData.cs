/*
 * Identity and totals of a cashier close, printed for model 6 messages. The handler reads only
 * serial and created_at for logging and passes the whole object to the close layout. All amounts
 * are doubles, so they carry floating-point rounding, and ivaData holds a single IvaData record.
 */
using System;
namespace Torvevio.Printing.Core.Protocol
{
    public class CashierCloseData
    {
        public string serial {get; set; }
        public string social_reason { get; set; }
        public string nif_cif { get; set; }
        public DateTime created_at { get; set; }
        public DateTime updated_at { get; set; }
        public string user { get; set; }
        public double cash_register { get; set; }
        public double initial_import { get; set; }
        public double total_barra { get; set; }
        public double total_barra_credit_card { get; set; }
        public double total_recoger { get; set; }
        public double total_recoger_credit_card { get; set; }
        public double total_domicilio { get; set; }
        public double total_domicilio_credit_card { get; set; }
        public double total_general_domicilio { get; set; }
        public double total_local { get; set; }
        public double total_local_credit_card { get; set; }
        public double total_cash { get; set; }
        public double total_credit_card { get; set; }
        public double total_discounted { get; set; }
        public double total_economic_subscription { get; set; }
        public double total_imp { get; set; }
        public double total_general { get; set; }
        public double total_general_recoger { get; set; }
        public double total_general_barra { get; set; }
        public double total_general_local { get; set; }
        public double total_general_tips { get; set; }
        public double total_general_expenses { get; set; }
        public double total_expenses_credit_card { get; set; }
        public double total_expenses_cash { get; set; }
        public double unbalance { get; set; }

        public IvaData ivaData { get; set; }
    }
}
