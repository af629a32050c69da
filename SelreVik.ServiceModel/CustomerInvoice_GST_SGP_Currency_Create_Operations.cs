/*
 * Defines a POST request that carries one GST/SGP currency customer invoice, and the response that
 * returns it. IReturn declares the reply as ApiResponse wrapping the response type, not the bare
 * response type. The response constructor creates an empty invoice, so CustomerInvoice is non-null
 * until it is reassigned.
 */
using ServiceStack;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
	[Api("Customer Invoice API")]
	[Tag("Customer Module - Transaction (GST/SGP)")]
	[Route("/CustomerInvoices/GST/SGP/Currency/simple", Verbs = "POST", Summary = "Create a record for Customer Invoice (GST/SGP)", Notes = "AcCusInvoiceMID is a primary key")]
	public class CreateCustomerInvoiceSimple_GST_SGP_Currency : IReturn<ApiResponse<CreateCustomerInvoiceSimple_GST_SGP_Currency_Response>>
	{
		/// <summary>
		/// The whole invoice arrives in the request body. The route has no path parameters.
		/// </summary>
		public CustomerInvoiceSimple_GST_SGP_Currency CustomerInvoice { get; set; }
	}

	public class CreateCustomerInvoiceSimple_GST_SGP_Currency_Response
	{
		public CreateCustomerInvoiceSimple_GST_SGP_Currency_Response()
		{
			this.CustomerInvoice = new CustomerInvoiceSimple_GST_SGP_Currency();
		}

		[DataMember]
		public CustomerInvoiceSimple_GST_SGP_Currency CustomerInvoice { get; set; }
	}
}
