/*
 * Validator type for StockTakeSimple whose constructor adds no rules, so any instance checked
 * through it yields no errors.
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
	public class StockTakeSimpleValidator : AbstractValidator<StockTakeSimple>
    	{
    		public StockTakeSimpleValidator()
    		{
    	

			
    	}
    }
}
