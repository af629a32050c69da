/*
 * Holds one currency invoice header with its detail lines as a serializable pair, plus a
 * FluentValidation validator that declares no rules for it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Validators;
using ServiceStack.DataAnnotations;
using SelreVik.ServiceModel.Types.CustomerInvoice;

namespace SelreVik.ServiceModel.Types
{
	public class CustomerInvoiceSimple_Currency
	{
        public CustomerInvoiceSimple_Currency()
        {
            // Starting with an empty list lets callers add detail lines right after construction
            // without a null check, while DocumentHeader stays null until assigned.
            DocumentDetails = new List<AcCusInvoiceDSimple_Currency>();
        }

        #region Properties

        [DataMember]
        public AcCusInvoiceMSimple_Currency DocumentHeader { get; set; }

        [DataMember]
        public List<AcCusInvoiceDSimple_Currency> DocumentDetails { get; set; }

        #endregion Properties
	}

    public class CustomerInvoiceSimple_Currency_Validator : AbstractValidator<CustomerInvoiceSimple_Currency>
    {
        /// <summary>
        /// No rules are registered here, so neither the header nor the detail lines are checked.
        /// </summary>
        public CustomerInvoiceSimple_Currency_Validator()
        {

        }
    }
}
