namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Row of dbo.pfapi70120GetStockTaxInfo: the tax a stock line takes by default.
    /// </summary>
    public class StockTaxInfo
    {
        public string AcTaxID { get; set; }
        public string StockIsGSTInclusive { get; set; }
        public decimal? TaxPercent { get; set; }
        public string AcTariffID { get; set; }
    }
}
