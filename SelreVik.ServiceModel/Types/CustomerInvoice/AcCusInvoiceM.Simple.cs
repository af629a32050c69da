/*
 * Describes one customer invoice header as a flat record, used both as a ServiceStack
 * request/response shape and as an OrmLite row mapped onto the AcCusInvoiceM table. Each property
 * carries up to three roles: ApiMember text for the service metadata, DataMember for
 * serialization, and plain OrmLite column mapping unless marked Ignore. The type holds no logic.
 * Any defaulting, validation or calculation that the descriptions mention has to be done by
 * whatever code fills or reads these objects.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types.CustomerInvoice
{
    /// <summary>
    /// The alias makes OrmLite read and write the AcCusInvoiceM table rather than a table named
    /// after the class. Changing it changes which table every query on this type touches.
    /// </summary>
    [Alias("AcCusInvoiceM")]
    public class AcCusInvoiceMSimple
    {
        /// <summary>
        /// As the primary key, this invoice number is what OrmLite matches on when it loads,
        /// updates or deletes a single row of this type. The DataType strings in these ApiMember
        /// attributes are documentation text only; nothing here enforces the stated lengths.
        /// </summary>
        [ApiMember(Description = "Invoice Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public String AcCusInvoiceMID { set; get; }

        [ApiMember(Description = "Customer ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcCustomerID { set; get; }

        [ApiMember(Description = "Term ID", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String AcTermID { set; get; }

        /// <summary>
        /// The fallback to the customer's salesman is only described here. This class leaves the
        /// property null when no value is given.
        /// </summary>
        [ApiMember(Description = "Salesman ID. Default to customer's salesman if not specified", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String AcSalesmanID { set; get; }

        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcLocationID { set; get; }

        /// <summary>
        /// DocumentDate is a non-nullable DateTime. If a caller never sets it, it holds
        /// DateTime.MinValue rather than null, so a missing date cannot be told apart from that
        /// value.
        /// </summary>
        [ApiMember(Description = "Invoice Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { set; get; }

        /// <summary>
        /// The descriptions of these three amounts imply that the final amount is the net amount
        /// after the cent adjustment. For example, net 10.02 with an adjustment of -0.02 would give
        /// a final amount of 10.00. The class stores all three separately and neither computes nor
        /// checks that they agree.
        /// </summary>
        [ApiMember(Description = "Net Amount. Before Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentNetAmount { set; get; }

        /// <summary>
        /// The adjustment amount can be negative or positive. It is held as a separate field so
        /// that the net and final amounts can both be kept.
        /// </summary>
        [ApiMember(Description = "Round Cent Adjustment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentCentBalance { set; get; }

        [ApiMember(Description = "Final Amount. After Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentFinalAmount { set; get; }

        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String RefDocumentNo { set; get; }

        [ApiMember(Description = "Document Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String DocumentRemark { set; get; }

        [ApiMember(Description = "Extra Remark 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ExtraRemark1 { set; get; }

        [ApiMember(Description = "Extra Remark 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ExtraRemark2 { set; get; }

        [ApiMember(Description = "Extra Remark 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ExtraRemark3 { set; get; }

        [ApiMember(Description = "Extra Remark 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ExtraRemark4 { set; get; }

        [ApiMember(Description = "Your Reference", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public String DocumentYourReference { set; get; }

        [ApiMember(Description = "Ship To: Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ShipToRemark { set; get; }

        [ApiMember(Description = "Ship To: Ship Via", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String ShipToShipVia { set; get; }

        [ApiMember(Description = "Ship To: Address 1", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public String ShipToAddress1 { set; get; }

        [ApiMember(Description = "Ship To: Address 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ShipToAddress2 { set; get; }

        [ApiMember(Description = "Ship To: Address 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ShipToAddress3 { set; get; }

        [ApiMember(Description = "Ship To: Address 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ShipToAddress4 { set; get; }

        [ApiMember(Description = "Ship To: Phone 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ShipToPhone1 { set; get; }

        [ApiMember(Description = "Ship To: Phone 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ShipToPhone2 { set; get; }

        [ApiMember(Description = "Ship To: Fax", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ShipToFax { set; get; }

        [ApiMember(Description = "Ship To: Contact 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ShipToContact1 { set; get; }

        [ApiMember(Description = "Ship To: Contact 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ShipToContact2 { set; get; }

        [ApiMember(Description = "Ship To: Attention", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ShipToAttention { set; get; }

        /// <summary>
        /// EditDate is also a non-nullable DateTime, so an unset value becomes DateTime.MinValue.
        /// </summary>
        [ApiMember(Description = "Edit Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { set; get; }

        /// <summary>
        /// The Ignore attribute keeps this flag out of the table. OrmLite neither writes nor reads
        /// it, so it lives only on the object. The description gives two validation paths: with the
        /// flag true, the supplied stock ID is resolved through the stock company mapping; with it
        /// false, the stock ID and UOM are used as given.
        /// </summary>
        [ApiMember(Description = "Use AcStockCompanyID for Stock Validation?. True: Use given AcStockID to search from AcStockCompany.AcStockCompanyID and use result AcStockID, AcStockUOMID; False: Validation will be performed using AcStockID; AcStockUOMID", DataType = "Boolean", IsRequired = false)]
        [Ignore]
        public bool IsUseAcStockCompanyIDForStockValidation { get; set; }

        /// <summary>
        /// This flag is also excluded from the table by Ignore. By its description, it chooses
        /// whether the buyer e-invoice fields below come from this object (true) or from the
        /// customer profile (false).
        /// </summary>
        [ApiMember(Description = "Use Transaction's Buyer Element?. True: Buyer Elements will stored based on provided value; False: Buyer Elements will stored based on Customer Profile's E-Invoice Elements", DataType = "Boolean", IsRequired = false)]
        [Ignore]
        public Boolean IsUseTransactionBuyerElement { get; set; }

        #region e-Invoice Malaysia Fields

        /// <summary>
        /// The document flow ID is a free string. The three states named in the description are not
        /// constrained by an enum or a check in this type.
        /// </summary>
        [ApiMember(Description = "E-Invoice Document Flow ID. Open; Ready to Submit; Not Applicable", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String AcEInvoiceDocumentFlowID { set; get; }

        [ApiMember(Description = "E-Invoice Registration Name Buyer", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegName_Buyer { set; get; }

        [ApiMember(Description = "E-Invoice Registration TIN Buyer", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegTIN_Buyer { set; get; }

        [ApiMember(Description = "E-Invoice Registration Number Buyer", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegNumber_Buyer { set; get; }

        /// <summary>
        /// Yes/no values in this region are single-character strings, Y or N, not booleans. Any
        /// comparison against them has to use those exact letters.
        /// </summary>
        [ApiMember(Description = "E-Invoice Buyer Is Malaysian. Y/N", DataType = "NVARCHAR(1)", IsRequired = false)]
        [DataMember]
        public String EInvoiceBuyerIsMalaysian { set; get; }

        [ApiMember(Description = "E-Invoice Buyer Registration Type. NRIC/BRN/PASSPORT/ARMY", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String EInvoiceBuyerRegType { set; get; }

        [ApiMember(Description = "E-Invoice Registration SST Number Buyer", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegSSTNumber_Buyer { set; get; }

        [ApiMember(Description = "E-Invoice Registration Email Buyer", DataType = "NVARCHAR(320)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegEmail_Buyer { set; get; }

        [ApiMember(Description = "E-Invoice Address Line 0 Buyer", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public String EInvoiceAddressLine0_Buyer { set; get; }

        [ApiMember(Description = "E-Invoice Address Line 1 Buyer", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public String EInvoiceAddressLine1_Buyer { set; get; }

        [ApiMember(Description = "E-Invoice Address Line 2 Buyer", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public String EInvoiceAddressLine2_Buyer { set; get; }

        [ApiMember(Description = "E-Invoice Address Postal Zone Buyer", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public String EInvoiceAddressPostalZone_Buyer { set; get; }

        [ApiMember(Description = "E-Invoice Address City Name Buyer", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public String EInvoiceAddressCityName_Buyer { set; get; }

        /// <summary>
        /// The state ID range and the country ID in these descriptions are documented examples
        /// only. Any string up to the stated length can be stored.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address State ID Buyer. 00 to 17", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String AcEInvoiceAddressStateID_Buyer { set; get; }

        [ApiMember(Description = "E-Invoice Address Country ID Buyer. MYS", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String AcEInvoiceAddressCountryID_Buyer { set; get; }

        [ApiMember(Description = "E-Invoice Registration Contact Number Buyer", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegContactNumber_Buyer { set; get; }

        /// <summary>
        /// Fields marked Read-Only in this region still have public setters. The marking is only
        /// documentation, and nothing in this type blocks assigning them.
        /// </summary>
        [ApiMember(Description = "E-Invoice Is Enabled. (Read-Only)", DataType = "NVARCHAR(1)", IsRequired = false)]
        [DataMember]
        public String IsEnableEInvoiceMYS { set; get; }

        /// <summary>
        /// The status values listed here are plain strings, so a misspelled status is stored
        /// without complaint.
        /// </summary>
        [ApiMember(Description = "E-Invoice Document Status ID. (Read-Only). Valid;Invalid;Submitted;Cancelled", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String AcEInvoiceDocumentStatusID { set; get; }

        [ApiMember(Description = "E-Invoice Is Marked for Consolidated E-Invoice. Y/N. (Read-Only)", DataType = "NVARCHAR(1)", IsRequired = false)]
        [DataMember]
        public String IsConsolidatedEInvoice { set; get; }

        [ApiMember(Description = "E-Invoice Consolidated E-Invoice Document Number. (Read-Only)", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public String EInvoiceDocumentNumber_Consolidated { set; get; }

        [ApiMember(Description = "E-Invoice Submission UUID. (Read-Only)", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceSubmissionUUID { set; get; }

        [ApiMember(Description = "E-Invoice Validation UUID. (Read-Only)", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceValidationUUID { set; get; }

        /// <summary>
        /// Although the description says it is not required, this is a non-nullable DateTime. An
        /// invoice that has not been validated carries DateTime.MinValue here, not null.
        /// </summary>
        [ApiMember(Description = "E-Invoice Validated Datetime. (Read-Only)", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime EInvoiceValidationDateTime { set; get; }

        [ApiMember(Description = "E-Invoice Validation Link. (Read-Only)", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public String EInvoiceValidationLink { set; get; }

        #endregion

        /// <summary>
        /// Status has no attributes of any kind. It has no ApiMember description, and because it
        /// lacks Ignore, OrmLite maps it as a column named Status on the aliased table, just like
        /// the annotated properties.
        /// </summary>
        public string Status { get; set; }
    }
}
