using SelreVik.DataModel.Table;
using ServiceStack.FluentValidation;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel.Types
{
    /// <summary>
    /// Customer Invoice that will be exposed to all consumer (API and UI)
    /// </summary>
    [DataContract]
    public class CustomerInvoice
    {
        /// <summary>
        /// Starts with an empty detail list, so a new invoice with no lines has Count 0 rather than
        /// a null list.
        /// </summary>
        public CustomerInvoice()
        {
            this.DocumentDetails = new List<AcCusInvoiceD>();
        }

        /// <summary>
        /// Document Header
        /// </summary>
        [DataMember]
        public AcCusInvoiceM DocumentHeader { get; set; }

        /// <summary>
        /// Document Details
        /// </summary>
        [DataMember]
        public List<AcCusInvoiceD> DocumentDetails { get; set; }
    }

    /// <summary>
    /// Invoice shape built from the simple header and line types.
    /// </summary>
    public class CustomerInvoiceSimple
    {
        /// <summary>
        /// Starts with an empty detail list, so callers can add lines without a null check.
        /// </summary>
        public CustomerInvoiceSimple()
        {
            this.DocumentDetails = new List<AcCusInvoiceDSimple>();
        }

        /// <summary>
        /// Document Header
        /// </summary>        
        [DataMember]
        public AcCusInvoiceMSimple DocumentHeader { get; set; }

        /// <summary>
        /// Document Details
        /// </summary>
        [DataMember]
        public List<AcCusInvoiceDSimple> DocumentDetails { get; set; }
    }

    /// <summary>
    /// Validator for the simple invoice. It defines no rules, so every instance passes.
    /// </summary>
    public class CustomerInvoiceSimpleValidator : AbstractValidator<CustomerInvoiceSimple>
    {
        public CustomerInvoiceSimpleValidator()
        {

        }
    }
}
