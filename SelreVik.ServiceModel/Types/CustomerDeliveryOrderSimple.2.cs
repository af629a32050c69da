/*
 * Holds a simplified delivery order as a header plus detail lines, with the list started empty. It
 * also declares a FluentValidation validator for that type.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack.FluentValidation;


namespace SelreVik.ServiceModel.Types
{
    public class CustomerDeliveryOrderSimple
    {
	  public CustomerDeliveryOrderSimple()
	  {
		DocumentDetails = new List<AcCusDeliveryOrderDSimple>();
	  }
	  [DataMember]
	  public AcCusDeliveryOrderMSimple DocumentHeader { get; set; }

	  [DataMember]
	  public List<AcCusDeliveryOrderDSimple> DocumentDetails { get; set; }
    }

    /// <summary>
    /// The constructor adds no rules, so validating any instance produces no errors.
    /// </summary>
    public class CustomerDeliveryOrderSimpleValidator : AbstractValidator<CustomerDeliveryOrderSimple>
    {
	  public CustomerDeliveryOrderSimpleValidator()
	  {
	  }
    }
}
