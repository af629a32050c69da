/*
 * Drives the running program over HTTP through a shared fixture, then reads the database directly
 * to check what each request stored. `Send` posts or gets JSON and hands back the status, the
 * parsed object and the raw text; `Scalar` runs one SQL statement on its own connection. `NewNo`
 * gives each test fresh document, message and user numbers so that rows from earlier runs do not
 * collide. Several expectations rest on seeded rows: stock costs, customer 300-C0001, contract
 * CT-0001, copier TMSB0001 and rental stock RNT0001. The two concurrency tests fire requests on
 * pool threads and check that every answer got a distinct number.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using ServiceStack;
using ServiceStack.Text;
using Xunit;

namespace SelreVik.Tests.Api
{
    /// <summary>
    /// Tests in the same xUnit collection share one fixture instance and do not run in parallel
    /// with each other. This matters for assertions that count a whole table, such as the staff
    /// import replacing every row.
    /// </summary>
    [Collection("Program")]
    public class IntegrationTests
    {
        /// <summary>
        /// The fixture is supplied by xUnit through the constructor and supplies the HTTP client
        /// for each request.
        /// </summary>
        private readonly ProgramFixture FProgram;

        public IntegrationTests(ProgramFixture program)
        {
            FProgram = program;
        }

        /// <summary>
        /// Prefix plus the first ten hex digits of a new GUID in upper case, so "MSG" gives
        /// something like "MSG3F2A9C01BD".
        /// </summary>
        private static string NewNo(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 10).ToUpper();

        /// <summary>
        /// Blocks on the response. Body is parsed only when the reply text starts with "{" and is
        /// null otherwise. Text is kept so failed assertions can show the raw reply as their
        /// message.
        /// </summary>
        private (HttpStatusCode Status, JsonObject Body, string Text) Send(HttpMethod method, string path, object body = null)
        {
            var response = ProgramFixture.Send(FProgram.Client(), method, path, body);
            var text = response.Content.ReadAsStringAsync().Result;
            return (response.StatusCode, text.StartsWith("{") ? JsonObject.Parse(text) : null, text);
        }

        /// <summary>
        /// Opens a fresh connection for each call and returns the first column of the first row. It
        /// is also used for an UPDATE, whose result is ignored.
        /// </summary>
        private static object Scalar(string sql, params (string Name, object Value)[] args)
        {
            using (var connection = new SqlConnection(ConfigurationManager.ConnectionStrings["GalsaRo"].ConnectionString))
            using (var command = new SqlCommand(sql, connection))
            {
                connection.Open();
                foreach (var a in args) command.Parameters.AddWithValue(a.Name, a.Value);
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Builds the nested available_req envelope. The purchase order number is derived from the
        /// message id, every item is at plant HQ, and quantities travel as strings.
        /// </summary>
        private static object OmsRequest(string flag, string messageId, params (string Location, string Model, string Quantity)[] items) => new
        {
            available_req = new
            {
                common_header = new { message_id = messageId, send_system = "OMS", in_company = "GALSARO" },
                available_req_header = new { confirm_flag = flag, online_store_id = "OMS1", po_no = "PO-" + messageId },
                available_req_items = new { available_req_item = items.Select(i => new { plant = "HQ", storage_location = i.Location, model_code = i.Model, request_quantity = i.Quantity }).ToArray() }
            }
        };

        /// <summary>
        /// Runs the same reservation against both the original route and the V2 route.
        /// </summary>
        [Theory]
        [InlineData("QuavilorOMSReqAvaiStock")]
        [InlineData("V2/QuavilorOMSReqAvaiStock")]
        public void Oms_reservation_becomes_a_posted_stock_issue(string path)
        {
            var messageId = NewNo("MSG");
            var (status, body, text) = Send(HttpMethod.Post, path, OmsRequest("R", messageId, ("HQ", "STK0001", "1"), ("HQ", "STK0002", "2")));
            Assert.True(status == HttpStatusCode.OK, text);
            var header = body.Object("available_res").Object("available_res_header");
            // A result code of "00" marks success. The reservation number returned is the stock
            // issue document number, which starts with "SI".
            Assert.True(header.Get("result_code") == "00", text);
            var issueNo = header.Get("reservation_no");
            Assert.StartsWith("SI", issueNo);
            // The message id is stored as the issue's remark, which is also how the refusal test
            // finds rows.
            Assert.Equal(messageId, Scalar("SELECT DocumentRemark FROM AcStockIssueM WHERE AcStockIssueMID = @no", ("no", issueNo)));
            Assert.Equal(2, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM AcStockIssueD WHERE AcStockIssueMID = @no", ("no", issueNo))));
            // 30 × 1 + 10 × 2 = 50, the cost expected from one STK0001 and two STK0002 at their
            // seeded unit costs.
            Assert.Equal(30m * 1 + 10m * 2, Convert.ToDecimal(Scalar("SELECT DocumentTotalCost FROM AcStockIssueM WHERE AcStockIssueMID = @no", ("no", issueNo))));
        }

        [Fact]
        public void Oms_reservations_sent_together_each_get_their_own_number()
        {
            // Four reservations, alternating between the two routes, are started on pool threads
            // so their handling can overlap. Each carries its own message id.
            var requests = new[] { "QuavilorOMSReqAvaiStock", "V2/QuavilorOMSReqAvaiStock", "QuavilorOMSReqAvaiStock", "V2/QuavilorOMSReqAvaiStock" }.Select(path => System.Threading.Tasks.Task.Run(() => Send(HttpMethod.Post, path, OmsRequest("R", NewNo("MSG"), ("HQ", "STK0001", "1"))))).ToArray();
            var headers = requests.Select(r => r.Result).Select(a => a.Body.Object("available_res").Object("available_res_header")).ToList();
            foreach (var header in headers) Assert.True(header.Get("result_code") == "00", header.ToJson());
            // Four distinct reservation numbers show that overlapping requests did not take the
            // same number.
            Assert.Equal(4, headers.Select(h => h.Get("reservation_no")).Distinct().Count());
        }

        [Theory]
        [InlineData("QuavilorOMSReqAvaiStock", "STK9999", "1", "HQ", "not found")]
        [InlineData("QuavilorOMSReqAvaiStock", "STK0001", "100000", "HQ", "insufficient Balance")]
        [InlineData("QuavilorOMSReqAvaiStock", "STK0001", "1", "OUTLET1", "Multi Store Location")]
        [InlineData("V2/QuavilorOMSReqAvaiStock", "STK9999", "1", "HQ", "not found")]
        [InlineData("V2/QuavilorOMSReqAvaiStock", "STK0001", "100000", "HQ", "insufficient Balance")]
        [InlineData("V2/QuavilorOMSReqAvaiStock", "STK0001", "1", "OUTLET1", "Multi Store Location")]
        public void Oms_request_that_cannot_be_met_is_rejected_with_code_99(string path, string model, string quantity, string secondLocation, string message)
        {
            var messageId = NewNo("MSG");
            // The first line (one STK0002 at HQ) is valid; only the second line varies. A model of
            // STK9999 gives "not found", a quantity of 100000 gives an insufficient balance, and a
            // line at OUTLET1 gives the multi-location refusal.
            var (status, body, text) = Send(HttpMethod.Post, path, OmsRequest("R", messageId, ("HQ", "STK0002", "1"), (secondLocation, model, quantity)));
            // The refusal still answers HTTP 200; the failure shows only in result code "99".
            Assert.Equal(HttpStatusCode.OK, status);
            var header = body.Object("available_res").Object("available_res_header");
            Assert.Equal("99", header.Get("result_code"));
            Assert.Contains(message, header.Get("result_message"));
            // No issue header carries this message id, so the valid first line was not posted on
            // its own either.
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM AcStockIssueM WHERE DocumentRemark = @id", ("id", messageId))));
        }

        /// <summary>
        /// Both lines can be overridden. Per-unit net prices are 50 − 5 = 45 and 18 − 0 = 18,
        /// giving 45 × 2 + 18 × 3 = 144 as the item total.
        /// </summary>
        private static object SdsOrder(string poNumber, string siteCode, string model = "STK0001", string model2 = "STK0002") => new
        {
            poNumber, siteCode, orderDate = "20261201093000", deliveryMode = "DELIVERY", paymentMethod = "CREDIT", comment = "SDS order",
            items = new[]
            {
                new { modelCode = model, orderQuantity = 2m, price = 50m, discount = 5m, taxcode = "SR" },
                new { modelCode = model2, orderQuantity = 3m, price = 18m, discount = 0m, taxcode = "SR" },
            }
        };

        [Fact]
        public void Sds_purchase_order_becomes_a_customer_sales_order()
        {
            var po = NewNo("PO");
            var (status, body, text) = Send(HttpMethod.Post, "QuavilorSDS/request", SdsOrder(po, "SITE01"));
            Assert.True(status == HttpStatusCode.OK, text);
            Assert.Equal("Order Created", body.Get("message"));
            // The stored purchase order ends with process status "A" once the sales order has been
            // made from it.
            Assert.Equal("A", Scalar("SELECT ProcessStatus FROM AcSDSPurchaseOrderM WHERE PONumber = @po", ("po", po)));
            // An order from site SITE01 is expected under customer 300-C0001.
            Assert.Equal("300-C0001", Scalar("SELECT AcCustomerID FROM AcCusSalesOrderM WHERE RefDocumentNo = @po", ("po", po)));
            Assert.Equal(45m * 2 + 18m * 3, Convert.ToDecimal(Scalar("SELECT DocumentItemTotalPrice FROM AcCusSalesOrderM WHERE RefDocumentNo = @po", ("po", po))));
        }

        [Theory]
        [InlineData("", "SITE01", "STK0001", "P0001")]
        [InlineData("NEW", "NOSITE", "STK0001", "P0002")]
        [InlineData("NEW", "SITE01", "STK9999", "P0002")]
        [InlineData("DUP", "SITE01", "STK0002", "P0003")]
        public void Sds_purchase_order_refusals_answer_400_with_the_error_code(string po, string site, string model, string errorCode)
        {
            // An empty PO number expects P0001. An unknown site or an unknown model expects P0002.
            // For "DUP", the same number is sent twice and the second send expects P0003.
            var poNumber = po == "" ? "" : NewNo(po);
            // Only the duplicate case posts first, and that post must succeed so the second one is
            // a true repeat.
            if (po == "DUP") Assert.Equal(HttpStatusCode.OK, Send(HttpMethod.Post, "QuavilorSDS/request", SdsOrder(poNumber, site)).Status);
            // The model is passed for both lines, so an unknown model fills every line.
            var (status, body, text) = Send(HttpMethod.Post, "QuavilorSDS/request", SdsOrder(poNumber, site, model, model));
            Assert.Equal(HttpStatusCode.BadRequest, status);
            Assert.True(body.Get("errorCode") == errorCode, text);
        }

        /// <summary>Route, list name and item name of each HR import, with the body of a one-person import.</summary>
        private static (string Path, string List, string Item, object Body) HrImport(string kind, string id)
        {
            // Any kind other than "Staffs" or "NewEmployees" falls to staff movements. Each body
            // has the shape {List:[{Item:{...}}]}, which the invalid-record test relies on when it
            // cuts bodies apart.
            switch (kind)
            {
                case "Staffs": return ("CARHRStaffs", "Staffs", "Staff", new { Staffs = new[] { new { Staff = new { UserID = id, UserName = "Staff " + id, Grade = "G1", GradeTitle = "Clerk", JoinDate = DateTime.Today, ContactNo = "012", DOB = new DateTime(1990, 1, 1), Race = "M", Gender = "F", mDate = DateTime.Today, IsResign = "N", ResignDate = new DateTime(3000, 1, 1) } } } });
                case "NewEmployees": return ("CARHRNewEmployees", "Employees", "Employee", new { Employees = new[] { new { Employee = new { UserID = id, UserName = "New " + id, UserPassword = "pw", AcLocationID = "HQ", LocationName = "Headquarters", AcLocationID02 = "", Location02Name = "", Grade = "G1", PositionName = "Clerk", JoinDate = DateTime.Today, mDate = DateTime.Today } } } });
                default: return ("CARHRStaffMovements", "StaffMovements", "StaffMovement", new { StaffMovements = new[] { new { StaffMovement = new { UserID = id, UserName = "Mover " + id, AcLocationID = "OUTLET1", LocationName = "Outlet 1", EffectiveDate = DateTime.Today, Status = "T", mDate = DateTime.Today } } } });
            }
        }

        [Theory]
        [InlineData("Staffs")]
        [InlineData("NewEmployees")]
        [InlineData("StaffMovements")]
        public void Hr_list_import_is_saved_and_listed(string kind)
        {
            var id = NewNo("U");
            var import = HrImport(kind, id);
            // The import route is the list route with "/create/list" appended.
            var (status, _, text) = Send(HttpMethod.Post, import.Path + "/create/list", import.Body);
            Assert.True(status == HttpStatusCode.OK, text);
            // A page size of 1000 keeps the newly imported user within the first page of the
            // listing.
            var (listStatus, list, listText) = Send(HttpMethod.Get, import.Path + "?RecordsPerPage=1000");
            Assert.True(listStatus == HttpStatusCode.OK, listText);
            // The user id is read from the item wrapper inside each list entry.
            Assert.Contains(id, list.ArrayObjects(import.List).Select(e => e.Object(import.Item).Get("UserID")));
        }

        [Fact]
        public void Hr_staff_import_replaces_the_whole_staff_list()
        {
            var first = NewNo("U");
            // The first import's answer is not checked; only its effect on the table after the
            // second import is.
            Send(HttpMethod.Post, "CARHRStaffs/create/list", HrImport("Staffs", first).Body);
            Assert.Equal(HttpStatusCode.OK, Send(HttpMethod.Post, "CARHRStaffs/create/list", HrImport("Staffs", NewNo("U")).Body).Status);
            // After the second import the table holds exactly one row, so an import replaces the
            // previous staff list instead of adding to it.
            Assert.Equal(1, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM AcCARHRStaff")));
        }

        [Theory]
        [InlineData("Staffs", "AcCARHRStaff")]
        [InlineData("StaffMovements", "AcCARHRStaffMovement")]
        [InlineData("NewEmployees", "AcCARHRNewEmployee")]
        public void Hr_import_with_an_invalid_record_saves_none_of_it_and_keeps_the_previous_rows(string kind, string table)
        {
            var kept = NewNo("U");
            // A valid one-person import is saved first, so there are previous rows to keep.
            Assert.Equal(HttpStatusCode.OK, Send(HttpMethod.Post, HrImport(kind, kept).Path + "/create/list", HrImport(kind, kept).Body).Status);
            var id = NewNo("U");
            var (path, list, _, _) = HrImport(kind, id);
            // The one-record bodies {"List":[record]} of a valid record and of one without a user id, sent as one list.
            var records = new[] { id, "" }.Select(u => HrImport(kind, u).Body.ToJson()).Select(j => j.Substring(list.Length + 5, j.Length - list.Length - 7));
            // ToJson gives {"List":[record]}. Skipping list.Length + 5 characters drops {"List":[
            // and taking list.Length + 7 fewer drops the closing ]}. For "Staffs" (6 letters) that
            // skips 11 and takes length − 13. The raw string is posted directly because the
            // combined body is built as text, not as an object.
            var response = FProgram.Client().PostAsync(path + "/create/list", new StringContent("{\"" + list + "\":[" + string.Join(",", records) + "]}", Encoding.UTF8, "application/json")).Result;
            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            // The valid record in the failed batch is not saved either, so an import is all or
            // nothing.
            Assert.Equal(0, Convert.ToInt32(Scalar($"SELECT COUNT(*) FROM {table} WHERE UserID = @id", ("id", id))));
            // The previous import's row is still present, so a refused import does not clear the
            // table.
            Assert.Equal(1, Convert.ToInt32(Scalar($"SELECT COUNT(*) FROM {table} WHERE UserID = @id", ("id", kept))));
        }

        [Theory]
        [InlineData("Staffs")]
        [InlineData("NewEmployees")]
        [InlineData("StaffMovements")]
        public void Hr_import_without_a_user_id_is_refused(string kind)
        {
            // An empty user id is refused with a message that names the UserID field.
            var import = HrImport(kind, "");
            var (status, _, text) = Send(HttpMethod.Post, import.Path + "/create/list", import.Body);
            Assert.Equal(HttpStatusCode.BadRequest, status);
            Assert.Contains("UserID", text);
        }

        [Fact]
        public void Reconciliation_record_is_saved_and_listed()
        {
            // The response echoes the saved document header, including its generated id and a
            // HasResponse flag of "Y".
            var (status, body, text) = Send(HttpMethod.Post, "ALROVIKSalesRecons/simple", new
            {
                ALROVIKSalesRecon = new { DocumentHeader = new { AcLocationID = "HQ", DocumentDate = DateTime.Today, ALROVIK_SalesCapture = "Y", ALROVIK_C1TransCnt = 3, ALROVIK_C1TotalQty = 4m, ALROVIK_C1TotalAmt = 99.5m, RequestBy = "POS" } }
            });
            Assert.True(status == HttpStatusCode.OK, text);
            var saved = body.Object("ALROVIKSalesRecon").Object("DocumentHeader");
            var id = saved.Get("AcALROVIKSalesReconID");
            Assert.Equal("Y", saved.Get("HasResponse"));
            // Filtering by the generated id must return exactly one record, whose amount survives
            // the round trip.
            var (_, list, listText) = Send(HttpMethod.Get, "ALROVIKSalesRecons/simple?AcALROVIKSalesReconID=" + id);
            var record = Assert.Single(list.ArrayObjects("ALROVIKSalesRecons")).Object("DocumentHeader");
            Assert.Equal(99.5m, Convert.ToDecimal(record.Get("ALROVIK_C1TotalAmt")));
            // The unfiltered listing also includes the new record.
            Assert.Contains(id, Send(HttpMethod.Get, "ALROVIKSalesRecons/simple").Text);
        }

        /// <summary>
        /// Hashes the ASCII bytes and writes each byte as two lower-case hex digits, giving 32
        /// characters.
        /// </summary>
        private static string Md5(string text) => string.Concat(MD5.Create().ComputeHash(Encoding.ASCII.GetBytes(text)).Select(b => b.ToString("x2")));

        /// <summary>Posts a gateway callback as the gateway does (form fields, no login), signed with the given secret.</summary>
        private (HttpStatusCode Status, string Text) Callback(string domain, string tranId, string secret)
        {
            // The callback is a form post of string fields, matching how the gateway sends it.
            var f = new Dictionary<string, string> { { "nbcb", "1" }, { "amount", "123456.78" }, { "orderid", "ORD-" + tranId }, { "tranID", tranId }, { "domain", domain }, { "status", "00" },
                { "appcode", "A1" }, { "error_code", "" }, { "error_desc", "" }, { "currency", "MYR" }, { "channel", "fpx" }, { "paydate", "2026-12-01 10:20:30" }, { "extraP", "" } };
            // The checksum nests two hashes. The inner one covers tranID, orderid, status, domain,
            // amount and currency in that order. The outer one covers paydate, domain, the inner
            // hash, appcode and the store's secret. Changing any field, its order, or the secret
            // changes skey.
            f["skey"] = Md5(f["paydate"] + domain + Md5(tranId + f["orderid"] + f["status"] + domain + f["amount"] + f["currency"]) + f["appcode"] + secret);
            // The client is created with null, which the summary above describes as a post without
            // a login.
            var response = FProgram.Client(null).PostAsync("RazerDirectPaymentLinkCallback", new FormUrlEncodedContent(f)).Result;
            return (response.StatusCode, response.Content.ReadAsStringAsync().Result);
        }

        [Theory]
        [InlineData("galsaro_hq", "razer-secret-enc")]
        [InlineData("galsaro_outlet1", "razer-secret-plain")]
        public void Payment_callback_with_the_store_checksum_is_stored_once_and_acknowledged(string domain, string secret)
        {
            var tranId = NewNo("T");
            // Each domain is paired with the secret the program is expected to hold for that
            // store.
            var (status, text) = Callback(domain, tranId, secret);
            Assert.True(status == HttpStatusCode.OK, text);
            // The exact reply text is what the gateway expects as an acknowledgement.
            Assert.Equal("CBTOKEN:MPSTATOK", text);
            Assert.Equal("ORD-" + tranId, Scalar("SELECT orderid FROM AcRazerDirectPaymentLinkCallback WHERE tranID = @t", ("t", tranId)));
            Assert.Equal(123456.78m, Convert.ToDecimal(Scalar("SELECT amount FROM AcRazerDirectPaymentLinkCallback WHERE tranID = @t", ("t", tranId))));
            // Sending the identical callback again is still acknowledged...
            Assert.Equal("CBTOKEN:MPSTATOK", Callback(domain, tranId, secret).Text);
            // ...but still leaves a single stored row for that transaction id.
            Assert.Equal(1, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM AcRazerDirectPaymentLinkCallback WHERE tranID = @t", ("t", tranId))));
        }

        [Theory]
        [InlineData("galsaro_hq", "wrong-secret")]
        [InlineData("galsaro_hq", "d/0zzF8z/+Zts8kni/gh2VmvajFySo5h1ZkN+psQyTc=")]
        [InlineData("unknown_merchant", "razer-secret-enc")]
        public void Payment_callback_with_a_wrong_checksum_is_refused_and_not_stored(string domain, string secret)
        {
            // A wrong secret, a given encoded string used as the secret, and an unknown merchant
            // domain are all expected to fail the checksum.
            var tranId = NewNo("T");
            var (status, text) = Callback(domain, tranId, secret);
            Assert.Equal(HttpStatusCode.BadRequest, status);
            // The refusal is a 400 whose text mentions the checksum, and nothing is stored for the
            // transaction.
            Assert.Contains("CheckSum", text);
            Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM AcRazerDirectPaymentLinkCallback WHERE tranID = @t", ("t", tranId))));
        }

        /// <summary>Submits a meter reading of the seeded copier above every reading it has had so far.</summary>
        private (HttpStatusCode Status, JsonObject Body, string Text) SubmitMeterReading(int step = 100)
        {
            // The next reading is taken above the highest one stored so far. When there is none,
            // it starts from 1000 mono and 500 colour, so readings only grow across tests and
            // runs.
            var mono = Convert.ToInt32(Scalar("SELECT ISNULL(MAX(MonoReading), 1000) FROM AcMeterReading WHERE TMSBNumber = 'TMSB0001'"));
            var colour = Convert.ToInt32(Scalar("SELECT ISNULL(MAX(ColourReading), 500) FROM AcMeterReading WHERE TMSBNumber = 'TMSB0001'"));
            return Send(HttpMethod.Post, "api/meter-readings", new { contractNo = "CT-0001", tmsbNumber = "TMSB0001", readingDate = "2026-11-20", monoReading = mono + step, colourReading = colour + step, notes = "monthly" });
        }

        [Fact]
        public void Meter_reading_is_saved_and_billed_on_a_new_invoice()
        {
            var (status, body, text) = SubmitMeterReading();
            Assert.True(status == HttpStatusCode.OK, text);
            // The HTTP status is 200, while the body reports 201 in its own HttpStatusCode field.
            Assert.Equal("201", body.Get("HttpStatusCode"));
            var data = body.Object("Data");
            var invoiceId = data.Get("invoiceId");
            // Mono units are expected to equal the stored mono reading less 1000.
            Assert.Equal(Convert.ToInt32(Scalar("SELECT MonoReading FROM AcMeterReading WHERE AcReadingID = @id", ("id", data.Get("readingId")))) - 1000, Convert.ToInt32(data.Get("monoUnits")));
            Assert.Equal(invoiceId, Scalar("SELECT AcInvoiceID FROM AcMeterReading WHERE AcReadingID = @id", ("id", data.Get("readingId"))));
            Assert.Equal("300-C0001", Scalar("SELECT AcCustomerID FROM AcCusInvoiceM WHERE AcCusInvoiceMID = @id", ("id", invoiceId)));
            // Exactly two invoice lines carry a meter type; the invoice's other line, counted in
            // the void test, does not.
            Assert.Equal(2, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM AcCusInvoiceD WHERE AcCusInvoiceMID = @id AND AcMRMeterTypeID IS NOT NULL", ("id", invoiceId))));
        }

        [Theory]
        [InlineData("TMSB9999", "2026-11-20", 100, HttpStatusCode.NotFound)]
        [InlineData("TMSB0001", "20/11/2026", 100, HttpStatusCode.BadRequest)]
        [InlineData("TMSB0001", "2026-11-20", -50, HttpStatusCode.BadRequest)]
        public void Meter_reading_refusals_answer_with_the_real_http_status(string tmsb, string date, int step, HttpStatusCode expected)
        {
            // Submitting first ensures a reading exists, since a MAX over no rows gives DBNull and
            // Convert.ToInt32 throws on it.
            SubmitMeterReading();
            var mono = Convert.ToInt32(Scalar("SELECT MAX(MonoReading) FROM AcMeterReading WHERE TMSBNumber = 'TMSB0001'"));
            var colour = Convert.ToInt32(Scalar("SELECT MAX(ColourReading) FROM AcMeterReading WHERE TMSBNumber = 'TMSB0001'"));
            // The cases are an unknown machine (404), a date not in year-month-day form (400), and
            // a mono reading 50 below the highest (400).
            var (status, body, text) = Send(HttpMethod.Post, "api/meter-readings", new { contractNo = "CT-0001", tmsbNumber = tmsb, readingDate = date, monoReading = mono + step, colourReading = colour });
            Assert.True(status == expected, text);
            Assert.Equal("false", body.Get("Success"));
            // On refusals the body repeats the real HTTP status as a string, next to a Success of
            // "false".
            Assert.Equal(((int)expected).ToString(), body.Get("HttpStatusCode"));
        }

        [Fact]
        public void Meter_readings_are_listed_by_machine()
        {
            var readingId = SubmitMeterReading().Body.Object("Data").Get("readingId");
            // Listing filters by machine and start date. A page size of 200 keeps the new reading
            // within the first page.
            var (status, body, text) = Send(HttpMethod.Get, "api/meter-readings?tmsbNumber=TMSB0001&fromDate=2026-11-01&pageSize=200");
            Assert.True(status == HttpStatusCode.OK, text);
            Assert.Contains(readingId, body.Object("Data").ArrayObjects("readings").Select(r => r.Get("AcReadingID")));
            // A start date not in year-month-day form is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, Send(HttpMethod.Get, "api/meter-readings?fromDate=1-11-2026").Status);
        }

        [Fact]
        public void Meter_reading_amendment_rebuilds_its_invoice_under_the_same_number()
        {
            var data = SubmitMeterReading().Body.Object("Data");
            // The amendment raises the mono reading by 40 above what was stored.
            var mono = Convert.ToInt32(Scalar("SELECT MonoReading FROM AcMeterReading WHERE AcReadingID = @id", ("id", data.Get("readingId")))) + 40;
            var (status, body, text) = Send(HttpMethod.Put, "api/meter-readings/" + data.Get("readingId"), new { monoReading = mono, amendmentReason = "misread" });
            Assert.True(status == HttpStatusCode.OK, text);
            // The invoice is rebuilt under the same number, and only one header row exists for it
            // afterwards.
            Assert.Equal(data.Get("invoiceId"), body.Object("Data").Get("invoiceId"));
            Assert.Equal(mono, Convert.ToInt32(Scalar("SELECT MonoReading FROM AcMeterReading WHERE AcReadingID = @id", ("id", data.Get("readingId")))));
            Assert.Equal(1, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM AcCusInvoiceM WHERE AcCusInvoiceMID = @id", ("id", data.Get("invoiceId")))));
            // Each amendment writes an audit row with action "Amended" and the reason given.
            Assert.Equal("Amended", Scalar("SELECT Action FROM AcMeterReadingAuditLog WHERE AcReadingID = @id AND AmendmentReason = 'misread'", ("id", data.Get("readingId"))));
        }

        [Fact]
        public void Amending_a_reading_of_a_settled_invoice_flags_it_for_review()
        {
            var data = SubmitMeterReading().Body.Object("Data");
            // Marks the invoice settled directly in the database, bypassing the API.
            Scalar("UPDATE AcCusInvoiceM SET Status = 'Settled' WHERE AcCusInvoiceMID = @id", ("id", data.Get("invoiceId")));
            var (status, body, text) = Send(HttpMethod.Put, "api/meter-readings/" + data.Get("readingId"), new { colourReading = 99999, amendmentReason = "late correction" });
            Assert.True(status == HttpStatusCode.OK, text);
            // The amendment still succeeds, but the settled invoice is moved to "PendingReview"
            // and shows in the pending-review listing.
            Assert.Equal("PendingReview", body.Object("Data").Get("invoiceStatus"));
            var pending = Send(HttpMethod.Get, "api/invoices/pending-review?contractNo=CT-0001&pageSize=200").Body.Object("Data").ArrayObjects("invoices");
            Assert.Contains(data.Get("invoiceId"), pending.Select(i => i.Get("AcCusInvoiceMID")));
        }

        [Theory]
        [InlineData("known", "", HttpStatusCode.BadRequest)]
        [InlineData("unknown", "misread", HttpStatusCode.NotFound)]
        [InlineData("voided", "misread", HttpStatusCode.Conflict)]
        public void Meter_reading_amendment_refusals(string reading, string reason, HttpStatusCode expected)
        {
            var data = SubmitMeterReading().Body.Object("Data");
            // For the voided case, the invoice is voided first and the void's answer is not
            // checked.
            if (reading == "voided") Send(HttpMethod.Post, "api/invoices/" + data.Get("invoiceId") + "/void", new { voidReason = "wrong machine" });
            // A random GUID stands for a reading that does not exist.
            var id = reading == "unknown" ? Guid.NewGuid().ToString() : data.Get("readingId");
            // An empty reason gives 400, an unknown reading gives 404, and a reading whose invoice
            // was voided gives 409.
            var (status, _, text) = Send(HttpMethod.Put, "api/meter-readings/" + id, new { monoReading = 999999, amendmentReason = reason });
            Assert.True(status == expected, text);
        }

        [Fact]
        public void Rental_invoice_bills_the_rental_fee_of_a_rental_only_machine()
        {
            var (status, body, text) = Send(HttpMethod.Post, "api/rental-invoices", new { contractNo = "CT-0001", rentalStockId = "RNT0001", month = "2026-10", discount = 5m, remark = "October rental" });
            Assert.True(status == HttpStatusCode.OK, text);
            var data = body.Object("Data");
            // The billing period starts on the first day of the requested month.
            Assert.Equal("2026-10-01", data.Get("billingPeriodFrom"));
            Assert.Equal("RENTAL", Scalar("SELECT AcStockID FROM AcCusInvoiceD WHERE AcCusInvoiceMID = @id", ("id", data.Get("invoiceId"))));
            // 75 is the seeded rental fee of 80, read back in the stock test, less the discount of
            // 5.
            Assert.Equal(75m, Convert.ToDecimal(Scalar("SELECT ItemTotalPrice FROM AcCusInvoiceD WHERE AcCusInvoiceMID = @id", ("id", data.Get("invoiceId")))));
        }

        [Fact]
        public void Rental_invoices_and_a_meter_reading_sent_together_each_get_their_own_number()
        {
            // Three rental invoices for the same stock and month, plus one meter reading, are
            // started on pool threads. Repeating the same month is accepted.
            var requests = Enumerable.Range(0, 3).Select(_ => System.Threading.Tasks.Task.Run(() => Send(HttpMethod.Post, "api/rental-invoices", new { contractNo = "CT-0001", rentalStockId = "RNT0001", month = "2026-10" })))
                .Append(System.Threading.Tasks.Task.Run(() => SubmitMeterReading())).ToArray();
            var answers = requests.Select(r => r.Result).ToList();
            foreach (var (status, _, text) in answers) Assert.True(status == HttpStatusCode.OK, text);
            // Four distinct invoice ids show that rental and meter billing do not take the same
            // number even when they run together.
            Assert.Equal(4, answers.Select(a => a.Body.Object("Data").Get("invoiceId")).Distinct().Count());
        }

        [Theory]
        [InlineData("TMSB0001", "2026-10", HttpStatusCode.BadRequest, "MeteredMachine")]
        [InlineData("RNT9999", "2026-10", HttpStatusCode.NotFound, "")]
        [InlineData("RNT0001", "10/2026", HttpStatusCode.BadRequest, "month")]
        public void Rental_invoice_refusals(string stock, string month, HttpStatusCode expected, string message)
        {
            // A metered machine is refused with a message naming MeteredMachine. An unknown stock
            // gives 404, and its empty expected message matches any text. A month not in
            // year-month form is refused with a message naming month.
            var (status, _, text) = Send(HttpMethod.Post, "api/rental-invoices", new { contractNo = "CT-0001", rentalStockId = stock, month });
            Assert.True(status == expected, text);
            Assert.Contains(message, text);
        }

        [Fact]
        public void Rental_stocks_and_contract_machines_are_read()
        {
            var stock = Send(HttpMethod.Get, "api/rental-stocks/RNT0001").Body.Object("Data");
            // The fee comes back with four decimal places, so ".0000" is stripped before comparing
            // with "80".
            Assert.Equal("80", stock.Get("rentalFees").Replace(".0000", ""));
            Assert.Equal("CT-0001 12 months", stock.Object("remark1").Get("contractDetails"));
            // The query-string form of the route returns the same stock as the path form.
            Assert.Equal("RNT0001", Send(HttpMethod.Get, "api/rental-stock?Id=RNT0001").Body.Object("Data").Get("rentalStockId"));
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Get, "api/rental-stocks/RNT9999").Status);
            var stocks = Send(HttpMethod.Get, "api/contracts/CT-0001/rental-stocks").Body.Object("Data").ArrayObjects("rentalStocks");
            // The contract lists both its rental-only stock and its copier, sorted here so their
            // order does not matter.
            Assert.Equal(new[] { "RNT0001", "TMSB0001" }, stocks.Select(r => r.Get("rentalStockId")).OrderBy(x => x));
            // Only the copier is listed as a metered machine, with its colour rate and serial
            // number.
            var machine = Assert.Single(Send(HttpMethod.Get, "api/contracts/CT-0001/machines").Body.Object("Data").ArrayObjects("machines"));
            Assert.Equal("TMSB0001", machine.Get("tmsbNumber"));
            Assert.Equal(0.3m, Convert.ToDecimal(machine.Get("colourRate")));
            Assert.Equal("SN-X1-0001", machine.Get("serialNo"));
        }

        [Fact]
        public void Invoices_are_listed_read_and_voided_with_a_credit_note()
        {
            var invoiceId = SubmitMeterReading().Body.Object("Data").Get("invoiceId");
            var listed = Send(HttpMethod.Get, "api/invoices?contractNo=CT-0001&pageSize=200").Body.Object("Data").ArrayObjects("invoices");
            Assert.Contains(invoiceId, listed.Select(i => i.Get("AcCusInvoiceMID")));
            var invoice = Send(HttpMethod.Get, "api/invoices/" + invoiceId).Body.Object("Data");
            Assert.Equal("Generated", invoice.Object("invoice").Get("Status"));
            // The freshly billed invoice has status "Generated" and three detail lines.
            Assert.Equal(3, invoice.ArrayObjects("details").Count);
            var (status, body, text) = Send(HttpMethod.Post, "api/invoices/" + invoiceId + "/void", new { voidReason = "wrong machine" });
            Assert.True(status == HttpStatusCode.OK, text);
            var creditNote = body.Object("Data").Get("creditNoteId");
            // Voiding creates a credit note that refers back to the invoice by its number.
            Assert.Equal(invoiceId, Scalar("SELECT RefDocumentNo FROM AcCusCreditNoteM WHERE AcCusCreditNoteMID = @id", ("id", creditNote)));
            Assert.Equal("Voided", Scalar("SELECT Status FROM AcCusInvoiceM WHERE AcCusInvoiceMID = @id", ("id", invoiceId)));
            // Voided invoices drop out of the contract's invoice listing.
            Assert.DoesNotContain(invoiceId, Send(HttpMethod.Get, "api/invoices?contractNo=CT-0001&pageSize=200").Text);
            // Voiding the same invoice twice answers 409, and an unknown invoice number answers
            // 404.
            Assert.Equal(HttpStatusCode.Conflict, Send(HttpMethod.Post, "api/invoices/" + invoiceId + "/void", new { voidReason = "again" }).Status);
            Assert.Equal(HttpStatusCode.NotFound, Send(HttpMethod.Get, "api/invoices/NOSUCH").Status);
        }
    }
}
