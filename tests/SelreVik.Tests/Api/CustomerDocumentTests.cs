using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using ServiceStack;
using ServiceStack.Text;
using Xunit;
using Xunit.Abstractions;

namespace SelreVik.Tests.Api
{
    /// <summary>Customer documents (jobs B.CINV, B.CSO, B.CQUO, B.CDO, B.CCS, B.CCN, B.CDN, B.CRCP, B.CRN) through HTTP.</summary>
    [Collection("Program")]
    public class CustomerDocumentTests
    {
        private static int FSeq;
        private static readonly string FRun = new Random().Next(0x10000, 0xFFFFF).ToString("X5");
        private readonly HttpClient FClient;
        private readonly ITestOutputHelper FOut;

        public CustomerDocumentTests(ProgramFixture program, ITestOutputHelper output)
        {
            FClient = program.Client();
            FOut = output;
        }

        private static string NewNo(string prefix) => prefix + FRun + (++FSeq).ToString("D3");

        // Two lines on the seeded stocks: 2 x 50.00 = 100.00, and 3 x 18.00 = 54.00 less 4.00 discount = 50.00.
        private static List<Dictionary<string, object>> Lines(string key, string no, Dictionary<string, object> extra = null)
        {
            var lines = new List<Dictionary<string, object>>
            {
                new Dictionary<string, object> { { "ItemNo", 1 }, { "AcStockID", "STK0001" }, { "AcStockUOMID", "UNIT" }, { "ItemUnitPrice", 50m }, { "ItemQuantity", 2m }, { "ItemGrossTotal", 100m }, { "ItemDiscountAmount", 0m }, { "ItemTotalPrice", 100m } },
                new Dictionary<string, object> { { "ItemNo", 2 }, { "AcStockID", "STK0002" }, { "AcStockUOMID", "UNIT" }, { "ItemUnitPrice", 18m }, { "ItemQuantity", 3m }, { "ItemGrossTotal", 54m }, { "ItemDiscountAmount", 4m }, { "ItemTotalPrice", 50m } },
            };
            foreach (var line in lines)
            {
                line[key] = no;
                line["ItemRemark1"] = "Line " + line["ItemNo"];
                foreach (var e in extra ?? new Dictionary<string, object>()) line[e.Key] = e.Value;
            }
            return lines;
        }

        // Singapore GST at 9% on top of the line totals (SR is the seeded standard-rated supply code).
        private static List<Dictionary<string, object>> Gst(List<Dictionary<string, object>> lines)
        {
            foreach (var line in lines)
            {
                decimal total = (decimal)line["ItemTotalPrice"], gross = (decimal)line["ItemGrossTotal"], discount = (decimal)line["ItemDiscountAmount"], price = (decimal)line["ItemUnitPrice"], tax = Math.Round(total * 0.09m, 2);
                var gst = new Dictionary<string, object> { { "AcTaxID", "SR" }, { "ItemGSTPercent", 9m }, { "ItemIsGSTInclusive", "N" }, { "ItemGSTAmount", tax }, { "ItemUnitPriceInput", price },
                    { "ItemUnitPriceWithoutGST", price }, { "ItemUnitPriceWithGST", Math.Round(price * 1.09m, 2) }, { "ItemGrossTotalWithoutGST", gross }, { "ItemGrossTotalWithGST", Math.Round(gross * 1.09m, 2) },
                    { "ItemDiscountAmountWithoutGST", discount }, { "ItemDiscountAmountWithGST", Math.Round(discount * 1.09m, 2) }, { "ItemTotalPriceWithoutGST", total }, { "ItemTotalPriceWithGST", total + tax } };
                foreach (var e in gst) line[e.Key] = e.Value;
            }
            return lines;
        }

