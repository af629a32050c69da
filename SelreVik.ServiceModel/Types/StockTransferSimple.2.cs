/*
 * Carries one stock transfer as a header plus its list of detail lines, both marked DataMember for
 * serialization.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.ComponentModel.DataAnnotations;
using ServiceStack;
using ServiceStack.DataAnnotations;
using ServiceStack.Validation;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;
using ServiceStack.Text;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
	public class StockTransferSimple 
	{
		public StockTransferSimple()
		{
			// Starting with an empty list lets callers append details without a null check.
			DocumentDetails = new List<AcStockTransferDSimple>();
		}
		
		[DataMember]
		public AcStockTransferMSimple DocumentHeader { get; set; }
		
		[DataMember]
		public List<AcStockTransferDSimple> DocumentDetails { get; set; }
	}
}
