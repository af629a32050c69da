/*
 * Lookup data contract for a stock write-off type, pairing a primary-key ID with its description.
 * It has no Alias, so OrmLite maps it to a table named after the class.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel.Types
{
    #region ACStockWriteOffType
    [DataContract]
	public class AcStockWriteOffType
	{
		/// <summary>
		/// This value is what AcStockWriteOffMSimple.AcStockWriteOffTypeID carries.
		/// </summary>
		[ApiMember(Description="Stock Write-Off Type ID", DataType="NVARCHAR(20)", IsRequired=true)]
		[DataMember]
		[PrimaryKey]
		public string AcStockWriteOffTypeID { get; set; }

		[ApiMember(Description="Description", DataType="NVARCHAR(100)", IsRequired=true)]
		[DataMember]
		public string AcStockWriteOffTypeDesc { get; set; }

    }
    #endregion
}