        private static Dictionary<string, object> Header(string key, string no, Dictionary<string, object> extra = null)
        {
            var header = new Dictionary<string, object> { { key, no }, { "AcCustomerID", "300-C0001" }, { "AcLocationID", "HQ" }, { "DocumentDate", DateTime.Today }, { "DocumentNetAmount", 150m }, { "DocumentFinalAmount", 150m },
                { "DeliveryDate", DateTime.Today }, { "AcCurrencyID", "MYR" }, { "CurrencyRate", 1m }, { "AcSalesmanID", "S01" }, { "IsEnableGST", "N" },
                { "DocumentTime", DateTime.Now }, { "AcTerminalID", "T01" }, { "AcPersonalID", "CASHIER1" }, { "DocumentReason", "Returned goods" } };
            foreach (var e in extra ?? new Dictionary<string, object>()) header[e.Key] = e.Value;
            return header;
        }

        private static Dictionary<string, object> Doc(string wrapper, Dictionary<string, object> header, object details, object payments = null)
        {
            var doc = new Dictionary<string, object> { { "DocumentHeader", header }, { "DocumentDetails", details } };
            if (payments != null) doc["DocumentPaymentDetails"] = payments;
            if (wrapper == "CustomerCreditNote") doc["DocumentKnockOffDetails"] = new object[0];
            return new Dictionary<string, object> { { wrapper, doc } };
        }

        private JsonObject Send(HttpMethod method, string path, object body = null)
        {
            var response = ProgramFixture.Send(FClient, method, path, body);
            var text = response.Content.ReadAsStringAsync().Result;
            FOut.WriteLine(method + " " + path + " -> " + (int)response.StatusCode + " " + text);
            var json = JsonObject.Parse(text);
            json["Status"] = ((int)response.StatusCode).ToString();
            return json;
        }

        // The stored document of a create/re-create answer: inside Data where the service answers with its envelope.
        private static JsonObject Stored(JsonObject body, string wrapper)
        {
            Assert.Equal("200", body["Status"]);
            return (body.ContainsKey("Data") ? body.Object("Data") : body).Object(wrapper);
        }

        private static object Scalar(string sql, params object[] args)
        {
            using (var db = new SqlConnection(ConfigurationManager.ConnectionStrings["GalsaRo"].ConnectionString))
            {
                db.Open();
                var cmd = db.CreateCommand();
                cmd.CommandText = sql;
                for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("@p" + i, args[i]);
                return cmd.ExecuteScalar();
            }
        }

        private static int Count(string table, string key, string no) => Convert.ToInt32(Scalar("SELECT COUNT(*) FROM " + table + " WHERE " + key + " = @p0", no));

        // Request body of a create job: the seeded customer, location and stocks; invoice-based documents get a fresh invoice.
        private Dictionary<string, object> Payload(string path, string wrapper, string key, string no)
        {
            var gst = path.Contains("GST");
            var header = Header(key, no, gst ? new Dictionary<string, object> { { "IsEnableGST", "Y" } } : null);
            object payments = null;
            if (wrapper == "CustomerDebitNote" || wrapper == "CustomerRefundNote") header["AcCusInvoiceMID"] = NewInvoice();
            if (wrapper == "CustomerRefundNote") payments = new[] { new Dictionary<string, object> { { key, no }, { "ItemNo", 1 }, { "AcBillPaymentMethodID", "CASH" }, { "ItemCurrencyPaymentAmount", 150m } } };
            if (wrapper == "CustomerCashSale")
            {
                header["AmountNet"] = 150m;
                payments = new[] { new Dictionary<string, object> { { key, no }, { "ItemNo", "1" }, { "AcPaymentCode", "CASH" }, { "PaymentType", "CASH" }, { "Amount", 150m } } };
            }
            var body = Doc(wrapper, header, gst ? Gst(Lines(key, no)) : Lines(key, no), payments);
            if (wrapper == "CustomerCreditNote") ((Dictionary<string, object>)body[wrapper])["DocumentKnockOffDetails"] = new object[0];
            return body;
        }

        private string NewInvoice()
        {
            var no = NewNo("IV");
            Stored(Send(HttpMethod.Post, "CustomerInvoices/simple", Payload("CustomerInvoices/simple", "CustomerInvoice", "AcCusInvoiceMID", no)), "CustomerInvoice");
            return no;
        }

