/*
 * Maps the same AcSupCreditNoteM header row as AcSupCreditNoteMSimple, with the same document,
 * remark and e-invoice properties. It adds the currency code, the exchange rate and a set of
 * local-amount totals. OrmLite reads and writes it through the alias, and ServiceStack's API
 * metadata comes from the ApiMember attributes, as in the simpler type. The class holds data only:
 * it converts no amounts and checks no totals, so the document-currency and local-currency figures
 * are stored exactly as set. Because both types point at one table, a column added to one is not
 * seen through the other unless it is added there too.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types.SupplierCreditNote
{
    /// <summary>
    /// This is the same alias as AcSupCreditNoteMSimple, so both classes read and write one table.
    /// OrmLite maps only the properties each class declares, so an update through either type sets
    /// only that type's columns.
    /// </summary>
    [Alias("AcSupCreditNoteM")]
    public class AcSupCreditNoteMSimple_Currency
    {
        /// <summary>
        /// This is the primary key, as in the simpler type; the same ID loads the same row through
        /// either class.
        /// </summary>
        [ApiMember(Description = "Credit Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [PrimaryKey]
        [DataMember]
        public String AcSupCreditNoteMID { get; set; }

        [ApiMember(Description = "Supplier Credit Note Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String SupplierCreditNoteNumber { get; set; }

        [ApiMember(Description = "Supplier ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcSupplierID { get; set; }

        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcLocationID { get; set; }

        /// <summary>
        /// DocumentDate and EditDate are non-nullable, so unset values stay DateTime.MinValue.
        /// </summary>
        [ApiMember(Description = "Credit Note Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public DateTime DocumentDate { get; set; }

        /// <summary>
        /// These document amounts sit beside the Local totals further down, and the class keeps no
        /// link between them and CurrencyRate.
        /// </summary>
        [ApiMember(Description = "Net Amount. Before Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentNetAmount { get; set; }

        [ApiMember(Description = "Round Cent Adjustment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentCentBalance { get; set; }

        [ApiMember(Description = "Final Amount. After Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentFinalAmount { get; set; }

        /// <summary>
        /// The applied and unapplied totals are independent fields, and nothing here makes them add
        /// up to the final amount.
        /// </summary>
        [ApiMember(Description = "Total Applied Amount. Total knock-off amount that applied to outstanding invoices.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentItemCurrencyAppliedAmount { get; set; }

        [ApiMember(Description = "Total Unapplied Amount. It would be Advanced Amount. Balance amount after knock-off amount to outstanding invoice amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentUnappliedCurrencyAmount { get; set; }

        /// <summary>
        /// The optional NVARCHAR(100) text fields run through ExtraRemark4, and their lengths are
        /// not checked in this class.
        /// </summary>
        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String RefDocumentNo { get; set; }

        [ApiMember(Description = "Document Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String DocumentRemark { get; set; }

        [ApiMember(Description = "Extra Remark 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ExtraRemark1 { get; set; }

        [ApiMember(Description = "Extra Remark 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ExtraRemark2 { get; set; }

        [ApiMember(Description = "Extra Remark 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ExtraRemark3 { get; set; }

        [ApiMember(Description = "Extra Remark 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String ExtraRemark4 { get; set; }

        [ApiMember(Description = "Edit Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// The description gives MYR as the default currency, but a new object holds null here
        /// because no initializer sets the property.
        /// </summary>
        [ApiMember(Description = "Currency ID. Default to MYR", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public String AcCurrencyID { get; set; }


        /// <summary>
        /// The rate is stored with six decimal places against two for the amounts, so a rate such
        /// as 4.123456 keeps every digit. A new object holds 0 here, not the documented default of
        /// 1, because the property has no initializer, and this class multiplies nothing by the
        /// rate.
        /// </summary>
        [ApiMember(Description = "Currency Rate. Default to 1", DataType = "NUMERIC(18,6)", IsRequired = true)]
        [DataMember]
        public Decimal CurrencyRate { get; set; }


        /// <summary>
        /// The local totals start here, and several share one description.
        /// DocumentLocalItemTotalPrice and DocumentLocalNetAmount both describe the total of
        /// detail.ItemTotalPrice, and the three gross-total fields all describe the total of
        /// detail.ItemGrossTotal, yet each is a separate column set on its own.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentLocalItemTotalPrice { get; set; }


        /// <summary>
        /// This amount is described as always 0. A new object also holds 0 here because decimal
        /// defaults to zero, but the class does not prevent another value.
        /// </summary>
        [ApiMember(Description = "Document Discount Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentLocalDiscountAmount { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentLocalNetAmount { get; set; }

        /// <summary>
        /// These are the local counterparts of the cent balance and the final amount. As with the
        /// document amounts, no property derives the final figure from the net amount and the cent
        /// balance.
        /// </summary>
        [ApiMember(Description = "Round Cent Adjustment Amount.", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentLocalCentBalance { get; set; }

        [ApiMember(Description = "Invoice Amount. Amount After Minus Round Cent", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentLocalFinalAmount { get; set; }

        /// <summary>
        /// This amount is also described as always 0, which is the value a new decimal holds
        /// anyway.
        /// </summary>
        [ApiMember(Description = "GST Amount. Always 0", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentItemLocalGSTAmount { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentLocalItemGrossTotal { get; set; }

        /// <summary>
        /// The WithGST and WithoutGST pairs for gross and discount totals each cite one detail sum.
        /// They are separate columns, and no property copies one into the other.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentLocalItemGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentLocalItemGrossTotalWithoutGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentLocalItemDiscountTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public Decimal DocumentLocalItemDiscountTotalWithoutGST { get; set; }

        /// <summary>
        /// [Ignore] excludes this flag from the table, so it exists only on requests and responses.
        /// As a bool it reads false when omitted or when loaded from the database, which per the
        /// description selects the supplier profile's e-invoice elements.
        /// </summary>
        [ApiMember(Description = "Use Transaction's Supplier Element?. True: Supplier Elements will stored based on provided value; False: Supplier Elements will stored based on Supplier Profile's E-Invoice Elements", DataType = "Boolean", IsRequired = false)]
        [Ignore]
        public bool IsUseTransactionSupplierElement { get; set; }

        [ApiMember(Description = "E-Invoice Document Flow ID. Open; Ready to Submit; Not Applicable", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public String AcEInvoiceDocumentFlowID { get; set; }

        [ApiMember(Description = "E-Invoice Registration Name Supplier", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegName_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration TIN Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegTIN_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegNumber_Supplier { get; set; }

        /// <summary>
        /// This is the only required supplier e-invoice field. It is a one-character string rather
        /// than a bool, so null or values other than Y and N are not ruled out here.
        /// </summary>
        [ApiMember(Description = "E-Invoice Supplier Is Malaysian. Y/N", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public String EInvoiceSupplierIsMalaysian { get; set; }

        [ApiMember(Description = "E-Invoice Supplier Registration Type. NRIC/BRN/PASSPORT/ARMY", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String EInvoiceSupplierRegType { get; set; }

        [ApiMember(Description = "E-Invoice Registration SST Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegSSTNumber_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Tourism Tax Registration Number Supplier", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegTourismTaxRegNumber_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Email Supplier", DataType = "NVARCHAR(320)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegEmail_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice MSIC Code Supplier", DataType = "NVARCHAR(5)", IsRequired = false)]
        [DataMember]
        public String AcEInvoiceSupplierMSICID_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Business Activity Description (MSIC) Supplier", DataType = "NVARCHAR(300)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegBusinessActivityDescription_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 0 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public String EInvoiceAddressLine0_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 1 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public String EInvoiceAddressLine1_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address Line 2 Supplier", DataType = "NVARCHAR(150)", IsRequired = false)]
        [DataMember]
        public String EInvoiceAddressLine2_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address Postal Zone Buyer", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public String EInvoiceAddressPostalZone_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address City Name Supplier", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public String EInvoiceAddressCityName_Supplier { get; set; }

        /// <summary>
        /// The code ranges in the descriptions, 00 to 17 for state and MYS for country, are not
        /// checked by this class.
        /// </summary>
        [ApiMember(Description = "E-Invoice Address State ID Supplier. 00 to 17", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String AcEInvoiceAddressStateID_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Address Country ID Supplier. MYS", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String AcEInvoiceAddressCountryID_Supplier { get; set; }

        [ApiMember(Description = "E-Invoice Registration Contact Number Supplier", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public String EInvoiceRegContactNumber_Supplier { get; set; }

        /// <summary>
        /// From here to the validation link, the fields are described as read-only. That status is
        /// API documentation only, since each field keeps a public setter.
        /// </summary>
        [ApiMember(Description = "E-Invoice Is Enabled. (Read-Only)", DataType = "NVARCHAR(1)", IsRequired = false)]
        [DataMember]
        public String IsEnableEInvoiceMYS { get; set; }

        [ApiMember(Description = "E-Invoice Document Status ID. (Read-Only). Valid;Invalid;Submitted;Cancelled", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String AcEInvoiceDocumentStatusID { get; set; }

        [ApiMember(Description = "E-Invoice Is Marked for Consolidated E-Invoice. Y/N. (Read-Only)", DataType = "NVARCHAR(1)", IsRequired = false)]
        [DataMember]
        public String IsConsolidatedEInvoice { get; set; }

        [ApiMember(Description = "E-Invoice Consolidated E-Invoice Document Number. (Read-Only)", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public String EInvoiceDocumentNumber_Consolidated { get; set; }

        [ApiMember(Description = "E-Invoice Submission UUID. (Read-Only)", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceSubmissionUUID { get; set; }

        [ApiMember(Description = "E-Invoice Validation UUID. (Read-Only)", DataType = "NVARCHAR(40)", IsRequired = false)]
        [DataMember]
        public String EInvoiceValidationUUID { get; set; }


        /// <summary>
        /// Nullable, so a row that has no validation time gives null ("not validated") rather
        /// than DateTime.MinValue.
        /// </summary>
        [ApiMember(Description = "E-Invoice Validated Datetime. (Read-Only)", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime? EInvoiceValidationDateTime { get; set; }

        /// <summary>
        /// This is the only text field here described without a length limit, NVARCHAR(MAX).
        /// </summary>
        [ApiMember(Description = "E-Invoice Validation Link. (Read-Only)", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public String EInvoiceValidationLink { get; set; }
    }
}
