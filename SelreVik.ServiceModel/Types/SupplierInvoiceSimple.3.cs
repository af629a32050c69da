/*
 * Holds a supplier invoice as one header plus detail lines; the constructor creates the detail
 * list empty so lines can be added without a null check, and the validator has no rules.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types 
{
	public class SupplierInvoiceSimple
	{
		public SupplierInvoiceSimple()
		{
			DocumentDetails = new List<SupplierInvoice.AcSupInvoiceDSimple>();
		}

		[DataMember]
		public SupplierInvoice.AcSupInvoiceMSimple DocumentHeader { get; set; }

		[DataMember]
		public List<SupplierInvoice.AcSupInvoiceDSimple> DocumentDetails { get; set; }
	}

	public class SupplierInvoiceSimpleValidator : AbstractValidator<SupplierInvoiceSimple>
	{
		public SupplierInvoiceSimpleValidator()
		{
		}
	}
}
