/*
 * GET and POST shapes for an RFID stock adjustment share the header type but use different detail
 * line types. Both constructors start the detail list empty, so serializing without lines gives an
 * empty list, not null.
 */
using ServiceStack;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel.Types
{
	#region API ACCOUNTING ALPHA - Stock Adjustment API RFID - Simple

	public class StockAdjustmentRFIDGETSimple
	{
		public StockAdjustmentRFIDGETSimple()
		{
			DocumentDetails = new List<AcRFIDCyrivelStockAdjustmentDGETSimple>();
		}

		[DataMember]
		public AcRFIDCyrivelStockAdjustmentMSimple DocumentHeader { get; set; }

		[DataMember]
		public List<AcRFIDCyrivelStockAdjustmentDGETSimple> DocumentDetails { get; set; }
	}

	public class StockAdjustmentRFIDPOSTSimple
	{
		public StockAdjustmentRFIDPOSTSimple()
		{
			DocumentDetails = new List<AcRFIDCyrivelStockAdjustmentDPOSTSimple>();
		}

		[DataMember]
		public AcRFIDCyrivelStockAdjustmentMSimple DocumentHeader { get; set; }

		[DataMember]
		public List<AcRFIDCyrivelStockAdjustmentDPOSTSimple> DocumentDetails { get; set; }
	}

	/// <summary>
	/// Targets only the POST shape. Its constructor adds no rules, so every instance passes
	/// validation.
	/// </summary>
	public class StockAdjustmentRFIDSimpleValidator : AbstractValidator<StockAdjustmentRFIDPOSTSimple>
	{
		public StockAdjustmentRFIDSimpleValidator()
		{
			#region Header

			#endregion

			#region Detail

			#endregion
		}

	}

	#endregion
}
