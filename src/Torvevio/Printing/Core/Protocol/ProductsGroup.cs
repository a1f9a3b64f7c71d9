/*
 * A named group of product lines, used by Data.products_groups.
 */
namespace Torvevio.Printing.Core.Protocol
{
    public class ProductsGroup
    {
        public string group { get; set; }
        public Products[] products { get; set; }
    }
}
