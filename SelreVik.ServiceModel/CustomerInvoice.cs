/*
 * Invoice message made of one header record and a list of detail lines, both exposed as data
 * members so they serialize together.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using ServiceStack;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel.Types.CustomerInvoice;

namespace SelreVik.ServiceModel
{
    [DataContract]
    public class CustomerInvoice
	{
        public CustomerInvoice()
        {
            // Starts with an empty detail list, so callers can add lines without a null check.
            DocumentDetails = new List<AcCusInvoiceD>();
        }

        [DataMember]
        public AcCusInvoiceM DocumentHeader { get; set; }

        [DataMember]
        public List<AcCusInvoiceD> DocumentDetails { get; set; }
    }
}
