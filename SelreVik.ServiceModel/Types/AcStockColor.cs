/*
 * Holds a stock colour code and its description, one row per colour ID.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
	/// <summary>
	/// Both properties are required in the API metadata and the ID is the key, but neither declares
	/// a column type or length.
	/// </summary>
	[DataContract]
	public class AcStockColor
	{

		/// <summary>
		/// 颜色ID
		/// </summary>
		[ApiMember(IsRequired = true, Description = "Stock Color ID")]
		[PrimaryKey]
		[DataMember]
		public string AcStockColorID { get; set; }
		/// <summary>
		/// 颜色描述
		/// </summary>
		[ApiMember(IsRequired = true, Description = "Description")]
		[DataMember]
		public string AcStockColorDesc { get; set; }


	}

}
