/*
 * Draws receipts and cash-closing reports onto a System.Drawing print page for narrow receipt
 * printers, and can also send a raw open command to a cash drawer. Each public entry point
 * (PrintModel1, PrintModel2, PrintModel3, CashierCloseData) uses the given PrintSettings or
 * built-in defaults when it is null, builds a disposable PrintModelSettings font set, and draws
 * from the top down. An integer y cursor is passed through helpers that each draw at y and return
 * the next y or the height they used. Product tables are laid out by measuring the column
 * positions once, printing a header row, and then printing each product row with its sub-items.
 * Money is printed with two decimals, a comma separator and a currency symbol.
 */
using Torvevio.Printing.Core.Protocol;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;

namespace Torvevio.Printing.Core
{
    /// <summary>
    /// Static extension helpers that share one set of StringFormats. Each drawing helper only
    /// advances the y cursor it is handed, so the order of calls inside a model decides the
    /// vertical order on paper.
    /// </summary>
    public static class PrinterExtentions
    {
        /// <summary>
        /// Created once when the class is initialized and shared by every print call. Every helper
        /// passes these instances straight to DrawString and MeasureString, so changing one changes
        /// the alignment everywhere it is used.
        /// </summary>
        private static StringFormats stringFormats = new StringFormats();
        #region StringFormats

        /// <summary>
        /// Holds the three horizontal alignments the file uses. All three keep LineAlignment at
        /// Near, so text always hangs from the top edge of its layout rectangle and the y cursor
        /// marks the top of each line.
        /// </summary>
        private class StringFormats
        {
            /// <summary>
            /// Near gives left alignment, Center gives centered text and Far gives right alignment.
            /// With a zero-width layout rectangle or a point origin, Far makes the text end at the
            /// given x, and the price columns depend on that.
            /// </summary>
            public readonly StringFormat stringFormat_left;
            public readonly StringFormat stringFormat_center;
            public readonly StringFormat stringFormat_right;
            public StringFormats()
            {
                stringFormat_left = new StringFormat();
                stringFormat_left.Alignment = StringAlignment.Near;
                stringFormat_left.LineAlignment = StringAlignment.Near;

                stringFormat_center = new StringFormat();
                stringFormat_center.Alignment = StringAlignment.Center;
                stringFormat_center.LineAlignment = StringAlignment.Near;

                stringFormat_right = new StringFormat();
                stringFormat_right.Alignment = StringAlignment.Far;
                stringFormat_right.LineAlignment = StringAlignment.Near;
            }
        }
        #endregion
        /// <summary>
        /// Formats with "F2" and then swaps any '.' for ','. For example, 3.5 gives "3.50", which
        /// becomes "3,50". F2 never emits group separators, so only the decimal point is changed.
        /// </summary>
        public static string ToNumericString(this double value)
        {
            return value.ToString("F2").Replace(".", ",");
        }

        /// <summary>
        /// Float overload with the same F2 formatting and comma replacement as the double version.
        /// For example, 12f gives "12,00".
        /// </summary>
        public static string ToNumericString(this float value)
        {
            return value.ToString("F2").Replace(".", ",");
        }

        #region PrintModel1

        /// <summary>
        /// Per-call font bundle. It owns every Font it creates and releases them in Dispose, which
        /// is why each model wraps it in a using declaration. Fonts that a given model does not set
        /// stay null.
        /// </summary>
        private class PrintModelSettings : IDisposable
        {
            public Font HeaderFont;
            public Font BodyFont;
            public Font TotalFont;
            public Font TaxesFont;
            public Font HeaderFont2;
            public Font HeaderFont3;
            /// <summary>
            /// Brushes.Black is a shared system brush. It is left out of the Dispose list, so only
            /// the fonts are released.
            /// </summary>
            public Brush Brush = Brushes.Black;
            public Font printFont_raya;

            /// <summary>
            /// The null-conditional skips the fonts that a model never created. For example,
            /// GetModel1 leaves HeaderFont3 null and GetModel2 leaves HeaderFont2 and HeaderFont3
            /// null.
            /// </summary>
            public void Dispose()
            {
                foreach (var font in new[] { HeaderFont, BodyFont, TotalFont, TaxesFont, HeaderFont2, HeaderFont3, printFont_raya })
                    font?.Dispose();
            }

            /// <summary>
            /// Header and body fonts come from the settings, so both header_font and details_font
            /// must be non-null here. The total, taxes, rule and second header fonts are fixed
            /// Arial sizes.
            /// </summary>
            public static PrintModelSettings GetModel1(PrintSettings printSettings)
            {
                return new PrintModelSettings()
                {
                    HeaderFont = new Font(printSettings.header_font.name, printSettings.header_font.size, printSettings.header_font.style),
                    BodyFont = new Font(printSettings.details_font.name, printSettings.details_font.size, printSettings.details_font.style),
                    TotalFont = new Font("Arial", 13, FontStyle.Bold),
                    TaxesFont = new Font("Arial", 7, FontStyle.Regular),
                    printFont_raya = new Font("Arial", 9, FontStyle.Bold),
                    HeaderFont2 = new Font("Arial", 9, FontStyle.Regular)
                };
            }

            /// <summary>
            /// Used by PrintModel2 and CashierCloseData. Only header_font is required; a missing
            /// details_font falls back to Arial 8 regular. HeaderFont2 and HeaderFont3 are never
            /// set, so any caller of this set must not use them.
            /// </summary>
            public static PrintModelSettings GetModel2(PrintSettings printSettings)
            {
                var settings = new PrintModelSettings()
                {
                    HeaderFont = new Font(printSettings.header_font.name, printSettings.header_font.size, printSettings.header_font.style),
                    TotalFont = new Font("Arial", 13, FontStyle.Bold),
                    TaxesFont = new Font("Arial", 7, FontStyle.Regular),
                    printFont_raya = new Font("Arial", 9, FontStyle.Bold),
                };
                // A PrintSettings built by GetDefaultPrintSettings always has details_font set, so
                // the Arial 8 fallback only applies to caller-supplied settings without a details
                // font.
                if (printSettings.details_font != null)
                    settings.BodyFont = new Font(printSettings.details_font.name, printSettings.details_font.size, printSettings.details_font.style);
                else
                    settings.BodyFont = new Font("Arial", 8, FontStyle.Regular);
                return settings;
            }

            /// <summary>
            /// Only the header font comes from the settings. The body font is a fixed Arial 8
            /// whatever details_font holds. HeaderFont2 carries the company and client lines, and
            /// HeaderFont3 carries the table and invoice line.
            /// </summary>
            public static PrintModelSettings GetModel3(PrintSettings printSettings)
            {
                return new PrintModelSettings()
                {
                    HeaderFont = new Font(printSettings.header_font.name, printSettings.header_font.size, printSettings.header_font.style),
                    BodyFont = new Font("Arial", 8, FontStyle.Regular),
                    TotalFont = new Font("Arial", 13, FontStyle.Bold),
                    TaxesFont = new Font("Arial", 7, FontStyle.Regular),
                    printFont_raya = new Font("Arial", 9, FontStyle.Bold),
                    HeaderFont2 = new Font("Arial", 8, FontStyle.Regular),
                    HeaderFont3 = new Font("Arial", 9, FontStyle.Bold)
                };
            }
        }
        #endregion

