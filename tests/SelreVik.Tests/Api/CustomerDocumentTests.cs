/*
 * Drives the customer-document routes of the running program over HTTP and checks both the JSON
 * answer and the rows written, read back directly through the "GalsaRo" connection string.
 * Requests are built from one two-line document worth 150.00: Lines and Gst make the details,
 * Header the header, Doc wraps them under the document's name, and Payload adds what each document
 * type needs. Send turns every answer into a JsonObject that also carries the HTTP status as a
 * "Status" string; Stored asserts 200 and unwraps the stored document; Scalar and Count read the
 * tables. All tests share one database, so each one makes fresh numbers with NewNo and asserts
 * only about its own rows, except the listing tests, which size their pages from the current row
 * counts.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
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
        /// <summary>
        /// Counter shared by every test of the class; NewNo pre-increments it, so the first number
        /// of a run ends in "001".
        /// </summary>
        private static int FSeq;
        /// <summary>
        /// Random.Next(0x10000, 0xFFFFF) gives a value from 65536 to 1048574, which "X5" always
        /// writes as exactly five hex digits, so numbers from separate runs against the same
        /// database differ in this part.
        /// </summary>
        private static readonly string FRun = new Random().Next(0x10000, 0xFFFFF).ToString("X5");
        private readonly HttpClient FClient;
        private readonly ITestOutputHelper FOut;

        /// <summary>
        /// The fixture comes from the "Program" collection; xUnit runs tests of one collection one
        /// after another, and the static counter relies on that.
        /// </summary>
        public CustomerDocumentTests(ProgramFixture program, ITestOutputHelper output)
        {
            FClient = program.Client();
            FOut = output;
        }

        /// <summary>
        /// Prefix, run part, then at least three sequence digits: with FRun "3C0A1" and FSeq at 4,
        /// NewNo("IV") gives "IV3C0A1005".
        /// </summary>
        private static string NewNo(string prefix) => prefix + FRun + (++FSeq).ToString("D3");

        // Two lines on the seeded stocks: 2 x 50.00 = 100.00, and 3 x 18.00 = 54.00 less 4.00 discount = 50.00.
        private static List<Dictionary<string, object>> Lines(string key, string no, Dictionary<string, object> extra = null)
        {
            var lines = new List<Dictionary<string, object>>
            {
                new Dictionary<string, object> { { "ItemNo", 1 }, { "AcStockID", "STK0001" }, { "AcStockUOMID", "UNIT" }, { "ItemUnitPrice", 50m }, { "ItemQuantity", 2m }, { "ItemGrossTotal", 100m }, { "ItemDiscountAmount", 0m }, { "ItemTotalPrice", 100m } },
                new Dictionary<string, object> { { "ItemNo", 2 }, { "AcStockID", "STK0002" }, { "AcStockUOMID", "UNIT" }, { "ItemUnitPrice", 18m }, { "ItemQuantity", 3m }, { "ItemGrossTotal", 54m }, { "ItemDiscountAmount", 4m }, { "ItemTotalPrice", 50m } },
            };
            // Each line carries the document number under the given key, because the detail rows
            // are stored and counted by that column.
            foreach (var line in lines)
            {
                line[key] = no;
                line["ItemRemark1"] = "Line " + line["ItemNo"];
                // Extra values are applied last, so they can override any seeded column, e.g. the
                // company and dates of the deprecated invoice.
                foreach (var e in extra ?? new Dictionary<string, object>()) line[e.Key] = e.Value;
            }
            return lines;
        }

        // Singapore GST at 9% on top of the line totals (SR is the seeded standard-rated supply code).
        private static List<Dictionary<string, object>> Gst(List<Dictionary<string, object>> lines)
        {
            // Changes each line in place and returns the same list; ReCreate_replaces_the_document
            // calls it again after changing quantities so the tax columns follow the new totals.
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
            // Net and final amounts are 150.00, the sum of the two lines; currency MYR at rate 1
            // keeps local amounts equal to document amounts unless a test changes the rate.
            var header = new Dictionary<string, object> { { key, no }, { "AcCustomerID", "300-C0001" }, { "AcLocationID", "HQ" }, { "DocumentDate", DateTime.Today }, { "DocumentNetAmount", 150m }, { "DocumentFinalAmount", 150m },
                { "DeliveryDate", DateTime.Today }, { "AcCurrencyID", "MYR" }, { "CurrencyRate", 1m }, { "AcSalesmanID", "S01" }, { "IsEnableGST", "N" },
                { "DocumentTime", DateTime.Now }, { "AcTerminalID", "T01" }, { "AcPersonalID", "CASHIER1" }, { "DocumentReason", "Returned goods" } };
            // Fills ExtraRemark1 to ExtraRemark4 with "Remark 1" to "Remark 4", which the create
            // test reads back joined by '|'.
            for (int i = 1; i <= 4; i++) header["ExtraRemark" + i] = "Remark " + i;
            // As in Lines, extra header values are applied last and win over the defaults, e.g.
            // IsEnableGST "Y" for GST routes.
            foreach (var e in extra ?? new Dictionary<string, object>()) header[e.Key] = e.Value;
            return header;
        }

        /// <summary>
        /// Builds { wrapper: { DocumentHeader, DocumentDetails, ... } }; details and payments are
        /// object so arrays and lists both fit.
        /// </summary>
        private static Dictionary<string, object> Doc(string wrapper, Dictionary<string, object> header, object details, object payments = null)
        {
            var doc = new Dictionary<string, object> { { "DocumentHeader", header }, { "DocumentDetails", details } };
            // The payment list is left out entirely when none is given, not sent as null.
            if (payments != null) doc["DocumentPaymentDetails"] = payments;
            // Every credit note gets an empty knock-off list by default;
            // Credit_note_without_knock_offs_is_saved removes it again to cover the case where the
            // list is missing.
            if (wrapper == "CustomerCreditNote") doc["DocumentKnockOffDetails"] = new object[0];
            return new Dictionary<string, object> { { wrapper, doc } };
        }

        /// <summary>
        /// Every request goes through here, so the test output shows each call with its status and
        /// up to 600 characters of the answer.
        /// </summary>
        private JsonObject Send(HttpMethod method, string path, object body = null)
        {
            var response = ProgramFixture.Send(FClient, method, path, body);
            // Blocks on the async read with .Result; the test methods are synchronous.
            var text = response.Content.ReadAsStringAsync().Result;
            FOut.WriteLine(method + " " + path + " -> " + (int)response.StatusCode + " " + (text.Length > 600 ? text.Substring(0, 600) : text));
            // An answer that is not a JSON object (an empty body or an array) becomes an empty
            // object, so callers can still read Status and call ToJson.
            var json = text.StartsWith("{") ? JsonObject.Parse(text) : new JsonObject();
            // The numeric status is stored as text, e.g. "400", and replaces any Status field the
            // answer itself had; tests compare it with string literals.
            json["Status"] = ((int)response.StatusCode).ToString();
            return json;
        }

        // The stored document of a create/re-create answer: inside Data where the service answers with its envelope.
        private static JsonObject Stored(JsonObject body, string wrapper)
        {
            // Any create or re-create that does not answer 200 fails the test here, before the
            // document is unwrapped.
            Assert.Equal("200", body["Status"]);
            // With the envelope the document sits under Data.wrapper, otherwise directly under
            // wrapper; Object then returns that document with its header and detail arrays.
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
                // ExecuteScalar gives the first column of the first row, null when there is no row
                // and DBNull for a NULL value; the empty-detail test depends on the null.
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>
        /// Table and key column are joined into the SQL text and only the number is a parameter;
        /// the result is 0 when no row matches.
        /// </summary>
        private static int Count(string table, string key, string no) => Convert.ToInt32(Scalar("SELECT COUNT(*) FROM " + table + " WHERE " + key + " = @p0", no));

        // Request body of a create job: the seeded customer, location and stocks; invoice-based documents get a fresh invoice.
        private Dictionary<string, object> Payload(string path, string wrapper, string key, string no)
        {
            // Routes with "GST" in the path get IsEnableGST "Y" and taxed lines, which makes their
            // expected total 163.50 instead of 150.00.
            var gst = path.Contains("GST");
            var header = Header(key, no, gst ? new Dictionary<string, object> { { "IsEnableGST", "Y" } } : null);
            object payments = null;
            // Debit and refund notes refer to an invoice, so one is created first under its own
            // number; that invoice does not touch the counts of the note's tables.
            if (wrapper == "CustomerDebitNote" || wrapper == "CustomerRefundNote") header["AcCusInvoiceMID"] = NewInvoice();
            // A refund note's payment of 150.00 cash matches its 150.00 total; with no lines that
            // tally fails, as Create_with_an_empty_detail_list expects.
            if (wrapper == "CustomerRefundNote") payments = new[] { new Dictionary<string, object> { { key, no }, { "ItemNo", 1 }, { "AcBillPaymentMethodID", "CASH" }, { "ItemCurrencyPaymentAmount", 150m } } };
            // Cash sales use other columns: the bill goes in AmountNet, and a payment names
            // AcPaymentCode, PaymentType and Amount, with ItemNo sent as the string "1".
            if (wrapper == "CustomerCashSale")
            {
                header["AmountNet"] = 150m;
                payments = new[] { new Dictionary<string, object> { { key, no }, { "ItemNo", "1" }, { "AcPaymentCode", "CASH" }, { "PaymentType", "CASH" }, { "Amount", 150m } } };
            }
            // GST routes get taxed lines, the rest the plain ones; a fresh list is built on every
            // call, so callers may change it freely.
            return Doc(wrapper, header, gst ? Gst(Lines(key, no)) : Lines(key, no), payments);
        }

        private string NewInvoice()
        {
            // Posts a plain 150.00 invoice and fails the test unless it is stored; the number is
            // returned for notes and receipts to match.
            var no = NewNo("IV");
            Stored(Send(HttpMethod.Post, "CustomerInvoices/simple", Payload("CustomerInvoices/simple", "CustomerInvoice", "AcCusInvoiceMID", no)), "CustomerInvoice");
            return no;
        }

        /// <summary>
        /// Each row: route, wrapper name, number column, header table, detail table, total column
        /// and expected total (163.5 on GST routes). Cash sales key on DocumentNo in AcCSM/AcCSD
        /// and total in AmountNet.
        /// </summary>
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

        // Every create job: validated, saved (header with its four extra remarks, and both lines), posted, and answered with the
        // stored document and its totals.
        [Theory]
        [MemberData(nameof(Creates))]
        public void Create_saves_and_answers_the_stored_document(string path, string wrapper, string key, string headerTable, string detailTable, string totalColumn, double total)
        {
            // "T" numbers are used only here, so the stored rows belong to this one case.
            var no = NewNo("T");
            var stored = Stored(Send(HttpMethod.Post, path, Payload(path, wrapper, key, no)), wrapper);
            Assert.Equal(no, stored.Object("DocumentHeader")[key]);
            Assert.Equal((decimal)total, stored.Object("DocumentHeader").Get<decimal>(totalColumn));
            // Line numbers are sorted before comparing, so the answer may list the lines in any
            // order.
            Assert.Equal(new[] { 1, 2 }, stored.ArrayObjects("DocumentDetails").Select(d => d.Get<int>("ItemNo")).OrderBy(i => i));
            // The same total is read from the header table itself, to check what was written as
            // well as what was answered.
            Assert.Equal((decimal)total, Convert.ToDecimal(Scalar("SELECT " + totalColumn + " FROM " + headerTable + " WHERE " + key + " = @p0", no)));
            Assert.Equal(2, Count(detailTable, key, no));
            // The extra remarks are read back for every header table except the cash sale's AcCSM.
            if (headerTable != "AcCSM")
                Assert.Equal("Remark 1|Remark 2|Remark 3|Remark 4", Scalar("SELECT ExtraRemark1 || '|' || ExtraRemark2 || '|' || ExtraRemark3 || '|' || ExtraRemark4 FROM " + headerTable + " WHERE " + key + " = @p0", no));
        }

        // A note sent in the Ready to Submit flow keeps that flow's document tax type (06).
        [Theory]
        [InlineData("CustomerCreditNotes/simple", "CustomerCreditNote", "AcCusCreditNoteMID", "AcCusCreditNoteM")]
        [InlineData("CustomerDebitNotes/simple", "CustomerDebitNote", "AcCusDebitNoteMID", "AcCusDebitNoteM")]
        [InlineData("CustomerRefundNotes/simple", "CustomerRefundNote", "AcCusRefundNoteMID", "AcCusRefundNoteM")]
        public void Note_keeps_the_document_tax_type_of_its_e_invoice_flow(string path, string wrapper, string key, string headerTable)
        {
            var no = NewNo("ET");
            // The flow name is set on the header after Payload has built it; the answer must be
            // 200, and the table must hold the flow with the tax type "06", joined as "Ready to
            // Submit 06".
            var body = Payload(path, wrapper, key, no);
            ((Dictionary<string, object>)((Dictionary<string, object>)body[wrapper])["DocumentHeader"])["AcEInvoiceDocumentFlowID"] = "Ready to Submit";
            Stored(Send(HttpMethod.Post, path, body), wrapper);
            Assert.Equal("Ready to Submit 06", Scalar("SELECT AcEInvoiceDocumentFlowID || ' ' || AcEInvoiceItemTaxTypeID_Document FROM " + headerTable + " WHERE " + key + " = @p0", no));
        }

        // A delivery order, sales order or quotation line stores its discount (4.00) as the discount with and without tax,
        // and the local net amount is the net amount of the lines even when the header's net amount is not sent.
        [Theory]
        [InlineData("CustomerDeliveryOrders/simple", "CustomerDeliveryOrder", "AcCusDeliveryOrderMID", "AcCusDeliveryOrder")]
        [InlineData("CustomerSalesOrders/simple", "CustomerSalesOrder", "AcCusSalesOrderMID", "AcCusSalesOrder")]
        [InlineData("CustomerQuotations/simple", "CustomerQuotation", "AcCusQuotationMID", "AcCusQuotation")]
        public void Order_stores_the_line_discount_and_the_local_net_amount(string path, string wrapper, string key, string table)
        {
            var no = NewNo("DD");
            // The header's net amount is removed after Payload, so the expected local net of
            // 150.00 can only come from the lines (100.00 + 50.00).
            var body = Payload(path, wrapper, key, no);
            ((Dictionary<string, object>)((Dictionary<string, object>)body[wrapper])["DocumentHeader"]).Remove("DocumentNetAmount");
            Stored(Send(HttpMethod.Post, path, body), wrapper);
            Assert.Equal("4 4", Scalar("SELECT CAST(ItemDiscountAmountWithGST AS TEXT) || ' ' || CAST(ItemDiscountAmountWithoutGST AS TEXT) FROM " + table + "D WHERE " + key + " = @p0 AND ItemNo = 2", no));
            Assert.Equal(150m, Convert.ToDecimal(Scalar("SELECT DocumentLocalNetAmount FROM " + table + "M WHERE " + key + " = @p0", no)));
        }

        /// <summary>
        /// Crosses the 14 create rows with three kinds of fault, giving 42 cases; each case keeps
        /// the first five columns of its row and adds the kind.
        /// </summary>
        public static IEnumerable<object[]> Rejections() => Creates().SelectMany(c => new[] { "duplicate", "customer", "stock" }.Select(k => new[] { c[0], c[1], c[2], c[3], c[4], k }));

        // A duplicate number, an unknown customer or an unknown stock: the service's own validation error, nothing (more) written.
        [Theory]
        [MemberData(nameof(Rejections))]
        public void Create_rejects_a_duplicate_number_an_unknown_customer_or_stock(string path, string wrapper, string key, string headerTable, string detailTable, string kind)
        {
            var no = NewNo("R");
            var body = Payload(path, wrapper, key, no);
            var doc = (Dictionary<string, object>)body[wrapper];
            // For "duplicate" the same body is posted once first and must be stored; the second
            // post below is then the duplicate.
            if (kind == "duplicate") Stored(Send(HttpMethod.Post, path, body), wrapper);
            if (kind == "customer") ((Dictionary<string, object>)doc["DocumentHeader"])["AcCustomerID"] = "300-NOBODY";
            // Only the second line gets the unknown stock, so the first line is valid and the
            // error must come from checking every line.
            if (kind == "stock") ((List<Dictionary<string, object>>)doc["DocumentDetails"])[1]["AcStockID"] = "NOSTOCK";
            var answer = Send(HttpMethod.Post, path, body);
            Assert.Equal("400", answer["Status"]);
            // The error text must match the service's message exactly, including the trailing
            // space after "exists.".
            Assert.Contains(kind == "duplicate" ? "Record already exists. " : kind == "customer" ? "Customer not exists. Customer ID: 300-NOBODY" : "Stock not exists. Stock ID: NOSTOCK", answer.ToJson());
            // After a rejected duplicate the first document stays with its one header and two
            // lines; the other kinds must leave no row at all.
            Assert.Equal(kind == "duplicate" ? 1 : 0, Count(headerTable, key, no));
            Assert.Equal(kind == "duplicate" ? 2 : 0, Count(detailTable, key, no));
        }

        // A header without one of its required IDs, or no header at all: a validation error naming it, nothing written.
        [Theory]
        [InlineData("CustomerInvoices/Currency/simple", "CustomerInvoice", "AcCusInvoiceMID", "AcCusInvoiceM", "AcCustomerID")]
        [InlineData("CustomerInvoices/GST/SGP/simple", "CustomerInvoice", "AcCusInvoiceMID", "AcCusInvoiceM", "AcLocationID")]
        [InlineData("CustomerSalesOrders/GST/SGP/Currency/simple", "CustomerSalesOrder", "AcCusSalesOrderMID", "AcCusSalesOrderM", "AcCustomerID")]
        [InlineData("CustomerRefundNotes/simple", "CustomerRefundNote", "AcCusRefundNoteMID", "AcCusRefundNoteM", "AcLocationID")]
        [InlineData("CustomerRefundNotes/simple", "CustomerRefundNote", "AcCusRefundNoteMID", "AcCusRefundNoteM", null)]
        [InlineData("CustomerInvoices/simple", "CustomerInvoice", "AcCusInvoiceMID", "AcCusInvoiceM", null)]
        public void Create_without_a_header_id_or_header_answers_a_validation_error(string path, string wrapper, string key, string headerTable, string field)
        {
            // A null field removes the whole header; otherwise just that field is removed from it.
            var no = NewNo("H");
            var body = Payload(path, wrapper, key, no);
            var doc = (Dictionary<string, object>)body[wrapper];
            if (field == null) doc.Remove("DocumentHeader"); else ((Dictionary<string, object>)doc["DocumentHeader"]).Remove(field);
            var answer = Send(HttpMethod.Post, path, body);
            Assert.Equal("400", answer["Status"]);
            // The error must name the missing member as a quoted path, "DocumentHeader" or e.g.
            // "DocumentHeader.AcLocationID".
            Assert.Contains("\"DocumentHeader" + (field == null ? "" : "." + field) + "\"", answer.ToJson());
            Assert.Equal(0, Count(headerTable, key, no));
        }

        // A GST invoice takes a ship-to first address line longer than the other address lines, as the plain invoice does.
        [Fact]
        public void Gst_invoice_stores_a_long_first_ship_to_address_line()
        {
            // A 150-character first ship-to line must come back from the table unchanged.
            var no = NewNo("A");
            var body = Payload("CustomerInvoices/GST/SGP/simple", "CustomerInvoice", "AcCusInvoiceMID", no);
            ((Dictionary<string, object>)((Dictionary<string, object>)body["CustomerInvoice"])["DocumentHeader"])["ShipToAddress1"] = new string('A', 150);
            Stored(Send(HttpMethod.Post, "CustomerInvoices/GST/SGP/simple", body), "CustomerInvoice");
            Assert.Equal(new string('A', 150), Scalar("SELECT ShipToAddress1 FROM AcCusInvoiceM WHERE AcCusInvoiceMID = @p0", no));
        }

        // No service checks for an empty detail list: the header is stored with zero totals (a refund note then fails its payment tally).
        [Theory]
        [InlineData("CustomerInvoices/simple", "CustomerInvoice", "AcCusInvoiceMID", "AcCusInvoiceM", "200")]
        [InlineData("CustomerSalesOrders/GST/SGP/simple", "CustomerSalesOrder", "AcCusSalesOrderMID", "AcCusSalesOrderM", "200")]
        [InlineData("CustomerRefundNotes/simple", "CustomerRefundNote", "AcCusRefundNoteMID", "AcCusRefundNoteM", "400")]
        public void Create_with_an_empty_detail_list(string path, string wrapper, string key, string headerTable, string status)
        {
            var no = NewNo("E");
            // The details are cleared after Payload, so the header still claims 150.00 while no
            // line is sent.
            var body = Payload(path, wrapper, key, no);
            ((List<Dictionary<string, object>>)((Dictionary<string, object>)body[wrapper])["DocumentDetails"]).Clear();
            var answer = Send(HttpMethod.Post, path, body);
            Assert.Equal(status, answer["Status"]);
            if (status == "400") Assert.Contains("Total payment amount should matched Document Total Amount", answer.ToJson());
            // A stored document must hold a final amount of 0; a refused one leaves no row, so
            // Scalar gives null and "as decimal?" gives null as well.
            Assert.Equal(status == "200" ? 0m : (decimal?)null, Scalar("SELECT DocumentFinalAmount FROM " + headerTable + " WHERE " + key + " = @p0", no) as decimal?);
        }

        /// <summary>
        /// The re-create routes end with '/', and the document number is appended to them.
        /// </summary>
        public static IEnumerable<object[]> ReCreates() => new[]
        {
            new object[] { "CustomerSalesOrders/simple", "CustomerSalesOrders/simple/recreate/", "CustomerSalesOrder", "AcCusSalesOrderMID", "AcCusSalesOrderM", "AcCusSalesOrderD" },
            new object[] { "CustomerSalesOrders/Currency/simple", "CustomerSalesOrders/Currency/simple/recreate/", "CustomerSalesOrder", "AcCusSalesOrderMID", "AcCusSalesOrderM", "AcCusSalesOrderD" },
            new object[] { "CustomerSalesOrders/GST/SGP/simple", "CustomerSalesOrders/GST/SGP/simple/recreate/", "CustomerSalesOrder", "AcCusSalesOrderMID", "AcCusSalesOrderM", "AcCusSalesOrderD" },
            new object[] { "CustomerSalesOrders/GST/SGP/Currency/simple", "CustomerSalesOrders/GST/SGP/Currency/simple/recreate/", "CustomerSalesOrder", "AcCusSalesOrderMID", "AcCusSalesOrderM", "AcCusSalesOrderD" },
            new object[] { "CustomerQuotations/simple", "CustomerQuotations/simple/recreate/", "CustomerQuotation", "AcCusQuotationMID", "AcCusQuotationM", "AcCusQuotationD" },
        };

        // Re-create replaces the stored lines and totals under the same number; an unknown number is refused.
        [Theory]
        [MemberData(nameof(ReCreates))]
        public void ReCreate_replaces_the_document(string path, string recreate, string wrapper, string key, string headerTable, string detailTable)
        {
            var no = NewNo("C");
            // The document is first created as usual, 150.00, or 163.50 with GST.
            Stored(Send(HttpMethod.Post, path, Payload(path, wrapper, key, no)), wrapper);
            var body = Payload(path, wrapper, key, no);
            var lines = (List<Dictionary<string, object>>)((Dictionary<string, object>)body[wrapper])["DocumentDetails"];
            lines[0]["ItemQuantity"] = 3m; lines[0]["ItemGrossTotal"] = 150m; lines[0]["ItemTotalPrice"] = 150m;
            // GST is worked out again for the changed line: 150.00 + 13.50 plus 50.00 + 4.50 gives
            // 218.00.
            if (path.Contains("GST")) Gst(lines);
            var total = path.Contains("GST") ? 218m : 200m;
            var stored = Stored(Send(HttpMethod.Post, recreate + no, body), wrapper);
            Assert.Equal(total, stored.Object("DocumentHeader").Get<decimal>("DocumentFinalAmount"));
            Assert.Equal(total, Convert.ToDecimal(Scalar("SELECT DocumentFinalAmount FROM " + headerTable + " WHERE " + key + " = @p0", no)));
            // The local net amount is checked only on the plain route, where rate 1 and no tax
            // make it 200.00 too.
            if (!path.Contains("Currency") && !path.Contains("GST"))
                Assert.Equal(200m, Convert.ToDecimal(Scalar("SELECT DocumentLocalNetAmount FROM " + headerTable + " WHERE " + key + " = @p0", no)));
            Assert.Equal(2, Count(detailTable, key, no));
            // Re-creating a number that was never created must answer "Record not exists." and
            // write no header under it.
            var unknown = Payload(path, wrapper, key, "NONE" + no);
            Assert.Contains("Record not exists.", Send(HttpMethod.Post, recreate + "NONE" + no, unknown).ToJson());
            Assert.Equal(0, Count(headerTable, key, "NONE" + no));
        }

        // Create and re-create store the four extra remarks in their own fields and the line discount (4.00) as the discount.
        [Theory]
        [MemberData(nameof(ReCreates))]
        public void ReCreate_keeps_the_extra_remarks_and_line_discounts(string path, string recreate, string wrapper, string key, string headerTable, string detailTable)
        {
            var no = NewNo("K");
            // Run A creates the document and run B re-creates it under the same number, so each
            // pass checks that the remarks and discount written by that pass are stored.
            foreach (var run in new[] { "A", "B" })
            {
                var body = Payload(path, wrapper, key, no);
                var header = (Dictionary<string, object>)((Dictionary<string, object>)body[wrapper])["DocumentHeader"];
                // Remarks become "A1".."A4" on create and "B1".."B4" on re-create; reading "B1 B2
                // B3 B4" after run B shows that re-create replaced them.
                for (int i = 1; i <= 4; i++) header["ExtraRemark" + i] = run + i;
                Stored(Send(HttpMethod.Post, run == "A" ? path : recreate + no, body), wrapper);
                Assert.Equal(run + "1 " + run + "2 " + run + "3 " + run + "4", Scalar("SELECT ExtraRemark1 || ' ' || ExtraRemark2 || ' ' || ExtraRemark3 || ' ' || ExtraRemark4 FROM " + headerTable + " WHERE " + key + " = @p0", no));
                Assert.Equal(4m, Convert.ToDecimal(Scalar("SELECT ItemDiscountAmountWithoutGST FROM " + detailTable + " WHERE " + key + " = @p0 AND ItemNo = 2", no)));
            }
        }

        // A line that leaves its department, job or account blank takes the company default while another line names
        // them; an unknown line department or job is refused even with a blank header (where lines may set their own).
        [Theory]
        [InlineData("CustomerSalesOrders/simple", "blank", "200")]
        [InlineData("CustomerSalesOrders/GST/SGP/simple", "blank", "200")]
        [InlineData("CustomerSalesOrders/GST/SGP/Currency/simple", "blank", "200")]
        [InlineData("CustomerSalesOrders/GST/SGP/simple", "unknown", "400")]
        [InlineData("CustomerSalesOrders/GST/SGP/Currency/simple", "unknown", "400")]
        public void Sales_order_line_department_job_and_account(string path, string kind, string status)
        {
            var no = NewNo("D");
            var body = Payload(path, "CustomerSalesOrder", "AcCusSalesOrderMID", no);
            var doc = (Dictionary<string, object>)body["CustomerSalesOrder"];
            // Only the first line is changed; the second keeps its department, job and account
            // blank in both kinds.
            var line = ((List<Dictionary<string, object>>)doc["DocumentDetails"])[0];
            var header = (Dictionary<string, object>)doc["DocumentHeader"];
            if (kind == "blank")
            {
                header["AcAccountDepartmentID"] = "GEN"; header["AcAccountJobID"] = "GEN";
                line["AcAccountDepartmentID"] = "GEN"; line["AcAccountJobID"] = "GEN"; line["AccountNoItem"] = "500-000";
            }
            else { line["AcAccountDepartmentID"] = "NODEPT"; line["AcAccountJobID"] = "NOJOB"; }
            var answer = Send(HttpMethod.Post, path, body);
            Assert.Equal(status, answer["Status"]);
            if (kind == "unknown") Assert.Contains("AcAccountDepartmentID ID: NODEPT", answer.ToJson());
            if (kind == "unknown") Assert.Contains("AcAccountJobID ID: NOJOB", answer.ToJson());
            // A refused order writes no lines; an accepted one writes both.
            Assert.Equal(status == "200" ? 2 : 0, Count("AcCusSalesOrderD", "AcCusSalesOrderMID", no));
        }

        /// <summary>
        /// Cancel keeps the document: the answer returns it, and the header is marked IsCancel "Y"
        /// with EditBy "WEB API", read back together as "Y WEB API".
        /// </summary>
        [Theory]
        [InlineData("CustomerSalesOrders/simple", "CustomerSalesOrders/simple/cancel/", "CustomerSalesOrder", "AcCusSalesOrderMID", "AcCusSalesOrderM")]
        [InlineData("CustomerSalesOrders/Currency/simple", "CustomerSalesOrders/Currency/simple/cancel/", "CustomerSalesOrder", "AcCusSalesOrderMID", "AcCusSalesOrderM")]
        [InlineData("CustomerQuotations/simple", "CustomerQuotations/simple/cancel/", "CustomerQuotation", "AcCusQuotationMID", "AcCusQuotationM")]
        public void Cancel_voids_the_document(string path, string cancel, string wrapper, string key, string headerTable)
        {
            var no = NewNo("X");
            Stored(Send(HttpMethod.Post, path, Payload(path, wrapper, key, no)), wrapper);
            var stored = Stored(Send(HttpMethod.Post, cancel + no), wrapper);
            Assert.Equal(no, stored.Object("DocumentHeader")[key]);
            Assert.Equal("Y WEB API", Scalar("SELECT IsCancel || ' ' || EditBy FROM " + headerTable + " WHERE " + key + " = @p0", no));
            // Cancelling an unknown number is refused with "Record not exists.".
            Assert.Contains("Record not exists.", Send(HttpMethod.Post, cancel + "NONE" + no).ToJson());
        }

        /// <summary>
        /// Delete must remove both the header row and its two detail rows.
        /// </summary>
        [Fact]
        public void Delete_removes_the_sales_order()
        {
            var no = NewNo("D");
            Stored(Send(HttpMethod.Post, "CustomerSalesOrders/simple", Payload("CustomerSalesOrders/simple", "CustomerSalesOrder", "AcCusSalesOrderMID", no)), "CustomerSalesOrder");
            Assert.Equal("200", Send(HttpMethod.Delete, "CustomerSalesOrders/simple/" + no)["Status"]);
            Assert.Equal(0, Count("AcCusSalesOrderM", "AcCusSalesOrderMID", no));
            Assert.Equal(0, Count("AcCusSalesOrderD", "AcCusSalesOrderMID", no));
        }

        /// <summary>
        /// Two 150.00 invoices each get 100.00 applied, leaving 50.00 on each; the 200.00 applied
        /// is paid by one bank transfer, and the header sends 300.00 matched and 200.00 applied and
        /// paid.
        /// </summary>
        [Fact]
        public void Receipt_knocks_off_two_invoices()
        {
            string first = NewInvoice(), second = NewInvoice(), no = NewNo("OR");
            var header = new Dictionary<string, object> { { "AcCusReceiptMID", no }, { "AcCustomerID", "300-C0001" }, { "AcLocationID", "HQ" }, { "DocumentDate", DateTime.Today }, { "AcSalesmanID", "S01" },
                { "DocumentItemCurrencyAmount", 300m }, { "DocumentItemCurrencyAppliedAmount", 200m }, { "DocumentPaymentCurrencyAmount", 200m } };
            // The receipt lines are numbered 1 and 2 by their index and match the two invoices in
            // order.
            var lines = new[] { first, second }.Select((inv, i) => new Dictionary<string, object> { { "AcCusReceiptMID", no }, { "ItemNo", i + 1 }, { "MatchType", "Customer Invoice" }, { "MatchDocumentNo", inv },
                { "ItemRemark1", "Pay " + inv }, { "ItemCurrencyAmount", 150m }, { "ItemCurrencyAppliedAmount", 100m }, { "ItemCurrencyBalanceAmount", 50m } }).ToList();
            var pay = new[] { new Dictionary<string, object> { { "AcCusReceiptMID", no }, { "ItemNo", 1 }, { "AcBillPaymentMethodID", "BANK" }, { "ItemRemark1", "Transfer" }, { "ItemCurrencyPaymentAmount", 200m } } };
            var stored = Stored(Send(HttpMethod.Post, "CustomerReceipts/simple", Doc("CustomerReceipt", header, lines, pay)), "CustomerReceipt");
            Assert.Equal(2, stored.ArrayObjects("DocumentDetails").Count);
            Assert.Equal(2, Count("AcCusReceiptD", "AcCusReceiptMID", no));
            Assert.Equal(1, Count("AcCusReceiptPay", "AcCusReceiptMID", no));
            // Posting the same receipt again must be refused as already existing.
            Assert.Contains("Record already exists.", Send(HttpMethod.Post, "CustomerReceipts/simple", Doc("CustomerReceipt", header, lines, pay)).ToJson());
        }


        // After a receipt applied 100.00 of a 150.00 invoice, a receipt or a credit note may apply the 50.00 left, not 60.00.
        [Theory]
        [InlineData("CustomerReceipts/simple", "CustomerReceipt", "AcCusReceiptMID", "DocumentDetails")]
        [InlineData("CustomerCreditNotes/simple", "CustomerCreditNote", "AcCusCreditNoteMID", "DocumentKnockOffDetails")]
        public void Knock_off_cannot_apply_more_than_the_balance_left(string path, string wrapper, string key, string rows)
        {
            // One invoice and a first receipt that applies 100.00 of its 150.00, leaving a balance
            // of 50.00.
            string invoice = NewInvoice(), first = NewNo("OR");
            var header = new Dictionary<string, object> { { "AcCusReceiptMID", first }, { "AcCustomerID", "300-C0001" }, { "AcLocationID", "HQ" }, { "DocumentDate", DateTime.Today }, { "AcSalesmanID", "S01" },
                { "DocumentItemCurrencyAmount", 150m }, { "DocumentItemCurrencyAppliedAmount", 100m }, { "DocumentPaymentCurrencyAmount", 100m } };
            // Builds one knock-off row under the given number column; the balance sent is 150.00
            // minus the amount applied, e.g. 90.00 for 60.00.
            Func<string, string, decimal, Dictionary<string, object>> line = (k, no, applied) => new Dictionary<string, object> { { k, no }, { "ItemNo", 1 }, { "MatchType", "Customer Invoice" }, { "MatchDocumentNo", invoice }, { "ItemRemark1", "Pay " + invoice },
                { "ItemCurrencyAmount", 150m }, { "ItemCurrencyAppliedAmount", applied }, { "ItemCurrencyBalanceAmount", 150m - applied } };
            var pay = new[] { new Dictionary<string, object> { { "AcCusReceiptMID", first }, { "ItemNo", 1 }, { "AcBillPaymentMethodID", "BANK" }, { "ItemRemark1", "Transfer" }, { "ItemCurrencyPaymentAmount", 100m } } };
            Stored(Send(HttpMethod.Post, "CustomerReceipts/simple", Doc("CustomerReceipt", header, new[] { line("AcCusReceiptMID", first, 100m) }, pay)), "CustomerReceipt");

            // 60.00 is tried before 50.00 on purpose: the refused 60.00 must leave the balance at
            // 50.00, and after the accepted 50.00 no balance is left.
            foreach (var applied in new[] { 60m, 50m })
            {
                var no = NewNo("KO");
                Dictionary<string, object> body;
                if (wrapper == "CustomerReceipt")
                {
                    // The receipt branch reuses the first receipt's header dictionary, changing
                    // only its number and the applied and paid amounts.
                    header["AcCusReceiptMID"] = no; header["DocumentItemCurrencyAppliedAmount"] = applied; header["DocumentPaymentCurrencyAmount"] = applied;
                    body = Doc(wrapper, header, new[] { line(key, no, applied) }, new[] { new Dictionary<string, object> { { key, no }, { "ItemNo", 1 }, { "AcBillPaymentMethodID", "BANK" }, { "ItemRemark1", "Transfer" }, { "ItemCurrencyPaymentAmount", applied } } });
                }
                else
                {
                    // The credit note branch takes a normal 150.00 note and replaces its knock-off
                    // list with the single row.
                    body = Payload(path, wrapper, key, no);
                    ((Dictionary<string, object>)body[wrapper])[rows] = new[] { line(key, no, applied) };
                }
                var answer = Send(HttpMethod.Post, path, body);
                if (applied == 60m)
                {
                    // The message must match the service's text word for word and show the 50.00
                    // balance left.
                    Assert.Contains("Applied amount shouldn't greater than outstanding amount. Match Type: Customer Invoice; Match Doucment Number: " + invoice + "; Balance Amount: 50.00", answer.ToJson());
                    // A refused knock-off must leave no header under the new number.
                    Assert.Equal(0, Count(wrapper == "CustomerReceipt" ? "AcCusReceiptM" : "AcCusCreditNoteM", key, no));
                }
                else Stored(answer, wrapper);
            }
        }

        // A credit note sent without any knock-off list is saved with its lines.
        [Fact]
        public void Credit_note_without_knock_offs_is_saved()
        {
            var no = NewNo("CN");
            // The knock-off list that Doc adds for credit notes is removed before sending, so the
            // key is missing entirely.
            var body = Payload("CustomerCreditNotes/simple", "CustomerCreditNote", "AcCusCreditNoteMID", no);
            ((Dictionary<string, object>)body["CustomerCreditNote"]).Remove("DocumentKnockOffDetails");
            Stored(Send(HttpMethod.Post, "CustomerCreditNotes/simple", body), "CustomerCreditNote");
            Assert.Equal(2, Count("AcCusCreditNoteD", "AcCusCreditNoteMID", no));
        }

        // The deprecated full invoice saves the rows as sent (the caller fills every column) and posts them with pfPostCusInvoice.
        [Fact]
        public void Deprecated_full_invoice_is_saved_as_sent()
        {
            // The deprecated route "customerinvoices" stores the rows as sent, so the header and
            // lines carry company, term, dates and detail IDs themselves.
            var no = NewNo("F");
            var now = DateTime.Now;
            var header = Header("AcCusInvoiceMID", no, new Dictionary<string, object> { { "AcCompanyID", "GALSARO" }, { "AcTermID", "30DAYS" }, { "DocumentItemTotalPrice", 150m }, { "DocumentLocalFinalAmount", 150m },
                { "CreateDate", now }, { "EditDate", now }, { "SubCompanyActionDate", now }, { "EInvoiceDate", now }, { "EInvoiceDateTime", now }, { "IsCancel", "N" } });
            var lines = Lines("AcCusInvoiceMID", no, new Dictionary<string, object> { { "AcCompanyID", "GALSARO" }, { "CreateDate", now }, { "EditDate", now } });
            // Detail IDs are the number plus "-" and the line number, e.g. "F3C0A1012-1", and the
            // display order repeats ItemNo; the answer must return these same IDs.
            foreach (var line in lines) { line["AcCusInvoiceDID"] = no + "-" + line["ItemNo"]; line["ItemDisplaySeq"] = line["ItemNo"]; }
            var stored = Stored(Send(HttpMethod.Post, "customerinvoices", Doc("CustomerInvoice", header, lines)), "CustomerInvoice");
            Assert.Equal(150m, stored.Object("DocumentHeader").Get<decimal>("DocumentFinalAmount"));
            Assert.Equal(new[] { no + "-1", no + "-2" }, stored.ArrayObjects("DocumentDetails").Select(d => d["AcCusInvoiceDID"]));
            Assert.Equal(2, Count("AcCusInvoiceD", "AcCusInvoiceMID", no));
        }

        [Fact]
        public void Listings_find_the_stored_sales_order_and_quotation()
        {
            // One sales order on the GST currency route and one quotation; the order is read back
            // by number, the quotation by paging.
            string so = NewNo("L"), quotation = NewNo("L");
            Stored(Send(HttpMethod.Post, "CustomerSalesOrders/GST/SGP/Currency/simple", Payload("CustomerSalesOrders/GST/SGP/Currency/simple", "CustomerSalesOrder", "AcCusSalesOrderMID", so)), "CustomerSalesOrder");
            Stored(Send(HttpMethod.Post, "CustomerQuotations/simple", Payload("CustomerQuotations/simple", "CustomerQuotation", "AcCusQuotationMID", quotation)), "CustomerQuotation");
            // Looking up by number must give exactly one order, with the 163.50 GST total and both
            // lines.
            var order = Assert.Single(Send(HttpMethod.Get, "CustomerSalesOrders/GST/SGP/Currency/simple/SalesOrder/" + so).ArrayObjects("CustomerSalesOrders"));
            Assert.Equal(163.5m, order.Object("DocumentHeader").Get<decimal>("DocumentFinalAmount"));
            Assert.Equal(2, order.ArrayObjects("DocumentDetails").Count);
            // Pages of 20 are assumed: with 45 quotations 45 / 20 + 1 = 3 pages are read, and with
            // 40 the third page is read as well.
            var total = Convert.ToInt32(Scalar("SELECT COUNT(*) FROM AcCusQuotationM"));
            var pages = Enumerable.Range(1, total / 20 + 1).Select(page => Send(HttpMethod.Get, "CustomerQuotations/simple/page/" + page)).ToList();
            // Every page must report the same Total as the row count taken before the requests.
            Assert.All(pages, page => Assert.Equal(total, page.Get<int>("Total")));
            Assert.Contains(quotation, pages.SelectMany(page => page.ArrayObjects("Results")).Select(r => r.Object("DocumentHeader")["AcCusQuotationMID"]));
        }

        // Invoice: a known tax code of the line is kept with its rate, an unknown one falls back to the stock's code;
        // the cent balance sent is added to the net amount (150.03 - 0.03), and the company's rounding option (N) is stored.
        [Fact]
        public void Invoice_takes_line_tax_codes_and_the_cent_balance()
        {
            var no = NewNo("TX");
            var body = Payload("CustomerInvoices/simple", "CustomerInvoice", "AcCusInvoiceMID", no);
            var doc = (Dictionary<string, object>)body["CustomerInvoice"];
            var lines = (List<Dictionary<string, object>>)doc["DocumentDetails"];
            lines[0]["AcTaxID"] = "SVT8"; lines[1]["AcTaxID"] = "BOGUS";
            lines[1]["ItemUnitPrice"] = 18.01m; lines[1]["ItemGrossTotal"] = 54.03m; lines[1]["ItemTotalPrice"] = 50.03m;
            ((Dictionary<string, object>)doc["DocumentHeader"])["DocumentCentBalance"] = -0.03m;
            var header = Stored(Send(HttpMethod.Post, "CustomerInvoices/simple", body), "CustomerInvoice").Object("DocumentHeader");
            Assert.Equal(150.03m, header.Get<decimal>("DocumentNetAmount"));
            Assert.Equal(150.00m, header.Get<decimal>("DocumentFinalAmount"));
            // IsRoundCent "N" is read from the table, since the answer does not check it.
            Assert.Equal("N", Scalar("SELECT IsRoundCent FROM AcCusInvoiceM WHERE AcCusInvoiceMID = @p0", no));
            Assert.Equal("SVT8 8", Scalar("SELECT AcTaxID || ' ' || CAST(ItemGSTPercent AS INT) FROM AcCusInvoiceD WHERE AcCusInvoiceMID = @p0 AND ItemNo = 1", no));
            Assert.Equal("SLT10 10", Scalar("SELECT AcTaxID || ' ' || CAST(ItemGSTPercent AS INT) FROM AcCusInvoiceD WHERE AcCusInvoiceMID = @p0 AND ItemNo = 2", no));
        }

        // Invoice with e-invoicing (plain and currency invoice): the document keeps the tax type of its flow (06 for the
        // seeded customer's "Ready to Submit") and a line takes its stock's tax type (01).
        [Theory]
        [InlineData("CustomerInvoices/simple")]
        [InlineData("CustomerInvoices/Currency/simple")]
        public void Invoice_keeps_the_e_invoice_tax_types(string path)
        {
            // No flow is named in the request; the expected "06" document tax type and "01" line
            // tax type come from the seeded customer and stock.
            var no = NewNo("ER");
            Stored(Send(HttpMethod.Post, path, Payload(path, "CustomerInvoice", "AcCusInvoiceMID", no)), "CustomerInvoice");
            Assert.Equal("06", Scalar("SELECT AcEInvoiceItemTaxTypeID_Document FROM AcCusInvoiceM WHERE AcCusInvoiceMID = @p0", no));
            Assert.Equal("01", Scalar("SELECT AcEInvoiceItemTaxTypeID FROM AcCusInvoiceD WHERE AcCusInvoiceMID = @p0 AND ItemNo = 1", no));
        }

        // Cash sale: service tax on top of each line makes the bill (100 + 8, 50 + 4); the payments must cover the bill sent.
        [Theory]
        [InlineData(162, "200")]
        [InlineData(100, "400")]
        public void Cash_sale_adds_service_tax_and_checks_the_payments(int paid, string status)
        {
            // Both lines get SVT8 at 8%: 100.00 + 8.00 and 50.00 + 4.00, so the bill is 162.00 and
            // the only payment is set to the case's amount.
            var no = NewNo("CS");
            var body = Payload("CustomerCashSales/simple", "CustomerCashSale", "DocumentNo", no);
            var doc = (Dictionary<string, object>)body["CustomerCashSale"];
            var lines = (List<Dictionary<string, object>>)doc["DocumentDetails"];
            lines[0]["AcTaxID"] = "SVT8"; lines[0]["ItemGSTAmount"] = 8m;
            lines[1]["AcTaxID"] = "SVT8"; lines[1]["ItemGSTAmount"] = 4m;
            ((Dictionary<string, object>)doc["DocumentHeader"])["AmountNet"] = 162m;
            ((Dictionary<string, object>[])doc["DocumentPaymentDetails"])[0]["Amount"] = (decimal)paid;
            var answer = Send(HttpMethod.Post, "CustomerCashSales/simple", body);
            Assert.Equal(status, answer["Status"]);
            if (status == "400")
            {
                // With 100.00 paid against 162.00 the sale is refused and no AcCSM row is written.
                Assert.Contains("Payment Amount 100.00 cannot less than Bill Amount 162.00", answer.ToJson());
                Assert.Equal(0, Count("AcCSM", "DocumentNo", no));
                return;
            }
            var stored = Stored(answer, "CustomerCashSale");
            Assert.Equal(162m, stored.Object("DocumentHeader").Get<decimal>("AmountNet"));
            // The price with tax is per unit: 50.00 x 1.08 = 54.00 and 18.00 x 1.08 = 19.44; the
            // header's tax is 8.00 + 4.00 = 12.00.
            Assert.Equal(new[] { 54m, 19.44m }, stored.ArrayObjects("DocumentDetails").Select(d => d.Get<decimal>("ItemPriceWithGST")));
            Assert.Equal(12m, Convert.ToDecimal(Scalar("SELECT AmountGST FROM AcCSM WHERE DocumentNo = @p0", no)));
        }

        // Every taxed line is checked, also after an untaxed line and for a tax code already seen on an earlier line.
        [Theory]
        [InlineData(null, 0, "BOGUS", 4, "value do not exist in AcTax. AcTaxID: BOGUS")]
        [InlineData("SVT8", 8, "SVT8", 0, "have tax percent, but 'ItemTotalWithTax' is not more than 'ItemTotalPrice'")]
        public void Cash_sale_checks_the_tax_of_every_line(string firstTax, int firstAmount, string secondTax, int secondAmount, string message)
        {
            var no = NewNo("CT");
            var body = Payload("CustomerCashSales/simple", "CustomerCashSale", "DocumentNo", no);
            var doc = (Dictionary<string, object>)body["CustomerCashSale"];
            var lines = (List<Dictionary<string, object>>)doc["DocumentDetails"];
            // First case: an untaxed first line, then BOGUS with 4.00; second case: SVT8 with 8.00
            // on both lines, but no tax amount on the second.
            lines[0]["AcTaxID"] = firstTax; lines[0]["ItemGSTAmount"] = (decimal)firstAmount;
            lines[1]["AcTaxID"] = secondTax; lines[1]["ItemGSTAmount"] = (decimal)secondAmount;
            // The payment is set to the whole bill, e.g. 150 + 0 + 4 = 154, so the payment check
            // cannot be what refuses the sale; only the tax check can.
            var bill = 150m + firstAmount + secondAmount;
            ((Dictionary<string, object>)doc["DocumentHeader"])["AmountNet"] = bill;
            ((Dictionary<string, object>[])doc["DocumentPaymentDetails"])[0]["Amount"] = bill;
            var answer = Send(HttpMethod.Post, "CustomerCashSales/simple", body);
            Assert.Equal("400", answer["Status"]);
            Assert.Contains(message, answer.ToJson());
            Assert.Equal(0, Count("AcCSM", "DocumentNo", no));
        }

        // A payment row is stored under the sale's number even when it names another, and counts as the type of its
        // payment code (CARD), not the type the row names.
        [Fact]
        public void Cash_sale_payment_takes_the_sale_number_and_the_type_of_its_code()
        {
            var no = NewNo("CP");
            var body = Payload("CustomerCashSales/simple", "CustomerCashSale", "DocumentNo", no);
            var payment = ((Dictionary<string, object>[])((Dictionary<string, object>)body["CustomerCashSale"])["DocumentPaymentDetails"])[0];
            // The payment row names another sale number and the code CARD while its PaymentType
            // stays "CASH".
            payment["DocumentNo"] = "X" + no; payment["AcPaymentCode"] = "CARD";
            var stored = Stored(Send(HttpMethod.Post, "CustomerCashSales/simple", body), "CustomerCashSale");
            Assert.Equal("CARD", Assert.Single(stored.ArrayObjects("DocumentPaymentDetails"))["AcPaymentCode"]);
            // The whole 150.00 must be counted as card, nothing as cash or other, read back as "0
            // 150 0".
            Assert.Equal("0 150 0", Scalar("SELECT CAST(AmountCash AS INT) || ' ' || CAST(AmountCard AS INT) || ' ' || CAST(AmountOther AS INT) FROM AcCSM WHERE DocumentNo = @p0", no));
        }

        // A serial-numbered stock (seeded STK0003) needs one serial per unit; the serials are saved with the document.
        [Theory]
        [InlineData("CustomerDeliveryOrders/simple", "CustomerDeliveryOrder", "AcCusDeliveryOrderMID", "AcCusDeliveryOrderDSerial", "SN-0001", "200")]
        [InlineData("CustomerInvoices/simple", "CustomerInvoice", "AcCusInvoiceMID", "AcCusInvoiceDSerial", "SN-0001", "200")]
        [InlineData("CustomerDeliveryOrders/simple", "CustomerDeliveryOrder", "AcCusDeliveryOrderMID", "AcCusDeliveryOrderDSerial", null, "The count of serial numbers (1) must be equal to the ItemQuantity")]
        [InlineData("CustomerInvoices/simple", "CustomerInvoice", "AcCusInvoiceMID", "AcCusInvoiceDSerial", null, "The count of serial numbers (1) must be equal to the ItemQuantity")]
        [InlineData("CustomerDeliveryOrders/simple", "CustomerDeliveryOrder", "AcCusDeliveryOrderMID", "AcCusDeliveryOrderDSerial", "SN-9999", "Serial number not exists. Serial Number: SN-9999")]
        public void Serial_numbered_stock_takes_one_serial_per_unit(string path, string wrapper, string key, string serialTable, string second, string outcome)
        {
            var no = NewNo("SN");
            var body = Payload(path, wrapper, key, no);
            var line = ((List<Dictionary<string, object>>)((Dictionary<string, object>)body[wrapper])["DocumentDetails"])[0];
            line["AcStockID"] = "STK0003";
            // The serial list goes inside the line under the serial table's name; a null second
            // serial is dropped, leaving only SN-0002 for two units.
            line[serialTable] = new[] { "SN-0002", second }.Where(n => n != null).Select(n => new Dictionary<string, object> { { key, no }, { "ItemNo", 1 }, { "AcStockID", "STK0003" }, { "AcStockUOMID", "UNIT" }, { "StockSerialNumber", n }, { "ItemQuantity", 1m } }).ToList();
            var answer = Send(HttpMethod.Post, path, body);
            if (outcome != "200")
            {
                Assert.Contains(outcome, answer.ToJson());
                // A refused document must leave no serial rows.
                Assert.Equal(0, Count(serialTable, key, no));
                return;
            }
            var stored = Stored(answer, wrapper);
            // Serials are sorted before comparing, so the answer may list them in any order.
            Assert.Equal(new[] { "SN-0001", "SN-0002" }, stored.ArrayObjects("DocumentDetails")[0].ArrayObjects(serialTable).Select(x => x["StockSerialNumber"]).OrderBy(x => x));
            Assert.Equal(2, Count(serialTable, key, no));
        }

        // Delivery orders read back by number (with lines), by page and by document/edit date (all pages of 20), and the serials of the order and of a line.
        [Fact]
        public void Delivery_order_listings_and_serial_numbers_find_the_created_orders()
        {
            string plain = NewNo("DL"), serial = NewNo("DL"), day = DateTime.Today.ToString("yyyy-MM-dd");
            Stored(Send(HttpMethod.Post, "CustomerDeliveryOrders/simple", Payload("CustomerDeliveryOrders/simple", "CustomerDeliveryOrder", "AcCusDeliveryOrderMID", plain)), "CustomerDeliveryOrder");
            var body = Payload("CustomerDeliveryOrders/simple", "CustomerDeliveryOrder", "AcCusDeliveryOrderMID", serial);
            var line = ((List<Dictionary<string, object>>)((Dictionary<string, object>)body["CustomerDeliveryOrder"])["DocumentDetails"])[0];
            line["AcStockID"] = "STK0003";
            line["AcCusDeliveryOrderDSerial"] = new[] { "SN-0001", "SN-0002" }.Select(n => new Dictionary<string, object> { { "AcCusDeliveryOrderMID", serial }, { "ItemNo", 1 }, { "AcStockID", "STK0003" }, { "AcStockUOMID", "UNIT" }, { "StockSerialNumber", n }, { "ItemQuantity", 1m } }).ToList();
            Stored(Send(HttpMethod.Post, "CustomerDeliveryOrders/simple", body), "CustomerDeliveryOrder");

            var order = Assert.Single(Send(HttpMethod.Get, "CustomerDeliveryOrders/DeliveryOrder/" + serial).ArrayObjects("DeliveryOrders"));
            Assert.Equal(new[] { 1, 2 }, order.ArrayObjects("DocumentDetails").Select(d => d.Get<int>("ItemNo")));
            // Pages of 20 are sized from the current row count, e.g. 61 orders give 4 pages.
            var pages = Convert.ToInt32(Scalar("SELECT COUNT(*) FROM AcCusDeliveryOrderM")) / 20 + 1;
            // Collects the order numbers from every page of a route, whose {0} takes the page
            // number.
            Func<string, List<string>> listed = path => Enumerable.Range(1, pages).SelectMany(p => Send(HttpMethod.Get, string.Format(path, p)).ArrayObjects("DeliveryOrders")).Select(o => o.Object("DocumentHeader")["AcCusDeliveryOrderMID"]).ToList();
            // Both new orders must be found by page, by today's document date, and by an edit date
            // from today to tomorrow.
            foreach (var path in new[] { "CustomerDeliveryOrders/page/{0}", "CustomerDeliveryOrders/DocumentDate/" + day + "/" + day + "?Page={0}", "CustomerDeliveryOrders/EditDate/" + day + "/" + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd") + "?Page={0}" })
                Assert.Empty(new[] { plain, serial }.Except(listed(path)));
            var before = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
            // A document-date range of yesterday alone must list neither order.
            Assert.Empty(new[] { plain, serial }.Intersect(listed("CustomerDeliveryOrders/DocumentDate/" + before + "/" + before + "?Page={0}")));

            // Reads the serials of the serial order, with an optional line filter, sorted by
            // serial number.
            Func<string, IEnumerable<string>> serials = query => Send(HttpMethod.Get, "json/reply/CustomerDeliveryOrderSerialNos?AcCusDeliveryOrderMID=" + serial + query).ArrayObjects("SerialNos").Select(s => s["StockSerialNumber"]).OrderBy(s => s);
            Assert.Equal(new[] { "SN-0001", "SN-0002" }, serials(""));
            Assert.Equal(new[] { "SN-0001", "SN-0002" }, serials("&ItemNo=1"));
            Assert.Empty(serials("&ItemNo=2"));
            Assert.Equal("200", Send(HttpMethod.Get, "json/reply/CustomerDeliveryOrderSerialNos?AcCusDeliveryOrderMID=" + serial + "&ItemNo=9")["Status"]);
        }

        // The deprecated sales order listing: up to 20 orders in SortKey order with their lines and the highest SortKey as
        // Key; sending the Key back lists only newer orders; the document-date and edit-date routes filter.
        [Fact]
        public void Sales_order_listing_resumes_after_its_key_and_filters_by_date()
        {
            // Two sales orders made one after the other, so the first has the lower SortKey.
            string first = NewNo("SL"), second = NewNo("SL"), day = DateTime.Today.ToString("yyyy-MM-dd"), before = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
            foreach (var no in new[] { first, second })
                Stored(Send(HttpMethod.Post, "CustomerSalesOrders/simple", Payload("CustomerSalesOrders/simple", "CustomerSalesOrder", "AcCusSalesOrderMID", no)), "CustomerSalesOrder");
            Func<string, List<string>> listed = path => Send(HttpMethod.Get, path).ArrayObjects("SalesOrders").Select(o => o.Object("DocumentHeader")["AcCusSalesOrderMID"]).ToList();
            Func<string, string> sortKey = no => (string)Scalar("SELECT SortKey FROM AcCusSalesOrderM WHERE AcCusSalesOrderMID = @p0", no);
            // Other tests' orders come first in SortKey order: resume just before the first new one (no Key when none).
            var after = "?Key=" + (Scalar("SELECT MAX(SortKey) FROM AcCusSalesOrderM WHERE SortKey < @p0", sortKey(first)) as string);

            var all = Send(HttpMethod.Get, "CustomerSalesOrders" + after);
            var order = all.ArrayObjects("SalesOrders").Single(o => o.Object("DocumentHeader")["AcCusSalesOrderMID"] == second);
            Assert.Equal(new[] { 1, 2 }, order.ArrayObjects("DocumentDetails").Select(d => d.Get<int>("ItemNo")));
            // The answer's Key must be the highest SortKey listed, here the second order's.
            Assert.Equal(sortKey(second), all["Key"]);
            Assert.Empty(new[] { first, second }.Except(listed("CustomerSalesOrders" + after)));
            // Sending the first order's SortKey back as Key must list only the second order.
            Assert.Equal(new[] { second }, listed("CustomerSalesOrders?Key=" + sortKey(first)));
            Assert.Empty(new[] { first, second }.Except(listed("CustomerSalesOrders/DocumentDate/" + day + "/" + day + after)));
            Assert.Empty(new[] { first, second }.Intersect(listed("CustomerSalesOrders/DocumentDate/" + before + "/" + before + after)));
            Assert.Empty(new[] { first, second }.Except(listed("CustomerSalesOrders/EditDate/" + day + "/" + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd") + after)));

            // 21 bare headers on a date no other test uses: the first 20 in SortKey order, then the one left after their Key.
            var paged = Enumerable.Range(0, 21).Select(i => NewNo("SP")).ToList();
            foreach (var no in paged)
                Scalar("INSERT INTO AcCusSalesOrderM (AcCusSalesOrderMID, DocumentDate, EditDate) VALUES (@p0, @p1, @p1)", no, new DateTime(1999, 1, 4));
            // The 1999-01-04 route must return the first 20 in order and the 20th's SortKey as
            // Key; that Key then lists only the 21st.
            var page = Send(HttpMethod.Get, "CustomerSalesOrders/DocumentDate/1999-01-04/1999-01-04");
            Assert.Equal(paged.Take(20), page.ArrayObjects("SalesOrders").Select(o => o.Object("DocumentHeader")["AcCusSalesOrderMID"]));
            Assert.Equal(sortKey(paged[19]), page["Key"]);
            Assert.Equal(new[] { paged[20] }, listed("CustomerSalesOrders/DocumentDate/1999-01-04/1999-01-04?Key=" + page["Key"]));
        }

        // Foreign currency: the local amounts are the sums of the local line amounts sent (plus local GST), the cent balance
        // is converted at the document rate (-0.03 x 3.3 = -0.10); an unknown currency is refused.
        [Theory]
        [InlineData("CustomerInvoices/Currency/simple", "CustomerInvoice", "AcCusInvoiceMID", "AcCusInvoiceM", 494.90)]
        [InlineData("CustomerInvoices/GST/SGP/Currency/simple", "CustomerInvoice", "AcCusInvoiceMID", "AcCusInvoiceM", 539.45)]
        [InlineData("CustomerSalesOrders/Currency/simple", "CustomerSalesOrder", "AcCusSalesOrderMID", "AcCusSalesOrderM", 494.90)]
        [InlineData("CustomerSalesOrders/GST/SGP/Currency/simple", "CustomerSalesOrder", "AcCusSalesOrderMID", "AcCusSalesOrderM", 539.45)]
        public void Currency_document_keeps_local_amounts_at_its_rate(string path, string wrapper, string key, string headerTable, double localFinal)
        {
            var no = NewNo("FX");
            var body = Payload(path, wrapper, key, no);
            var doc = (Dictionary<string, object>)body[wrapper];
            var header = (Dictionary<string, object>)doc["DocumentHeader"];
            // Rate 3.3: the lines' local totals are 330.00 + 165.00 = 495.00, and the cent balance
            // -0.03 x 3.3 = -0.099 is stored as -0.10, giving 494.90.
            header["AcCurrencyID"] = "SGD"; header["CurrencyRate"] = 3.3m; header["DocumentCentBalance"] = -0.03m;
            foreach (var line in (List<Dictionary<string, object>>)doc["DocumentDetails"])
            {
                line["ItemLocalTotalPrice"] = (decimal)line["ItemTotalPrice"] * 3.3m;
                // Only GST routes have ItemGSTAmount; local tax 9.00 x 3.3 + 4.50 x 3.3 = 44.55
                // raises the local final amount to 539.45.
                if (line.ContainsKey("ItemGSTAmount")) line["ItemLocalGSTAmount"] = (decimal)line["ItemGSTAmount"] * 3.3m;
            }
            var stored = Stored(Send(HttpMethod.Post, path, body), wrapper).Object("DocumentHeader");
            Assert.Equal("SGD", stored["AcCurrencyID"]);
            Assert.Equal((decimal)localFinal, Convert.ToDecimal(Scalar("SELECT DocumentLocalFinalAmount FROM " + headerTable + " WHERE " + key + " = @p0", no)));
            Assert.Equal(-0.10m, Convert.ToDecimal(Scalar("SELECT DocumentLocalCentBalance FROM " + headerTable + " WHERE " + key + " = @p0", no)));
            // The same body is sent again under a new number with currency XXX, which must be
            // refused without writing a header.
            header[key] = "X" + no; header["AcCurrencyID"] = "XXX";
            Assert.Contains("Currency not exists. Currency ID: XXX", Send(HttpMethod.Post, path, body).ToJson());
            Assert.Equal(0, Count(headerTable, key, "X" + no));
        }
    }
}
