/*
 * Carries data for customer sales order listings and outstanding listings. The response type
 * groups one header, CustomerSalesOrderListingM, with its detail lines,
 * CustomerSalesOrderListingD. CustomerSalesOrderListingDetail is a flat row that repeats the
 * header columns on every line. Each line tracks the ordered quantity, the matched quantity and
 * the balance as separate stored values.
 */
using System;
using System.Collections.Generic;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.Model;
using ServiceStack.FluentValidation;
using System.ComponentModel.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    #region Sales Order Listing & Sales Order Outstanding Listing
    public class pfapi71660GetCustomerSalesOrderOutstandingListing
    {
        /// <summary>
        /// The detail list is created up front, so an order with no lines serializes as an empty
        /// list and callers can Add without a null check. DocumentHeader still starts as null.
        /// </summary>
        public pfapi71660GetCustomerSalesOrderOutstandingListing()
        {
            DocumentDetails = new List<CustomerSalesOrderListingD>();
        }

        [DataMember]
        public CustomerSalesOrderListingM DocumentHeader { get; set; }

        [DataMember]
        public List<CustomerSalesOrderListingD> DocumentDetails { get; set; }

    }

    public class CustomerSalesOrderListingM
    {
        [ApiMember(Description = "Document No")]
        [DataMember]
        public string AcCusSalesOrderMID { get; set; }

        [ApiMember(Description = "Customer ID")]
        [DataMember]
        public string AcCustomerID { get; set; }

        [ApiMember(Description = "Document Date")]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        [ApiMember(Description = "Location ID")]
        [DataMember]
        public string AcLocationID { get; set; }

    }

    /// <summary>
    /// Flat form of a listing row: header columns (document, customer, date, location) plus line
    /// columns in one record, so a single query result can describe a line without a separate
    /// header object.
    /// </summary>
    public class CustomerSalesOrderListingDetail
    {
        /// <summary>
        /// The detail record ID is the key. Several rows share one AcCusSalesOrderMID, one for each
        /// ItemNo.
        /// </summary>
        [ApiMember(Description = "Record ID")]
        [PrimaryKey]
        [DataMember]
        public string AcCusSalesOrderDID { get; set; }

        [ApiMember(Description = "Document No")]
        [DataMember]
        public string AcCusSalesOrderMID { get; set; }

        [ApiMember(Description = "Customer ID")]
        [DataMember]
        public string AcCustomerID { get; set; }

        [ApiMember(Description = "Document Date")]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        [ApiMember(Description = "Location ID")]
        [DataMember]
        public string AcLocationID { get; set; }

        [ApiMember(Description = "Item No")]
        [DataMember]
        public int ItemNo { get; set; }

        [ApiMember(Description = "Stock ID")]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(Description = "Stock UOM ID")]
        [DataMember]
        public string AcStockUOMID { get; set; }

        [ApiMember(Description = "Item Quantity")]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        /// Matched and balance quantities are plain fields. Nothing here derives the balance from
        /// ItemQuantity and TotalMatchQuantity, so each value is whatever filled the row.
        /// </summary>
        [ApiMember(Description = "Total Match Quantity")]
        [DataMember]
        public decimal TotalMatchQuantity { get; set; }

        [ApiMember(Description = "Item Balance Quantity")]
        [DataMember]
        public decimal ItemBalanceQuantity { get; set; }
    }

    /// <summary>
    /// Line shape used inside the grouped response. It keeps the document number but drops
    /// customer, date and location, which live once in the header.
    /// </summary>
    public class CustomerSalesOrderListingD
    {
        [ApiMember(Description = "Record ID")]
        [PrimaryKey]
        [DataMember]
        public string AcCusSalesOrderDID { get; set; }

        [ApiMember(Description = "Document No")]
        [DataMember]
        public string AcCusSalesOrderMID { get; set; }

        [ApiMember(Description = "Item No")]
        [DataMember]
        public int ItemNo { get; set; }

        [ApiMember(Description = "Stock ID")]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(Description = "Stock UOM ID")]
        [DataMember]
        public string AcStockUOMID { get; set; }

        [ApiMember(Description = "Item Quantity")]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        [ApiMember(Description = "Total Match Quantity")]
        [DataMember]
        public decimal TotalMatchQuantity { get; set; }

        [ApiMember(Description = "Item Balance Quantity")]
        [DataMember]
        public decimal ItemBalanceQuantity { get; set; }
    }
    #endregion
}
