/*
 * Defines the currency variant of the supplier refund note request: one header plus lists of
 * detail lines and payment lines, built from the currency variants of the header, detail and
 * payment types.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel.Types.SupplierRefundNote;

namespace SelreVik.ServiceModel.Types
{
    public class SupplierRefundNoteSimple_Currency
    {
        /// <summary>
        /// Both lists start empty, so they are never null on a newly built note.
        /// </summary>
        public SupplierRefundNoteSimple_Currency()
        {
            DocumentDetails = new List<AcSupRefundNoteDSimple_Currency>();
            DocumentPaymentDetails = new List<AcSupRefundNotePaySimple_Currency>();
        }

        [DataMember]
        public AcSupRefundNoteMSimple_Currency DocumentHeader { get; set; }

        [DataMember]
        public List<AcSupRefundNoteDSimple_Currency> DocumentDetails { get; set; }

        [ApiMember(Description = "Supplier Refund Note Payment Details - Primary Key: AcSupRefundNoteMID, ItemNo." +
            "Check out BillPaymentMethods service for list of available AcBillPaymentMethodID.", DataType = "DocumentPaymentDetails", IsRequired = true)]
        [DataMember]
        public List<AcSupRefundNotePaySimple_Currency> DocumentPaymentDetails { get; set; }
    }

    /// <summary>
    /// The constructor adds no rules, so any note of this shape passes this validator.
    /// </summary>
    public class SupplierRefundNoteSimple_Currency_Validator : AbstractValidator<SupplierRefundNoteSimple_Currency>
    {
        public SupplierRefundNoteSimple_Currency_Validator()
        {
            // Empty
        }

    }
}
