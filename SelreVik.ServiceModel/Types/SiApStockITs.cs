/*
 * Defines plain data classes for a supplier goods return note header and for a supplier group,
 * which ServiceStack serializes across the API and OrmLite maps to table columns. The full header
 * class and its reduced counterpart share one table. The reduced class is aliased to the full
 * class's table name and works with only the subset of columns it declares. No class here
 * computes, checks or links any value, so totals, flags and documented defaults must be filled in
 * by whatever code builds the objects. The ApiMember descriptions, data types and required flags
 * serve as service metadata and are not enforced by these classes.
 */
using System;
using ServiceStack;
using System.Runtime.Serialization;
using ServiceStack.DataAnnotations;
using ServiceStack.FluentValidation;
using System.Linq.Expressions;
using System.ComponentModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel.Types
{
		#region Galsaro Model of AcSupGoodsReturnNoteM


		/// <summary>
		/// With DataContract on the class, serializers that honour data contracts include only
		/// members marked DataMember, so a new property added without that attribute would be left
		/// out of the payload.
		/// </summary>
		[DataContract]
		public class AcSupGoodsReturnNoteM
		{
			#region Galsaro Constructor
						
			/// <summary>
			/// The parameterless constructor lets serializers and OrmLite create an instance before
			/// setting properties one by one. It sets nothing, so strings start as null, decimals
			/// as 0 and dates as DateTime.MinValue.
			/// </summary>
			public AcSupGoodsReturnNoteM()
			{}
			#endregion

						
			
						     /// <summary>
						     /// PrimaryKey makes this document number the key OrmLite uses for the
						     /// table and for lookups by id, so every note needs a distinct value.
						     /// The NVARCHAR(20) length is documented here, not checked.
						     /// </summary>
						     [ApiMember(Description="Goods Return Note Number", DataType="NVARCHAR(20)", IsRequired=true)]
			      [PrimaryKey]
			[DataMember]
			public string AcSupGoodsReturnNoteMID
			{ get; set; }
			
			
			
						     [ApiMember(Description="Supplier ID", DataType="NVARCHAR(20)", IsRequired=true)]
			
			[DataMember]
			public string AcSupplierID
			{ get; set; }
			
			
			
						     [ApiMember(Description="Location ID", DataType="NVARCHAR(20)", IsRequired=true)]
			
			[DataMember]
			public string AcLocationID
			{ get; set; }
			
			
			
						     /// <summary>
						     /// DocumentDate is a non-nullable DateTime, so a payload that omits it
						     /// yields DateTime.MinValue rather than null. Its documented type is
						     /// DATE, while the audit dates below are documented as DATETIME.
						     /// </summary>
						     [ApiMember(Description="Goods Return Note Date", DataType="DATE", IsRequired=true)]
			
			[DataMember]
			public DateTime DocumentDate
			{ get; set; }
			
			
			
						     [ApiMember(Description="Term ID", DataType="NVARCHAR(20)", IsRequired=true)]
			
			[DataMember]
			public string AcTermID
			{ get; set; }
			
			
			
						     [ApiMember(Description="Supplier DO Number", DataType="NVARCHAR(20)", IsRequired=true)]
			
			[DataMember]
			public string SupplierDONumber
			{ get; set; }
			
			
			
						     /// <summary>
						     /// Flags in this class are strings documented as single Y or N
						     /// characters, but the type accepts any string, including null, lower
						     /// case or longer text. Code that compares these flags must agree on
						     /// the exact stored value.
						     /// </summary>
						     [ApiMember(Description="Is Consignment IN Stock Only", DataType="NVARCHAR(1)", IsRequired=true)]
			
			[DataMember]
			public string IsConsignmentINStockOnly
			{ get; set; }
			
			
			
						     /// <summary>
						     /// The item totals are documented as sums over the detail lines, but
						     /// here they are only stored figures. Nothing in the class
						     /// recalculates them, so after a detail line changes they stay stale
						     /// until the creating code sets them again.
						     /// </summary>
						     [ApiMember(Description="Total of detail.ItemGrossTotal", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public decimal DocumentItemGrossTotal
			{ get; set; }
			
			
			
						     [ApiMember(Description="Total of detail.ItemDiscountAmount", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public decimal DocumentItemDiscountTotal
			{ get; set; }
			
			
			
						     [ApiMember(Description="Total of detail.ItemTotalPrice", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public decimal DocumentItemTotalPrice
			{ get; set; }
			
			
			
						     /// <summary>
						     /// The discount type is documented as blank and the discount amount as
						     /// always 0. The class still accepts any other value without
						     /// complaint.
						     /// </summary>
						     [ApiMember(Description="Document Discount Type. Leave it blank", DataType="NVARCHAR(20)", IsRequired=false)]
			
			[DataMember]
			public string DocumentDiscountType
			{ get; set; }
			
			
			
						     [ApiMember(Description="Document Discount Amount. Always 0", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public decimal DocumentDiscountAmount
			{ get; set; }
			
			
			
						     [ApiMember(Description="Total of detail.ItemTotalPrice", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public decimal DocumentNetAmount
			{ get; set; }
			
			
			
						     [ApiMember(Description="Round Cent Adjustment Amount", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public decimal DocumentCentBalance
			{ get; set; }
			
			
			
						     /// <summary>
						     /// Per the descriptions, the final amount is the net amount after the
						     /// round-cent adjustment is taken off. For example, a net amount of
						     /// 100.03 with a cent balance of 0.03 gives a final amount of 100.00.
						     /// </summary>
						     [ApiMember(Description="Invoice Amount. Amount After Minus Round Cent", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public decimal DocumentFinalAmount
			{ get; set; }
			
			
			
						     /// <summary>
						     /// The MYR and 1 defaults are only documented. A new instance holds a
						     /// null currency and a rate of 0, so the creator must set both. The
						     /// rate is documented with six decimal places, unlike the two-place
						     /// amounts.
						     /// </summary>
						     [ApiMember(Description="Currency ID. Default to MYR", DataType="NVARCHAR(20)", IsRequired=true)]
			
			[DataMember]
			public string AcCurrencyID
			{ get; set; }
			
			
			
						     [ApiMember(Description="Currency Rate. Default to 1", DataType="NUMERIC(18,6)", IsRequired=true)]
			
			[DataMember]
			public decimal CurrencyRate
			{ get; set; }
			
			
			
						     /// <summary>
						     /// These Local fields repeat the descriptions of the document totals
						     /// above. The class keeps the two sets separate and derives neither
						     /// set from the other.
						     /// </summary>
						     [ApiMember(Description="Total of detail.ItemTotalPrice", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public decimal DocumentLocalItemTotalPrice
			{ get; set; }
			
			
			
						     [ApiMember(Description="Document Discount Amount. Always 0", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public decimal DocumentLocalDiscountAmount
			{ get; set; }
			
			
			
						     [ApiMember(Description="Total of detail.ItemTotalPrice", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public decimal DocumentLocalNetAmount
			{ get; set; }
			
			
			
						     [ApiMember(Description="Round Cent Adjustment Amount.", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public decimal DocumentLocalCentBalance
			{ get; set; }
			
			
			
						     [ApiMember(Description="Invoice Amount. Amount After Minus Round Cent", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public decimal DocumentLocalFinalAmount
			{ get; set; }
			
			
			
						     [ApiMember(Description="Reference Number", DataType="NVARCHAR(50)", IsRequired=false)]
			
			[DataMember]
			public string RefDocumentNo
			{ get; set; }
			
			
			
						     [ApiMember(Description="Document Remark", DataType="NVARCHAR(100)", IsRequired=false)]
			
			[DataMember]
			public string DocumentRemark
			{ get; set; }
			
			
			
						     [ApiMember(Description="Extra Remark 1", DataType="NVARCHAR(100)", IsRequired=false)]
			
			[DataMember]
			public string ExtraRemark1
			{ get; set; }
			
			
			
						     [ApiMember(Description="Extra Remark 2", DataType="NVARCHAR(100)", IsRequired=false)]
			
			[DataMember]
			public string ExtraRemark2
			{ get; set; }
			
			
			
						     [ApiMember(Description="Extra Remark 3", DataType="NVARCHAR(100)", IsRequired=false)]
			
			[DataMember]
			public string ExtraRemark3
			{ get; set; }
			
			
			
						     [ApiMember(Description="Extra Remark 4", DataType="NVARCHAR(100)", IsRequired=false)]
			
			[DataMember]
			public string ExtraRemark4
			{ get; set; }
			
			
			
						     [ApiMember(Description="Document Note. Leave it blank", DataType="NVARCHAR(MAX)", IsRequired=false)]
			
			[DataMember]
			public string DocumentNote
			{ get; set; }
			
			
			
						     /// <summary>
						     /// IsCancel is documented as always N, but a new instance holds null,
						     /// so the value has to be set explicitly before saving.
						     /// </summary>
						     [ApiMember(Description="Is Cancel. (Y/N). Always N", DataType="NVARCHAR(1)", IsRequired=true)]
			
			[DataMember]
			public string IsCancel
			{ get; set; }
			
			
			
						     [ApiMember(Description="Create By", DataType="NVARCHAR(20)", IsRequired=true)]
			
			[DataMember]
			public string CreateBy
			{ get; set; }
			
			
			
						     /// <summary>
						     /// The create and edit audit fields are plain properties that nothing
						     /// here stamps. An unset date stays DateTime.MinValue.
						     /// </summary>
						     [ApiMember(Description="Create Date", DataType="DATETIME", IsRequired=true)]
			
			[DataMember]
			public DateTime CreateDate
			{ get; set; }
			
			
			
						     [ApiMember(Description="Edit By", DataType="NVARCHAR(20)", IsRequired=true)]
			
			[DataMember]
			public string EditBy
			{ get; set; }
			
			
			
						     [ApiMember(Description="Create Date", DataType="DATETIME", IsRequired=true)]
			
			[DataMember]
			public DateTime EditDate
			{ get; set; }
			
			
			
						     /// <summary>
						     /// Stamp is documented as always 0, which is also the default an int
						     /// takes when it is left unset.
						     /// </summary>
						     [ApiMember(Description="Record Stamp. Always 0", DataType="INT", IsRequired=true)]
			
			[DataMember]
			public int Stamp
			{ get; set; }
			
			
			
						     [ApiMember(Description="Import Declaration Number", DataType="NVARCHAR(30)", IsRequired=true)]
			
			[DataMember]
			public string ImportDeclarationNumber
			{ get; set; }
			
			
			
						     [ApiMember(Description="Company ID", DataType="NVARCHAR(20)", IsRequired=true)]
			
			[DataMember]
			public string AcCompanyID
			{ get; set; }
			
			
			
						     /// <summary>
						     /// The WithGST and WithoutGST pairs below share descriptions with the
						     /// plain totals. The class does not require each pair to add up to the
						     /// plain total, nor tie them to the GST flag.
						     /// </summary>
						     [ApiMember(Description="Is Enabled GST? (Y/N)", DataType="NVARCHAR(1)", IsRequired=true)]
			
			[DataMember]
			public string IsEnableGST
			{ get; set; }
			
			
			
						     [ApiMember(Description="Total of detail.ItemGrossTotal", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public decimal DocumentItemGrossTotalWithGST
			{ get; set; }
			
			
			
						     [ApiMember(Description="Total of detail.ItemGrossTotal", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public decimal DocumentItemGrossTotalWithoutGST
			{ get; set; }
			
			
			
						     [ApiMember(Description="Total of detail.ItemDiscountAmount", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public decimal DocumentItemDiscountAmountWithGST
			{ get; set; }
			
			
			
						     [ApiMember(Description="Total of detail.ItemDiscountAmount", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public decimal DocumentItemDiscountAmountWithoutGST
			{ get; set; }
			
			
			
						     [ApiMember(Description="Total of detail.ItemTotalPrice", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public decimal DocumentItemTotalPriceWithGST
			{ get; set; }
			
			
			
						     [ApiMember(Description="Total of detail.ItemTotalPrice", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public decimal DocumentItemTotalPriceWithoutGST
			{ get; set; }
			
			
			
						     [ApiMember(Description="GST Amount. Always 0", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public decimal DocumentItemGSTAmount
			{ get; set; }
			
			
			
						     [ApiMember(Description="GST Amount. Always 0", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public decimal DocumentItemLocalGSTAmount
			{ get; set; }
			
			
			
						     [ApiMember(Description="Total of detail.ItemGrossTotal", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public decimal DocumentLocalItemGrossTotal
			{ get; set; }
			
			
			
						     [ApiMember(Description="Total of detail.ItemGrossTotal", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public decimal DocumentLocalItemGrossTotalWithGST
			{ get; set; }
			
			
			
						     [ApiMember(Description="Total of detail.ItemGrossTotal", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public decimal DocumentLocalItemGrossTotalWithoutGST
			{ get; set; }
			
			
			
						     [ApiMember(Description="Total of detail.ItemDiscountAmount", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public decimal DocumentLocalItemDiscountTotalWithGST
			{ get; set; }
			
			
			
						     [ApiMember(Description="Total of detail.ItemDiscountAmount", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public decimal DocumentLocalItemDiscountTotalWithoutGST
			{ get; set; }
			
			
			
						     /// <summary>
						     /// The account numbers below are ledger codes kept as strings. The Eg
						     /// values in the descriptions are only examples and are never applied
						     /// as defaults.
						     /// </summary>
						     [ApiMember(Description="Trade Debtor Account Number. Eg: 31000", DataType="NVARCHAR(20)", IsRequired=true)]
			
			[DataMember]
			public string AccountNoTrade
			{ get; set; }
			
			
			
						     [ApiMember(Description="Account Department ID. Eg: COM", DataType="NVARCHAR(20)", IsRequired=true)]
			
			[DataMember]
			public string AcAccountDepartmentID
			{ get; set; }
			
			
			
						     [ApiMember(Description="Account Job ID. Eg: NA", DataType="NVARCHAR(20)", IsRequired=true)]
			
			[DataMember]
			public string AcAccountJobID
			{ get; set; }
			
			
			
						     [ApiMember(Description="Account Number for Discount. Eg: 52000", DataType="NVARCHAR(20)", IsRequired=true)]
			
			[DataMember]
			public string AccountNoDiscount
			{ get; set; }
			
			
			
						     [ApiMember(Description="Account Number for Tax. Eg: 41010", DataType="NVARCHAR(20)", IsRequired=true)]
			
			[DataMember]
			public string AccountNoTax
			{ get; set; }
			
			
			
						     [ApiMember(Description="Purchase Group ID", DataType="NVARCHAR(20)", IsRequired=false)]
			
			[DataMember]
			public string AcPurchaseGroupMID
			{ get; set; }
			
			
			
						     [ApiMember(Description="SST Exemption Certificate Number.", DataType="NVARCHAR(30)", IsRequired=false)]
			
			[DataMember]
			public string SSTExemptionCertNumber
			{ get; set; }
			
			
			
						     /// <summary>
						     /// The service tax and sales tax flags are independent strings, so
						     /// both, either or neither may be set to Y.
						     /// </summary>
						     [ApiMember(Description="Is Enabled Service Tax? (Y/N)", DataType="NVARCHAR(1)", IsRequired=true)]
			
			[DataMember]
			public string IsEnableSVT
			{ get; set; }
			
			
			
						     [ApiMember(Description="Is Enabled Sales Tax? (Y/N)", DataType="NVARCHAR(1)", IsRequired=true)]
			
			[DataMember]
			public string IsEnableSLT
			{ get; set; }
			

		}
		#endregion




		#region Galsaro Model of AcSupGoodsReturnNoteMSimple


		/// <summary>
		/// Alias points this class at the AcSupGoodsReturnNoteM table, so OrmLite reads and writes
		/// only the columns declared here. An insert or update through this class leaves every
		/// undeclared column of the full header out of the statement.
		/// </summary>
		[Alias("AcSupGoodsReturnNoteM")]
		public class AcSupGoodsReturnNoteMSimple
		{
			#region Galsaro Constructor
						
			/// <summary>
			/// As in the full class, the empty constructor leaves every property at its type
			/// default.
			/// </summary>
			public AcSupGoodsReturnNoteMSimple()
			{}
			#endregion

						
			
						     [ApiMember(Description="Goods Return Note Number", DataType="NVARCHAR(20)", IsRequired=true)]
			      [PrimaryKey]
			[DataMember]
			public string AcSupGoodsReturnNoteMID
			{ get; set; }
			
			
			
						     [ApiMember(Description="Supplier ID", DataType="NVARCHAR(20)", IsRequired=true)]
			
			[DataMember]
			public string AcSupplierID
			{ get; set; }
			
			
			
						     [ApiMember(Description="Location ID", DataType="NVARCHAR(20)", IsRequired=true)]
			
			[DataMember]
			public string AcLocationID
			{ get; set; }
			
			
			
						     [ApiMember(Description="Goods Return Note Date", DataType="DATE", IsRequired=true)]
			
			[DataMember]
			public DateTime DocumentDate
			{ get; set; }
			
			
			
						     /// <summary>
						     /// Unlike in the full header, SupplierDONumber is documented as
						     /// optional here.
						     /// </summary>
						     [ApiMember(Description="Supplier DO Number", DataType="NVARCHAR(20)", IsRequired=false)]
			
			[DataMember]
			public string SupplierDONumber
			{ get; set; }
			
			
			
						     [ApiMember(Description="Is Consignment IN Stock Only", DataType="NVARCHAR(1)", IsRequired=true)]
			
			[DataMember]
			public string IsConsignmentINStockOnly
			{ get; set; }
			
			
			
						     /// <summary>
						     /// The reduced class keeps only the net, cent balance and final
						     /// amounts. It carries no item totals and no currency, tax, account or
						     /// audit fields.
						     /// </summary>
						     [ApiMember(Description="Net Amount. Before Round Cent Adjustment", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public decimal DocumentNetAmount
			{ get; set; }
			
			
			
						     [ApiMember(Description="Round Cent Adjustment Amount", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public decimal DocumentCentBalance
			{ get; set; }
			
			
			
						     [ApiMember(Description="Final Amount. After Round Cent Adjustment", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public decimal DocumentFinalAmount
			{ get; set; }
			
			
			
						     [ApiMember(Description="Total Applied Amount. Total knock-off amount that applied to outstanding invoices.", DataType="NUMERIC(18,2)", IsRequired=true)]
			
			[DataMember]
			public string RefDocumentNo
			{ get; set; }
			
			
			
						     [ApiMember(Description="Document Remark", DataType="NVARCHAR(100)", IsRequired=false)]
			
			[DataMember]
			public string DocumentRemark
			{ get; set; }
			
			
			
						     [ApiMember(Description="Extra Remark 1", DataType="NVARCHAR(100)", IsRequired=false)]
			
			[DataMember]
			public string ExtraRemark1
			{ get; set; }
			
			
			
						     [ApiMember(Description="Extra Remark 2", DataType="NVARCHAR(100)", IsRequired=false)]
			
			[DataMember]
			public string ExtraRemark2
			{ get; set; }
			
			
			
						     [ApiMember(Description="Extra Remark 3", DataType="NVARCHAR(100)", IsRequired=false)]
			
			[DataMember]
			public string ExtraRemark3
			{ get; set; }
			
			
			
						     [ApiMember(Description="Extra Remark 4", DataType="NVARCHAR(100)", IsRequired=false)]
			
			[DataMember]
			public string ExtraRemark4
			{ get; set; }
			

		}
		#endregion

    #region Galsaro Model of AcSupGroup


    /// <summary>
    /// Supplier group lookup model holding a key, a description and audit fields, all opted into
    /// serialization through DataMember.
    /// </summary>
    [DataContract]
    public class AcSupGroup
    {
      #region Galsaro Constructor

      public AcSupGroup()
      { }
      #endregion




      /// <summary>
      /// AcSupGroupID is the OrmLite primary key, so every group needs a distinct id. Unlike the
      /// goods return note fields, neither this field nor the description documents a column type
      /// or length.
      /// </summary>
      [ApiMember(Description = "Supplier Group ID", IsRequired = true)]
      [PrimaryKey]
      [DataMember]
      public string AcSupGroupID
      { get; set; }



      [ApiMember(Description = "Description",  IsRequired = true)]

      [DataMember]
      public string AcSupGroupDesc
      { get; set; }







      /// <summary>
      /// The audit fields have no ApiMember, so the service metadata shows them without
      /// descriptions. They are still serialized and mapped like the other members.
      /// </summary>
      [DataMember]
      public string CreateBy
      { get; set; }



      [DataMember]
      public DateTime CreateDate
      { get; set; }



      [DataMember]
      public string EditBy
      { get; set; }



      [DataMember]
      public DateTime EditDate
      { get; set; }



      /// <summary>
      /// Int32 is the same type as the int used for Stamp in the goods return note header.
      /// </summary>
      [DataMember]
      public Int32 Stamp
      { get; set; }


    }
    #endregion
  }