        /// <summary>
        /// Maps the paper width to the drawable width in page units that every layout helper uses
        /// as its right edge. Any enum value other than mm58 falls through to the 80 mm width.
        /// </summary>
        private static int GetPrnWidth(this PrinterWidth printerWidth)
        {
            switch (printerWidth)
            {
                case PrinterWidth.mm58:
                    // A width of 208 for 58 mm paper. Columns, centering and wrapping all derive
                    // from this value.
                    return 208;
                case PrinterWidth.mm80:
                default:
                    // The default label shares this return, so an unknown width prints with the
                    // wider layout instead of failing.
                    return 285;
            }
        }
        /// <summary>
        /// Returns the symbol printed after every amount. EUR and any unlisted currency both give
        /// "€", and USD and MXN both give "$".
        /// </summary>
        private static string GetCurrencyString(this CURRENCIES currency)
        {
            switch (currency)
            {
                case CURRENCIES.EUR:
                    return "€";
                case CURRENCIES.USD:
                    return "$";
                case CURRENCIES.JPY:
                    return "¥";
                case CURRENCIES.GBP:
                    return "£";
                case CURRENCIES.BLR:
                    return "R$";
                case CURRENCIES.MXN:
                    return "$";
                default:
                    return "€";
            }
        }
        /// <summary>
        /// Used by all four models when the caller passes no settings. It enables the header, unit
        /// prices and total, with an Arial 11 bold header and an Arial 9 regular body.
        /// </summary>
        private static PrintSettings GetDefaultPrintSettings()
        {
            return new PrintSettings
            {
                show_header = true,
                show_price_per_unit = true,
                show_total_price = true,
                header_font = new FontSettings() { name = "Arial", size = 11, style = FontStyle.Bold },
                details_font = new FontSettings() { name = "Arial", size = 9, style = FontStyle.Regular }
            };
        }


        /// <summary>
        /// Drawing order is a header (table, serial and date, or just the table), an optional
        /// worker line, a rule, the product table (grouped or flat), and then a note and total
        /// placed at fixed offsets below the table. A null data prints nothing on the page.
        /// </summary>
        public static void PrintModel1(this PrintPageEventArgs e, Data data, PrintSettings printSettings, CURRENCIES currency, PrinterWidth printerWidth)
        {
            if (data == null)
                return;
            if (printSettings == null)
            {
                // When no settings are given, this model starts from the defaults but hides the
                // total line. The other models keep the default show_total_price of true.
                printSettings = GetDefaultPrintSettings();
                printSettings.show_total_price = false;
            }
            int prnWidth = printerWidth.GetPrnWidth();
            // The using declaration disposes the fonts when the method returns, after all drawing
            // on this page is done.
            using var Settings = PrintModelSettings.GetModel1(printSettings);
            // This model starts 100 units down and draws no logo. PrintModel2 and PrintModel3
            // start at Height and may be pushed further down by a logo.
            int y = 100;
            var str = string.Empty;

            if (printSettings.show_header)
            {
                // With the header on, the first line joins the table name and serial with " - ",
                // for example "Mesa 4 - A123". The created_at date follows it in the smaller
                // HeaderFont2.
                str = data.table_name + " - " + data.serial;
                e.Graphics.DrawString(str, Settings.HeaderFont, Settings.Brush, new Rectangle(0, y, prnWidth, 0), stringFormats.stringFormat_center);
                y += GetStringHeigth(e.Graphics, str, Settings.HeaderFont, prnWidth, stringFormats.stringFormat_center);

                str = data.created_at.ToString() ?? "";
                e.Graphics.DrawString(str, Settings.HeaderFont2, Settings.Brush, new Rectangle(0, y, prnWidth, 0), stringFormats.stringFormat_center);
                y += GetStringHeigth(e.Graphics, str, Settings.HeaderFont2, prnWidth, stringFormats.stringFormat_center);
            }
            else
            {
                // Without the header only the table name is printed, with a null name replaced by
                // an empty string. The serial and date are not printed in this branch.
                str = data.table_name ?? "";
                e.Graphics.DrawString(str, Settings.HeaderFont, Settings.Brush, new Rectangle(0, y, prnWidth, 0), stringFormats.stringFormat_center);
                y += GetStringHeigth(e.Graphics, str, Settings.HeaderFont, prnWidth, stringFormats.stringFormat_center);
            }
            // The worker line appears only when header data exists and the name is non-empty,
            // whether or not show_header is set.
            if (data.headerData != null && !string.IsNullOrEmpty(data.headerData.worker_name))
            {
                var worker_name = data.headerData.worker_name ?? "";
                e.Graphics.DrawString(worker_name, Settings.HeaderFont2, Settings.Brush, new Rectangle(0, y, prnWidth, 0), stringFormats.stringFormat_center);
                y += GetStringHeigth(e.Graphics, worker_name, Settings.HeaderFont2, prnWidth, stringFormats.stringFormat_center);
            }

            // productos
            int yy = y;
            // The rule is drawn at y, and yy then moves 15 units below it. PrintRaya always
            // returns 15, regardless of the pen.
            yy += PrintRaya(e, Settings, y, prnWidth, 3);
            // When products_groups is present it wins and data.products is ignored. Otherwise the
            // flat list is printed with observations enabled.
            if (data.products_groups != null)
            {
                yy = e.PrintGroupedProducts(data.products_groups, currency, prnWidth, Settings, 5, yy, printSettings.show_price_per_unit);
            }
            else
            {
                yy = PrintProducts(e, data.products, currency, prnWidth, Settings, 5, yy, printSettings.show_price_per_unit, true);
            }

            // These lines are placed relative to yy without advancing it. The note sits 45 units
            // below the product table, while the total and the " - " line below sit 15 and 20
            // units below it.
            if (!string.IsNullOrEmpty(data.details))
            {
                e.Graphics.DrawString("Nota: " + data.details, Settings.BodyFont, Settings.Brush, new RectangleF(10, yy + 45, 300, 0), stringFormats.stringFormat_left);
                e.Graphics.DrawString("", Settings.printFont_raya, Settings.Brush, 15, yy + 65, stringFormats.stringFormat_left);
            }
            else
            {
                e.Graphics.DrawString("", Settings.printFont_raya, Settings.Brush, 15, yy + 45, stringFormats.stringFormat_left);
            }


            // total

            if (printSettings.show_total_price)
            {
                // Example: a total of 23.5 in EUR becomes "23,50 €", drawn as "Total: 23,50 €" in
                // the header font.
                var _total = data.total.ToNumericString() + " " + currency.GetCurrencyString();
                e.Graphics.DrawString("Total: "+ _total, Settings.HeaderFont, Settings.Brush, new RectangleF(0, yy + 15, prnWidth, 0), stringFormats.stringFormat_center);
            }

            e.Graphics.DrawString(" - ", Settings.HeaderFont2, Settings.Brush, new RectangleF(0, yy + 20, prnWidth, 0), stringFormats.stringFormat_center);
        }

        #region PrintModel2
        /// <summary>
        /// Top margin for PrintModel2, PrintModel3 and CashierCloseData. PrintLogo also uses it as
        /// the minimum y it returns once a logo is drawn.
        /// </summary>
        private const int Height = 50;

