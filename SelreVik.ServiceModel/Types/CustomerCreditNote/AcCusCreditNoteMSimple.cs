using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types.CustomerCreditNote
{
	/// <summary>
	/// Simple AcCusCreditNoteM
	/// </summary>
	[Alias("AcCusCreditNoteM")]
	public class AcCusCreditNoteMSimple
	{
		#region DO NOT MODIFY - DD Generated
		/// <summary>
		/// Credit Note Number
		/// </summary>
		/// <remarks>Credit Note Number</remarks>
		/// <example>CN-2022-00001</example>
		[ApiMember(Description="Credit Note Number", DataType = "NVARCHAR(20)", IsRequired=true)]
		[PrimaryKey]
		[DataMember]
		public string AcCusCreditNoteMID { get; set; }
		
		/// <summary>
		/// Customer ID
		/// </summary>
		/// <remarks>Customer ID</remarks>
		[ApiMember(Description="Customer ID", DataType = "NVARCHAR(20)", IsRequired=true)]
		[DataMember]
		public string AcCustomerID { get; set; }
		
		/// <summary>
		/// Salesman ID. Default to customer's salesman if not specified
		/// </summary>
		/// <remarks>Salesman ID. Default to customer's salesman if not specified</remarks>
		[ApiMember(Description="Salesman ID. Default to customer's salesman if not specified", DataType = "NVARCHAR(20)", IsRequired=false)]
		[DataMember]
		public string AcSalesmanID { get; set; }
		
		/// <summary>
		/// Location ID
		/// </summary>
		/// <remarks>Location ID</remarks>
		/// <example>HQ</example>
		[ApiMember(Description="Location ID", DataType = "NVARCHAR(20)", IsRequired=true)]
		[DataMember]
		public string AcLocationID { get; set; }
		
		/// <summary>
		/// Credit Note Date
		/// </summary>
		/// <remarks>Credit Note Date</remarks>
		/// <example>2022-01-15</example>
		[ApiMember(Description="Credit Note Date", DataType = "DATE", IsRequired=true)]
		[DataMember]
		public DateTime DocumentDate { get; set; }
		
		/// <summary>
		/// Net Amount. Before Round Cent Adjustment
		/// </summary>
		/// <remarks>Net Amount. Before Round Cent Adjustment</remarks>
		/// <example>12.20</example>
		[ApiMember(Description="Net Amount. Before Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public decimal DocumentNetAmount { get; set; }
		
		/// <summary>
		/// Round Cent Adjustment Amount
		/// </summary>
		/// <remarks>Round Cent Adjustment Amount</remarks>
		/// <example>0.00</example>
		[ApiMember(Description="Round Cent Adjustment Amount", DataType = "NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public decimal DocumentCentBalance { get; set; }
		
		/// <summary>
		/// Final Amount. After Round Cent Adjustment
		/// </summary>
		/// <remarks>Final Amount. After Round Cent Adjustment</remarks>
		/// <example>12.20</example>
		[ApiMember(Description="Final Amount. After Round Cent Adjustment", DataType = "NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public decimal DocumentFinalAmount { get; set; }
		
		/// <summary>
		/// Total Applied Amount. Total knock-off amount that applied to outstanding invoices.
		/// </summary>
		/// <remarks>Total Applied Amount. Total knock-off amount that applied to outstanding invoices.</remarks>
		/// <example>0.00</example>
		[ApiMember(Description="Total Applied Amount. Total knock-off amount that applied to outstanding invoices.", DataType = "NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public decimal DocumentItemCurrencyAppliedAmount { get; set; }
		
		/// <summary>
		/// Total Unapplied Amount. It would be Advanced Amount. Balance amount after knock-off amount to outstanding invoice amount.
		/// </summary>
		/// <remarks>Total Unapplied Amount. It would be Advanced Amount. Balance amount after knock-off amount to outstanding invoice amount.</remarks>
		/// <example>12.20</example>
		[ApiMember(Description="Total Unapplied Amount. It would be Advanced Amount. Balance amount after knock-off amount to outstanding invoice amount.", DataType = "NUMERIC(18,2)", IsRequired=true)]
		[DataMember]
		public decimal DocumentUnappliedCurrencyAmount { get; set; }
		
		/// <summary>
		/// Reference Number
		/// </summary>
		/// <remarks>Reference Number</remarks>
		/// <example>INV-2022-00001</example>
		[ApiMember(Description="Reference Number", DataType = "NVARCHAR(100)")]
		[DataMember]
		public string RefDocumentNo { get; set; }
		
		/// <summary>
		/// Document Remark
		/// </summary>
		/// <remarks>Document Remark</remarks>
		/// <example>New CN</example>
		[ApiMember(Description="Document Remark", DataType = "NVARCHAR(100)")]
		[DataMember]
		public string DocumentRemark { get; set; }
		
		/// <summary>
		/// Extra Remark 1
		/// </summary>
		/// <remarks>Extra Remark 1</remarks>
		[ApiMember(Description="Extra Remark 1", DataType = "NVARCHAR(100)")]
		[DataMember]
		public string ExtraRemark1 { get; set; }
		
		/// <summary>
		/// Extra Remark 2
		/// </summary>
		/// <remarks>Extra Remark 2</remarks>
		[ApiMember(Description="Extra Remark 2", DataType = "NVARCHAR(100)")]
		[DataMember]
		public string ExtraRemark2 { get; set; }
		
		/// <summary>
		/// Extra Remark 3
		/// </summary>
		/// <remarks>Extra Remark 3</remarks>
		[ApiMember(Description="Extra Remark 3", DataType = "NVARCHAR(100)")]
		[DataMember]
		public string ExtraRemark3 { get; set; }
		
		/// <summary>
		/// Extra Remark 4
		/// </summary>
		/// <remarks>Extra Remark 4</remarks>
		[ApiMember(Description="Extra Remark 4", DataType = "NVARCHAR(100)")]
		[DataMember]
		public string ExtraRemark4 { get; set; }
		
		/// <summary>
		/// Your Reference
		/// </summary>
		/// <remarks>Your Reference</remarks>
		/// <example>INVAR001/0921</example>
		[ApiMember(Description="Your Reference", DataType = "NVARCHAR(50)")]
		[DataMember]
		public string DocumentYourReference { get; set; }
		
		/// <summary>
		/// Ship To: Remark
		/// </summary>
		/// <remarks>Ship To: Remark</remarks>
		[ApiMember(Description="Ship To: Remark", DataType = "NVARCHAR(100)")]
		[DataMember]
		public string ShipToRemark { get; set; }
		
		/// <summary>
		/// Ship To: Ship Via
		/// </summary>
		/// <remarks>Ship To: Ship Via</remarks>
		[ApiMember(Description="Ship To: Ship Via", DataType = "NVARCHAR(20)")]
		[DataMember]
		public string ShipToShipVia { get; set; }
		
		/// <summary>
		/// Ship To: Address 1
		/// </summary>
		/// <remarks>Ship To: Address 1</remarks>
		[ApiMember(Description="Ship To: Address 1", DataType = "NVARCHAR(MAX)")]
		[DataMember]
		public string ShipToAddress1 { get; set; }
		
		/// <summary>
		/// Ship To: Address 2
		/// </summary>
		/// <remarks>Ship To: Address 2</remarks>
		[ApiMember(Description="Ship To: Address 2", DataType = "NVARCHAR(100)")]
		[DataMember]
		public string ShipToAddress2 { get; set; }
		
		/// <summary>
		/// Ship To: Address 3
		/// </summary>
		/// <remarks>Ship To: Address 3</remarks>
		[ApiMember(Description="Ship To: Address 3", DataType = "NVARCHAR(100)")]
		[DataMember]
		public string ShipToAddress3 { get; set; }
		
		/// <summary>
		/// Ship To: Address 4
		/// </summary>
		/// <remarks>Ship To: Address 4</remarks>
		[ApiMember(Description="Ship To: Address 4", DataType = "NVARCHAR(100)")]
		[DataMember]
		public string ShipToAddress4 { get; set; }
		
		/// <summary>
		/// Ship To: Phone 1
		/// </summary>
		/// <remarks>Ship To: Phone 1</remarks>
		[ApiMember(Description="Ship To: Phone 1", DataType = "NVARCHAR(100)")]
		[DataMember]
		public string ShipToPhone1 { get; set; }
		
		/// <summary>
		/// Ship To: Phone 1
		/// </summary>
		/// <remarks>Ship To: Phone 1</remarks>
		[ApiMember(Description="Ship To: Phone 1", DataType = "NVARCHAR(100)")]
		[DataMember]
		public string ShipToPhone2 { get; set; }
		
		/// <summary>
		/// Ship To: Fax
		/// </summary>
		/// <remarks>Ship To: Fax</remarks>
		[ApiMember(Description="Ship To: Fax", DataType = "NVARCHAR(100)")]
		[DataMember]
		public string ShipToFax { get; set; }
		
		/// <summary>
		/// Ship To: Contact 1
		/// </summary>
		/// <remarks>Ship To: Contact 1</remarks>
		[ApiMember(Description="Ship To: Contact 1", DataType = "NVARCHAR(100)")]
		[DataMember]
		public string ShipToContact1 { get; set; }
		
		/// <summary>
		/// Ship To: Contact 2
		/// </summary>
		/// <remarks>Ship To: Contact 2</remarks>
		[ApiMember(Description="Ship To: Contact 2", DataType = "NVARCHAR(100)")]
		[DataMember]
		public string ShipToContact2 { get; set; }
		
		/// <summary>
		/// Ship To: Attention
		/// </summary>
		/// <remarks>Ship To: Attention</remarks>
		[ApiMember(Description="Ship To: Attention", DataType = "NVARCHAR(100)")]
		[DataMember]
		public string ShipToAttention { get; set; }
		
		/// <summary>
		/// Use Transaction's Buyer Element?. True: Buyer Elements will stored based on provided value; False: Buyer Elements will stored based on Customer Profile's E-Invoice Elements
		/// </summary>
		/// <remarks>Use Transaction's Buyer Element?. True: Buyer Elements will stored based on provided value; False: Buyer Elements will stored based on Customer Profile's E-Invoice Elements</remarks>
		/// <example>false</example>
		[ApiMember(Description="Use Transaction's Buyer Element?. True: Buyer Elements will stored based on provided value; False: Buyer Elements will stored based on Customer Profile's E-Invoice Elements", DataType = "NVARCHAR(100)")]
		[Ignore]
		public bool IsUseTransactionBuyerElement { get; set; }
		
		/// <summary>
		/// E-Invoice Document Flow ID. Open; Ready to Submit; Not Applicable
		/// </summary>
		/// <remarks>E-Invoice Document Flow ID. Open; Ready to Submit; Not Applicable</remarks>
		/// <example>OPEN</example>
		[ApiMember(Description="E-Invoice Document Flow ID. Open; Ready to Submit; Not Applicable", DataType = "NVARCHAR(100)")]
		[DataMember]
		public string AcEInvoiceDocumentFlowID { get; set; }
		
		/// <summary>
		/// E-Invoice Registration Name Buyer
		/// </summary>
		/// <remarks>E-Invoice Registration Name Buyer</remarks>
		[ApiMember(Description="E-Invoice Registration Name Buyer", DataType = "NVARCHAR(300)")]
		[DataMember]
		public string EInvoiceRegName_Buyer { get; set; }
		
		/// <summary>
		/// E-Invoice Registration TIN Buyer
		/// </summary>
		/// <remarks>E-Invoice Registration TIN Buyer</remarks>
		[ApiMember(Description="E-Invoice Registration TIN Buyer", DataType = "NVARCHAR(40)")]
		[DataMember]
		public string EInvoiceRegTIN_Buyer { get; set; }
		
		/// <summary>
		/// E-Invoice Registration Number Buyer
		/// </summary>
		/// <remarks>E-Invoice Registration Number Buyer</remarks>
		[ApiMember(Description="E-Invoice Registration Number Buyer", DataType = "NVARCHAR(40)")]
		[DataMember]
		public string EInvoiceRegNumber_Buyer { get; set; }
		
		/// <summary>
		/// E-Invoice Buyer Is Malaysian. Y/N
		/// </summary>
		/// <remarks>E-Invoice Buyer Is Malaysian. Y/N</remarks>
		[ApiMember(Description="E-Invoice Buyer Is Malaysian. Y/N", DataType = "NVARCHAR(1)", IsRequired=true)]
		[DataMember]
		public string EInvoiceBuyerIsMalaysian { get; set; }
		
		/// <summary>
		/// E-Invoice Buyer Registration Type. NRIC/BRN/PASSPORT/ARMY
		/// </summary>
		/// <remarks>E-Invoice Buyer Registration Type. NRIC/BRN/PASSPORT/ARMY</remarks>
		[ApiMember(Description="E-Invoice Buyer Registration Type. NRIC/BRN/PASSPORT/ARMY", DataType = "NVARCHAR(20)")]
		[DataMember]
		public string EInvoiceBuyerRegType { get; set; }
		
		/// <summary>
		/// E-Invoice Registration SST Number Buyer
		/// </summary>
		/// <remarks>E-Invoice Registration SST Number Buyer</remarks>
		[ApiMember(Description="E-Invoice Registration SST Number Buyer", DataType = "NVARCHAR(40)")]
		[DataMember]
		public string EInvoiceRegSSTNumber_Buyer { get; set; }
		
		/// <summary>
		/// E-Invoice Registration Email Buyer
		/// </summary>
		/// <remarks>E-Invoice Registration Email Buyer</remarks>
		[ApiMember(Description="E-Invoice Registration Email Buyer", DataType = "NVARCHAR(320)")]
		[DataMember]
		public string EInvoiceRegEmail_Buyer { get; set; }
		
		/// <summary>
		/// E-Invoice Address Line 0 Buyer
		/// </summary>
		/// <remarks>E-Invoice Address Line 0 Buyer</remarks>
		[ApiMember(Description="E-Invoice Address Line 0 Buyer", DataType = "NVARCHAR(150)")]
		[DataMember]
		public string EInvoiceAddressLine0_Buyer { get; set; }
		
		/// <summary>
		/// E-Invoice Address Line 1 Buyer
		/// </summary>
		/// <remarks>E-Invoice Address Line 1 Buyer</remarks>
		[ApiMember(Description="E-Invoice Address Line 1 Buyer", DataType = "NVARCHAR(150)")]
		[DataMember]
		public string EInvoiceAddressLine1_Buyer { get; set; }
		
		/// <summary>
		/// E-Invoice Address Line 2 Buyer
		/// </summary>
		/// <remarks>E-Invoice Address Line 2 Buyer</remarks>
		[ApiMember(Description="E-Invoice Address Line 2 Buyer", DataType = "NVARCHAR(150)")]
		[DataMember]
		public string EInvoiceAddressLine2_Buyer { get; set; }
		
		/// <summary>
		/// E-Invoice Address Postal Zone Buyer
		/// </summary>
		/// <remarks>E-Invoice Address Postal Zone Buyer</remarks>
		[ApiMember(Description="E-Invoice Address Postal Zone Buyer", DataType = "NVARCHAR(50)")]
		[DataMember]
		public string EInvoiceAddressPostalZone_Buyer { get; set; }
		
		/// <summary>
		/// E-Invoice Address City Name Buyer
		/// </summary>
		/// <remarks>E-Invoice Address City Name Buyer</remarks>
		[ApiMember(Description="E-Invoice Address City Name Buyer", DataType = "NVARCHAR(50)")]
		[DataMember]
		public string EInvoiceAddressCityName_Buyer { get; set; }
		
		/// <summary>
		/// E-Invoice Address State ID Buyer. 00 to 17
		/// </summary>
		/// <remarks>E-Invoice Address State ID Buyer. 00 to 17</remarks>
		[ApiMember(Description="E-Invoice Address State ID Buyer. 00 to 17", DataType = "NVARCHAR(20)")]
		[DataMember]
		public string AcEInvoiceAddressStateID_Buyer { get; set; }
		
		/// <summary>
		/// E-Invoice Address Country ID Buyer. MYS
		/// </summary>
		/// <remarks>E-Invoice Address Country ID Buyer. MYS</remarks>
		[ApiMember(Description="E-Invoice Address Country ID Buyer. MYS", DataType = "NVARCHAR(20)")]
		[DataMember]
		public string AcEInvoiceAddressCountryID_Buyer { get; set; }
		
		/// <summary>
		/// E-Invoice Registration Contact Number Buyer
		/// </summary>
		/// <remarks>E-Invoice Registration Contact Number Buyer</remarks>
		[ApiMember(Description="E-Invoice Registration Contact Number Buyer", DataType = "NVARCHAR(20)")]
		[DataMember]
		public string EInvoiceRegContactNumber_Buyer { get; set; }
		
		/// <summary>
		/// E-Invoice Is Enabled. (Read-Only)
		/// </summary>
		/// <remarks>E-Invoice Is Enabled. (Read-Only)</remarks>
		[ApiMember(Description="E-Invoice Is Enabled. (Read-Only)", DataType = "NVARCHAR(1)")]
		[DataMember]
		public string IsEnableEInvoiceMYS { get; set; }
		
		/// <summary>
		/// E-Invoice Document Status ID. (Read-Only). Valid;Invalid;Submitted;Cancelled
		/// </summary>
		/// <remarks>E-Invoice Document Status ID. (Read-Only). Valid;Invalid;Submitted;Cancelled</remarks>
		[ApiMember(Description="E-Invoice Document Status ID. (Read-Only). Valid;Invalid;Submitted;Cancelled", DataType = "NVARCHAR(40)")]
		[DataMember]
		public string AcEInvoiceDocumentStatusID { get; set; }
		
		/// <summary>
		/// E-Invoice Is Marked for Consolidated E-Invoice. Y/N. (Read-Only)
		/// </summary>
		/// <remarks>E-Invoice Is Marked for Consolidated E-Invoice. Y/N. (Read-Only)</remarks>
		[ApiMember(Description="E-Invoice Is Marked for Consolidated E-Invoice. Y/N. (Read-Only)", DataType = "NVARCHAR(1)")]
		[DataMember]
		public string IsConsolidatedEInvoice { get; set; }
		
		/// <summary>
		/// E-Invoice Consolidated E-Invoice Document Number. (Read-Only)
		/// </summary>
		/// <remarks>E-Invoice Consolidated E-Invoice Document Number. (Read-Only)</remarks>
		[ApiMember(Description="E-Invoice Consolidated E-Invoice Document Number. (Read-Only)", DataType = "NVARCHAR(50)")]
		[DataMember]
		public string EInvoiceDocumentNumber_Consolidated { get; set; }
		
		/// <summary>
		/// E-Invoice Submission UUID. (Read-Only)
		/// </summary>
		/// <remarks>E-Invoice Submission UUID. (Read-Only)</remarks>
		[ApiMember(Description="E-Invoice Submission UUID. (Read-Only)", DataType = "NVARCHAR(40)")]
		[DataMember]
		public string EInvoiceSubmissionUUID { get; set; }
		
		/// <summary>
		/// E-Invoice Validation UUID. (Read-Only)
		/// </summary>
		/// <remarks>E-Invoice Validation UUID. (Read-Only)</remarks>
		[ApiMember(Description="E-Invoice Validation UUID. (Read-Only)", DataType = "NVARCHAR(40)")]
		[DataMember]
		public string EInvoiceValidationUUID { get; set; }
		
		/// <summary>
		/// E-Invoice Validated Datetime. (Read-Only)
		/// </summary>
		/// <remarks>E-Invoice Validated Datetime. (Read-Only)</remarks>
		/// <example>2022-01-19 10:30:20.187 UTC</example>
		[ApiMember(Description="E-Invoice Validated Datetime. (Read-Only)", DataType = "DATETIME")]
		[DataMember]
		public DateTime EInvoiceValidationDateTime { get; set; }
		
		/// <summary>
		/// E-Invoice Validation Link. (Read-Only)
		/// </summary>
		/// <remarks>E-Invoice Validation Link. (Read-Only)</remarks>
		[ApiMember(Description="E-Invoice Validation Link. (Read-Only)", DataType = "NVARCHAR(MAX)")]
		[DataMember]
		public string EInvoiceValidationLink { get; set; }
		#endregion

	}

}
