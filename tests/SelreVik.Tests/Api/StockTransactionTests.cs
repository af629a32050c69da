/*
 * Creates stock documents of seven kinds through the simple routes and checks that they are saved,
 * read back, posted and refused as expected. Document describes each kind's route, JSON wrapper,
 * key column, header and line builder, and Create turns that into a request body. Numbers come
 * from NewNo, so each call writes a fresh document to the shared database unless a test reuses a
 * number on purpose. The RFID tests post through their own route and read the error code from
 * ResponseStatus, because the HTTP status stays 200.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using ServiceStack;
using ServiceStack.Text;
using Xunit;

namespace SelreVik.Tests.Api
{
    [Collection("Program")]
    public class StockTransactionTests
    {
        private readonly ProgramFixture FProgram;

        public StockTransactionTests(ProgramFixture program)
        {
            FProgram = program;
        }

        /// <summary>
        /// Prefix plus the first 10 hex characters of a new GUID in upper case, so the prefix AD
        /// gives a 12-character number.
        /// </summary>
        private static string NewNo(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 10).ToUpper();

        /// <summary>
        /// Returns the status and the raw body, so assertions can show the body as their failure
        /// message.
        /// </summary>
        private (HttpStatusCode Status, string Body) Send(HttpMethod method, string path, object body = null)
        {
            var response = ProgramFixture.Send(FProgram.Client(), method, path, body);
            return (response.StatusCode, response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>Route, document wrapper and key of each stock transaction, with its header and a line of it.</summary>
        private static (string Path, string Wrapper, string Key, Dictionary<string, object> Header, Func<int, string, Dictionary<string, object>> Line) Document(string kind, string no, string location)
        {
            // A new header per call, so callers that change it never share state; DateTime.Today
            // dates every document today, which the date-range listing test depends on.
            var header = new Dictionary<string, object> { { "DocumentDate", DateTime.Today }, { "AcLocationID", location } };
            Func<string, string, string, Func<int, string, Dictionary<string, object>>> line = (key, qtyName, adjustmentType) => (itemNo, stock) =>
            {
                var d = new Dictionary<string, object> { { key, no }, { "ItemNo", itemNo }, { "AcStockID", stock }, { "AcStockUOMID", "UNIT" }, { qtyName, 2m + itemNo } };
                // Only adjustments set a per-line type; every other kind leaves the field out.
                if (adjustmentType != null) d["AcStockAdjustmentTypeID"] = adjustmentType;
                return d;
            };
            switch (kind)
            {
                // Lines are typed ADJOUT, which the posting check in the first theory expects to
                // be stored with a minus sign.
                case "Adjustment": return ("StockAdjustments/simple", "StockAdjustment", "AcStockAdjustmentMID", header, line("AcStockAdjustmentMID", "ItemQuantity", "ADJOUT"));
                case "Issue": header["AcStockIssueTypeID"] = "ISSUE"; return ("StockIssues/simple", "StockIssue", "AcStockIssueMID", header, line("AcStockIssueMID", "ItemQuantity", null));
                case "Receive": header["AcStockReceiveTypeID"] = "RECEIVE"; return ("StockReceives/simple", "StockReceive", "AcStockReceiveMID", header, line("AcStockReceiveMID", "ItemQuantity", null));
                case "WriteOff": header["AcStockWriteOffTypeID"] = "DAMAGE"; return ("StockWriteOffs/simple", "StockWriteOff", "AcStockWriteOffMID", header, line("AcStockWriteOffMID", "ItemQuantity", null));
                // Stock take counts go in ItemQuantityNew instead of ItemQuantity.
                case "Take": return ("StockTakes/simple", "StockTake", "AcStockTakeMID", header, line("AcStockTakeMID", "ItemQuantityNew", null));
                case "Transfer":
                    // Transfers replace the single location with a From location and OUTLET1 as
                    // the To location.
                    header.Remove("AcLocationID"); header["AcLocationIDFrom"] = location; header["AcLocationIDTo"] = "OUTLET1";
                    return ("StockTransfers/simple", "StockTransfer", "AcStockTransferMID", header, line("AcStockTransferMID", "ItemQuantity", null));
                // Any unlisted kind, which here is only Transit, also names a transit location.
                default:
                    header.Remove("AcLocationID"); header["AcLocationIDFrom"] = location; header["AcLocationIDTo"] = "OUTLET1"; header["AcLocationIDTransit"] = "TRANSIT";
                    return ("StockTransits/simple", "StockTransit", "AcStockTransitMID", header, line("AcStockTransitMID", "ItemQuantity", null));
            }
        }

        private (HttpStatusCode Status, string Body) Create(string kind, string no, string location = "HQ", string secondStock = "STK0002", int lines = 2)
        {
            var doc = Document(kind, no, location);
            // The key goes into the header as well as into each line, so header and lines carry
            // the same number.
            doc.Header[doc.Key] = no;
            for (var i = 1; i <= 4; i++) doc.Header["ExtraRemark" + i] = "Remark " + i;
            // Take(lines) keeps the first lines entries: 2 sends both, 1 only STK0001, and 0 an
            // empty details array.
            var body = new Dictionary<string, object> { { doc.Wrapper, new Dictionary<string, object> { { "DocumentHeader", doc.Header }, { "DocumentDetails", new[] { doc.Line(1, "STK0001"), doc.Line(2, secondStock) }.Take(lines).ToArray() } } } };
            return Send(HttpMethod.Post, doc.Path, body);
        }

        /// <summary>
        /// The seven kind names feed MemberData, one theory case each.
        /// </summary>
        public static IEnumerable<object[]> Kinds() => new[] { "Adjustment", "Issue", "Receive", "WriteOff", "Take", "Transfer", "Transit" }.Select(k => new object[] { k });

        [Theory]
        [MemberData(nameof(Kinds))]
        public void Stock_transaction_with_two_lines_is_saved_posted_and_read_back(string kind)
        {
            // The prefix is the kind's first two letters, e.g. AD for Adjustment; Transfer and
            // Transit both give TR, but the random part keeps their numbers apart.
            var no = NewNo(kind.Substring(0, 2).ToUpper());
            var (status, body) = Create(kind, no);
            Assert.True(status == HttpStatusCode.OK, body);
            // Document is called again only for the wrapper and key names, which depend on the
            // kind alone.
            var document = JsonObject.Parse(body).Object(Document(kind, no, "HQ").Wrapper);
            Assert.Equal(no, document.Object("DocumentHeader").Get(Document(kind, no, "HQ").Key));
            var lines = document.ArrayObjects("DocumentDetails");
            // Lines come back in item order, STK0001 then STK0002.
            Assert.Equal(new[] { "STK0001", "STK0002" }, lines.Select(l => l.Get("AcStockID")).ToArray());
            var header = document.Object("DocumentHeader");
            Assert.Equal(new[] { "Remark 1", "Remark 2", "Remark 3", "Remark 4" }, new[] { header.Get("ExtraRemark1"), header.Get("ExtraRemark2"), header.Get("ExtraRemark3"), header.Get("ExtraRemark4") });
            // Only adjustments have a per-line type whose sign can be checked in the table.
            if (kind != "Adjustment") return;
            // The lines' ADJOUT type is not the default (ADJIN) type; each line takes its own type's sign.
            using (var connection = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["GalsaRo"].ConnectionString))
            using (var command = new System.Data.SqlClient.SqlCommand("SELECT COUNT(*) FROM AcStockAdjustmentD WHERE AcStockAdjustmentMID = @no AND ItemPlusMinus = '-'", connection))
            {
                connection.Open();
                command.Parameters.AddWithValue("no", no);
                Assert.Equal(2, Convert.ToInt32(command.ExecuteScalar()));
            }
        }

        [Theory]
        [InlineData("Adjustment", "HQ", "NOSUCH", "Stock not exists")]
        [InlineData("Issue", "HQ", "NOSUCH", "Stock not exists")]
        [InlineData("Receive", "HQ", "NOSUCH", "Stock not exists")]
        [InlineData("WriteOff", "HQ", "NOSUCH", "Stock not exists")]
        [InlineData("Take", "HQ", "NOSUCH", "Stock not exists")]
        [InlineData("Transfer", "HQ", "NOSUCH", "Stock not exists")]
        [InlineData("Transit", "HQ", "NOSUCH", "Stock not exists")]
        [InlineData("Adjustment", "NOWHERE", "STK0002", "Location not exists")]
        [InlineData("Issue", "NOWHERE", "STK0002", "Location not exists")]
        [InlineData("Receive", "NOWHERE", "STK0002", "Location not exists")]
        [InlineData("WriteOff", "NOWHERE", "STK0002", "Location not exists")]
        [InlineData("Take", "NOWHERE", "STK0002", "Location not exists")]
        [InlineData("Transfer", "NOWHERE", "STK0002", "Location")]
        [InlineData("Transit", "NOWHERE", "STK0002", "Location")]
        public void Unknown_stock_or_location_is_refused_and_nothing_saved(string kind, string location, string stock, string message)
        {
            var no = NewNo("X");
            var (status, body) = Create(kind, no, location, stock);
            Assert.Equal(HttpStatusCode.BadRequest, status);
            // Transfer and Transit cases only check for the word Location, since their bad
            // location is the From side.
            Assert.Contains(message, body);
            // Creating the same number with valid defaults succeeds, which shows the refused
            // request left no header behind.
            Assert.Equal(HttpStatusCode.OK, Create(kind, no).Status);
        }

        // Sent again without lines, the header checks still refuse the number.
        [Theory]
        [MemberData(nameof(Kinds))]
        public void Document_number_already_used_is_refused(string kind)
        {
            var no = NewNo("DUP");
            Assert.Equal(HttpStatusCode.OK, Create(kind, no).Status);
            // The second full create with the same number must be refused.
            Assert.Equal(HttpStatusCode.BadRequest, Create(kind, no).Status);
            var (status, body) = Create(kind, no, lines: 0);
            Assert.Equal(HttpStatusCode.BadRequest, status);
            Assert.Contains("Record already exists", body);
        }

        [Fact]
        public void Stock_transfers_are_listed_by_number_and_by_document_date()
        {
            var no = NewNo("TL");
            Assert.Equal(HttpStatusCode.OK, Create("Transfer", no).Status);
            // Lookup by number must return exactly this transfer with both its lines.
            var (status, body) = Send(HttpMethod.Get, "StockTransfers/simple/StockTransfer/" + no);
            Assert.True(status == HttpStatusCode.OK, body);
            var transfers = JsonObject.Parse(body).ArrayObjects("StockTransfers");
            Assert.Equal(no, Assert.Single(transfers).Object("DocumentHeader").Get("AcStockTransferMID"));
            Assert.Equal(2, transfers[0].ArrayObjects("DocumentDetails").Count);
            var today = DateTime.Today.ToString("yyyy-MM-dd");
            // A range from today to today includes it; an old range must not.
            Assert.Contains(no, Send(HttpMethod.Get, "StockTransfers/simple/DocumentDate/" + today + "/" + today).Body);
            Assert.DoesNotContain(no, Send(HttpMethod.Get, "StockTransfers/simple/DocumentDate/2000-01-01/2000-01-31").Body);
            // A second transfer guarantees at least two documents dated today, so pages 0 and 1
            // with RecordCount=1 each hold one and must differ.
            Assert.Equal(HttpStatusCode.OK, Create("Transfer", NewNo("TL")).Status);
            var dated = "StockTransfers/simple/DocumentDate/" + today + "/" + today + "?RecordCount=1&PageNumber=";
            var first = Assert.Single(JsonObject.Parse(Send(HttpMethod.Get, dated + "0").Body).ArrayObjects("StockTransfers")).Object("DocumentHeader").Get("AcStockTransferMID");
            Assert.NotEqual(first, Assert.Single(JsonObject.Parse(Send(HttpMethod.Get, dated + "1").Body).ArrayObjects("StockTransfers")).Object("DocumentHeader").Get("AcStockTransferMID"));
        }

        private (HttpStatusCode Status, JsonObject Body) CreateRfid(string no, string type, string location, string stock, params string[] serials)
        {
            var (status, body) = Send(HttpMethod.Post, "StockAdjustmentsRFID/simple", new
            {
                StockAdjustment = new
                {
                    DocumentHeader = new { AcRFIDCyrivelStockAdjustmentMID = no, AcLocationID = location, DocumentDate = DateTime.Today, DefaultAcRFIDCyrivelStockAdjustmentTypeID = type },
                    DocumentDetails = new[]
                    {
                        new { ItemNo = 1, AcStockID = stock, AcStockUOMID = "UNIT", ItemQuantity = (decimal)serials.Length, RFIDSerialNumbers = serials.ToList() },
                        new { ItemNo = 2, AcStockID = "STK0002", AcStockUOMID = "UNIT", ItemQuantity = 1m, RFIDSerialNumbers = new List<string> { no + "-T2" } },
                    }
                }
            });
            return (status, JsonObject.Parse(body));
        }

        [Fact]
        public void Rfid_stock_adjustment_saves_lines_and_serials_and_reads_them_back()
        {
            var no = NewNo("RF");
            // One serial is the registered one that the register test looks up; the other is built
            // from the number, so it is new on each run.
            var (status, body) = CreateRfid(no, "AVAILABLE", "HQ", "STK0001", "E2000017221101441890", no + "-T1");
            Assert.Equal(HttpStatusCode.OK, status);
            Assert.Null(body.Object("ResponseStatus").Get("ErrorCode"));
            var lines = body.Object("StockAdjustment").ArrayObjects("DocumentDetails");
            Assert.Equal(2, lines.Count);
            Assert.Equal(2, lines[0].ArrayObjects("AcRFIDCyrivelStockAdjustmentDSerialSimples").Count);
            // The AVAILABLE type's factor of 1 weights the stored line total.
            using (var connection = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["GalsaRo"].ConnectionString))
            using (var command = new System.Data.SqlClient.SqlCommand("SELECT ItemTotalCostWithAdjustmentFactor FROM AcRFIDCyrivelStockAdjustmentD WHERE AcRFIDCyrivelStockAdjustmentMID = @no AND ItemNo = 1", connection))
            {
                connection.Open();
                command.Parameters.AddWithValue("no", no);
                Assert.Equal(30m * 2, Convert.ToDecimal(command.ExecuteScalar()));
            }
            Assert.Equal("AVAILABLE", body.Object("StockAdjustment").Object("DocumentHeader").Get("DefaultAcRFIDCyrivelStockAdjustmentTypeID"));
        }

        /// <summary>
        /// Each case differs from a valid call in one field: a NEW type with the already registered
        /// serial, that serial under another stock, an unknown stock, or an unknown location.
        /// </summary>
        [Theory]
        [InlineData("NEW", "HQ", "STK0001", "E2000017221101441890", "RecordExists")]
        [InlineData("AVAILABLE", "HQ", "STK0002", "E2000017221101441890", "ValidationError")]
        [InlineData("AVAILABLE", "HQ", "NOSUCH", "T-NOSUCH", "RecordNotExists")]
        [InlineData("AVAILABLE", "NOWHERE", "STK0001", "T-NOWHERE", "RecordNotExists")]
        public void Rfid_adjustment_refusals_answer_with_the_error_code(string type, string location, string stock, string serial, string errorCode)
        {
            var (status, body) = CreateRfid(NewNo("RE"), type, location, stock, serial);
            Assert.Equal(HttpStatusCode.OK, status);
            Assert.Equal(errorCode, body.Object("ResponseStatus").Get("ErrorCode"));
        }

        [Fact]
        public void Rfid_stock_register_lists_and_finds_a_serial()
        {
            // Lookup by serial must return the register entry RFID-0001, which the full list also
            // contains.
            var (status, body) = Send(HttpMethod.Get, "RFIDCyrivelStocks/simple/RFIDCyrivelStock/E2000017221101441890");
            Assert.True(status == HttpStatusCode.OK, body);
            Assert.Contains("RFID-0001", body);
            Assert.Contains("RFID-0001", Send(HttpMethod.Get, "RFIDCyrivelStocks").Body);
        }
    }
}