        /// <summary>
        /// Invoice-style layout. It prints an optional logo, company and client header lines, the
        /// date, a rule, the product table with observations, and then PrintFooter. Unlike
        /// PrintModel1, null settings keep show_total_price from the defaults, and the total line
        /// itself is drawn by PrintFooter only when data.total is positive.
        /// </summary>
        public static void PrintModel2(this PrintPageEventArgs e, Data data, PrintSettings printSettings,
            CURRENCIES currency, PrinterWidth printerWidth, Logo logo = null)
        {
            if (data == null)
                return;

            int prnWidth = printerWidth.GetPrnWidth();
            if (printSettings == null)
                printSettings = GetDefaultPrintSettings();
            
            using var Settings = PrintModelSettings.GetModel2(printSettings);
            int y = Height;
            string str = string.Empty;

            // PrintLogo returns y unchanged when there is no logo. Otherwise it returns a y below
            // the logo, and the company lines start there.
            y = e.PrintLogo(logo, y, prnWidth);

            if (data.headerData != null)
            {
                if (!string.IsNullOrEmpty(data.headerData.company_name))
                {
                    e.Graphics.DrawString(data.headerData.company_name, Settings.HeaderFont, Settings.Brush, new Rectangle(0, y, prnWidth, 0), stringFormats.stringFormat_center);
                    y += GetStringHeigth(e.Graphics, data.headerData.company_name, Settings.HeaderFont, prnWidth, stringFormats.stringFormat_center);
                }
                
                // The reason and tax id share one line joined by a space, and the line prints when
                // either value is non-empty. For example, a reason "Bar S.L." with an empty id
                // prints "Bar S.L. " with a trailing space.
                if (!string.IsNullOrEmpty(data.headerData.company_reason) || !string.IsNullOrEmpty(data.headerData.company_dni))
                {
                    var reason = data.headerData.company_reason + " " + data.headerData.company_dni;
                    e.Graphics.DrawString(reason, Settings.BodyFont, Settings.Brush, new Rectangle(0, y, prnWidth, 0), stringFormats.stringFormat_center);
                    y += GetStringHeigth(e.Graphics, reason, Settings.BodyFont, prnWidth, stringFormats.stringFormat_center);
                }
                
                if (!string.IsNullOrEmpty(data.headerData.company_address))
                {
                    e.Graphics.DrawString(data.headerData.company_address, Settings.BodyFont, Settings.Brush, new Rectangle(0, y, prnWidth, 0), stringFormats.stringFormat_center);
                    y += GetStringHeigth(e.Graphics, data.headerData.company_address, Settings.BodyFont, prnWidth, stringFormats.stringFormat_center);
                }
                if (!string.IsNullOrEmpty(data.headerData.company_phone))
                {
                    e.Graphics.DrawString(data.headerData.company_phone, Settings.BodyFont, Settings.Brush, new Rectangle(0, y, prnWidth, 0), stringFormats.stringFormat_center);
                    y += GetStringHeigth(e.Graphics, data.headerData.company_phone, Settings.BodyFont, prnWidth, stringFormats.stringFormat_center);
                }

                // datos ticket

                y += PrintRaya(e, Settings, y, prnWidth, 3);

                // GetFacturaStr chooses "Factura:" or "Factura simplificada:" according to
                // is_invoice.
                str = data.GetFacturaStr();
                e.Graphics.DrawString(str, Settings.HeaderFont, Settings.Brush, new Rectangle(0, y, prnWidth, 0), stringFormats.stringFormat_center);
                y += GetStringHeigth(e.Graphics, str, Settings.HeaderFont, prnWidth, stringFormats.stringFormat_center);

                // Unlike the other header fields, client_name is drawn without an emptiness check.
                // An empty or null name still adds one header-font line height because
                // MeasureString is called on it.
                str = data.headerData.client_name;
                e.Graphics.DrawString(str, Settings.HeaderFont, Settings.Brush, new Rectangle(0, y, prnWidth, 0), stringFormats.stringFormat_center);
                y += GetStringHeigth(e.Graphics, str, Settings.HeaderFont, prnWidth, stringFormats.stringFormat_center);

                if (!string.IsNullOrEmpty(data.headerData.client_address))
                {
                    e.Graphics.DrawString(data.headerData.client_address, Settings.HeaderFont, Settings.Brush, new Rectangle(0, y, prnWidth, 0), stringFormats.stringFormat_center);
                    y += GetStringHeigth(e.Graphics, data.headerData.client_address, Settings.HeaderFont, prnWidth, stringFormats.stringFormat_center);
                }

                if (!string.IsNullOrEmpty(data.headerData.client_phone))
                {
                    e.Graphics.DrawString(data.headerData.client_phone, Settings.BodyFont, Settings.Brush, new Rectangle(0, y, prnWidth, 0), stringFormats.stringFormat_center);
                    y += GetStringHeigth(e.Graphics, data.headerData.client_phone, Settings.BodyFont, prnWidth, stringFormats.stringFormat_center);
                }
            }
            else
            {
                // Without header data only the invoice label is printed before the date.
                str = data.GetFacturaStr();
                e.Graphics.DrawString(str, Settings.HeaderFont, Settings.Brush, new Rectangle(0, y, prnWidth, 0), stringFormats.stringFormat_center);
                y += GetStringHeigth(e.Graphics, str, Settings.HeaderFont, prnWidth, stringFormats.stringFormat_center);
            }

            str = data.created_at.ToString();
            e.Graphics.DrawString(str, Settings.BodyFont, Settings.Brush, new Rectangle(0, y, prnWidth, 0), stringFormats.stringFormat_center);
            y += GetStringHeigth(e.Graphics, str, Settings.BodyFont, prnWidth, stringFormats.stringFormat_center);



            // This rule starts at x = 15 rather than the usual 3, so it is shorter on the left
            // than the header rules.
            y += PrintRaya(e, Settings, y, prnWidth, 15);

            // productos
            int yy = PrintProducts(e, data.products, currency, prnWidth, Settings, 5, y, printSettings.show_price_per_unit, true);

            // PROPINA, IVA, TIP, COMENSALES....
            PrintFooter(e, data, prnWidth, currency, Settings, yy);
        }

        /// <summary>
        /// Builds the document label from the serial. For example, serial "T-7" gives "Factura
        /// simplificada: T-7", or "Factura: T-7" when is_invoice is true.
        /// </summary>
        private static string GetFacturaStr(this Data data)
        {
            var str = "Factura simplificada: " + data.serial;
            if (data.is_invoice)
                str = "Factura: " + data.serial;
            return str;
        }

