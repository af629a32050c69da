/*
 * Declares a FluentValidation validator for CustomerInvoiceSimple_GST_SGP whose constructor
 * registers no rules, so validating any instance through it reports no errors.
 */
using ServiceStack.FluentValidation;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ServiceStack.DataAnnotations;
using SelreVik.ServiceModel;

namespace SelreVik.ServiceModel.Types
{
	public class CustomerInvoiceSimple_GST_SGP_Validator : AbstractValidator<CustomerInvoiceSimple_GST_SGP>
	{
  		/// <summary>
  		/// Class constructor
  		/// </summary>
  		public CustomerInvoiceSimple_GST_SGP_Validator()
  		{
   		}
  	}
}
