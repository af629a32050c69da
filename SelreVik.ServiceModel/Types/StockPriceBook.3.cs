/*
 * Groups one price book header with three lists of related rows: stock entries, customer entries
 * and location entries.
 */
using System.Collections.Generic;

namespace SelreVik.ServiceModel.Types
{
    using ServiceStack;
    using System.ComponentModel.DataAnnotations;
    using ServiceStack.DataAnnotations;
    using ServiceStack.FluentValidation;


    public class StockPriceBook
    {        
        public AcStockPriceBookM PriceBook { get; set; }
        public List<AcStockPriceBookD> PriceBookStockList { get; set; }   
        public List<AcStockPriceBookCustomerAs> PriceBookCustomerList { get; set; }        
        public List<AcStockPriceBookLocationAs> PriceBookLocationList { get; set; }

        public StockPriceBook()
        {
            // All three lists start empty, so a new price book can be filled with Add calls
            // without null checks.
            this.PriceBookStockList = new List<AcStockPriceBookD>();
            this.PriceBookCustomerList = new List<AcStockPriceBookCustomerAs>();
            this.PriceBookLocationList = new List<AcStockPriceBookLocationAs>();
        }                      
    }
   
}