        /// <summary>
        /// Shared by PrintModel2 and PrintModel3. Each optional block is drawn only when its data
        /// is present, in this order: discount, tip, VAT, total, per-person price, observations and
        /// ticket text. The final y is not returned, so nothing can be placed after the footer.
        /// </summary>
        private static void PrintFooter(PrintPageEventArgs e, Data data, int prnWidth, CURRENCIES currency, PrintModelSettings Settings, int y)
        {
            // Starts 5 units below the product table. The rule is drawn only when a discount or
            // VAT block follows, which keeps a bare footer from starting with a line.
            var _y = y + 5;
            // RAYA
            if (data.discount != null || data.ivaData != null)
                _y += PrintRaya(e, Settings, _y, prnWidth, 3);

            if (data.discount != null)
            {
                // Example: a discount value 10, type "%" and total 2.5 in EUR print as "Descuento
                // aplicado (10,00%): 2,50 €". The type is printed exactly as it is stored.
                var value = data.discount.value.ToNumericString();
                var total = data.discount.total.ToNumericString();
                var str = string.Format("Descuento aplicado ({0}{1}): {2} {3}", value, data.discount.type, total, currency.GetCurrencyString());
                e.Graphics.DrawString(str, Settings.TaxesFont, Settings.Brush, new Rectangle(0, _y, prnWidth, 0), stringFormats.stringFormat_center);
                // Interline 0 keeps the small tax-font lines tightly packed, instead of the
                // default 5-unit gap.
                _y += GetStringHeigth(e.Graphics, str, Settings.TaxesFont, prnWidth, stringFormats.stringFormat_center, 0);
            }

            // tip_amount is nullable. A null or zero tip prints nothing. The amount goes through
            // string.Format's default formatting instead of ToNumericString.
            if (data.tip_amount != null && data.tip_amount > 0)
            {
                var str = string.Format("Propina: {0} {1}", data.tip_amount, currency.GetCurrencyString());
                e.Graphics.DrawString(str, Settings.TaxesFont, Settings.Brush, new Rectangle(0, _y, prnWidth, 0), stringFormats.stringFormat_center);
                _y += GetStringHeigth(e.Graphics, str, Settings.TaxesFont, prnWidth, stringFormats.stringFormat_center, 0);
            }

            if (data.ivaData != null)
            {
                // PrintIva returns only the height of the text it drew, so it is added to _y here.
                _y += PrintIva(e, data.ivaData, Settings, _y, prnWidth);
            }
            
            // Total
            if (data.total > 0)
            {
                var value = data.total.ToNumericString();
                var str = string.Format("--- TOTAL A PAGAR: {0} {1} ---", value, currency.GetCurrencyString());
                e.Graphics.DrawString(str, Settings.TotalFont, Settings.Brush, new Rectangle(0, _y, prnWidth, 0), stringFormats.stringFormat_center);
                _y += GetStringHeigth(e.Graphics, str, Settings.TotalFont, prnWidth, stringFormats.stringFormat_center);
                _y += 3; // separación de linea
            }

            // Both guest count and per-person price must be present. The price uses "0.00" with a
            // comma, so 12.5 shows as "12,50".
            if (data.command_guests != null && data.price_per_person != null)
            {
                var price_per_person = data.price_per_person.Value.ToString("0.00").Replace(".", ",");
                var str = string.Format("Precio / persona: {0} {1} Comensales: {2}", price_per_person, currency.GetCurrencyString(), data.command_guests.Value);
                e.Graphics.DrawString(str, Settings.BodyFont, Settings.Brush, new Rectangle(10, _y, prnWidth, 0), stringFormats.stringFormat_left);
                _y += GetStringHeigth(e.Graphics, str, Settings.BodyFont, prnWidth, stringFormats.stringFormat_left, 0);
            }

            if (!string.IsNullOrEmpty(data.details))
            {
                // The embedded newline forces the label onto its own line. MeasureString counts
                // both lines, so y advances past the whole block.
                var str = "Observaciones:\n" + data.details;
                e.Graphics.DrawString(str, Settings.BodyFont, Settings.Brush, new Rectangle(10, _y, prnWidth, 0), stringFormats.stringFormat_left);
                _y += GetStringHeigth(e.Graphics, str, Settings.BodyFont, prnWidth, stringFormats.stringFormat_left, 0);
            }

            if (!string.IsNullOrEmpty(data.ticket_text))
            {
                var str = data.ticket_text;
                // The text is centered within a box inset 10 units on the left. The same reduced
                // width is used for measuring, so the wrapping matches the height added to y.
                var _width = prnWidth - 10;
                e.Graphics.DrawString(str, Settings.BodyFont, Settings.Brush, new Rectangle(10, _y, _width, 0), stringFormats.stringFormat_center);
                _y += GetStringHeigth(e.Graphics, str, Settings.BodyFont, _width, stringFormats.stringFormat_center);
            }
        }

        #endregion

        #region Utils

        /// <summary>
        /// Convenience overload for the model code. It always uses the left format and zero shift,
        /// and x is where the line starts.
        /// </summary>
        private static int PrintRaya(PrintPageEventArgs e, PrintModelSettings Settings, int y, int prnWidth, int x = 3)
        {
            return e.PrintRaya(Settings, y, prnWidth, stringFormats.stringFormat_left, 0, x);
        }

        /// <summary>
        /// Draws a one-unit horizontal line from x to the right edge at the current y, using a pen
        /// made from the settings brush and disposed immediately. It does not measure anything and
        /// always reports a fixed 15-unit advance.
        /// </summary>
        private static int PrintRaya(this PrintPageEventArgs e, PrintModelSettings Settings, int y, int prnWidth, StringFormat stringFormat, float vshift, int x = 3)
        {
            using (var pen = new Pen(Settings.Brush))
                e.Graphics.DrawLine(pen, new PointF(x, y), new PointF(prnWidth, y));
            return 15;
        }

        /// <summary>
        /// Prints one centered tax line in TaxesFont and returns its height with no extra
        /// interline. The rate uses default formatting with a comma, while the amounts use two
        /// decimals.
        /// </summary>
        private static int PrintIva(PrintPageEventArgs e, IvaData ivaData, PrintModelSettings Settings, float y, int prnWidth)
        {
            var impo = ivaData.impo.ToNumericString();
            var Base = ivaData.Base.ToNumericString();
            // The rate keeps only the digits it has. For example, iva 21, impo 2.1 and Base 10
            // print as "IVA: (21%) 2,10 Base impo: 10,00", and 10.5 would show as "10,5".
            var iva = ivaData.iva.ToString().Replace(".", ",");
            var str = "IVA: (" + iva + "%) " + impo + " Base impo: " + Base;
            e.Graphics.DrawString(str, Settings.TaxesFont, Settings.Brush, new RectangleF(0, y, prnWidth, 0), stringFormats.stringFormat_center);
            return GetStringHeigth(e.Graphics, str, Settings.TaxesFont, prnWidth, stringFormats.stringFormat_center, 0);
        }

        /// <summary>
        /// Height of the text when wrapped to the given width, truncated to an int and padded by
        /// interlin. For example, a measured height of 14.7 with the default interlin gives 14 + 5
        /// = 19. Callers pass 0 for tightly packed lines.
        /// </summary>
        private static int GetStringHeigth(Graphics graphics, string str, Font font, int width, StringFormat format, int interlin = 5)
        {
            return (int)graphics.MeasureString(str, font, width, format).Height + interlin;
        }

        #endregion

