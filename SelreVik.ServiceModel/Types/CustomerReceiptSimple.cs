/*
 * Defines the customer receipt payload (a header, knock-off detail lines and payment lines) and a
 * sales order payload with currency, plus FluentValidation validators for them. The add validator
 * requires a header, non-empty header IDs and date, caps string lengths, and checks each knock-off
 * line. Payment lines get no rules here. The other two validators register no rules, so every
 * instance passes them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;
using ServiceStack.FluentValidation;

namespace SelreVik.ServiceModel.Types
{
    public class CustomerReceiptSimple
    {
        /// <summary>
        /// Both lists start empty so callers can append lines without null checks. The header is
        /// left null, and the add validator rejects that.
        /// </summary>
        public CustomerReceiptSimple()
		{
			DocumentDetails = new List<AcCusReceiptDSimple>();
			DocumentPaymentDetails = new List<AcCusReceiptPaySimple>();
		}
		[ApiMember(Description = "Customer Receipt Header - Primary Key: AcCusReceiptMID", DataType = "DocumentHeader", IsRequired=true)]
		[DataMember]
		public AcCusReceiptMSimple DocumentHeader { get; set; }

		[ApiMember(Description = "Customer Receipt Knock-Off Details - Primary Key: AcCusReceiptMID, ItemNo, MatchType, MatchDocumentNo. Note: You may get the outstanding list from CustomerOutstandingDocumentListing service.", DataType = "DocumentDetails", IsRequired=true)]
		[DataMember]
		public List<AcCusReceiptDSimple> DocumentDetails { get; set; }

		[ApiMember(Description = "Customer Receipt Payment Details - Primary Key: AcCusReceiptMID, ItemNo, AcBillPaymentMethodID.", DataType = "DocumentKnockOffDetails", IsRequired=true)]
		[DataMember]
		public List<AcCusReceiptPaySimple> DocumentPaymentDetails { get; set; }
	}

	public class CustomerReceiptSimpleValidator : AbstractValidator<CustomerReceiptSimple>
    {
        /// <summary>
        /// With no rules registered, validation through this class always reports success.
        /// </summary>
        public CustomerReceiptSimpleValidator()
        {
		}
	}

	public class CustomerReceiptSimple_Add_Validator : AbstractValidator<CustomerReceiptSimple>
	{
		public CustomerReceiptSimple_Add_Validator()
		{
			RuleFor(f => f.DocumentHeader).NotNull();
			// Wrapping the header rules in this condition keeps them from dereferencing a null
			// header. The NotNull rule above reports that case as a single error instead.
			When(x => x.DocumentHeader != null, () =>
			{
			RuleFor(f => f.DocumentHeader.AcCusReceiptMID).NotEmpty();
			RuleFor(f => f.DocumentHeader.AcCustomerID).NotEmpty();
			RuleFor(f => f.DocumentHeader.AcLocationID).NotEmpty();
			RuleFor(f => f.DocumentHeader.DocumentDate).NotEmpty();

			// Each length rule runs only for a non-null string, because reading Length on null
			// would throw. A null ID is already caught by NotEmpty. For example, a 21-character
			// AcCusReceiptMID fails and a 20-character one passes.
			RuleFor(f => f.DocumentHeader.AcCusReceiptMID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCusReceiptMID != null);
			RuleFor(f => f.DocumentHeader.AcCustomerID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcCustomerID != null);
			RuleFor(f => f.DocumentHeader.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.DocumentHeader.AcLocationID != null);
			RuleFor(f => f.DocumentHeader.RefDocumentNo.Length).LessThanOrEqualTo(50).When(x => x.DocumentHeader.RefDocumentNo != null);
			RuleFor(f => f.DocumentHeader.DocumentRemark.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.DocumentRemark != null);
			RuleFor(f => f.DocumentHeader.ExtraRemark1.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark1 != null);
			RuleFor(f => f.DocumentHeader.ExtraRemark2.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark2 != null);
			RuleFor(f => f.DocumentHeader.ExtraRemark3.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark3 != null);
			RuleFor(f => f.DocumentHeader.ExtraRemark4.Length).LessThanOrEqualTo(100).When(x => x.DocumentHeader.ExtraRemark4 != null);
			});

			// Rules are applied to each detail line on its own. An empty list yields no errors
			// from this block.
			RuleForEach(x => x.DocumentDetails).ChildRules(DocumentDetails =>
			{
				DocumentDetails.RuleFor(x => x.AcCusReceiptMID).NotEmpty();

				DocumentDetails.RuleFor(x => x.AcCusReceiptMID.Length).LessThanOrEqualTo(20).When(x => x.AcCusReceiptMID != null);
				DocumentDetails.RuleFor(x => x.MatchType.Length).LessThanOrEqualTo(20).When(x => x.MatchType != null);
				DocumentDetails.RuleFor(x => x.MatchDocumentNo.Length).LessThanOrEqualTo(20).When(x => x.MatchDocumentNo != null);

			});
		}
	}

	public class CustomerSalesOrderSimple_Currency
	{
		/// <summary>
		/// Only the detail list is pre-created. DocumentHeader stays null until it is assigned.
		/// </summary>
		public CustomerSalesOrderSimple_Currency()
		{
			DocumentDetails = new List<AcCusSalesOrderDSimple_Currency>();
		}
		[DataMember]
		public AcCusSalesOrderMSimple_Currency DocumentHeader { get; set; }

		[DataMember]
		public List<AcCusSalesOrderDSimple_Currency> DocumentDetails { get; set; }
	}

	public class CustomerSalesOrderSimple_Currency_Validator : AbstractValidator<CustomerSalesOrderSimple_Currency>
	{
		/// <summary>
		/// No rules are defined, so any sales order with currency passes this validator.
		/// </summary>
		public CustomerSalesOrderSimple_Currency_Validator()
		{
		}
	}
}
