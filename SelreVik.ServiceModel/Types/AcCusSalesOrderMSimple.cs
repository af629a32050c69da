/*
 * Maps one sales order header row for OrmLite. The Alias attribute binds the class to table
 * AcCusSalesOrderM even though the class name differs. It carries header fields only, with no
 * collection of detail lines.
 */
using System;
using System.Collections.Generic;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Customer sales order header as the simple sales order API sends and stores it (table AcCusSalesOrderM).
    /// </summary>
    [Alias("AcCusSalesOrderM")]
    public class AcCusSalesOrderMSimple
    {
        /// <summary>
        /// The string key has no AutoIncrement attribute, so the caller must supply the order ID
        /// before an insert.
        /// </summary>
        [PrimaryKey]
        public string AcCusSalesOrderMID { get; set; }
        public string AcCustomerID { get; set; }
        public string AcLocationID { get; set; }
        /// <summary>
        /// Both dates are non-nullable, so a date left out of a request stays DateTime.MinValue
        /// instead of null.
        /// </summary>
        public DateTime DocumentDate { get; set; }
        public DateTime DeliveryDate { get; set; }
        public string RefDocumentNo { get; set; }
        public string DocumentRemark { get; set; }
        public string ExtraRemark1 { get; set; }
        public string ExtraRemark2 { get; set; }
        public string ExtraRemark3 { get; set; }
        public string ExtraRemark4 { get; set; }
        public string ShipToShipVia { get; set; }
        public string ShipToRemark { get; set; }
        public string ShipToAddress1 { get; set; }
        public string ShipToAddress2 { get; set; }
        public string ShipToAddress3 { get; set; }
        public string ShipToAddress4 { get; set; }
        public string ShipToPhone1 { get; set; }
        public string ShipToPhone2 { get; set; }
        public string ShipToFax { get; set; }
        public string ShipToContact1 { get; set; }
        public string ShipToContact2 { get; set; }
        public string AcSalesmanID { get; set; }
        public string AcAccountDepartmentID { get; set; }
        /// <summary>
        /// The amounts are non-nullable decimals and default to 0 when omitted.
        /// </summary>
        public decimal DocumentCentBalance { get; set; }
        public decimal DocumentNetAmount { get; set; }
        public string DocumentYourReference { get; set; }
        public string ShipToAttention { get; set; }
        public decimal DocumentFinalAmount { get; set; }
    }
}
