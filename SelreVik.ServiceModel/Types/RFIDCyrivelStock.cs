/*
 * Wraps one AcRFIDCyrivelStockCompany record as DocumentHeader, with no detail lines.
 */
using ServiceStack;
using System.Runtime.Serialization;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel.Types
{
	public class RFIDCyrivelStock
	{
		#region ORDER MASTER

		[DataMember]
		public AcRFIDCyrivelStockCompany DocumentHeader { get; set; }

		#endregion ORDER MASTER
	}
}
