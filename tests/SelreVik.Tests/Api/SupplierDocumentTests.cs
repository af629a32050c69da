/*
 * Drives the supplier document web service end to end. Most tests build a document as nested
 * dictionaries, post it over HTTP through the shared program fixture, and then check both the JSON
 * reply and the rows written, by querying the database directly. Document and Line produce a
 * two-line body whose amounts agree with each other (90 net, 8.10 GST, local amounts doubled).
 * Tests then change one thing in that body before sending it, so that one rule at a time is
 * triggered. Invoice and PurchaseOrder create the documents that notes knock off or that invoices
 * match against. NewNo keeps every saved document under a fresh number, and refusal tests count
 * rows to show that a rejected request wrote nothing.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Net;
using System.Net.Http;
using ServiceStack;
using ServiceStack.Text;
using Xunit;

namespace SelreVik.Tests.Api
{
    /// <summary>Supplier documents: purchase orders, invoices, credit/debit/refund notes, goods receive/return notes.</summary>
    [Collection("Program")]
    public class SupplierDocumentTests
    {
        /// <summary>
        /// Fixture shared by the "Program" collection. xUnit builds a new instance of this class
        /// for each test but passes the same fixture, and both Post and Get send through its
        /// Client().
        /// </summary>
        private readonly ProgramFixture FProgram;
        /// <summary>
        /// Static, so the count carries across the per-test instances xUnit creates, and numbers
        /// stay distinct for the whole run of this class.
        /// </summary>
        private static int FSeq;

        /// <summary>
        /// xUnit supplies the collection fixture through this parameter.
        /// </summary>
        public SupplierDocumentTests(ProgramFixture program)
        {
            FProgram = program;
        }

        /// <summary>
        /// Joins the prefix, the time of day and the next counter value padded to three digits. For
        /// example, the first call with "PO" at 14:30:05 gives "PO143005001". The counter keeps
        /// calls within one run apart, and the time part keeps different runs apart unless they
        /// start at the same second of a day. Past 999 the counter widens to four digits.
        /// </summary>
        private static string NewNo(string prefix) => prefix + DateTime.Now.ToString("HHmmss") + (++FSeq).ToString("000");

        /// <summary>
        /// One detail row, tied to its document by key and no. Amounts are derived from price and
        /// quantity, so the row agrees with itself. For example, price 30 and quantity 2 give a
        /// gross and total of 60, GST of 60 x 0.09 = 5.40, and local gross and total of 120,
        /// matching the header's currency rate of 2. A caller that changes the quantity must keep
        /// the total consistent, as the save test does.
        /// </summary>
        private static Dictionary<string, object> Line(string key, string no, int itemNo, string stock, decimal price, decimal qty) => new Dictionary<string, object>
        {
            { key, no }, { "ItemNo", itemNo }, { "AcStockID", stock }, { "AcStockUOMID", "UNIT" }, { "ItemUnitPrice", price }, { "ItemQuantity", qty },
            { "ItemGrossTotal", price * qty }, { "ItemDiscountAmount", 0m }, { "ItemTotalPrice", price * qty }, { "ItemRemark1", stock },
            { "AcTaxID", "TX" }, { "ItemGSTPercent", 9m }, { "ItemGSTAmount", price * qty * 0.09m }, { "ItemLocalGrossTotal", 2 * price * qty }, { "ItemLocalDiscountAmount", 0m }, { "ItemLocalTotalPrice", 2 * price * qty }
        };

        // A document of two lines (2 x 30 + 3 x 10 = 90, GST 9% = 8.10, local amounts at rate 2) at HQ; the fields a
        // document does not have are ignored by the request binder.
        private static object Document(string wrapper, string key, string no, string supplier = "400-S0001", string invoice = null, string stock = "STK0002", int lines = 2, string location = "HQ")
        {
            // The supplier reference numbers are all filled with "S" + no, so whichever one a
            // document type reads is present. CurrencyRate 2 is what doubles the local amounts.
            // The dates are today, which the date-filtered listing test relies on.
            var header = new Dictionary<string, object> { { key, no }, { "AcLocationID", location }, { "AcSupplierID", supplier }, { "DocumentDate", DateTime.Today }, { "DeliveryDate", DateTime.Today },
                { "AcCurrencyID", "MYR" }, { "CurrencyRate", 2m }, { "SupplierInvoiceNumber", "S" + no }, { "SupplierCreditNoteNumber", "S" + no }, { "SupplierRefundNoteNumber", "S" + no },
                { "SupplierDONumber", "S" + no }, { "DocumentReason", "Returned goods" } };
            // Only notes raised against an invoice carry its key; the knock-off row below depends
            // on the same argument.
            if (invoice != null) header["AcSupInvoiceMID"] = invoice;
            // Builds both lines and keeps the first lines of them. lines: 1 keeps only the 30 x 2
            // line (total 60), lines: 0 keeps none, and a value outside 0 to 2 makes GetRange
            // throw. The stock argument replaces only the second line's stock.
            var details = new List<Dictionary<string, object>> { Line(key, no, 1, "STK0001", 30, 2), Line(key, no, 2, stock, 10, 3) }.GetRange(0, lines);
            // A single cash payment. Its 90 equals the two-line total, while a one-line document
            // gets 0. The refund test lowers it to 89.99 to break that equality.
            var payments = new[] { new Dictionary<string, object> { { key, no }, { "ItemNo", 1 }, { "AcBillPaymentMethodID", "CASH" }, { "ItemCurrencyPaymentAmount", lines == 2 ? 90m : 0m } } };
            // With an invoice, one knock-off row states the invoice amount as 90 and applies 50,
            // leaving 40 outstanding. Without one, the part is an empty object array, which Rows
            // cannot cast, so knock-off rows can be edited only when an invoice was passed.
            var knockOff = invoice == null ? new object[0] : new[] { new Dictionary<string, object> { { key, no }, { "ItemNo", 1 }, { "MatchType", "Supplier Invoice" }, { "MatchDocumentNo", invoice },
                { "ItemCurrencyAmount", 90m }, { "ItemCurrencyAppliedAmount", 50m }, { "ItemRemark1", "" } } };
            // Wraps the four parts under the wrapper name, such as "SupplierInvoice". Part and
            // Rows reach back into exactly this shape, so tests can edit a body after building it.
            return new Dictionary<string, object> { { wrapper, new Dictionary<string, object> { { "DocumentHeader", header }, { "DocumentDetails", details }, { "DocumentPaymentDetails", payments }, { "DocumentKnockOffDetails", knockOff } } } };
        }

        /// <summary>
        /// Casts through the two dictionary levels; a body of another shape, or one whose part was
        /// removed, throws.
        /// </summary>
        private static object Part(object document, string wrapper, string part) => ((Dictionary<string, object>)((Dictionary<string, object>)document)[wrapper])[part];

        /// <summary>
        /// Both the List and the array parts pass this IList cast, so edits made through the result
        /// change the body that will be posted.
        /// </summary>
        private static IList<Dictionary<string, object>> Rows(object document, string wrapper, string part = "DocumentDetails") => (IList<Dictionary<string, object>>)Part(document, wrapper, part);

        /// <summary>
        /// Returns the status together with the parsed reply and does not assert the status, so
        /// callers can expect refusals as well as success. .Result blocks until the response has
        /// been read.
        /// </summary>
        private (HttpStatusCode, JsonObject) Post(string path, object body)
        {
            var response = ProgramFixture.Send(FProgram.Client(), HttpMethod.Post, path, body);
            return (response.StatusCode, JsonObject.Parse(response.Content.ReadAsStringAsync().Result));
        }

        /// <summary>
        /// Unlike Post, fails the test on any status other than OK and puts the reply in the
        /// failure message.
        /// </summary>
        private JsonObject Get(string path)
        {
            var response = FProgram.Client().GetAsync(path).Result;
            var json = JsonObject.Parse(response.Content.ReadAsStringAsync().Result);
            Assert.True(response.StatusCode == HttpStatusCode.OK, json.ToJson());
            return json;
        }

        private static string Scalar(string sql, string no)
        {
            using (var db = new SqlConnection(ConfigurationManager.ConnectionStrings["GalsaRo"].ConnectionString))
            using (var cmd = new SqlCommand(sql, db))
            {
                db.Open();
                cmd.Parameters.AddWithValue("no", no);
                return Convert.ToString(cmd.ExecuteScalar());
            }
        }

        private static int Count(string table, string key, string no) => int.Parse(Scalar("SELECT COUNT(*) FROM " + table + " WHERE " + key + " = @no", no));

        /// <summary>
        /// Saves a plain two-line supplier invoice of 90, fails the test if the save is refused,
        /// and returns its number for notes to knock off or match against.
        /// </summary>
        private string Invoice()
        {
            var no = NewNo("SI");
            var (status, json) = Post("SupplierInvoices/simple", Document("SupplierInvoice", "AcSupInvoiceMID", no));
            Assert.True(status == HttpStatusCode.OK, json.ToJson());
            return no;
        }

        /// <summary>
        /// The variant is "" or a route prefix ending in a slash, such as "GST/SGP/Currency/".
        /// </summary>
        private string PurchaseOrder(string variant)
        {
            var no = NewNo("PO");
            var (status, json) = Post("SupplierPurchaseOrders/" + variant + "simple", Document("SupplierPurchaseOrder", "AcSupPurchaseOrderMID", no));
            Assert.True(status == HttpStatusCode.OK, json.ToJson());
            return no;
        }

        /// <summary>
        /// Each case gives the route, the wrapper, the table name without suffix, whether the
        /// document is raised against an invoice, and the expected final amount. GST routes expect
        /// 98.1, which is 90 plus 9% of 90; the others expect the 90 net of the two lines.
        /// </summary>
        [Theory]
        [InlineData("SupplierPurchaseOrders/simple", "SupplierPurchaseOrder", "AcSupPurchaseOrder", false, 90)]
        [InlineData("SupplierPurchaseOrders/Currency/simple", "SupplierPurchaseOrder", "AcSupPurchaseOrder", false, 90)]
        [InlineData("SupplierPurchaseOrders/GST/SGP/simple", "SupplierPurchaseOrder", "AcSupPurchaseOrder", false, 98.1)]
        [InlineData("SupplierPurchaseOrders/GST/SGP/Currency/simple", "SupplierPurchaseOrder", "AcSupPurchaseOrder", false, 98.1)]
        [InlineData("SupplierInvoices/simple", "SupplierInvoice", "AcSupInvoice", false, 90)]
        [InlineData("SupplierInvoices/Currency/simple", "SupplierInvoice", "AcSupInvoice", false, 90)]
        [InlineData("SupplierCreditNotes/simple", "SupplierCreditNote", "AcSupCreditNote", true, 90)]
        [InlineData("SupplierCreditNotes//Currency/simple", "SupplierCreditNote", "AcSupCreditNote", true, 90)]
        [InlineData("SupplierDebitNotes/simple", "SupplierDebitNote", "AcSupDebitNote", true, 90)]
        [InlineData("SupplierDebitNotes/Currency/simple", "SupplierDebitNote", "AcSupDebitNote", true, 90)]
        [InlineData("SupplierRefundNotes/simple", "SupplierRefundNote", "AcSupRefundNote", true, 90)]
        [InlineData("SupplierRefundNotes/Currency/simple", "SupplierRefundNote", "AcSupRefundNote", true, 90)]
        [InlineData("SupplierGoodsReceiveNotes/simple", "SupplierGoodsReceiveNote", "AcSupGoodsReceiveNote", false, 90)]
        [InlineData("SupplierGoodsReturnNotes/simple", "SupplierGoodsReturnNote", "AcSupGoodsReturnNote", false, 90)]
        public void Document_is_saved_posted_and_read_back(string path, string wrapper, string table, bool onInvoice, double final)
        {
            // The key column is the table name plus "MID", for example AcSupInvoiceMID. It is used
            // both in the body and in the SQL checks.
            var key = table + "MID";
            var no = NewNo("D");
            // Notes get a fresh invoice, so their 50 knock-off finds the full 90 outstanding.
            var body = Document(wrapper, key, no, invoice: onInvoice ? Invoice() : null);
            var sent = (Dictionary<string, object>)Part(body, wrapper, "DocumentHeader");
            // All four extra remarks are sent, but only 3 and 4 are read back below.
            for (var i = 1; i <= 4; i++) sent["ExtraRemark" + i] = "Remark " + i;
            // The second line, priced at 10 a unit.
            var line = Rows(body, wrapper)[1];
            // Gives the line a fractional quantity and a discount whose result matches its
            // existing total: 3.5 x 10 = 35 gross, less 5 = 30. The document therefore still
            // totals 90, and the two separate discount fields are checked in the D table below.
            line["ItemQuantity"] = 3.5m; line["ItemGrossTotal"] = 35m; line["ItemDiscountAmount"] = 5m; line["ItemDiscountAmountWithGST"] = 5m; line["ItemDiscountAmountWithoutGST"] = 5m;
            var (status, json) = Post(path, body);
            Assert.True(status == HttpStatusCode.OK, path + " " + json.ToJson());
            var document = json.Object(wrapper);
            var header = document.Object("DocumentHeader");
            Assert.Equal(no, header[key]);
            Assert.Equal("400-S0001", header["AcSupplierID"]);
            // The final amount is read from the reply, not from the database.
            Assert.Equal((decimal)final, decimal.Parse(header["DocumentFinalAmount"]));
            // Currency routes apply rate 2, so 90 x 2 = 180; on other routes the local final
            // amount must equal the document amount.
            Assert.Equal(path.Contains("Currency") ? 180m : (decimal)final, decimal.Parse(Scalar("SELECT DocumentLocalFinalAmount FROM " + table + "M WHERE " + key + " = @no", no)));
            // The reply carries both lines, and the database holds one header row and one row per
            // line.
            Assert.Equal(2, document.ArrayObjects("DocumentDetails").Count);
            Assert.Equal(1, Count(table + "M", key, no));
            Assert.Equal(2, Count(table + "D", key, no));
            // Remarks 3 and 4 must reach the M table.
            Assert.Equal("Remark 3", Scalar("SELECT ExtraRemark3 FROM " + table + "M WHERE " + key + " = @no", no));
            Assert.Equal("Remark 4", Scalar("SELECT ExtraRemark4 FROM " + table + "M WHERE " + key + " = @no", no));
            Assert.Equal(5m, decimal.Parse(Scalar("SELECT ItemDiscountAmountWithGST FROM " + table + "D WHERE " + key + " = @no AND ItemNo = 2", no)));
            Assert.Equal(5m, decimal.Parse(Scalar("SELECT ItemDiscountAmountWithoutGST FROM " + table + "D WHERE " + key + " = @no AND ItemNo = 2", no)));
            // Only the plain purchase order route also checks the local net amount, which stays 90
            // without conversion.
            if (path == "SupplierPurchaseOrders/simple")
                Assert.Equal(90m, decimal.Parse(Scalar("SELECT DocumentLocalNetAmount FROM " + table + "M WHERE " + key + " = @no", no)));
            // A credit note leaves 40 (90 - 50) outstanding in its AcSupCreditNoteAs row, records
            // 90 as the e-invoice net total, and stores the trade account 400-000.
            if (wrapper == "SupplierCreditNote")
            {
                Assert.Equal(40m, decimal.Parse(Scalar("SELECT ItemBalanceAmount FROM AcSupCreditNoteAs WHERE " + key + " = @no", no)));
                Assert.Equal(90m, decimal.Parse(Scalar("SELECT EInvoiceTotalNetAmount FROM AcSupCreditNoteM WHERE " + key + " = @no", no)));
                Assert.Equal("400-000", Scalar("SELECT AccountNoTrade FROM AcSupCreditNoteM WHERE " + key + " = @no", no));
                // Not e-invoice validated: read back with no validation date.
                Assert.False(header.ContainsKey("EInvoiceValidationDateTime"), header.ToJson());
            }
            if (path.Contains("Currency"))
                Assert.Equal(120m, decimal.Parse(Scalar("SELECT ItemLocalTotalPrice FROM " + table + "D WHERE " + key + " = @no AND ItemNo = 1", no)));
        }

        /// <summary>
        /// Each case gives the variant and the final amount of the one-line order after recreate:
        /// 30 x 2 = 60, or 65.4 with 9% GST.
        /// </summary>
        [Theory]
        [InlineData("", 60)]
        [InlineData("Currency/", 60)]
        [InlineData("GST/SGP/", 65.4)]
        [InlineData("GST/SGP/Currency/", 65.4)]
        public void Purchase_order_is_recreated_with_only_its_new_lines(string variant, double final)
        {
            var no = PurchaseOrder(variant);
            var (status, json) = Post("SupplierPurchaseOrders/" + variant + "simple/recreate/" + no, Document("SupplierPurchaseOrder", "AcSupPurchaseOrderMID", no, lines: 1));
            Assert.True(status == HttpStatusCode.OK, json.ToJson());
            Assert.Equal((decimal)final, decimal.Parse(json.Object("SupplierPurchaseOrder").Object("DocumentHeader")["DocumentFinalAmount"]));
            // Exactly one header row and one line remain, so the two old lines were replaced
            // rather than added to.
            Assert.Equal(1, Count("AcSupPurchaseOrderM", "AcSupPurchaseOrderMID", no));
            Assert.Equal(1, Count("AcSupPurchaseOrderD", "AcSupPurchaseOrderMID", no));
            // For the plain variant the local net amount equals the new line's 60.
            if (variant == "")
                Assert.Equal(60m, decimal.Parse(Scalar("SELECT DocumentLocalNetAmount FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @no", no)));
            // The new line keeps the order's location and, in a currency, the local amount sent (rate 2).
            Assert.Equal("HQ", Scalar("SELECT AcLocationID FROM AcSupPurchaseOrderD WHERE AcSupPurchaseOrderMID = @no", no));
            Assert.Equal(variant.Contains("Currency") ? 120m : 60m, decimal.Parse(Scalar("SELECT ItemLocalTotalPrice FROM AcSupPurchaseOrderD WHERE AcSupPurchaseOrderMID = @no", no)));
        }

        // A document sent in the Ready to Submit flow keeps that flow's document tax type (06).
        [Theory]
        [InlineData("SupplierInvoices/simple", "SupplierInvoice", "AcSupInvoice")]
        [InlineData("SupplierInvoices/Currency/simple", "SupplierInvoice", "AcSupInvoice")]
        [InlineData("SupplierCreditNotes/simple", "SupplierCreditNote", "AcSupCreditNote")]
        [InlineData("SupplierCreditNotes//Currency/simple", "SupplierCreditNote", "AcSupCreditNote")]
        [InlineData("SupplierDebitNotes/simple", "SupplierDebitNote", "AcSupDebitNote")]
        [InlineData("SupplierDebitNotes/Currency/simple", "SupplierDebitNote", "AcSupDebitNote")]
        [InlineData("SupplierRefundNotes/simple", "SupplierRefundNote", "AcSupRefundNote")]
        [InlineData("SupplierRefundNotes/Currency/simple", "SupplierRefundNote", "AcSupRefundNote")]
        public void Document_keeps_the_tax_type_of_its_e_invoice_flow(string path, string wrapper, string table)
        {
            var key = table + "MID";
            var no = NewNo("E");
            // An invoice is its own document; the other notes are raised against a fresh invoice,
            // as in the save test.
            var body = Document(wrapper, key, no, invoice: table == "AcSupInvoice" ? null : Invoice());
            ((Dictionary<string, object>)Part(body, wrapper, "DocumentHeader"))["AcEInvoiceDocumentFlowID"] = "Ready to Submit";
            var (status, json) = Post(path, body);
            Assert.True(status == HttpStatusCode.OK, path + " " + json.ToJson());
            // The flow and the document tax type are read joined by a space and compared as one
            // string.
            Assert.Equal("Ready to Submit 06", Scalar("SELECT AcEInvoiceDocumentFlowID || ' ' || AcEInvoiceItemTaxTypeID_Document FROM " + table + "M WHERE " + key + " = @no", no));
        }

        // In the Ready to Submit flow (e-invoice type 12) a currency credit note may still be sent without knock-off rows.
        [Fact]
        public void Ready_to_submit_currency_credit_note_without_knock_offs_is_saved()
        {
            var no = NewNo("E");
            // No invoice is passed, so the knock-off part is empty.
            var body = Document("SupplierCreditNote", "AcSupCreditNoteMID", no);
            ((Dictionary<string, object>)Part(body, "SupplierCreditNote", "DocumentHeader"))["AcEInvoiceDocumentFlowID"] = "Ready to Submit";
            var (status, json) = Post("SupplierCreditNotes//Currency/simple", body);
            Assert.True(status == HttpStatusCode.OK, json.ToJson());
            Assert.Equal("12", Scalar("SELECT AcEInvoiceDocumentTypeID FROM AcSupCreditNoteM WHERE AcSupCreditNoteMID = @no", no));
        }

        [Theory]
        [InlineData("")]
        [InlineData("Currency/")]
        [InlineData("GST/SGP/")]
        [InlineData("GST/SGP/Currency/")]
        public void Purchase_order_is_cancelled(string variant)
        {
            var no = PurchaseOrder(variant);
            // Cancel takes the number in the route; the body is an empty object.
            var (status, json) = Post("SupplierPurchaseOrders/" + variant + "simple/cancel/" + no, new { });
            Assert.True(status == HttpStatusCode.OK, json.ToJson());
            // The reply carries the cancelled order's number.
            Assert.Equal(no, json.Object("SupplierPurchaseOrder").Object("DocumentHeader")["AcSupPurchaseOrderMID"]);
            // The order's IsCancel column must read "Y".
            Assert.Equal("Y", Scalar("SELECT IsCancel FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @no", no));
        }

        [Theory]
        [InlineData("SupplierPurchaseOrders/simple", "SupplierPurchaseOrder", "AcSupPurchaseOrder", false)]
        [InlineData("SupplierPurchaseOrders/Currency/simple", "SupplierPurchaseOrder", "AcSupPurchaseOrder", false)]
        [InlineData("SupplierPurchaseOrders/GST/SGP/simple", "SupplierPurchaseOrder", "AcSupPurchaseOrder", false)]
        [InlineData("SupplierPurchaseOrders/GST/SGP/Currency/simple", "SupplierPurchaseOrder", "AcSupPurchaseOrder", false)]
        [InlineData("SupplierInvoices/simple", "SupplierInvoice", "AcSupInvoice", false)]
        [InlineData("SupplierInvoices/Currency/simple", "SupplierInvoice", "AcSupInvoice", false)]
        [InlineData("SupplierCreditNotes/simple", "SupplierCreditNote", "AcSupCreditNote", true)]
        [InlineData("SupplierCreditNotes//Currency/simple", "SupplierCreditNote", "AcSupCreditNote", true)]
        [InlineData("SupplierDebitNotes/simple", "SupplierDebitNote", "AcSupDebitNote", true)]
        [InlineData("SupplierDebitNotes/Currency/simple", "SupplierDebitNote", "AcSupDebitNote", true)]
        [InlineData("SupplierRefundNotes/simple", "SupplierRefundNote", "AcSupRefundNote", true)]
        [InlineData("SupplierRefundNotes/Currency/simple", "SupplierRefundNote", "AcSupRefundNote", true)]
        [InlineData("SupplierGoodsReceiveNotes/simple", "SupplierGoodsReceiveNote", "AcSupGoodsReceiveNote", false)]
        [InlineData("SupplierGoodsReturnNotes/simple", "SupplierGoodsReturnNote", "AcSupGoodsReturnNote", false)]
        public void Duplicate_number_unknown_location_supplier_or_stock_are_refused_and_write_nothing(string path, string wrapper, string table, bool onInvoice)
        {
            var key = table + "MID";
            // One invoice serves the first save and every refused request.
            var invoice = onInvoice ? Invoice() : null;
            var existing = NewNo("D");
            // Saves the document whose number the duplicate case reuses.
            Assert.Equal(HttpStatusCode.OK, Post(path, Document(wrapper, key, existing, invoice: invoice)).Item1);
            foreach (var (no, location, supplier, stock, code, message) in new[] { (existing, "HQ", "400-S0001", "STK0002", "RecordExists", "Record already exists."),
                (NewNo("D"), "NOWHERE", "400-S0001", "STK0002", "RecordNotExists", "Location not exists. Location ID: NOWHERE"),
                (NewNo("D"), "HQ", "400-NONE", "STK0002", "RecordNotExists", "Supplier not exists. Supplier ID: 400-NONE"),
                (NewNo("D"), "HQ", "400-S0001", "STK9999", "RecordNotExists", "Stock not exists. Stock ID: STK9999; UOM ID UNIT") })
            {
                var (status, json) = Post(path, Document(wrapper, key, no, supplier, invoice, stock, location: location));
                Assert.Equal(HttpStatusCode.BadRequest, status);
                var error = json.Object("ResponseStatus");
                Assert.Equal(code, error["ErrorCode"]);
                Assert.StartsWith(message, error["Message"]);
                // The duplicate leaves the first save's header row and 2 lines as they were; every
                // other case leaves no row at all.
                Assert.Equal(no == existing ? 1 : 0, Count(table + "M", key, no));
                Assert.Equal(no == existing ? 2 : 0, Count(table + "D", key, no));
            }
        }

        // A header without one of its required IDs, or no header at all: a validation error naming it, nothing written.
        [Theory]
        [InlineData("SupplierDebitNotes/Currency/simple", "SupplierDebitNote", "AcSupDebitNote", true, "AcSupplierID")]
        [InlineData("SupplierRefundNotes/simple", "SupplierRefundNote", "AcSupRefundNote", true, "AcLocationID")]
        [InlineData("SupplierGoodsReturnNotes/simple", "SupplierGoodsReturnNote", "AcSupGoodsReturnNote", false, null)]
        public void Header_without_an_id_or_no_header_is_refused_and_writes_nothing(string path, string wrapper, string table, bool onInvoice, string field)
        {
            var key = table + "MID";
            var no = NewNo("H");
            var document = Document(wrapper, key, no, invoice: onInvoice ? Invoice() : null);
            var parts = (Dictionary<string, object>)((Dictionary<string, object>)document)[wrapper];
            // A null field removes the whole header; otherwise only that ID is removed from it.
            if (field == null) parts.Remove("DocumentHeader"); else ((Dictionary<string, object>)parts["DocumentHeader"]).Remove(field);
            var (status, json) = Post(path, document);
            Assert.Equal(HttpStatusCode.BadRequest, status);
            // The error names the missing member by its quoted path, such as
            // "DocumentHeader.AcSupplierID", or just "DocumentHeader" when the whole header is
            // absent.
            Assert.Contains("\"DocumentHeader" + (field == null ? "" : "." + field) + "\"", json.ToJson());
            // Only the M table is counted here.
            Assert.Equal(0, Count(table + "M", key, no));
        }

        [Theory]
        [InlineData("")]
        [InlineData("Currency/")]
        [InlineData("GST/SGP/")]
        [InlineData("GST/SGP/Currency/")]
        public void Purchase_order_matched_by_an_invoice_is_neither_cancelled_nor_recreated(string variant)
        {
            var po = PurchaseOrder(variant);
            var no = NewNo("SI");
            // A one-line invoice, so its only line is the 30 x 2 line.
            var invoice = Document("SupplierInvoice", "AcSupInvoiceMID", no, lines: 1);
            var line = Rows(invoice, "SupplierInvoice")[0];
            line["MatchIsActive"] = "Y"; line["MatchType"] = "Purchase Order"; line["MatchDocumentNo"] = po; line["MatchItemNo"] = 1; line["ItemQuantity"] = 3m;
            var (status, json) = Post("SupplierInvoices/simple", invoice);
            Assert.Equal(HttpStatusCode.BadRequest, status);
            // Over-matching is refused, and no invoice row is written.
            Assert.Equal("QuantityOvermatched", json.Object("ResponseStatus")["ErrorCode"]);
            Assert.Equal(0, Count("AcSupInvoiceM", "AcSupInvoiceMID", no));
            // With quantity 2 the same body, number included, can be saved, because the refused
            // attempt left no row.
            line["ItemQuantity"] = 2m;
            Assert.Equal(HttpStatusCode.OK, Post("SupplierInvoices/simple", invoice).Item1);
            // Once a line is matched, the order can be neither cancelled nor recreated; both are
            // refused as RecordMatched.
            foreach (var action in new[] { "cancel/", "recreate/" })
            {
                (status, json) = Post("SupplierPurchaseOrders/" + variant + "simple/" + action + po, Document("SupplierPurchaseOrder", "AcSupPurchaseOrderMID", po));
                Assert.Equal(HttpStatusCode.BadRequest, status);
                Assert.Equal("RecordMatched", json.Object("ResponseStatus")["ErrorCode"]);
            }
            // The order stays uncancelled and keeps both lines.
            Assert.Equal("N", Scalar("SELECT IsCancel FROM AcSupPurchaseOrderM WHERE AcSupPurchaseOrderMID = @no", po));
            Assert.Equal(2, Count("AcSupPurchaseOrderD", "AcSupPurchaseOrderMID", po));
        }

        [Theory]
        [InlineData("")]
        [InlineData("Currency/")]
        [InlineData("GST/SGP/")]
        [InlineData("GST/SGP/Currency/")]
        public void Cancel_and_recreate_of_an_unknown_purchase_order_are_refused(string variant)
        {
            // A number that was never saved.
            var no = NewNo("PX");
            // Both actions are refused even with a body that is otherwise valid; the count
            // afterwards shows that recreate did not create the order either.
            foreach (var action in new[] { "cancel/", "recreate/" })
            {
                var (status, json) = Post("SupplierPurchaseOrders/" + variant + "simple/" + action + no, Document("SupplierPurchaseOrder", "AcSupPurchaseOrderMID", no));
                Assert.Equal(HttpStatusCode.BadRequest, status);
                Assert.StartsWith("Record not exists.", json.Object("ResponseStatus")["Message"]);
            }
            Assert.Equal(0, Count("AcSupPurchaseOrderM", "AcSupPurchaseOrderMID", no));
        }

        [Theory]
        [InlineData("SupplierCreditNotes/simple")]
        [InlineData("SupplierCreditNotes//Currency/simple")]
        public void Credit_note_knock_off_must_match_an_outstanding_document(string path)
        {
            // All three cases share one invoice of 90; each refused note writes nothing.
            var invoice = Invoice();
            // Each case changes one field of the knock-off row: an unknown invoice number, an
            // applied amount of 95 that is above the stated 90, or a stated amount of 80 that
            // differs from the invoice's 90. The (object) cast gives the tuples' middle element
            // one type, so the array can hold both the string and the decimals.
            foreach (var (field, value, code) in new[] { ("MatchDocumentNo", (object)"SI-NONE", "MatchDocumentNotExists"), ("ItemCurrencyAppliedAmount", 95m, "AppliedAmountViolation"), ("ItemCurrencyAmount", 80m, "OutdatedData") })
            {
                var no = NewNo("CN");
                var body = Document("SupplierCreditNote", "AcSupCreditNoteMID", no, invoice: invoice);
                Rows(body, "SupplierCreditNote", "DocumentKnockOffDetails")[0][field] = value;
                var (status, json) = Post(path, body);
                Assert.Equal(HttpStatusCode.BadRequest, status);
                Assert.Equal(code, json.Object("ResponseStatus")["ErrorCode"]);
                Assert.Equal(0, Count("AcSupCreditNoteM", "AcSupCreditNoteMID", no));
            }
        }

        [Theory]
        [InlineData("SupplierCreditNotes/simple")]
        [InlineData("SupplierCreditNotes//Currency/simple")]
        public void Credit_note_knock_off_may_not_exceed_what_is_left_of_the_invoice(string path)
        {
            var invoice = Invoice();
            // The first note applies 50 of the invoice's 90, leaving 40.
            Assert.Equal(HttpStatusCode.OK, Post(path, Document("SupplierCreditNote", "AcSupCreditNoteMID", NewNo("CN"), invoice: invoice)).Item1);
            var no = NewNo("CN");
            // A second identical note would apply 50 more, which is over the 40 left, so it is
            // refused.
            var (status, json) = Post(path, Document("SupplierCreditNote", "AcSupCreditNoteMID", no, invoice: invoice));
            Assert.Equal(HttpStatusCode.BadRequest, status);
            Assert.Equal("AppliedAmountViolation", json.Object("ResponseStatus")["ErrorCode"]);
            Assert.Equal(0, Count("AcSupCreditNoteM", "AcSupCreditNoteMID", no));
        }

        [Fact]
        public void Credit_note_is_listed_with_its_lines_and_knock_off()
        {
            var no = NewNo("CN");
            Assert.Equal(HttpStatusCode.OK, Post("SupplierCreditNotes/simple", Document("SupplierCreditNote", "AcSupCreditNoteMID", no, invoice: Invoice())).Item1);
            // Fetching by number must return exactly one note under CreditNotes.
            var note = Assert.Single(Get("SupplierCreditNotes/simple/CreditNote/" + no).ArrayObjects("CreditNotes"));
            Assert.Equal(no, note.Object("DocumentHeader")["AcSupCreditNoteMID"]);
            Assert.Equal(2, note.ArrayObjects("DocumentDetails").Count);
            // Its single knock-off row keeps the 50 applied.
            Assert.Equal(50m, decimal.Parse(Assert.Single(note.ArrayObjects("DocumentKnockOffDetails"))["ItemCurrencyAppliedAmount"]));
        }

        [Fact]
        public void Outstanding_GST_currency_purchase_order_is_listed_with_its_lines()
        {
            var no = PurchaseOrder("GST/SGP/Currency/");
            // A number range from and to the same number lists just that order.
            var order = Assert.Single(Get("SupplierPurchaseOrders/GST/SGP/Currency/simple?DocumentNumberFrom=" + no + "&DocumentNumberTo=" + no).ArrayObjects("PurchaseOrders"));
            // Nothing has been matched yet, so the balance is the whole 90 plus the 8.10 GST.
            Assert.Equal(98.1m, decimal.Parse(order.Object("DocumentHeader")["DocumentBalance"]));
            Assert.Equal(2, order.ArrayObjects("DocumentDetails").Count);
        }

        [Theory]
        [InlineData("")]
        [InlineData("Currency/")]
        [InlineData("GST/SGP/")]
        [InlineData("GST/SGP/Currency/")]
        public void Purchase_order_takes_line_accounts_and_departments_only_when_they_exist(string variant)
        {
            // Three cases. Header department GEN with line account 610-000 is saved. The unknown
            // header department NODEPT is refused. The unknown line account 999-999 is refused. A
            // null code means success is expected; refusals are checked by the start of the
            // message.
            foreach (var (department, account, code) in new[] { ("GEN", "610-000", null), ("NODEPT", "610-000", "AcAccountDepartmentID not exists"), ("GEN", "999-999", "Detail's AccountNoItem not exists") })
            {
                var no = NewNo("PO");
                var body = Document("SupplierPurchaseOrder", "AcSupPurchaseOrderMID", no);
                ((Dictionary<string, object>)Part(body, "SupplierPurchaseOrder", "DocumentHeader"))["AcAccountDepartmentID"] = department;
                // Every line gets department GEN and the case's account, so only the header
                // department or the account changes between cases.
                foreach (var line in Rows(body, "SupplierPurchaseOrder")) { line["AcAccountDepartmentID"] = "GEN"; line["AccountNoItem"] = account; }
                var (status, json) = Post("SupplierPurchaseOrders/" + variant + "simple", body);
                if (code == null)
                {
                    Assert.True(status == HttpStatusCode.OK, json.ToJson());
                    Assert.Equal("610-000", Scalar("SELECT AccountNoItem FROM AcSupPurchaseOrderD WHERE AcSupPurchaseOrderMID = @no AND ItemNo = 2", no));
                    // Skips the refusal checks below.
                    continue;
                }
                Assert.Equal(HttpStatusCode.BadRequest, status);
                Assert.StartsWith(code, json.Object("ResponseStatus")["Message"]);
                Assert.Equal(0, Count("AcSupPurchaseOrderM", "AcSupPurchaseOrderMID", no));
            }
        }

        [Theory]
        [InlineData("")]
        [InlineData("Currency/")]
        [InlineData("GST/SGP/")]
        [InlineData("GST/SGP/Currency/")]
        public void Purchase_order_line_without_its_own_account_or_department_takes_the_default(string variant)
        {
            var no = NewNo("PO");
            var body = Document("SupplierPurchaseOrder", "AcSupPurchaseOrderMID", no);
            ((Dictionary<string, object>)Part(body, "SupplierPurchaseOrder", "DocumentHeader"))["AcAccountDepartmentID"] = "GEN";
            var lines = Rows(body, "SupplierPurchaseOrder");
            lines[0]["AcAccountDepartmentID"] = ""; lines[0]["AccountNoItem"] = "";
            lines[1]["AcAccountDepartmentID"] = "GEN"; lines[1]["AccountNoItem"] = "610-000";
            var (status, json) = Post("SupplierPurchaseOrders/" + variant + "simple", body);
            Assert.True(status == HttpStatusCode.OK, json.ToJson());
            Assert.Equal("600-000", Scalar("SELECT AccountNoItem FROM AcSupPurchaseOrderD WHERE AcSupPurchaseOrderMID = @no AND ItemNo = 1", no));
            Assert.Equal("610-000", Scalar("SELECT AccountNoItem FROM AcSupPurchaseOrderD WHERE AcSupPurchaseOrderMID = @no AND ItemNo = 2", no));
        }

        [Theory]
        [InlineData("SupplierRefundNotes/simple")]
        [InlineData("SupplierRefundNotes/Currency/simple")]
        public void Refund_note_needs_a_known_invoice_and_payments_equal_to_its_total(string path)
        {
            var invoice = Invoice();
            // Two cases: a note against an invoice number that does not exist, and a note against
            // the real invoice whose single cash payment is 0.01 short of the 90 total.
            foreach (var (on, payment, code) in new[] { ("SI-NONE", 90m, "RecordNotExists"), (invoice, 89.99m, "PaymentAmountNotMatchDocumentTotalAmount") })
            {
                var no = NewNo("RN");
                var body = Document("SupplierRefundNote", "AcSupRefundNoteMID", no, invoice: on);
                Rows(body, "SupplierRefundNote", "DocumentPaymentDetails")[0]["ItemCurrencyPaymentAmount"] = payment;
                var (status, json) = Post(path, body);
                Assert.Equal(HttpStatusCode.BadRequest, status);
                Assert.Equal(code, json.Object("ResponseStatus")["ErrorCode"]);
                Assert.Equal(0, Count("AcSupRefundNoteM", "AcSupRefundNoteMID", no));
            }
        }

        [Fact]
        public void GST_purchase_orders_of_the_days_asked_are_listed_until_cancelled()
        {
            var no = PurchaseOrder("GST/SGP/");
            // Dates go into the query string as yyyyMMdd.
            var today = DateTime.Today.ToString("yyyyMMdd");
            // Lists today's orders with the remark and unmatched filters set and with empty number
            // and supplier filters.
            var byDate = "SupplierPurchaseOrders/GST/SGP/simple?PurchaseOrderNo=&SupplierID=&HasRemark=true&Unmatched=true&DateFrom=" + today + "&DateTo=" + today;
            // Assert.Single with a predicate demands that exactly one listed order carries the new
            // number, whatever other orders the day holds.
            var order = Assert.Single(Get(byDate).ArrayObjects("SuppliersPurchaseOrder"), o => o.Object("DocumentHeader")["AcSupPurchaseOrderMID"] == no);
            Assert.Equal(2, order.ArrayObjects("DocumentDetails").Count);
            // After cancelling, the date listing drops the order, but the listing with no filters
            // still returns it.
            Assert.Equal(HttpStatusCode.OK, Post("SupplierPurchaseOrders/GST/SGP/simple/cancel/" + no, new { }).Item1);
            Assert.DoesNotContain(Get(byDate).ArrayObjects("SuppliersPurchaseOrder"), o => o.Object("DocumentHeader")["AcSupPurchaseOrderMID"] == no);
            Assert.Contains(Get("SupplierPurchaseOrders/GST/SGP/simple").ArrayObjects("SuppliersPurchaseOrder"), o => o.Object("DocumentHeader")["AcSupPurchaseOrderMID"] == no);
        }
    }
}
