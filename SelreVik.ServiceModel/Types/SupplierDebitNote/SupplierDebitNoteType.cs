/*
 * Defines the header and line records of a supplier debit note carrying both document-currency and
 * local-currency amounts. OrmLite maps each class through its Alias to the AcSupDebitNoteM and
 * AcSupDebitNoteD tables, and ApiMember attributes describe each property to API clients. A header
 * is keyed by AcSupDebitNoteMID, and each line repeats that value in its own AcSupDebitNoteMID;
 * that shared value is the only link between them. The header also holds supplier e-invoice
 * details supplied by the caller and a group of read-only e-invoice status fields. Neither class
 * has methods, so nothing here computes totals, rounds amounts, applies defaults or checks the
 * IsRequired flags.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types.SupplierDebitNote
{
    #region AcSupDebitNoteM

    /// <summary>
    /// Header record mapped by AliasAttribute to the AcSupDebitNoteM table, so OrmLite reads and
    /// writes that table whatever the class is called. The [PrimaryKey] on AcSupDebitNoteMID makes
    /// the debit note number the row key, so a second header with the same number collides with the
    /// first rather than adding a row.
    /// </summary>
    [AliasAttribute("AcSupDebitNoteM")]
    public class AcSupDebitNoteMSimple_Currency
    {
        #region Required Field

        /// <summary>
        /// Debit Note Number.
        /// </summary>
        [ApiMember(Description = "Debit Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcSupDebitNoteMID { get; set; }

        /// <summary>
        /// Supplier ID
        /// </summary>
        [ApiMember(Description = "Supplier ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcSupplierID { get; set; }

        /// <summary>
        /// Term ID
        /// </summary>
        [ApiMember(Description = "Term ID", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string AcTermID { get; set; }

        /// <summary>
        /// Location ID
        /// </summary>
        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcLocationID { get; set; }

        /// <summary>
        /// Supplier Invoice Number
        /// </summary>
        [Alias("SupplierInvoiceNumber")]
        [ApiMember(Description = "Supplier Debit Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string SupplierInvoiceNumber { get; set; }

        /// <summary>
        /// Debit Note Date
        /// </summary>
        [ApiMember(Description = "Debit Note Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        /// <summary>
        /// Before Round Cent Adjustment
        /// </summary>
        [ApiMember(Description = "Net Amount. Before Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentNetAmount { get; set; }

        /// <summary>
        /// Round Cent Adjustment Amount
        /// </summary>
        [ApiMember(Description = "Round Cent Adjustment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentCentBalance { get; set; }

        /// <summary>
        /// After Round Cent Adjustment 
        /// </summary>
        [ApiMember(Description = "Final Amount. After Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal DocumentFinalAmount { get; set; }

        /// <summary>
        /// A separate column from SupplierInvoiceNumber above; nothing in this type relates the two
        /// values or copies one into the other.
        /// </summary>
        [ApiMember(Description = "Supplier Invoice Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcSupInvoiceMID { get; set; }

        /// <summary>
        /// Described as required, yet as a plain string it stays null unless set, since IsRequired
        /// only feeds the API description and this type performs no validation.
        /// </summary>
        [ApiMember(Description = "Reason", DataType = "NVARCHAR(100)", IsRequired = true)]
        [DataMember]
        public string DocumentReason { get; set; }

        /// <summary>
        /// Optional free text described at up to 100 characters; the type neither trims nor checks
        /// the length.
        /// </summary>
        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string RefDocumentNo { get; set; }

        [ApiMember(Description = "Document Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string DocumentRemark { get; set; }

        /// <summary>
        /// The four extra remarks are independent optional text columns with the same description;
        /// none is derived from another.
        /// </summary>
        [ApiMember(Description = "Extra Remark 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark1 { get; set; }

        [ApiMember(Description = "Extra Remark 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark2 { get; set; }

        [ApiMember(Description = "Extra Remark 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark3 { get; set; }

        [ApiMember(Description = "Extra Remark 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string ExtraRemark4 { get; set; }

        /// <summary>
        /// Non-nullable DateTime, so an edit date that is never set holds DateTime.MinValue rather
        /// than null, and that value is what gets serialized or stored.
        /// </summary>
        [ApiMember(Description = "Edit Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }
        #endregion

        #region Additional Required Field
        /// <summary>
        /// Identifies the currency of the document amounts; the home-currency default in the
        /// description is not applied here, so an unset value is null.
        /// </summary>
        [ApiMember(Description = "Currency ID. Default to home currency (eg: MYR/SGD)", IsRequired = true)]
        [DataMember]
        public string AcCurrencyID { get; set; }

        /// <summary>
        /// Has no initializer, so an instance built without setting it holds 0 rather than the 1
        /// the description mentions. With a rate of 1 the document-currency and Local figures are
        /// the same numbers, and this type does no conversion between them.
        /// </summary>
        [ApiMember(Description = "Currency Rate. Default to 1", IsRequired = true)]
        [DataMember]
        public decimal CurrencyRate { get; set; }

        /// <summary>
        /// Described as the sum of the lines' ItemTotalPrice; for two lines of 8.50 and 11.50 it
        /// would be 20.00. The header holds no reference to its lines, so this sum has to be
        /// computed when the objects are filled and kept in step whenever a line changes.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemTotalPrice { get; set; }

        /// <summary>
        /// Described as always 0, and with no document-level discount, DocumentLocalNetAmount
        /// carries the same line sum as DocumentLocalItemTotalPrice, which is 20.00 in the example
        /// above.
        /// </summary>
        [ApiMember(Description = "Document Discount Amount. Always 0", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalDiscountAmount { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalNetAmount { get; set; }

        /// <summary>
        /// Local-currency counterpart of DocumentCentBalance; it is applied to
        /// DocumentLocalNetAmount to give DocumentLocalFinalAmount, which is described as the
        /// amount after the round-cent adjustment.
        /// </summary>
        [ApiMember(Description = "Round Cent Adjustment Amount.", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalCentBalance { get; set; }

        [ApiMember(Description = "Invoice Amount. Amount After Minus Round Cent", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalFinalAmount { get; set; }

        /// <summary>
        /// Described as always 0, which is why the gross and discount totals below come in WithGST
        /// and WithoutGST pairs that are described by the same sums.
        /// </summary>
        [ApiMember(Description = "GST Amount. Always 0", IsRequired = true)]
        [DataMember]
        public decimal DocumentItemLocalGSTAmount { get; set; }

        /// <summary>
        /// All three gross totals are described as the sum of the lines' ItemGrossTotal. With no
        /// tax amount they hold equal values: lines grossing 10.00 and 12.00 give 22.00 in each.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemGrossTotal { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemGrossTotalWithoutGST { get; set; }

        /// <summary>
        /// Both discount totals are described as the sum of the lines' ItemDiscountAmount, so
        /// discounts of 1.50 and 0.50 give 2.00 in each, and the with-tax and without-tax variants
        /// are equal.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemDiscountAmount", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemDiscountTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", IsRequired = true)]
        [DataMember]
        public decimal DocumentLocalItemDiscountTotalWithoutGST { get; set; }
        #endregion

        #region E-Invoice Elements
        /// <summary>
        /// Use Transaction's Supplier Element?. True: Supplier Elements will stored based on provided value; False: Supplier Elements will stored based on Supplier Profile's E-Invoice Elements
        /// </summary>
        [ApiMember(Description = "Use Transaction's Supplier Element?. True: Supplier Elements will stored based on provided value; False: Supplier Elements will stored based on Supplier Profile's E-Invoice Elements", DataType = "Boolean", IsRequired = false)]
        [Ignore]
        public bool IsUseTransactionSupplierElement { get; set; }

        /// <summary>
        /// Open; Ready to Submit; Not Applicable
        /// </summary>
        [ApiMember(Description = "E-Invoice Document Flow ID. Open; Ready to Submit; Not Applicable", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceDocumentFlowID { get; set; }

        /// <summary>
        /// First of the supplier e-invoice registration fields. Whether these are stored as
        /// supplied or taken from the supplier profile depends on IsUseTransactionSupplierElement,
        /// and that choice is made by code that reads the flag, not by this type.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Name Supplier", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegName_Supplier { get; set; }

        /// <summary>
        /// Tax identification number, stored as given; this type performs no format check.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration TIN Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegTIN_Supplier { get; set; }

        /// <summary>
        /// Registration number, read alongside EInvoiceSupplierRegType, which says what kind of
        /// number it is; the pairing is not checked here.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegNumber_Supplier { get; set; }
        
        /// <summary>
        /// Y/N
        /// </summary>
        [ApiMember(Description = "E-Invoice Supplier Is Malaysian. Y/N", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string EInvoiceSupplierIsMalaysian { get; set; }
        
        /// <summary>
        /// NRIC/BRN/PASSPORT/ARMY
        /// </summary>
        [ApiMember(Description = "E-Invoice Supplier Registration Type. NRIC/BRN/PASSPORT/ARMY", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceSupplierRegType { get; set; }

        /// <summary>
        /// Optional SST registration number, stored as supplied with no format check.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration SST Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegSSTNumber_Supplier { get; set; }

        /// <summary>
        /// Optional tourism tax registration number, likewise free text with no check in this type.
        /// </summary>
        [ApiMember(Description = "E-Invoice Tourism Tax Registration Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegTourismTaxRegNumber_Supplier { get; set; }

        /// <summary>
        /// Email address, stored as supplied; the type validates neither the format nor the length.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Email Supplier", DataType = "NVARCHAR(320)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegEmail_Supplier { get; set; }

        /// <summary>
        /// https://sdk.myinvois.hasil.gov.my/codes/msic-codes/
        /// </summary>
        [ApiMember(Description = "E-Invoice MSIC Code Supplier", DataType = "NVARCHAR(5)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceSupplierMSICID_Supplier { get; set; }

        /// <summary>
        /// https://sdk.myinvois.hasil.gov.my/codes/msic-codes/
        /// </summary>
        [ApiMember(Description = "E-Invoice Business Activity Description (MSIC) Supplier", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegBusinessActivityDescription_Supplier { get; set; }

        /// <summary>
        /// We suggest to combine Address 1 and 2 from ERP into this address line.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address Line 0 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressLine0_Supplier { get; set; }

        /// <summary>
        /// We suggest to combine Address 3 and 4 from ERP into this address line.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address Line 1 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressLine1_Supplier { get; set; }

        /// <summary>
        /// We suggest to combine Address 5 and 6 from ERP into this address line.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address Line 2 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressLine2_Supplier { get; set; }

        /// <summary>
        /// Postal zone and city are free text, whereas state and country below are ID codes.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address Postal Zone Buyer", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressPostalZone_Supplier { get; set; }

        /// <summary>
        /// City name, free text with no lookup against any list.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address City Name Supplier", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceAddressCityName_Supplier { get; set; }

        /// <summary>
        /// https://sdk.myinvois.hasil.gov.my/codes/state-codes/
        /// </summary>
        [ApiMember(Description = "E-Invoice Address State ID Supplier. 00 to 17", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressStateID_Supplier { get; set; }

        /// <summary>
        /// https://sdk.myinvois.hasil.gov.my/codes/country-codes/
        /// </summary>
        [ApiMember(Description = "E-Invoice Address Country ID Supplier. MYS", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceAddressCountryID_Supplier { get; set; }

        /// <summary>
        /// Contact number, kept as a string so that leading zeros and symbols such as a plus sign
        /// survive.
        /// </summary>
        [ApiMember(Description = "E-Invoice Registration Contact Number Supplier", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EInvoiceRegContactNumber_Supplier { get; set; }
        #endregion

        #region Auto Generated
        /// <summary>
        /// Read-Only
        /// </summary>
        [ApiMember(Description = "E-Invoice Is Enabled. (Read-Only)", DataType = "NVARCHAR(1)", IsRequired = false)]
        [DataMember]
        public string IsEnableEInvoiceMYS { get; set; }

        /// <summary>
        /// Read-Only
        /// </summary>
        [ApiMember(Description = "E-Invoice Document Status ID. (Read-Only). Valid;Invalid;Submitted;Cancelled", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceDocumentStatusID { get; set; }

        /// <summary>
        /// Read-Only
        /// </summary>
        [ApiMember(Description = "E-Invoice Is Marked for Consolidated E-Invoice. Y/N. (Read-Only)", DataType = "NVARCHAR(1)", IsRequired = false)]
        [DataMember]
        public string IsConsolidatedEInvoice { get; set; }

        /// <summary>
        /// Read-Only
        /// </summary>
        [ApiMember(Description = "E-Invoice Consolidated E-Invoice Document Number. (Read-Only)", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public string EInvoiceDocumentNumber_Consolidated { get; set; }
        
        /// <summary>
        /// Read-Only
        /// </summary>
        [ApiMember(Description = "E-Invoice Submission UUID. (Read-Only)", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceSubmissionUUID { get; set; }

        /// <summary>
        /// Read-Only
        /// </summary>
        [ApiMember(Description = "E-Invoice Validation UUID. (Read-Only)", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public string EInvoiceValidationUUID { get; set; }

        /// <summary>
        /// Read-Only
        /// </summary>
        [ApiMember(Description = "E-Invoice Validated Datetime. (Read-Only)", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime EInvoiceValidationDateTime { get; set; }

        /// <summary>
        /// Read-Only
        /// </summary>
        [ApiMember(Description = "E-Invoice Validation Link. (Read-Only)", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public string EInvoiceValidationLink { get; set; }
        #endregion
    }
    #endregion

    #region AcSupDebitNoteD

    /// <summary>
    /// Line record mapped to AcSupDebitNoteD. Its own key is AcSupDebitNoteDID, so many lines can
    /// share one AcSupDebitNoteMID and belong to the same header.
    /// </summary>
    [AliasAttribute("AcSupDebitNoteD")]
    public class AcSupDebitNoteDSimple_Currency
    {
        #region Required Field

        /// <summary>
        /// Data Type: NVARCHAR(40). Recommend use GUID
        /// </summary>
        [ApiMember(Description = "Record ID. Recommend use GUID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public string AcSupDebitNoteDID { get; set; }
        
        /// <summary>
        /// Must equal the header's AcSupDebitNoteMID for the line to belong to that header. No
        /// attribute here declares the reference, so this type does not reject a line whose number
        /// matches no header.
        /// </summary>
        [ApiMember(Description = "Debit Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcSupDebitNoteMID { get; set; }

        /// <summary>
        /// Position of the line within the note; nothing here checks that item numbers are unique
        /// or consecutive among the lines of one header.
        /// </summary>
        [ApiMember(Description = "Item Number", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int ItemNo { get; set; }
        
        /// <summary>
        /// Stock and unit-of-measure IDs are passed through as given; this type looks up neither
        /// against any stock list.
        /// </summary>
        [ApiMember(Description = "Stock ID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        public string AcStockID { get; set; }

        [ApiMember(Description = "Stock UOM ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcStockUOMID { get; set; }

        /// <summary>
        /// Unit price and quantity are described with four decimals, while the amounts below use
        /// two. For example, 1.2345 × 3 = 3.7035 does not fit two decimals, and because this type
        /// does no rounding, rounding to the gross total's precision happens wherever the value is
        /// set.
        /// </summary>
        [ApiMember(Description = "Item Unit Price", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemUnitPrice { get; set; }

        [ApiMember(Description = "Item Quantity", DataType = "NUMERIC(18,4)", IsRequired = true)]
        [DataMember]
        public decimal ItemQuantity { get; set; }

        /// <summary>
        /// Example: a unit price of 2.5000 and a quantity of 4.0000 give a gross total of 10.00.
        /// </summary>
        [ApiMember(Description = "Item Gross Total. [Item Unit Price] x [Item Quantity]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemGrossTotal { get; set; }

        /// <summary>
        /// Subtracted from the gross total to give ItemTotalPrice, so 0 means the total equals the
        /// gross.
        /// </summary>
        [ApiMember(Description = "Item Discount Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemDiscountAmount { get; set; }
        
        /// <summary>
        /// Continuing the example, 10.00 − 1.50 = 8.50. The property simply stores whatever is set,
        /// so keeping it consistent with the gross and discount is up to the code that fills it.
        /// </summary>
        [ApiMember(Description = "Item Total Price. [(Unit Price x Quantity) - Discount Amount]", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemTotalPrice { get; set; }
        
        /// <summary>
        /// Required per the description but unbounded in length; it stays null unless set.
        /// </summary>
        [ApiMember(Description = "Item Remark 1", DataType = "NVARCHAR(MAX)", IsRequired = true)]
        [DataMember]
        public string ItemRemark1 { get; set; }
        #endregion

        #region Additional Required Field
        /// <summary>
        /// Local-currency counterpart of ItemGrossTotal; summed across the lines, it gives the
        /// header's Local gross totals.
        /// </summary>
        [ApiMember(Description = "Item Gross Total in Local Currency.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalGrossTotal { get; set; }

        /// <summary>
        /// Local-currency counterpart of ItemDiscountAmount; summed across the lines, it gives the
        /// header's Local discount totals.
        /// </summary>
        [ApiMember(Description = "Item Discount Amount in Local Currency.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalDiscountAmount { get; set; }

        /// <summary>
        /// Local-currency counterpart of ItemTotalPrice; summed across the lines, it gives
        /// DocumentLocalItemTotalPrice on the header.
        /// </summary>
        [ApiMember(Description = "Item Total Amount in Local Currency.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalTotalPrice { get; set; }

        /// <summary>
        /// Gross Total With Tax
        /// </summary>
        [ApiMember(Description = "Item Gross Total with Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalGrossTotalWithGST { get; set; }

        /// <summary>
        /// Gross Total Without Tax
        /// </summary>
        [ApiMember(Description = "Item Gross Total without Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalGrossTotalWithoutGST { get; set; }

        /// <summary>
        /// Item Discount With Tax
        /// </summary>
        [ApiMember(Description = "Item Discount Amount with Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalDiscountAmountWithGST { get; set; }

        /// <summary>
        /// Item Discount Without Tax
        /// </summary>
        [ApiMember(Description = "Item Discount Amount without Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalDiscountAmountWithoutGST { get; set; }

        /// <summary>
        /// Item Total With Tax
        /// </summary>
        [ApiMember(Description = "Item Total Amount with Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalTotalPriceWithGST { get; set; }

        /// <summary>
        /// Item Total Without Tax
        /// </summary>
        [ApiMember(Description = "Item Total Amount without Tax Inclusive in Local Currency", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public decimal ItemLocalTotalPriceWithoutGST { get; set; }
        #endregion

        #region E-Invoice Elements
        /// <summary>
        /// Read-Only
        /// </summary>
        [ApiMember(Description = "E-Invoice Item Classification Code (Read-Only)", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceItemClassificationID { get; set; }
        
        /// <summary>
        /// Tax type ID. Read-Only
        /// </summary>
        [ApiMember(Description = "E-Invoice Item Tax Type Code (Read-Only)", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string AcEInvoiceItemTaxTypeID { get; set; }
        #endregion
        /// <summary>
        /// Has none of the ApiMember or DataMember attributes the other properties carry, so it is
        /// absent from the API description. Because it has no Ignore attribute, OrmLite still
        /// treats it as a column of the aliased table.
        /// </summary>
        public string ItemTaxInput { get; set; }
    }
    #endregion
}