        #region PrintModel3
        /// <summary>
        /// Compact restaurant layout. It prints an optional logo, company lines in HeaderFont2,
        /// optional client and worker lines, the date, one line joining the table and invoice
        /// label, a rule, the product table without per-product observations, and then PrintFooter.
        /// </summary>
        public static void PrintModel3(this PrintPageEventArgs e, Data data, PrintSettings printSettings,
            CURRENCIES currency, PrinterWidth printerWidth, Logo logo = null)
        {
            if (data == null)
                return;

            if (printSettings == null)
                printSettings = GetDefaultPrintSettings();
            int prnWidth = printerWidth.GetPrnWidth();
            using var Settings = PrintModelSettings.GetModel3(printSettings);
            int y = Height;
            // Same logo handling as PrintModel2. With no logo the header starts at Height.
            y = e.PrintLogo(logo, y, prnWidth);

            if (data.headerData != null)
            {
                if (!string.IsNullOrEmpty(data.headerData.company_name))
                {
                    e.Graphics.DrawString(data.headerData.company_name, Settings.HeaderFont, Settings.Brush, new Rectangle(0, y, prnWidth, 0), stringFormats.stringFormat_center);
                    y += GetStringHeigth(e.Graphics, data.headerData.company_name, Settings.HeaderFont, prnWidth, stringFormats.stringFormat_center);
                }
                if (!string.IsNullOrEmpty(data.headerData.company_reason) || !string.IsNullOrEmpty(data.headerData.company_dni))
                {
                    var reason = data.headerData.company_reason + " " + data.headerData.company_dni;
                    e.Graphics.DrawString(reason, Settings.HeaderFont2, Settings.Brush, new Rectangle(0, y, prnWidth, 0), stringFormats.stringFormat_center);
                    y += GetStringHeigth(e.Graphics, reason, Settings.HeaderFont2, prnWidth, stringFormats.stringFormat_center);
                }
                if (!string.IsNullOrEmpty(data.headerData.company_phone))
                {
                    e.Graphics.DrawString(data.headerData.company_phone, Settings.HeaderFont2, Settings.Brush, new Rectangle(0, y, prnWidth, 0), stringFormats.stringFormat_center);
                    y += GetStringHeigth(e.Graphics, data.headerData.company_phone, Settings.HeaderFont2, prnWidth, stringFormats.stringFormat_center);
                }
                if (!string.IsNullOrEmpty(data.headerData.company_address))
                {
                    e.Graphics.DrawString(data.headerData.company_address, Settings.HeaderFont2, Settings.Brush, new Rectangle(0, y, prnWidth, 0), stringFormats.stringFormat_center);
                    y += GetStringHeigth(e.Graphics, data.headerData.company_address, Settings.HeaderFont2, prnWidth, stringFormats.stringFormat_center);
                }
                if (!string.IsNullOrEmpty(data.headerData.client_name))
                {
                    var client_name = "Cliente: " + data.headerData.client_name;
                    e.Graphics.DrawString(client_name, Settings.HeaderFont2, Settings.Brush, new Rectangle(0, y, prnWidth, 0), stringFormats.stringFormat_center);
                    y += GetStringHeigth(e.Graphics, client_name, Settings.HeaderFont2, prnWidth, stringFormats.stringFormat_center);
                }
                // The worker line is prefixed with "Les atendió: " and printed only when the name
                // is non-empty.
                if (!string.IsNullOrEmpty(data.headerData.worker_name))
                {
                    var worker_name = "Les atendió: " + data.headerData.worker_name;
                    e.Graphics.DrawString(worker_name, Settings.HeaderFont2, Settings.Brush, new Rectangle(0, y, prnWidth, 0), stringFormats.stringFormat_center);
                    y += GetStringHeigth(e.Graphics, worker_name, Settings.HeaderFont2, prnWidth, stringFormats.stringFormat_center);
                }

                // datos ticket
                string str = data.created_at.ToString();
                e.Graphics.DrawString(str, Settings.HeaderFont2, Settings.Brush, new Rectangle(0, y, prnWidth, 0), stringFormats.stringFormat_center);
                y += GetStringHeigth(e.Graphics, str, Settings.HeaderFont2, prnWidth, stringFormats.stringFormat_center);
            }
            else
            {
                var str = data.created_at.ToString();
                e.Graphics.DrawString(str, Settings.HeaderFont2, Settings.Brush, new Rectangle(0, y, prnWidth, 0), stringFormats.stringFormat_center);
                y += GetStringHeigth(e.Graphics, str, Settings.HeaderFont2, prnWidth, stringFormats.stringFormat_center);
            }
            // The table and invoice label share one centered bold line, separated by six spaces,
            // for example "Mesa: 4      Factura: T-7". A null table name leaves just "Mesa: ".
            var mesa = "Mesa: " + data.table_name;
            var factura = data.GetFacturaStr();

            var res = mesa + "      " + factura;
            e.Graphics.DrawString(res, Settings.HeaderFont3, Settings.Brush, new Rectangle(0, y, prnWidth, 0), stringFormats.stringFormat_center);
            y += GetStringHeigth(e.Graphics, res, Settings.HeaderFont3, prnWidth, stringFormats.stringFormat_center);

            y += PrintRaya(e, Settings, y, prnWidth, 15);

            // productos
            int yy = PrintProducts(e, data.products, currency, prnWidth, Settings, 5, y, printSettings.show_price_per_unit, false);

            // PROPINA, IVA, TIP, COMENSALES....
            PrintFooter(e, data, prnWidth, currency, Settings, yy);
        }
        #endregion

        /// <summary>
        /// Draws the logo at a fixed top of 10, whatever height is passed in. It returns the larger
        /// of Height and the logo bottom, or the incoming height when there is no logo.
        /// </summary>
        private static int PrintLogo(this PrintPageEventArgs e, Logo logo, int height, int prnWidth)
        {
            if (logo != null)
            {
                // The defaults cover Near alignment and any other value: 10 units from the left
                // edge.
                float x = 10f;
                float y = 10f;

                if (logo.Alignment == StringAlignment.Center)
                    x = (prnWidth - logo.Width) / 2f;
                if (logo.Alignment == StringAlignment.Far)
                    x = (prnWidth - x) - logo.Width;

                e.Graphics.DrawImage(logo.Image, x, y, logo.Width, logo.Height);
                // Example: a logo 80 high gives max(50, 90) = 90. A logo 30 high still returns 50,
                // so content never starts above Height.
                height = Math.Max(Height, (int)(logo.Height + y));
            }
            return height;
        }

