/*
 * Groups a price book header with its stock lines, customer assignments and location assignments.
 * The constructor starts all three lists empty, while the header stays null until it is set.
 */
namespace SelreVik.ServiceModel.Types
{
    using System.Collections.Generic;
    using ServiceStack.FluentValidation;

    public class StockPriceBook
    {
        public AcStockPriceBookM PriceBook { get; set; }
        public List<AcStockPriceBookD> PriceBookStockList { get; set; }
        public List<AcStockPriceBookCustomerAs> PriceBookCustomerList { get; set; }
        public List<AcStockPriceBookLocationAs> PriceBookLocationList { get; set; }

        public StockPriceBook()
        {
            this.PriceBookStockList = new List<AcStockPriceBookD>();
            this.PriceBookCustomerList = new List<AcStockPriceBookCustomerAs>();
            this.PriceBookLocationList = new List<AcStockPriceBookLocationAs>();
        }
    }
}
