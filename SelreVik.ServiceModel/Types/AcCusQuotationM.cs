/*
 * Defines the header of a customer quotation as a plain data object with the same ServiceStack
 * metadata, data-contract serialization and primary-key markings as the line type. It holds the
 * customer, dates, currency, ship-to details, audit stamps, ledger account numbers, tax switches
 * and a set of document totals. Those totals are described as sums over the lines, split by tax
 * treatment and by document and local currency. Every one is an auto-property, so a caller must
 * add them up and set them before the object is sent or stored.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    #region Class: AcCusQuotationM | Quotation Master
    /// <summary>
    /// Only members marked as data members serialize under this contract. Each property below has
    /// the mark, and any new property needs it too.
    /// </summary>
    [DataContract]
    public class AcCusQuotationM
    {
        /// <summary>
        /// The quotation number is the primary key and the value each line copies into its own
        /// field of the same name. It is a caller-set string with no generated default.
        /// </summary>
        [ApiMember(Description = "Quotation Number", IsRequired = true), PrimaryKey, DataMember]
        public string AcCusQuotationMID { get; set; }

        [ApiMember(Description = "Customer ID", IsRequired = true), DataMember]
        public string AcCustomerID { get; set; }

        [ApiMember(Description = "Location ID", IsRequired = true), DataMember]
        public string AcLocationID { get; set; }

        /// <summary>
        /// DocumentDate and DeliveryDate are non-nullable, so an unset one becomes
        /// DateTime.MinValue rather than being absent.
        /// </summary>
        [ApiMember(Description = "Document Date", IsRequired = true), DataMember]
        public System.DateTime DocumentDate { get; set; }

        [ApiMember(Description = "Term ID", IsRequired = true), DataMember]
        public string AcTermID { get; set; }

        [ApiMember(Description = "Salesman ID", IsRequired = true), DataMember]
        public string AcSalesmanID { get; set; }

        [ApiMember(Description = "Delivery Date", IsRequired = true), DataMember]
        public System.DateTime DeliveryDate { get; set; }

        /// <summary>
        /// Document totals are not computed here. For example, two lines with gross totals of 50.00
        /// and 30.00 need 80.00 set here by the caller.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true), DataMember]
        public decimal DocumentItemGrossTotal { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", IsRequired = true), DataMember]
        public decimal DocumentItemDiscountTotal { get; set; }

        /// <summary>
        /// If those lines carry total prices of 45.00 and 30.00, this field and DocumentNetAmount
        /// both hold 75.00 as described, since the document-level discount is to stay 0.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true), DataMember]
        public decimal DocumentItemTotalPrice { get; set; }

        [ApiMember(Description = "Document Discount Type. Leave it blank", IsRequired = false), DataMember]
        public string DocumentDiscountType { get; set; }

        [ApiMember(Description = "Document Discount Amount. Always 0", IsRequired = true), DataMember]
        public decimal DocumentDiscountAmount { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true), DataMember]
        public decimal DocumentNetAmount { get; set; }

        /// <summary>
        /// The rounding adjustment feeds the final amount: a net amount of 75.03 with a cent
        /// balance of 0.03 gives a final amount of 75.03 - 0.03 = 75.00.
        /// </summary>
        [ApiMember(Description = "Round Cent Adjustment Amount", IsRequired = true), DataMember]
        public decimal DocumentCentBalance { get; set; }

        [ApiMember(Description = "Quotation Amount. Amount After Minus Round Cent", IsRequired = true), DataMember]
        public decimal DocumentFinalAmount { get; set; }

        [ApiMember(Description = "Currency ID. Default to MYR", IsRequired = true), DataMember]
        public string AcCurrencyID { get; set; }

        /// <summary>
        /// An unset decimal is 0, not the default of 1 the description gives, so callers must set
        /// this explicitly.
        /// </summary>
        [ApiMember(Description = "Currency Rate. Default to 1", IsRequired = true), DataMember]
        public decimal CurrencyRate { get; set; }

        /// <summary>
        /// The local-currency totals sit beside the document-currency ones, and nothing in the
        /// class applies CurrencyRate to produce them.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true), DataMember]
        public decimal DocumentLocalItemTotalPrice { get; set; }

        [ApiMember(Description = "Document Discount Amount. Always 0", IsRequired = true), DataMember]
        public decimal DocumentLocalDiscountAmount { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true), DataMember]
        public decimal DocumentLocalNetAmount { get; set; }

        [ApiMember(Description = "Round Cent Adjustment Amount.", IsRequired = true), DataMember]
        public decimal DocumentLocalCentBalance { get; set; }

        [ApiMember(Description = "Invoice Amount. Amount After Minus Round Cent", IsRequired = true), DataMember]
        public decimal DocumentLocalFinalAmount { get; set; }

        [ApiMember(Description = "Reference Number", IsRequired = false), DataMember]
        public string RefDocumentNo { get; set; }

        [ApiMember(Description = "Document Remark", IsRequired = false), DataMember]
        public string DocumentRemark { get; set; }

        [ApiMember(Description = "Extra Remark 1", IsRequired = false), DataMember]
        public string ExtraRemark1 { get; set; }

        [ApiMember(Description = "Extra Remark 2", IsRequired = false), DataMember]
        public string ExtraRemark2 { get; set; }

        [ApiMember(Description = "Extra Remark 3", IsRequired = false), DataMember]
        public string ExtraRemark3 { get; set; }

        [ApiMember(Description = "Extra Remark 4", IsRequired = false), DataMember]
        public string ExtraRemark4 { get; set; }

        [ApiMember(Description = "Document Note. Leave it blank", IsRequired = false), DataMember]
        public string DocumentNote { get; set; }

        /// <summary>
        /// Flags like this are strings, so any text or null is accepted, and readers must match the
        /// exact Y or N the description sets.
        /// </summary>
        [ApiMember(Description = "Is Cancel. (Y/N). Always N", IsRequired = true), DataMember]
        public string IsCancel { get; set; }

        [ApiMember(Description = "Quotation Vaility Term", IsRequired = false), DataMember]
        public string DocumentValidityTerm { get; set; }

        [ApiMember(Description = "Quotation Delivery Term", IsRequired = false), DataMember]
        public string DocumentDeliveryTerm { get; set; }

        [ApiMember(Description = "Your Reference", IsRequired = false), DataMember]
        public string DocumentYourReference { get; set; }

        [ApiMember(Description = "Quotation CC", IsRequired = false), DataMember]
        public string DocumentCC { get; set; }

        [ApiMember(Description = "Quotation Payment Term", IsRequired = false), DataMember]
        public string DocumentPaymentTerm { get; set; }

        /// <summary>
        /// The ship-to fields are optional strings and stay null when a client leaves them out.
        /// </summary>
        [ApiMember(Description = "Ship To: Remark", IsRequired = false), DataMember]
        public string ShipToRemark { get; set; }

        [ApiMember(Description = "Ship To: Ship Via", IsRequired = false), DataMember]
        public string ShipToShipVia { get; set; }

        [ApiMember(Description = "Ship To: Address 1", IsRequired = false), DataMember]
        public string ShipToAddress1 { get; set; }

        [ApiMember(Description = "Ship To: Address 2", IsRequired = false), DataMember]
        public string ShipToAddress2 { get; set; }

        [ApiMember(Description = "Ship To: Address 3", IsRequired = false), DataMember]
        public string ShipToAddress3 { get; set; }

        [ApiMember(Description = "Ship To: Address 4", IsRequired = false), DataMember]
        public string ShipToAddress4 { get; set; }

        [ApiMember(Description = "Ship To: Phone 1", IsRequired = false), DataMember]
        public string ShipToPhone1 { get; set; }

        [ApiMember(Description = "Ship To: Phone 1", IsRequired = false), DataMember]
        public string ShipToPhone2 { get; set; }

        [ApiMember(Description = "Ship To: Fax", IsRequired = false), DataMember]
        public string ShipToFax { get; set; }

        [ApiMember(Description = "Ship To: Contact 1", IsRequired = false), DataMember]
        public string ShipToContact1 { get; set; }

        [ApiMember(Description = "Ship To: Contact 2", IsRequired = false), DataMember]
        public string ShipToContact2 { get; set; }

        [ApiMember(Description = "Ship To: Attention", IsRequired = false), DataMember]
        public string ShipToAttention { get; set; }

        [ApiMember(Description = "Create By", IsRequired = true), DataMember]
        public string CreateBy { get; set; }

        [ApiMember(Description = "Create Date", IsRequired = true), DataMember]
        public System.DateTime CreateDate { get; set; }

        [ApiMember(Description = "Edit By", IsRequired = true), DataMember]
        public string EditBy { get; set; }

        [ApiMember(Description = "Create Date", IsRequired = true), DataMember]
        public System.DateTime EditDate { get; set; }

        /// <summary>
        /// Stamp is an int, so it defaults to 0 when unset, which is the value the description asks
        /// for.
        /// </summary>
        [ApiMember(Description = "Record Stamp. Always 0", IsRequired = true), DataMember]
        public int Stamp { get; set; }

        [ApiMember(Description = "Country ID", IsRequired = true), DataMember]
        public string AcCountryID { get; set; }

        [ApiMember(Description = "Company ID", IsRequired = true), DataMember]
        public string AcCompanyID { get; set; }

        /// <summary>
        /// IsEnableGST, IsEnableSVT and IsEnableSLT are separate Y/N strings. The class does not
        /// check them against each other or against the line-level tax fields.
        /// </summary>
        [ApiMember(Description = "Is Enabled GST? (Y/N)", IsRequired = true), DataMember]
        public string IsEnableGST { get; set; }

        /// <summary>
        /// This field and the next are both described as the sum of the line gross totals. Their
        /// names split them by tax treatment, and no code here keeps either in step with the lines.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true), DataMember]
        public decimal DocumentItemGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true), DataMember]
        public decimal DocumentItemGrossTotalWithoutGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", IsRequired = true), DataMember]
        public decimal DocumentItemDiscountAmountWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", IsRequired = true), DataMember]
        public decimal DocumentItemDiscountAmountWithoutGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true), DataMember]
        public decimal DocumentItemTotalPriceWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true), DataMember]
        public decimal DocumentItemTotalPriceWithoutGST { get; set; }

        [ApiMember(Description = "GST Amount. Always 0", IsRequired = true), DataMember]
        public decimal DocumentItemGSTAmount { get; set; }

        [ApiMember(Description = "GST Amount. Always 0", IsRequired = true), DataMember]
        public decimal DocumentItemLocalGSTAmount { get; set; }

        /// <summary>
        /// Like the document-currency totals, these local-currency sums are set by the caller, and
        /// the class does not derive them from the lines or the rate.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true), DataMember]
        public decimal DocumentLocalItemGrossTotal { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true), DataMember]
        public decimal DocumentLocalItemGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true), DataMember]
        public decimal DocumentLocalItemGrossTotalWithoutGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", IsRequired = true), DataMember]
        public decimal DocumentLocalItemDiscountTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", IsRequired = true), DataMember]
        public decimal DocumentLocalItemDiscountTotalWithoutGST { get; set; }

        /// <summary>
        /// Ledger account codes are strings that keep their exact text. The trade-debtor, discount
        /// and tax codes sit on the header, while each line carries its own sales and tax account
        /// codes.
        /// </summary>
        [ApiMember(Description = "Trade Debtor Account Number. Eg: 31000", IsRequired = true), DataMember]
        public string AccountNoTrade { get; set; }

        [ApiMember(Description = "Account Department ID. Eg: COM", IsRequired = true), DataMember]
        public string AcAccountDepartmentID { get; set; }

        [ApiMember(Description = "Account Job ID. Eg: NA", IsRequired = true), DataMember]
        public string AcAccountJobID { get; set; }

        [ApiMember(Description = "Account Number for Discount. Eg: 52000", IsRequired = true), DataMember]
        public string AccountNoDiscount { get; set; }

        [ApiMember(Description = "Account Number for Tax. Eg: 41010", IsRequired = true), DataMember]
        public string AccountNoTax { get; set; }

        /// <summary>
        /// Read this flag together with the two cent-balance fields. The class does not clear those
        /// fields when rounding is switched off.
        /// </summary>
        [ApiMember(Description = "Is Rounding Adjustment Active?. (Y/N)", IsRequired = true), DataMember]
        public string IsRoundCent { get; set; }

        [ApiMember(Description = "Export Declartion Number for Custom", IsRequired = false), DataMember]
        public string ExportDeclarationNumber { get; set; }

        [ApiMember(Description = "Is Enabled Service Tax? (Y/N)", IsRequired = true), DataMember]
        public string IsEnableSVT { get; set; }

        [ApiMember(Description = "Is Enabled Sales Tax? (Y/N)", IsRequired = true), DataMember]
        public string IsEnableSLT { get; set; }

        /// <summary>
        /// An optional string that stays null when the client omits it.
        /// </summary>
        [ApiMember(Description = "SST Exemption Certificate Number.", IsRequired = false), DataMember]
        public string SSTExemptionCertNumber { get; set; }
    }
    #endregion
}