        /// <summary>
        /// Prints the cash-closing report. It draws a title, the serial, period and user, then
        /// per-channel totals (pickup, delivery, bar and local), and then a reconciliation block
        /// ending in a global total. Fonts come from GetModel2, and each label/value row is drawn
        /// by PrintField with the amount right-aligned.
        /// </summary>
        public static void CashierCloseData(this PrintPageEventArgs e, CashierCloseData data, CURRENCIES currency, PrinterWidth printerWidth, PrintSettings printSettings, Logo logo = null)
        {
            if (data == null)
                return;
            if (printSettings == null)
                printSettings = GetDefaultPrintSettings();

            var prnWidth = printerWidth.GetPrnWidth();
            using var Settings = PrintModelSettings.GetModel2(printSettings);
            var x = 10;
            // The report starts below the logo, or at Height when there is none, and then moves
            // down one more unit.
            var y = e.PrintLogo(logo, Height, prnWidth);
            var str = string.Empty;
            y++;
            str = "CIERRE DE CAJA";
            y = printStr(e, 0, y, prnWidth, str, Settings.TotalFont, Settings.Brush, stringFormats.stringFormat_center);
            // Through this overload the rule starts at the default x of 3.
            y += PrintRaya(e, Settings, y, prnWidth, stringFormats.stringFormat_center, 0.5f);

            str = string.Format("N Serie: {0}", data.serial);
            // These header lines are drawn left-aligned in the body font, 10 units in from the
            // left.
            y = printStr(e, Settings, x, y, prnWidth, str);

            // The period uses the short date and time patterns of the current culture, from
            // created_at to updated_at.
            str = string.Format("Desde: {0} {1}", data.created_at.ToShortDateString(), data.created_at.ToShortTimeString());
            y = printStr(e, Settings, x, y, prnWidth, str);

            str = string.Format("Hasta: {0} {1}", data.updated_at.ToShortDateString(), data.updated_at.ToShortTimeString());
            y = printStr(e, Settings, x, y, prnWidth, str);

            str = string.Format("Cierre realizado por: {0}", data.user);
            y = printStr(e, Settings, x, y, prnWidth, str);

            y += 5;
            str = "TOTALES POR TIPO DE PEDIDOS";
            y = printStr(e, 0, y, prnWidth, str, Settings.TotalFont, Settings.Brush, stringFormats.stringFormat_center);
            y += PrintRaya(e, Settings, y, prnWidth, stringFormats.stringFormat_center, 0.5f);
            // Amount rows are indented to 15. Each channel group is two plain rows and one bold
            // subtotal, followed by a 2-unit gap.
            x = 15;

            // Recoger
            y = PrintField(e, "Recoger Efectivo:", data.total_recoger, currency, prnWidth, Settings, x, y, false);
            y = PrintField(e, "Recoger Tarjeta:", data.total_recoger_credit_card, currency, prnWidth, Settings, x, y, false);
            y = PrintField(e, "Total Recoger:", data.total_general_recoger, currency, prnWidth, Settings, x, y, true);
            y += 2;

            // Domicilio
            y = PrintField(e, "Domicilio Efectivo:", data.total_domicilio, currency, prnWidth, Settings, x, y, false);
            y = PrintField(e, "Domicilio Tarjeta:", data.total_domicilio_credit_card, currency, prnWidth, Settings, x, y, false);
            y = PrintField(e, "Total Domicilio:", data.total_general_domicilio, currency, prnWidth, Settings, x, y, true);
            y += 2;

            // Barra
            y = PrintField(e, "Barra Efectivo:", data.total_barra, currency, prnWidth, Settings, x, y, false);
            y = PrintField(e, "Barra Tarjeta:", data.total_barra_credit_card, currency, prnWidth, Settings, x, y, false);
            y = PrintField(e, "Total Barra:", data.total_general_barra, currency, prnWidth, Settings, x, y, true);
            y += 2;

            // Local
            y = PrintField(e, "Local Efectivo:", data.total_local, currency, prnWidth, Settings, x, y, false);
            y = PrintField(e, "Local Tarjeta:", data.total_local_credit_card, currency, prnWidth, Settings, x, y, false);
            y = PrintField(e, "Total Local:", data.total_general_local, currency, prnWidth, Settings, x, y, true);
            y += 5;

            // opcionales
            str = "RECUENTO";
            y = printStr(e, 0, y, prnWidth, str, Settings.TotalFont, Settings.Brush, stringFormats.stringFormat_center);
            y += PrintRaya(e, Settings, y, prnWidth, stringFormats.stringFormat_center, 0.5f);

            y = PrintField(e, "Saldo Inicial:", data.initial_import, currency, prnWidth, Settings, x, y, false);
            y = PrintField(e, "Arqueo Caja:", data.cash_register, currency, prnWidth, Settings, x, y, false);
            y = PrintField(e, "Descuadre Caja:", data.unbalance, currency, prnWidth, Settings, x, y, false);
            y = PrintField(e, "Total Efectivo:", data.total_cash, currency, prnWidth, Settings, x, y, true);
            y = PrintField(e, "Total Tarjeta:", data.total_credit_card, currency, prnWidth, Settings, x, y, true);
            y = PrintField(e, "Total Descuento:", data.total_discounted, currency, prnWidth, Settings, x, y, false);
            y = PrintField(e, "Total Propinas:", data.total_general_tips, currency, prnWidth, Settings, x, y, false);
            // Expenses go through GetNegativeValue, so a stored positive expense of 40 prints as
            // "-40,00". An amount already zero or negative prints unchanged.
            y = PrintField(e, "Total gastos tarjeta:", data.total_expenses_credit_card.GetNegativeValue(), currency, prnWidth, Settings, x, y, false);
            y = PrintField(e, "Total gastos efectivo:", data.total_expenses_cash.GetNegativeValue(), currency, prnWidth, Settings, x, y, false);
            y = PrintField(e, "Total gastos:", data.total_general_expenses.GetNegativeValue(), currency, prnWidth, Settings, x, y, true);

            var tax_str = "Impuestos:";
            // The tax label includes the rate only when VAT data is present, for example
            // "Impuestos (21%):". Otherwise it prints just "Impuestos:".
            if (data.ivaData != null)
                tax_str = string.Format("Impuestos ({0}%):", data.ivaData.iva);
            y = PrintField(e, tax_str, data.total_imp, currency, prnWidth, Settings, x, y, false);

            // TOTAL GLOBAL
            y = PrintField(e, "TOTAL GLOBAL:", data.total_general, currency, prnWidth, Settings.TotalFont, Settings.Brush, x, y, true);
        }

        /// <summary>
        /// Forces an amount to be non-positive. For example, 12.5 gives -12.5, while 0 and -3 come
        /// back unchanged.
        /// </summary>
        private static double GetNegativeValue(this double value)
        {
            if (value <= 0)
                return value;
            else
                return value * -1;
        }

        /// <summary>
        /// Body-font shortcut to the general PrintField below.
        /// </summary>
        private static int PrintField(PrintPageEventArgs e, string field, double value, CURRENCIES currency, int prnWidth, PrintModelSettings Settings, int x, int height, bool Bold, int rightMargin = 15)
        {
            return e.PrintField(field, value, currency, prnWidth, Settings.BodyFont, Settings.Brush, x, height, Bold, rightMargin);
        }
        /// <summary>
        /// Draws one report row, with the value right-aligned and stopping rightMargin short of the
        /// page edge, and the label left-aligned from x. Returns the y below the label; the value's
        /// own height is not added.
        /// </summary>
        private static int PrintField(this PrintPageEventArgs e, string field, double value, CURRENCIES currency, int prnWidth, Font font, Brush brush, int x, int height, bool Bold, int rightMargin = 15)
        {
            // Bold rows get a fresh bold Font with the same name and size. It is disposed at the
            // end, so the caller's font is never modified or released.
            if (Bold)
                font = new Font(font.Name, font.Size, FontStyle.Bold);
            var strValue = GetValueString(currency, value);
            // The value is measured first so its width can be taken off the label's box. Without
            // this, a long label could wrap into and overprint the amount.
            var res = e.Graphics.MeasureString(strValue, font);
            // Example: with prnWidth 285, x 15 and rightMargin 15, the value box is 255 wide, so
            // the amount ends at 270.
            printStr(e, x, height, prnWidth, strValue, font, brush, stringFormats.stringFormat_right, rightMargin);
            // ajustar espacio sin finalizar linea
            var y = printStr(e, x, height, prnWidth - (int)res.Width, field, font, brush, stringFormats.stringFormat_left);
            if (Bold) font.Dispose();
            return y;
        }
        /// <summary>
        /// Appends five spaces to the string through a composite format.
        /// </summary>
        private static string GetStringWithTralingSpaces(string str)
        {
            return string.Format("{0}     ", str);
        }