        public static IEnumerable<object[]> Creates() => new[]
        {
            new object[] { "CustomerInvoices/simple", "CustomerInvoice", "AcCusInvoiceMID", "AcCusInvoiceM", "AcCusInvoiceD", "DocumentFinalAmount", 150.0 },
            new object[] { "CustomerInvoices/Currency/simple", "CustomerInvoice", "AcCusInvoiceMID", "AcCusInvoiceM", "AcCusInvoiceD", "DocumentFinalAmount", 150.0 },
            new object[] { "CustomerInvoices/GST/SGP/simple", "CustomerInvoice", "AcCusInvoiceMID", "AcCusInvoiceM", "AcCusInvoiceD", "DocumentFinalAmount", 163.5 },
            new object[] { "CustomerInvoices/GST/SGP/Currency/simple", "CustomerInvoice", "AcCusInvoiceMID", "AcCusInvoiceM", "AcCusInvoiceD", "DocumentFinalAmount", 163.5 },
            new object[] { "CustomerSalesOrders/simple", "CustomerSalesOrder", "AcCusSalesOrderMID", "AcCusSalesOrderM", "AcCusSalesOrderD", "DocumentFinalAmount", 150.0 },
            new object[] { "CustomerSalesOrders/Currency/simple", "CustomerSalesOrder", "AcCusSalesOrderMID", "AcCusSalesOrderM", "AcCusSalesOrderD", "DocumentFinalAmount", 150.0 },
            new object[] { "CustomerSalesOrders/GST/SGP/simple", "CustomerSalesOrder", "AcCusSalesOrderMID", "AcCusSalesOrderM", "AcCusSalesOrderD", "DocumentFinalAmount", 163.5 },
            new object[] { "CustomerSalesOrders/GST/SGP/Currency/simple", "CustomerSalesOrder", "AcCusSalesOrderMID", "AcCusSalesOrderM", "AcCusSalesOrderD", "DocumentFinalAmount", 163.5 },
            new object[] { "CustomerQuotations/simple", "CustomerQuotation", "AcCusQuotationMID", "AcCusQuotationM", "AcCusQuotationD", "DocumentFinalAmount", 150.0 },
            new object[] { "CustomerDeliveryOrders/simple", "CustomerDeliveryOrder", "AcCusDeliveryOrderMID", "AcCusDeliveryOrderM", "AcCusDeliveryOrderD", "DocumentFinalAmount", 150.0 },
            new object[] { "CustomerCashSales/simple", "CustomerCashSale", "DocumentNo", "AcCSM", "AcCSD", "AmountNet", 150.0 },
            new object[] { "CustomerCreditNotes/simple", "CustomerCreditNote", "AcCusCreditNoteMID", "AcCusCreditNoteM", "AcCusCreditNoteD", "DocumentFinalAmount", 150.0 },
            new object[] { "CustomerDebitNotes/simple", "CustomerDebitNote", "AcCusDebitNoteMID", "AcCusDebitNoteM", "AcCusDebitNoteD", "DocumentFinalAmount", 150.0 },
            new object[] { "CustomerRefundNotes/simple", "CustomerRefundNote", "AcCusRefundNoteMID", "AcCusRefundNoteM", "AcCusRefundNoteD", "DocumentFinalAmount", 150.0 },
        };

        [Theory]
        [MemberData(nameof(Creates))]
        public void Create_saves_and_answers_the_stored_document(string path, string wrapper, string key, string headerTable, string detailTable, string totalColumn, double total)
        {
            var no = NewNo("T");
            var stored = Stored(Send(HttpMethod.Post, path, Payload(path, wrapper, key, no)), wrapper);
            Assert.Equal(no, stored.Object("DocumentHeader")[key]);
            Assert.Equal((decimal)total, stored.Object("DocumentHeader").Get<decimal>(totalColumn));
            Assert.Equal(new[] { 1, 2 }, stored.ArrayObjects("DocumentDetails").Select(d => d.Get<int>("ItemNo")).OrderBy(i => i));
            Assert.Equal((decimal)total, Convert.ToDecimal(Scalar("SELECT " + totalColumn + " FROM " + headerTable + " WHERE " + key + " = @p0", no)));
            Assert.Equal(2, Count(detailTable, key, no));
        }
    }
}
