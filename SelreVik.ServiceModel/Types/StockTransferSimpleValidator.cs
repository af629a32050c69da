/*
 * Declares the validator type for StockTransferSimple but registers no rules in its constructor,
 * so every instance it checks passes.
 */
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
	public class StockTransferSimpleValidator : AbstractValidator<StockTransferSimple>
    	{
    		public StockTransferSimpleValidator()
    		{
    	

			
    	}
    }
}
