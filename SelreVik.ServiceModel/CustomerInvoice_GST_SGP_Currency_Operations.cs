/*
 * Defines a GET request for GST/SGP currency customer invoices, reachable three ways: all records,
 * by page, or by document number. The {Page} and {AcCusInvoiceMID} path segments bind to the
 * matching properties, so each is null on the routes that do not include it. The reply is declared
 * as ApiResponse wrapping the response. The response starts with an empty Invoices list rather
 * than null.
 */
using ServiceStack;
using System.Collections.Generic;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
	[Api("Customer Invoice API")]
	[Tag("Customer Module - Transaction (GST/SGP)")]
	[Route("/CustomerInvoices/GST/SGP/Currency/simple", "GET")]
	[Route("/CustomerInvoices/GST/SGP/Currency/simple/page/{Page}", "GET", Summary = "Get records by given a page number", Notes = "Each page consists of 20 records")]
	[Route("/CustomerInvoices/GST/SGP/Currency/simple/Invoice/{AcCusInvoiceMID}", "GET", Summary = "Get a record by given a Document Number", Notes = "Header and Detail record would be return if found.")]
	public class CustomerInvoicesSimple_GST_SGP_Currency : IReturn<ApiResponse<CustomerInvoicesSimple_GST_SGP_Currency_Response>>
	{
		/// <summary>
		/// This is null on the plain and by-document routes. The route Notes give 20 records per
		/// page.
		/// </summary>
		public int? Page { get; set; }
		public string AcCusInvoiceMID { get; set; }
	}

	public class CustomerInvoicesSimple_GST_SGP_Currency_Response
	{
		public CustomerInvoicesSimple_GST_SGP_Currency_Response()
		{
			this.Invoices = new List<CustomerInvoiceSimple_GST_SGP_Currency>();
		}
		public List<CustomerInvoiceSimple_GST_SGP_Currency> Invoices { get; set; }
	}
}