        /// <summary>
        /// Left-aligned body-font line at the default x of 3.
        /// </summary>
        private static int printStr(PrintPageEventArgs e, PrintModelSettings Settings, int y, int prnWidth, string str)
        {
            int x = 3;
            return printStr(e, Settings, x, y, prnWidth, str);
        }
        /// <summary>
        /// Left-aligned body-font line starting at the given x. Returns the y below the wrapped
        /// text.
        /// </summary>
        private static int printStr(PrintPageEventArgs e, PrintModelSettings Settings, int x,  int y, int prnWidth, string str)
        {
            return printStr(e, x, y, prnWidth, str, Settings.BodyFont, Settings.Brush, stringFormats.stringFormat_left);
        }
        /// <summary>
        /// Right-aligned body-font line. The text ends rightMargin units before prnWidth.
        /// </summary>
        private static int printRightAlignedStr(PrintPageEventArgs e, PrintModelSettings Settings, int x, int y, int prnWidth, string str, int rightMargin = 15)
        {
            return printStr(e, x, y, prnWidth, str, Settings.BodyFont, Settings.Brush, stringFormats.stringFormat_right, rightMargin);
        }
        /// <summary>
        /// Core line printer for the report helpers. It draws the text wrapped to the space between
        /// x and prnWidth minus rightMargin, then returns y advanced by the measured height plus
        /// the default 5-unit interline.
        /// </summary>
        private static int printStr(PrintPageEventArgs e, int x, int y, int prnWidth, string str, Font font, Brush brush, StringFormat stringFormat, int rightMargin = 0)
        {
            var width = prnWidth - x - rightMargin;
            // A zero height leaves the box unbounded downward, so wrapped text is never clipped.
            // The measurement uses the same width, so the returned y clears every wrapped line.
            var rect = new Rectangle(x, y, width, 0);
            e.Graphics.DrawString(str, font, brush, rect, stringFormat);
            y += GetStringHeigth(e.Graphics, str, font, width, stringFormat);
            return y;
        }

        /// <summary>
        /// Column positions for the product table. uni is the quantity column's left edge,
        /// startDescrip and endDescrip bound the wrapped name, and pvp and Imp are the right edges
        /// of the unit-price and amount columns.
        /// </summary>
        private class ProductFieldPos
        {
            public int uni { get; set; }
            public int startDescrip { get; set; }
            public int endDescrip { get; set; }
            public int Imp { get; set; }
            public int pvp { get; set; }
        }

        /// <summary>
        /// Works leftwards from the right edge. Imp is 4 units inside prnWidth, pvp sits one
        /// amount-width to the left of it, and the description ends one unit-price-width further
        /// left. The description starts after the measured width of "Uni " in the header font.
        /// </summary>
        private static ProductFieldPos GetFieldPos(int startX, IEnumerable<Products> products, Graphics graphics, int prnWidth, PrintModelSettings settings, bool show_price_per_unit)
        {
            var textSize = graphics.MeasureString("Uni ", settings.HeaderFont, prnWidth);
            int uni = (int)(startX + textSize.Width);
            // Placeholder widths of 2 are used when prices are hidden or there are no products,
            // which gives the description almost the full row.
            int impWidth = 2;
            int pvpWidth = 2;
            if (show_price_per_unit && products != null && products.Any())
            {
                // The largest price and unit price are measured because their strings set how wide
                // each column needs to be.
                var maxPrice = products.Max(p => p.price);
                var unitaryMaxPrice = products.Max(p => p.unitary_price);
                impWidth = getItemWidth(graphics, prnWidth, settings, "Imp", maxPrice);
                pvpWidth = getItemWidth(graphics, prnWidth, settings, " PVP", unitaryMaxPrice);
            }
            var ImpField = prnWidth - 4;
            var pvp = ImpField - impWidth;
            // Example: prnWidth 285 with impWidth 40 and pvpWidth 45 gives Imp 281, pvp 241 and
            // endDescrip 196.
            var endDescrip = ImpField - impWidth - pvpWidth;
            
            return new ProductFieldPos
            {
                uni = startX ,
                startDescrip = uni,
                Imp = ImpField,
                pvp = pvp,
                endDescrip = endDescrip
            };
        }
        
        /// <summary>
        /// A column is as wide as whichever is wider, its header label in HeaderFont or the
        /// formatted price with a leading space in BodyFont, so both the label and the numbers fit.
        /// </summary>
        private static int getItemWidth(Graphics graphics, int prnWidth, PrintModelSettings settings, string str, double maxPrice)
        {
            var textSize = graphics.MeasureString(str, settings.HeaderFont, prnWidth);
            var priceSize = graphics.MeasureString(string.Format(" {0}", maxPrice.ToNumericString()), settings.BodyFont, prnWidth);
            return Math.Max((int)textSize.Width, (int)priceSize.Width);
        }

        /// <summary>
        /// Column positions are computed once across the products of every group, so the columns
        /// line up from group to group. The header row is printed once, and each group then prints
        /// its name followed by its products with observations shown.
        /// </summary>
        private static int PrintGroupedProducts(this PrintPageEventArgs e, ProductsGroup[] productsGroups, CURRENCIES currency, int prnWidth, PrintModelSettings settings, int startX, int y, bool show_price_per_unit)
        {
            // SelectMany runs before the null check below, so a null group array fails here before
            // anything is drawn; a group whose products is null adds no products.
            var products = productsGroups.SelectMany(g => g.products ?? new Products[0]);
            var fields = GetFieldPos(startX, products, e.Graphics, prnWidth, settings, show_price_per_unit);
            y = PrintProductHeader(e, settings, fields, y, prnWidth, show_price_per_unit);
            if (productsGroups != null)
            {
                foreach (var pg in productsGroups)
                {
                    // Groups with a null or empty product list are skipped entirely, including
                    // their group name.
                    if (pg.products != null && pg.products.Any())
                    {
                        e.Graphics.DrawString(pg.group, settings.HeaderFont, settings.Brush, startX, y, stringFormats.stringFormat_left);
                        y += GetStringHeigth(e.Graphics, pg.group, settings.HeaderFont, prnWidth, stringFormats.stringFormat_left);
                        y = e.Graphics.PrintProducts(pg.products, currency, settings, fields, y, show_price_per_unit, true);
                    }

                }
            }
            return y;
        }

        /// <summary>
        /// Flat product table. The header row is drawn even when products is null, and the rows are
        /// drawn only when it is not.
        /// </summary>
        private static int PrintProducts(this PrintPageEventArgs e, Products[] products, CURRENCIES currency, int prnWidth, PrintModelSettings settings, int startX, int y, bool show_price_per_unit, bool printObservation)
        {
            var fields = GetFieldPos(startX, products, e.Graphics, prnWidth, settings, show_price_per_unit);
            y = PrintProductHeader(e, settings, fields, y, prnWidth, show_price_per_unit);
            if (products != null)
            {
                y = e.Graphics.PrintProducts(products, currency, settings, fields, y, show_price_per_unit, printObservation);
            }
            return y;
        }

