/*
 * Maps the AcStockSerialBalanceLocation table for OrmLite, with each Alias naming a column
 * identical to its property. A row combines stock, UOM, company, serial number and location with
 * int quantities in, out and on balance. BalanceQuantity is stored as given, and nothing here
 * derives it.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    [Alias("AcStockSerialBalanceLocation")]
    public class AcStockSerialBalanceLocation
    {
        /// <summary>
        /// OrmLite treats AcStockID alone as the key, so by-id lookups and deletes match on stock
        /// ID without the other identifying columns.
        /// </summary>
        [PrimaryKey]
        [DataMember]
        [Alias("AcStockID")]
        public string AcStockID { get; set; }

        [DataMember]
        [Alias("AcStockUOMID")]
        public string AcStockUOMID { get; set; }

        [DataMember]
        [Alias("AcCompanyID")]
        public string AcCompanyID { get; set; }

        [DataMember]
        [Alias("StockSerialNumber")]
        public string StockSerialNumber { get; set; }

        [DataMember]
        [Alias("AcLocationID")]
        public string AcLocationID { get; set; }

        [DataMember]
        [Alias("QuantityIn")]
        public int QuantityIn { get; set; }

        [DataMember]
        [Alias("QuantityOut")]
        public int QuantityOut { get; set; }

        [DataMember]
        [Alias("BalanceQuantity")]
        public int BalanceQuantity { get; set; }

        [DataMember]
        [Alias("CreateDate")]
        public DateTime CreateDate { get; set; }

        [DataMember]
        [Alias("EditDate")]
        public DateTime EditDate { get; set; }

    }
}
