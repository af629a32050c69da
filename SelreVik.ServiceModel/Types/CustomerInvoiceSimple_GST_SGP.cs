/*
 * Defines customer invoice shapes made of one header and a list of detail lines, in a plain
 * variant and a currency variant, plus a validator class for the currency variant.
 */
namespace SelreVik.ServiceModel.Types
{
    using SelreVik.ServiceModel.Types.CustomerInvoice;
    using ServiceStack.FluentValidation;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    public class CustomerInvoiceSimple_GST_SGP
    {

        

        #region ' Constructors '
        public CustomerInvoiceSimple_GST_SGP()
        {
            // Starting with an empty list lets callers add detail lines straight away without a
            // null check.
            this.DocumentDetails = new List<AcCusInvoiceDSimple_GST_SGP>();

        }
        #endregion

        #region ' Public Properties '
        [DataMember]
        public AcCusInvoiceMSimple_GST_SGP DocumentHeader { get; set; }

        [DataMember]
        public List<AcCusInvoiceDSimple_GST_SGP> DocumentDetails { get; set; }
        #endregion
    }

    public class CustomerInvoiceSimple_GST_SGP_Currency
    {

       

        #region ' Constructors '
        public CustomerInvoiceSimple_GST_SGP_Currency()
        {
            // The list is created empty here for the same reason as in the plain variant.
            this.DocumentDetails = new List<AcCusInvoiceDSimple_GST_SGP_Currency>();

        }
        #endregion

        #region ' Public Properties '
        [DataMember]
        public AcCusInvoiceMSimple_GST_SGP_Currency DocumentHeader { get; set; }

        [DataMember]
        public List<AcCusInvoiceDSimple_GST_SGP_Currency> DocumentDetails { get; set; }
        #endregion
    }

    public class CustomerInvoiceSimple_GST_SGP_Currency_Validator : AbstractValidator<CustomerInvoiceSimple_GST_SGP_Currency>
    {
        /// <summary>
        /// No rules are registered here, so validating an instance with this class reports no
        /// failures.
        /// </summary>
        public CustomerInvoiceSimple_GST_SGP_Currency_Validator()
        {

        }
    }
}
