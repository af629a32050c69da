/*
 * Describes a supplier purchase order header in two shapes that hold data only and run no logic.
 * AcSupPurchaseOrderM is a data contract carrying every header field: supplier, location and term
 * IDs, dates, item and document totals in document and local currency, GST and other tax flags,
 * ship-to details, audit fields and ledger account codes. AcSupPurchaseOrderMSimple carries the
 * AcSupPurchaseOrderM name through its Alias attribute and exposes a much narrower set of those
 * fields, so reads and writes through it cover only those columns. Both identify a row by
 * AcSupPurchaseOrderMID. The ApiMember text on each property is API metadata, and nothing here
 * checks values against it.
 */
namespace SelreVik.ServiceModel.Types
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using ServiceStack;
    using ServiceStack.DataAnnotations;

    [DataContract]
    public partial class AcSupPurchaseOrderM
    {
        /// <summary>
        /// String primary key with no auto-increment, so a caller must assign the order number
        /// before the row is stored, and two orders given the same value collide on the key.
        /// </summary>
        [ApiMember(Description = "Purchase Order Number", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public virtual string AcSupPurchaseOrderMID { get; set; }

        /// <summary>
        /// Plain string: nothing in this class checks that it names an existing supplier or that it
        /// is non-null, since IsRequired in ApiMember is descriptive metadata only.
        /// </summary>
        [ApiMember(Description = "Suuplier ID", IsRequired = true)]
        [DataMember]
        public virtual string AcSupplierID { get; set; }

        [ApiMember(Description = "Location ID", IsRequired = true)]
        [DataMember]
        public virtual string AcLocationID { get; set; }

        /// <summary>
        /// DateTime is a value type, so an unset date holds DateTime.MinValue rather than null; the
        /// same applies to DeliveryDate, CreateDate and EditDate.
        /// </summary>
        [ApiMember(Description = "Document Date", IsRequired = true)]
        [DataMember]
        public virtual System.DateTime DocumentDate { get; set; }

        [ApiMember(Description = "Term ID", IsRequired = true)]
        [DataMember]
        public virtual string AcTermID { get; set; }

        [ApiMember(Description = "Delivery Date", IsRequired = true)]
        [DataMember]
        public virtual System.DateTime DeliveryDate { get; set; }

        /// <summary>
        /// These item totals are stored as given and are not summed here from any detail lines;
        /// keeping them equal to the detail figures named in the descriptions is up to whoever
        /// fills the object, and an unset decimal stays 0.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true)]
        [DataMember]
        public virtual decimal DocumentItemGrossTotal { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", IsRequired = true)]
        [DataMember]
        public virtual decimal DocumentItemDiscountTotal { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true)]
        [DataMember]
        public virtual decimal DocumentItemTotalPrice { get; set; }

        /// <summary>
        /// Free text with no allowed set of values checked here, so null, blank and any other
        /// string are all accepted.
        /// </summary>
        [ApiMember(Description = "Document Discount Type. Leave it blank", IsRequired = false)]
        [DataMember]
        public virtual string DocumentDiscountType { get; set; }

        /// <summary>
        /// Its description fixes this at 0, but the property accepts any decimal; an unset value
        /// happens to be 0 already, as decimal defaults to zero.
        /// </summary>
        [ApiMember(Description = "Document Discount Amount. Always 0", IsRequired = true)]
        [DataMember]
        public virtual decimal DocumentDiscountAmount { get; set; }

        /// <summary>
        /// Its description names the same source as DocumentItemTotalPrice, yet the class does not
        /// copy one into the other, so both must be set separately.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true)]
        [DataMember]
        public virtual decimal DocumentNetAmount { get; set; }

        /// <summary>
        /// Holds the rounding adjustment that separates the net amount from the final amount; its
        /// sign convention is not enforced here.
        /// </summary>
        [ApiMember(Description = "Round Cent Adjustment Amount", IsRequired = true)]
        [DataMember]
        public virtual decimal DocumentCentBalance { get; set; }

        /// <summary>
        /// Per its description this is the net amount minus DocumentCentBalance, for example net
        /// 10.02 with a balance of 0.02 gives 10.00; the class only stores the value and never
        /// derives or checks it.
        /// </summary>
        [ApiMember(Description = "Sales Order Amount. Amount After Minus Round Cent", IsRequired = true)]
        [DataMember]
        public virtual decimal DocumentFinalAmount { get; set; }

        /// <summary>
        /// The stated default is not applied by this class: an unset currency ID stays null and an
        /// unset CurrencyRate stays 0, so a caller relying on the default must set both.
        /// </summary>
        [ApiMember(Description = "Currency ID. Default to MYR", IsRequired = true)]
        [DataMember]
        public virtual string AcCurrencyID { get; set; }

        [ApiMember(Description = "Currency Rate. Default to 1", IsRequired = true)]
        [DataMember]
        public virtual decimal CurrencyRate { get; set; }

        /// <summary>
        /// The local-currency amounts are separate stored values; no code here multiplies document
        /// amounts by CurrencyRate, so any conversion has to be done before they are assigned.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true)]
        [DataMember]
        public virtual decimal DocumentLocalItemTotalPrice { get; set; }

        [ApiMember(Description = "Document Discount Amount. Always 0", IsRequired = true)]
        [DataMember]
        public virtual decimal DocumentLocalDiscountAmount { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true)]
        [DataMember]
        public virtual decimal DocumentLocalNetAmount { get; set; }

        [ApiMember(Description = "Round Cent Adjustment Amount.", IsRequired = true)]
        [DataMember]
        public virtual decimal DocumentLocalCentBalance { get; set; }

        /// <summary>
        /// Local counterpart of DocumentFinalAmount, with the same rule from its description: local
        /// net minus DocumentLocalCentBalance, computed and set by the caller.
        /// </summary>
        [ApiMember(Description = "Invoice Amount. Amount After Minus Round Cent", IsRequired = true)]
        [DataMember]
        public virtual decimal DocumentLocalFinalAmount { get; set; }

        /// <summary>
        /// Optional free-text fields from here on; an unset string stays null, which serializes
        /// differently from an empty string.
        /// </summary>
        [ApiMember(Description = "Reference Number", IsRequired = false)]
        [DataMember]
        public virtual string RefDocumentNo { get; set; }

        [ApiMember(Description = "Document Remark", IsRequired = false)]
        [DataMember]
        public virtual string DocumentRemark { get; set; }

        [ApiMember(Description = "Extra Remark 1", IsRequired = false)]
        [DataMember]
        public virtual string ExtraRemark1 { get; set; }

        [ApiMember(Description = "Extra Remark 2", IsRequired = false)]
        [DataMember]
        public virtual string ExtraRemark2 { get; set; }

        [ApiMember(Description = "Extra Remark 3", IsRequired = false)]
        [DataMember]
        public virtual string ExtraRemark3 { get; set; }

        [ApiMember(Description = "Extra Remark 4", IsRequired = false)]
        [DataMember]
        public virtual string ExtraRemark4 { get; set; }

        [ApiMember(Description = "Document Note. Leave it blank", IsRequired = false)]
        [DataMember]
        public virtual string DocumentNote { get; set; }

        /// <summary>
        /// Y/N flag held as a string, so any text is accepted, and code reading it should allow for
        /// null as well as the two letters.
        /// </summary>
        [ApiMember(Description = "Is Cancel. (Y/N). Always N", IsRequired = true)]
        [DataMember]
        public virtual string IsCancel { get; set; }

        /// <summary>
        /// Ship-to fields are optional and independent; none of them is filled from the supplier or
        /// location IDs by this class.
        /// </summary>
        [ApiMember(Description = "Ship To: Ship Via", IsRequired = false)]
        [DataMember]
        public virtual string ShipToShipVia { get; set; }

        [ApiMember(Description = "Ship To: Address 1", IsRequired = false)]
        [DataMember]
        public virtual string ShipToAddress1 { get; set; }

        [ApiMember(Description = "Ship To: Address 2", IsRequired = false)]
        [DataMember]
        public virtual string ShipToAddress2 { get; set; }

        [ApiMember(Description = "Ship To: Address 3", IsRequired = false)]
        [DataMember]
        public virtual string ShipToAddress3 { get; set; }

        [ApiMember(Description = "Ship To: Address 4", IsRequired = false)]
        [DataMember]
        public virtual string ShipToAddress4 { get; set; }

        [ApiMember(Description = "Ship To: Phone 1", IsRequired = false)]
        [DataMember]
        public virtual string ShipToPhone1 { get; set; }

        [ApiMember(Description = "Ship To: Phone 1", IsRequired = false)]
        [DataMember]
        public virtual string ShipToPhone2 { get; set; }

        [ApiMember(Description = "Ship To: Fax", IsRequired = false)]
        [DataMember]
        public virtual string ShipToFax { get; set; }

        [ApiMember(Description = "Ship To: Contact 1", IsRequired = false)]
        [DataMember]
        public virtual string ShipToContact1 { get; set; }

        [ApiMember(Description = "Ship To: Contact 2", IsRequired = false)]
        [DataMember]
        public virtual string ShipToContact2 { get; set; }

        [ApiMember(Description = "Ship To: Attention", IsRequired = false)]
        [DataMember]
        public virtual string ShipToAttention { get; set; }

        /// <summary>
        /// Audit fields are plain settable values; nothing here stamps the current user or time, so
        /// a caller that omits them leaves null names and DateTime.MinValue dates.
        /// </summary>
        [ApiMember(Description = "Create By", IsRequired = true)]
        [DataMember]
        public virtual string CreateBy { get; set; }

        [ApiMember(Description = "Create Date", IsRequired = true)]
        [DataMember]
        public virtual System.DateTime CreateDate { get; set; }

        [ApiMember(Description = "Edit By", IsRequired = true)]
        [DataMember]
        public virtual string EditBy { get; set; }

        [ApiMember(Description = "Create Date", IsRequired = true)]
        [DataMember]
        public virtual System.DateTime EditDate { get; set; }

        /// <summary>
        /// An int that defaults to 0 and is never incremented by this class on edit.
        /// </summary>
        [ApiMember(Description = "Record Stamp. Always 0", IsRequired = true)]
        [DataMember]
        public virtual int Stamp { get; set; }

        [ApiMember(Description = "Company ID", IsRequired = true)]
        [DataMember]
        public virtual string AcCompanyID { get; set; }

        /// <summary>
        /// GST flag as a Y/N string, validated nowhere in this class; the GST amount fields below
        /// do not depend on it here.
        /// </summary>
        [ApiMember(Description = "Is Enabled GST? (Y/N)", IsRequired = true)]
        [DataMember]
        public virtual string IsEnableGST { get; set; }


        /// <summary>
        /// The WithGST and WithoutGST pairs are independent stored numbers; nothing here derives
        /// one from the other or from DocumentItemGSTAmount.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true)]
        [DataMember]
        public virtual decimal DocumentItemGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true)]
        [DataMember]
        public virtual decimal DocumentItemGrossTotalWithoutGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", IsRequired = true)]
        [DataMember]
        public virtual decimal DocumentItemDiscountAmountWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", IsRequired = true)]
        [DataMember]
        public virtual decimal DocumentItemDiscountAmountWithoutGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true)]
        [DataMember]
        public virtual decimal DocumentItemTotalPriceWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemTotalPrice", IsRequired = true)]
        [DataMember]
        public virtual decimal DocumentItemTotalPriceWithoutGST { get; set; }

        /// <summary>
        /// Both GST amounts are described as always 0, but the properties accept any decimal and
        /// nothing resets them.
        /// </summary>
        [ApiMember(Description = "GST Amount. Always 0", IsRequired = true)]
        [DataMember]
        public virtual decimal DocumentItemGSTAmount { get; set; }

        [ApiMember(Description = "GST Amount. Always 0", IsRequired = true)]
        [DataMember]
        public virtual decimal DocumentItemLocalGSTAmount { get; set; }

        /// <summary>
        /// Local-currency gross and discount totals, again stored as given rather than converted
        /// from the document-currency fields with CurrencyRate.
        /// </summary>
        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true)]
        [DataMember]
        public virtual decimal DocumentLocalItemGrossTotal { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true)]
        [DataMember]
        public virtual decimal DocumentLocalItemGrossTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemGrossTotal", IsRequired = true)]
        [DataMember]
        public virtual decimal DocumentLocalItemGrossTotalWithoutGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", IsRequired = true)]
        [DataMember]
        public virtual decimal DocumentLocalItemDiscountTotalWithGST { get; set; }

        [ApiMember(Description = "Total of detail.ItemDiscountAmount", IsRequired = true)]
        [DataMember]
        public virtual decimal DocumentLocalItemDiscountTotalWithoutGST { get; set; }


        /// <summary>
        /// Ledger account codes are strings, so values such as the examples keep any leading zeros
        /// exactly, and none is checked against an account list in this class.
        /// </summary>
        [ApiMember(Description = "Trade Debtor Account Number. Eg: 31000", IsRequired = true)]
        [DataMember]
        public virtual string AccountNoTrade { get; set; }

        [ApiMember(Description = "Account Department ID. Eg: COM", IsRequired = true)]
        [DataMember]
        public virtual string AcAccountDepartmentID { get; set; }

        [ApiMember(Description = "Account Job ID. Eg: NA", IsRequired = true)]
        [DataMember]
        public virtual string AcAccountJobID { get; set; }

        [ApiMember(Description = "Account Number for Discount. Eg: 52000", IsRequired = true)]
        [DataMember]
        public virtual string AccountNoDiscount { get; set; }

        [ApiMember(Description = "Account Number for Tax. Eg: 41010", IsRequired = true)]
        [DataMember]
        public virtual string AccountNoTax { get; set; }

        /// <summary>
        /// Service tax and sales tax flags use the same Y/N string form as IsEnableGST and are
        /// equally unvalidated.
        /// </summary>
        [ApiMember(Description = "Is Enabled Service Tax? (Y/N)", IsRequired = true)]
        [DataMember]
        public virtual string IsEnableSVT { get; set; }

        [ApiMember(Description = "Is Enabled Sales Tax? (Y/N)", IsRequired = true)]
        [DataMember]
        public virtual string IsEnableSLT { get; set; }

        /// <summary>
        /// Optional; a null value is allowed even when a tax flag is set, as the class links no
        /// fields together.
        /// </summary>
        [ApiMember(Description = "SST Exemption Certificate Number.", IsRequired = false)]
        [DataMember]
        public virtual string SSTExemptionCertNumber { get; set; }

        /// <summary>
        /// The one property in this class whose metadata gives a DataType; the string itself has no
        /// length limit applied by the class.
        /// </summary>
        [ApiMember(Description = "AcPurchaseGroupMID", DataType = "NVARCHAR(40)", IsRequired = true)]
        [DataMember]
        public virtual string AcPurchaseGroupMID { get; set; }
    }
}
namespace SelreVik.ServiceModel.Types
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.ComponentModel.DataAnnotations;
    using ServiceStack;
    using ServiceStack.DataAnnotations;

    [ServiceStack.DataAnnotations.AliasAttribute("AcSupPurchaseOrderM")]
    public partial class AcSupPurchaseOrderMSimple
    {
        /// <summary>
        /// Because the class is aliased to the AcSupPurchaseOrderM name and this property is the
        /// primary key, a row read through this shape is the same order as one read through the
        /// full class, keyed the same way.
        /// </summary>
        [ApiMember(Description = "Purchase Order Number", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        [PrimaryKey]
        public virtual string AcSupPurchaseOrderMID { get; set; }

        /// <summary>
        /// Term, currency, tax, local-currency, creator and ledger account fields are absent from
        /// this shape, so code using it can neither read nor set them.
        /// </summary>
        [ApiMember(Description = "Supplier ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public virtual string AcSupplierID { get; set; }

        [ApiMember(Description = "Location ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public virtual string AcLocationID { get; set; }

        /// <summary>
        /// DATE in the metadata suggests date-only use, but the property is a full DateTime and
        /// keeps any time part a caller assigns.
        /// </summary>
        [ApiMember(Description = "Document Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public virtual System.DateTime DocumentDate { get; set; }

        [ApiMember(Description = "Expected Delivery Date", DataType = "DATE", IsRequired = true)]
        [DataMember]
        public virtual System.DateTime DeliveryDate { get; set; }

        /// <summary>
        /// Net, cent balance and final amount are the only money fields in this shape; the class
        /// does not enforce that the final amount equals net minus the balance.
        /// </summary>
        [ApiMember(Description = "Net Amount. Before Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public virtual decimal DocumentNetAmount { get; set; }

        [ApiMember(Description = "Round Cent Adjustment Amount", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public virtual decimal DocumentCentBalance { get; set; }

        [ApiMember(Description = "Final Amount. After Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired = true)]
        [DataMember]
        public virtual decimal DocumentFinalAmount { get; set; }

        /// <summary>
        /// DataType lengths such as NVARCHAR(50) are metadata text; this class neither truncates
        /// nor rejects a longer string.
        /// </summary>
        [ApiMember(Description = "Reference Number", DataType = "NVARCHAR(50)", IsRequired = false)]
        [DataMember]
        public virtual string RefDocumentNo { get; set; }

        [ApiMember(Description = "Document Remark", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public virtual string DocumentRemark { get; set; }

        [ApiMember(Description = "Extra Remark 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public virtual string ExtraRemark1 { get; set; }

        [ApiMember(Description = "Extra Remark 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public virtual string ExtraRemark2 { get; set; }

        [ApiMember(Description = "Extra Remark 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public virtual string ExtraRemark3 { get; set; }

        [ApiMember(Description = "Extra Remark 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public virtual string ExtraRemark4 { get; set; }

        [ApiMember(Description = "Ship To: Ship Via", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public virtual string ShipToShipVia { get; set; }

        /// <summary>
        /// The only ship-to field whose metadata allows unlimited length; the other address, phone
        /// and contact fields are described as 100 characters.
        /// </summary>
        [ApiMember(Description = "Ship To: Address 1", DataType = "NVARCHAR(MAX)", IsRequired = false)]
        [DataMember]
        public virtual string ShipToAddress1 { get; set; }

        [ApiMember(Description = "Ship To: Address 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public virtual string ShipToAddress2 { get; set; }

        [ApiMember(Description = "Ship To: Address 3", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public virtual string ShipToAddress3 { get; set; }

        [ApiMember(Description = "Ship To: Address 4", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public virtual string ShipToAddress4 { get; set; }

        [ApiMember(Description = "Ship To: Phone 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public virtual string ShipToPhone1 { get; set; }

        /// <summary>
        /// Holds the second phone number; its description text is shared with ShipToPhone1, so the
        /// property name is the one to go by.
        /// </summary>
        [ApiMember(Description = "Ship To: Phone 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public virtual string ShipToPhone2 { get; set; }

        [ApiMember(Description = "Ship To: Fax", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public virtual string ShipToFax { get; set; }

        [ApiMember(Description = "Ship To: Contact 1", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public virtual string ShipToContact1 { get; set; }

        [ApiMember(Description = "Ship To: Contact 2", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public virtual string ShipToContact2 { get; set; }

        [ApiMember(Description = "Ship To: Attention", DataType = "NVARCHAR(100)", IsRequired = false)]
        [DataMember]
        public virtual string ShipToAttention { get; set; }

        /// <summary>
        /// The same column as in the full class, but marked not required here, so callers of this
        /// shape may leave it null.
        /// </summary>
        [ApiMember(Description = "Account Department ID", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public virtual string AcAccountDepartmentID { get; set; }

        /// <summary>
        /// The only audit field in this shape; EditBy is absent, so updates through this type can
        /// record when a change happened but not who made it, and an unset value is
        /// DateTime.MinValue.
        /// </summary>
        [ApiMember(Description = "Edit Date", DataType = "DATETIME", IsRequired = true)]
        [DataMember]
        public virtual System.DateTime EditDate { get; set; }
    }
}