        /// <summary>
        /// Prints the rows against precomputed columns. Callers check products for null before
        /// calling. Each row's height comes from the wrapped product name with no interline, and
        /// the prices are drawn on its first line.
        /// </summary>
        private static int PrintProducts(this Graphics graphics, Products[] products, CURRENCIES currency, PrintModelSettings settings, ProductFieldPos fieldPos, int y, bool show_price_per_unit, bool printObservation)
        {
            var width = fieldPos.endDescrip - fieldPos.startDescrip;
            foreach (var p in products)
            {
                graphics.DrawString(p.qty.ToString(), settings.BodyFont, settings.Brush, new Rectangle(fieldPos.uni, y, fieldPos.startDescrip, 0), stringFormats.stringFormat_center);
                graphics.DrawString(p.name, settings.BodyFont, settings.Brush, new Rectangle(fieldPos.startDescrip, y, width, 0), stringFormats.stringFormat_left);
                if (show_price_per_unit)
                {
                    // The zero-width boxes with Far alignment make each price end exactly at its
                    // column x, so amounts of different lengths line up on the right.
                    graphics.DrawString(p.unitary_price.ToNumericString(), settings.BodyFont, settings.Brush, new Rectangle(fieldPos.pvp, y, 0, 0), stringFormats.stringFormat_right);
                    graphics.DrawString(p.price.ToNumericString(), settings.BodyFont, settings.Brush, new Rectangle(fieldPos.Imp, y, 0, 0), stringFormats.stringFormat_right);
                }
                // Only the name is measured, because it is the only field that wraps. The
                // aggregate, companion and note lines below then start under it.
                y += GetStringHeigth(graphics, p.name, settings.BodyFont, width, stringFormats.stringFormat_left, 0);
                if (p.aggregate != null)
                {
                    // Sub-items are indented inside the description column, for example "  - Queso
                    // X 2", and each adds its own measured height.
                    foreach (var a in p.aggregate)
                    {
                        string str = string.Format("  - {0} X {1}", a.name, a.qty);
                        graphics.DrawString(str, settings.BodyFont, settings.Brush, new Rectangle(fieldPos.startDescrip, y, width, 0), stringFormats.stringFormat_left);
                        y += GetStringHeigth(graphics, str, settings.BodyFont, width, stringFormats.stringFormat_left, 0);
                    }
                }
                if (p.companion != null)
                {
                    foreach (var c in p.companion)
                    {
                        string str = string.Format("  - {0} X {1}", c.name, c.qty);
                        graphics.DrawString(str, settings.BodyFont, settings.Brush, new Rectangle(fieldPos.startDescrip, y, width, 0), stringFormats.stringFormat_left);
                        y += GetStringHeigth(graphics, str, settings.BodyFont, width, stringFormats.stringFormat_left, 0);
                    }
                }
                // Product notes print only when the caller enables observations, prefixed with "
                // -".
                if (printObservation && !string.IsNullOrEmpty(p.details))
                {
                    string str = "  -" + p.details;
                    graphics.DrawString(str, settings.BodyFont, settings.Brush, new Rectangle(fieldPos.startDescrip, y, width, 0), stringFormats.stringFormat_left);
                    y += GetStringHeigth(graphics, str, settings.BodyFont, width, stringFormats.stringFormat_left, 0);
                }
                // Adds a one-unit gap between products.
                y++;
            }
            return y;
        }

        /// <summary>
        /// Amount plus currency symbol, for example 7.5 in GBP gives "7,50 £".
        /// </summary>
        private static string GetValueString(CURRENCIES currency, double value)
        {
            return value.ToNumericString() + " " + currency.GetCurrencyString();
        }

        /// <summary>
        /// Draws the column labels at the positions from GetFieldPos. PVP and Imp are right-aligned
        /// to their column edges and appear only when unit prices are shown.
        /// </summary>
        private static int PrintProductHeader(PrintPageEventArgs e, PrintModelSettings settings, ProductFieldPos fieldPos, int y, int prnWidth, bool show_price_per_unit)
        {
            e.Graphics.DrawString("Uni", settings.HeaderFont, settings.Brush, fieldPos.uni, y, stringFormats.stringFormat_left);
            e.Graphics.DrawString("Artículo", settings.HeaderFont, settings.Brush, fieldPos.startDescrip, y, stringFormats.stringFormat_left);
            var str = "Uni Artículo";
            if(show_price_per_unit)
            {
                str = "Uni Artículo PVP Importe";
                e.Graphics.DrawString("PVP", settings.HeaderFont, settings.Brush, fieldPos.pvp, y, stringFormats.stringFormat_right);
                e.Graphics.DrawString("Imp", settings.HeaderFont, settings.Brush, fieldPos.Imp, y, stringFormats.stringFormat_right);
            }
            // The row height comes from measuring the combined label text in printFont_raya with
            // the default interline. Another 5 units follow, so the first product sits below the
            // header with a gap.
            y += GetStringHeigth(e.Graphics, str, settings.printFont_raya, prnWidth, stringFormats.stringFormat_left);
            y += 5;
            return y;
        }

        /// <summary>
        /// Fixed-position variant without prices. The quantity is drawn at x 30, names and
        /// sub-items at 80, and notes at 85. Notes print right after the name, before aggregates
        /// and companions.
        /// </summary>
        private static int PrintProductsNoPrice(this PrintPageEventArgs e, Products[] products, PrintModelSettings Settings, int y, int prnWidth)
        {
            if (products != null)
            {
                foreach (var p in products)
                {
                    // The quantity box is 59 wide, starting at 30.
                    e.Graphics.DrawString(p.qty.ToString(), Settings.BodyFont, Settings.Brush, new RectangleF(30, y, 59, 0), stringFormats.stringFormat_left);
                    e.Graphics.DrawString(p.name, Settings.BodyFont, Settings.Brush, new RectangleF(80, y, prnWidth, 0), stringFormats.stringFormat_left);
                    // The name line uses a 2-unit interline, a little more than the 0 used for the
                    // sub-item lines below it.
                    y += GetStringHeigth(e.Graphics, p.name, Settings.BodyFont, prnWidth, stringFormats.stringFormat_left, 2);
                    if (!string.IsNullOrEmpty(p.details))
                    {
                        e.Graphics.DrawString(p.details, Settings.BodyFont, Settings.Brush, new Rectangle(85, y, prnWidth, 0), stringFormats.stringFormat_left);
                        y += GetStringHeigth(e.Graphics, p.details, Settings.BodyFont, prnWidth, stringFormats.stringFormat_left);
                    }
                    if (p.aggregate != null)
                    {
                        foreach (var a in p.aggregate)
                        {
                            string str = string.Format("  - {0} X {1}", a.name, a.qty);
                            e.Graphics.DrawString(str, Settings.BodyFont, Settings.Brush, new RectangleF(80, y, prnWidth, 0), stringFormats.stringFormat_left);
                            y += GetStringHeigth(e.Graphics, str, Settings.BodyFont, prnWidth, stringFormats.stringFormat_left, 0);
                        }
                    }
                    if (p.companion != null)
                    {
                        foreach (var c in p.companion)
                        {
                            string str = string.Format("  - {0} X {1}", c.name, c.qty);
                            e.Graphics.DrawString(str, Settings.BodyFont, Settings.Brush, new RectangleF(80, y, prnWidth, 0), stringFormats.stringFormat_left);
                            y += GetStringHeigth(e.Graphics, str, Settings.BodyFont, prnWidth, stringFormats.stringFormat_left, 0);
                        }
                    }
                }
            }
            return y;
        }


        /// <summary>
        /// Sends a raw byte sequence to the named printer and returns the boolean result of
        /// SendBytesToPrinter.
        /// </summary>
        public static bool OpenChashier(this string printer, byte port, byte pulseWidth)
        {
            // The sequence is ESC (27) followed by 'p', the port and pulse-width bytes from the
            // caller, and a fixed last byte of 200.
            byte[] data = { 27, (byte)'p', port, pulseWidth, 200 };
            return NTools.Extentions.Printer.RawPrinterHelper.SendBytesToPrinter(printer, data);
        }
    }
}
