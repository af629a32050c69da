/*
 * Holds one stock take as a header plus its detail lines, both marked DataMember for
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
	public class StockTakeSimple 
	{
		public StockTakeSimple()
		{
			// Starting with an empty list lets callers append details without a null check.
			DocumentDetails = new List<AcStockTakeDSimple>();
		}
		
		[DataMember]
		public AcStockTakeMSimple DocumentHeader { get; set; }
		
		[DataMember]
		public List<AcStockTakeDSimple> DocumentDetails { get; set; }
	}
}
