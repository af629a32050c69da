/*
 * A reduced view of the same serial table as AcSupInvoiceDSerial, sharing its Alias and primary
 * key. It carries only the line reference, stock and UOM IDs, serial number and quantity, without
 * audit or matching fields.
 */
namespace SelreVik.ServiceModel.Types.SupplierInvoice
{
    using System;
    using System.Runtime.Serialization;

    using ServiceStack.DataAnnotations;
    using ServiceStack;
    using ServiceStack.ServiceHost;
    using ServiceStack.ServiceInterface;
    using ServiceStack.Validation;

	[Alias("AcSupInvoiceDSerial")]
	public class AcSupInvoiceDSerialSimple 
	{
		[PrimaryKey]
		[Required]
		[DataMember]
		[ApiMember(Description="Primary Key", IsRequired=true, DataType="NVARCHAR(40)")]
		public string AcSupInvoiceDSerialID { get ; set ; }

		/// <summary>
		/// Both parts of the line reference declare a ForeignKey to AcSupInvoiceDSimple, tying each
		/// serial to a row of that type.
		/// </summary>
		[Required]
		[DataMember]
		[ForeignKey(typeof(AcSupInvoiceDSimple))]
		[ApiMember(Description="Supplier Invoice Number", IsRequired=false, DataType="NVARCHAR(20)")]
		public String AcSupInvoiceMID { get ; set ; }

		[Required]
		[DataMember]
		[ForeignKey(typeof(AcSupInvoiceDSimple))]
		[ApiMember(Description="Item Number (Referred to AcSupInvoiceD.ItemNo)", IsRequired=false, DataType="INTEGER")]
		public int ItemNo { get ; set ; }

		[DataMember]
		[ApiMember(Description="Stock ID", IsRequired=false, DataType="NVARCHAR(20)")]
		public string AcStockID { get ; set ; }

		[DataMember]
		[ApiMember(Description="Stock UOM ID", IsRequired=false, DataType="NVARCHAR(20)")]
		public string AcStockUOMID { get ; set ; }

		/// <summary>
		/// Apart from the key, this is the only field whose API description is marked required.
		/// </summary>
		[DataMember]
		[ApiMember(Description="Stock Serial Number", IsRequired=true, DataType="NVARCHAR(40)")]
		public string StockSerialNumber { get ; set ; }

		[DataMember]
		[ApiMember(Description="Item Quantity. Always 1.", IsRequired=false, DataType="INT")]
		public decimal ItemQuantity { get ; set ; }
	}	
}
