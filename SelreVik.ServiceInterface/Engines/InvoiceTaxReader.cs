using System.Data;
using System.Linq;
using ServiceStack.OrmLite;

namespace SelreVik.ServiceInterface.Engines
{
    /// <summary>
    /// Reads back the tax values written to the first line of a customer invoice.
    /// </summary>
    public static class InvoiceTaxReader
    {
        public class InvoiceTax
        {
            public string AcTaxID { get; set; }
            public string ItemIsGSTInclusive { get; set; }
            public string AcEInvoiceItemTaxTypeID { get; set; }
        }

        /// <summary>
        /// Null when the invoice has no lines.
        /// </summary>
        public static InvoiceTax Read(IDbConnection db, string acCusInvoiceMId)
        {
            return db.SqlList<InvoiceTax>("SELECT TOP 1 AcTaxID, ItemIsGSTInclusive, AcEInvoiceItemTaxTypeID FROM AcCusInvoiceD WHERE AcCusInvoiceMID = @id ORDER BY ItemNo",
                new { id = acCusInvoiceMId }).FirstOrDefault();
        }
    }
}
