/*
 * Exercises the partner delivery routes of the running program end to end: each test sends HTTP
 * requests through ProgramFixture, then checks the answer, the rows written to the shared database
 * through Sql, and what the separate POS process recorded. The class fixture starts that POS
 * process once for the whole class. The constructor runs before every test and points every store
 * location of both brands at the process with the accepted key, so a test that changes a key is
 * undone before the next test. The token-security and version-gate tests restore what they change
 * in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using SelreVik.ServiceInterface;
using ServiceStack;
using ServiceStack.Text;
using Xunit;

namespace SelreVik.Tests.Api
{
    /// <summary>
    /// Partner delivery platforms (JallaFen, VelriNix): token, menu, orders pushed to the store POS stand-in, order state,
    /// the version gate and the brand logs.
    /// </summary>
    [Collection("Program")]
    public class PartnerTests : IClassFixture<PartnerTests.StorePos>
    {
        /// <summary>
        /// Gives access to the running host, its HTTP clients and the database port used by
        /// ConnectionString.
        /// </summary>
        private readonly ProgramFixture FProgram;
        private readonly StorePos FPos;

        public PartnerTests(ProgramFixture program, StorePos pos)
        {
            FProgram = program;
            FPos = pos;
            // Runs before every test because xUnit builds a new instance per test; resetting all
            // rows of both location tables also undoes the rejected key set by the refused-key
            // test.
            Sql("UPDATE AcJallaFenStore2LocationAs SET POSApiUrl = @u, POSApiKey = 'pos-standin-key'; UPDATE AcVelriNixStore2LocationAs SET POSApiUrl = @u, POSApiKey = 'pos-standin-key'", ("u", pos.Url));
        }

        /// <summary>The store POS stand-in on a free 127.0.0.1 port.</summary>
        public sealed class StorePos : IDisposable
        {
            /// <summary>
            /// Field initializers run before the constructor body, so the port is picked first and
            /// then handed to the process; for a URL ending in :5123, Split(':').Last() yields 5123
            /// as the argument.
            /// </summary>
            public readonly string Url = "http://127.0.0.1:" + ProgramFixture.FreePort();
            private readonly Process FProcess;

            public StorePos()
            {
                var dll = Path.Combine(ProgramFixture.RepoRoot, "stubs", "StorePos", "bin", "Debug", "net10.0", "StorePos.dll");
                // The DLL path is quoted so a repository path with spaces stays one argument;
                // stdout is redirected so readiness can be read below.
                FProcess = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" " + Url.Split(':').Last()) { UseShellExecute = false, RedirectStandardOutput = true });
                // Blocks until the process writes its first line, so no test pushes an order
                // before the POS is listening; the rest of its output is never read.
                FProcess.StandardOutput.ReadLine();
            }

            /// <summary>
            /// Posts the count to the POS's fail endpoint; the retry test passes 1 and then expects
            /// success on attempt 2. EnsureSuccessStatusCode throws if the request itself is not
            /// accepted, which fails the test before any order is sent.
            /// </summary>
            public void Fail(int count) => new HttpClient().PostAsync(Url + "/fail?count=" + count, null).Result.EnsureSuccessStatusCode();

            /// <summary>
            /// One request as the POS logged it: the path it was posted to and its body,
            /// deserialized from the /received JSON.
            /// </summary>
            public class Push
            {
                public string Path { get; set; }
                public PushBody Body { get; set; }
            }

            /// <summary>
            /// Header fields and item lines are kept as string maps, so tests compare numbers as
            /// text or parse them, as with decimal.Parse on Subtotal.
            /// </summary>
            public class PushBody
            {
                public Dictionary<string, string> Order { get; set; }
                public List<Dictionary<string, string>> Items { get; set; }
            }

            /// <summary>What the POS received for the order id, oldest first.</summary>
            public List<Push> Received(string orderId) =>
                new HttpClient().GetStringAsync(Url + "/received").Result.FromJson<List<Push>>().Where(p => p.Body.Order["OrderId"] == orderId).ToList();

            public void Dispose()
            {
                // Kills the process, then waits up to 5 seconds; any exception, such as the
                // process having already exited, is swallowed so disposal never fails the class.
                try { FProcess.Kill(); FProcess.WaitForExit(5000); } catch { }
            }
        }

        /// <summary>
        /// Targets the program's database on the fixture's SQL port; the 5-second connect timeout
        /// makes an unreachable server fail quickly.
        /// </summary>
        private string ConnectionString => "Data Source=127.0.0.1," + FProgram.SqlPort + ";Initial Catalog=GalsaRo;User ID=sa;Password=standin;Connect Timeout=5";

        /// <summary>
        /// Runs one parameterized statement on a fresh connection and returns ExecuteScalar's
        /// result. That is the first column of the first row, or null when no row comes back, which
        /// is also the result for UPDATE and DELETE. A NULL column gives DBNull.Value instead.
        /// Tests rely on the null to prove a row was never written.
        /// </summary>
        private object Sql(string sql, params (string Name, object Value)[] args)
        {
            using (var connection = new SqlConnection(ConnectionString))
            using (var command = new SqlCommand(sql, connection))
            {
                // Each tuple becomes a named parameter, e.g. ("o", orderId) binds @o; table names
                // cannot be parameters, which is why OrderTable is interpolated into the SQL
                // instead.
                foreach (var arg in args) command.Parameters.AddWithValue(arg.Name, arg.Value);
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Only the exact mixed-case brand string selects the first table; every other string,
        /// including the lowercase route spelling used by the theories, selects the second.
        /// </summary>
        private static string OrderTable(string brand) => brand == "JallaFen" ? "AcJallaFenOrderM" : "AcVelriNixOrderM";

        /// <summary>
        /// Null means no order row exists; otherwise it is the stored push outcome, such as Success
        /// or Failed.
        /// </summary>
        private object PosStatus(string brand, string orderId) =>
            Sql($"SELECT SubmitToPosStatus FROM {OrderTable(brand)} WHERE OrderId = @o", ("o", orderId));

        /// <summary>
        /// Builds the partner order payload with anonymous types whose lowercase names match the
        /// JSON fields. Line n carries quantity n + 1, so one line gives quantity 2 and two lines
        /// give 2 and 3, all with the same item id. Amounts are in minor units with exponent 2, so
        /// the subtotal 10100 reaches the POS as 101. Passing readyEstimation false sends the
        /// estimation as null.
        /// </summary>
        private static object Order(string orderId, string merchantId, string itemId = "MAIN-DRINKS-1", int lines = 1, bool readyEstimation = true, string phones = "60123456789") => new
        {
            orderID = orderId, shortOrderNumber = "S-" + orderId, merchantID = merchantId, partnerMerchantID = "P-" + merchantId,
            paymentType = "CASH", orderTime = "2026-12-15T10:00:00", orderState = "ACCEPTED",
            currency = new { code = "MYR", symbol = "RM", exponent = 2 },
            featureFlags = new { orderAcceptedType = "AUTO", orderType = "FOOD" },
            items = Enumerable.Range(1, lines).Select(n => new { id = itemId, grabItemID = "G-1", quantity = n + 1, price = 10100, tax = 0, modifiers = new[] { new { id = "SUGAR-EXTRA", price = 100, tax = 0, quantity = 1 } } }).ToArray(),
            price = new { subtotal = 10100, tax = 0, eaterPayment = 10100 },
            receiver = new { name = "Aminah", phones, address = new { address = "1 Jalan Ampang", postcode = "50450", coordinates = new { latitude = 3.15, longitude = 101.7 } } },
            orderReadyEstimation = readyEstimation ? new { allowChange = false, estimatedOrderReadyTime = "2026-12-15T10:30:00" } : null
        };

        /// <summary>
        /// Reads the body as a flat string map, so numeric fields arrive as text, which is why
        /// status is compared with "200" rather than 200.
        /// </summary>
        private static Dictionary<string, string> Json(HttpResponseMessage response) =>
            response.Content.ReadAsStringAsync().Result.FromJson<Dictionary<string, string>>();

        /// <summary>
        /// Runs against both route spellings: the token must equal the Id of the user's live ApiKey
        /// row, and a wrong secret gets 403 with the reason in the body.
        /// </summary>
        [Theory]
        [InlineData("JallaFen")]
        [InlineData("velrinix")]
        public void Partner_token_is_the_users_live_api_key_and_a_bad_secret_is_refused(string brand)
        {
            var client = FProgram.Client(null);
            var good = ProgramFixture.Send(client, HttpMethod.Post, brand + "/oauth/token", new { client_id = "smart", client_secret = "smart123", grant_type = "client_credentials" });
            Assert.Equal(HttpStatusCode.OK, good.StatusCode);
            var token = Json(good);
            Assert.Equal(Sql("SELECT Id FROM ApiKey WHERE Environment = 'live' AND UserAuthId = (SELECT Id FROM UserAuth WHERE UserName = 'smart')"), token["access_token"]);
            Assert.Equal("Bearer", token["token_type"]);
            Assert.True(int.Parse(token["expires_in"]) > 0);

            var bad = ProgramFixture.Send(client, HttpMethod.Post, brand + "/oauth/token", new { client_id = "smart", client_secret = "wrong" });
            Assert.Equal(HttpStatusCode.Forbidden, bad.StatusCode);
            Assert.Contains("Invalid client_secret", bad.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void Velrinix_token_needs_a_security_row_allowing_it()
        {
            // Denies the token route's security row before calling; the finally block sets it back
            // to allowed so later token tests still succeed.
            Sql("UPDATE AcWebApiUserSecurityAs SET IsAllow = 'N' WHERE AcWebApiObjectSecurityID = 'VelriNixGetPartnerAccessToken.POST'");
            try
            {
                var refused = ProgramFixture.Send(FProgram.Client(null), HttpMethod.Post, "velrinix/oauth/token", new { client_id = "smart", client_secret = "smart123" });
                Assert.Equal(HttpStatusCode.Forbidden, refused.StatusCode);
                Assert.Contains("No permission allowed for this api.", refused.Content.ReadAsStringAsync().Result);
            }
            finally
            {
                Sql("UPDATE AcWebApiUserSecurityAs SET IsAllow = 'Y' WHERE AcWebApiObjectSecurityID = 'VelriNixGetPartnerAccessToken.POST'");
            }
        }

        [Theory]
        [InlineData("JallaFen", "JF-STORE-HQ", "AcJallaFenItemBalanceLocation", "LastSyncQuantityJallaFen")]
        [InlineData("velrinix", "VN-STORE-HQ", "AcVelriNixItemBalanceLocation", "LastSyncQuantityVelriNix")]
        public void Merchant_menu_lists_the_store_items_and_saves_their_balances(string brand, string store, string balanceTable, string quantityColumn)
        {
            var response = ProgramFixture.Send(FProgram.Client(), HttpMethod.Get, brand + "/merchant/menu?merchantID=" + store + "&partnerMerchantID=P1");
            var text = response.Content.ReadAsStringAsync().Result;
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("\"MAIN-DRINKS-1\"", text);
            Assert.Contains("Coffee Beans 1kg", text);
            Assert.Contains("Extra Sugar", text);
            Assert.Contains("\"MYR\"", text);
            // HQ holds 100 of STK0001: the quantity offered is saved under the app lock.
            Assert.Equal(100m, Convert.ToDecimal(Sql($"SELECT {quantityColumn} FROM {balanceTable} WHERE AcStockID = 'STK0001' AND {balanceTable}ID LIKE '%HQ%'")));
        }

        [Fact]
        public void Menu_balances_are_not_written_while_another_session_holds_the_app_lock()
        {
            // Row id of the outlet's balance for STK0002; it is deleted first so that a later null
            // read proves the menu call wrote nothing.
            const string row = "JF-OUTLET1-STK0002-UNIT";
            using (var holder = new SqlConnection(ConnectionString))
            {
                holder.Open();
                // Takes the exclusive, session-owned app lock on this separate connection with
                // zero wait; it stays held while the menu request runs, until released below.
                new SqlCommand("EXEC sp_getapplock @Resource = 'JallaFenBalanceSync', @LockMode = 'Exclusive', @LockOwner = 'Session', @LockTimeout = 0", holder).ExecuteNonQuery();
                Sql("DELETE FROM AcJallaFenItemBalanceLocation WHERE AcJallaFenItemBalanceLocationID = @r", ("r", row));
                // The menu still answers 200 while the lock is held; only the balance write is
                // skipped.
                Assert.Equal(HttpStatusCode.OK, ProgramFixture.Send(FProgram.Client(), HttpMethod.Get, "JallaFen/merchant/menu?merchantID=JF-STORE-OUTLET1").StatusCode);
                Assert.Null(Sql("SELECT LastSyncQuantityJallaFen FROM AcJallaFenItemBalanceLocation WHERE AcJallaFenItemBalanceLocationID = @r", ("r", row)));
                // Released before the second request, which can then take the lock and writes 40
                // for the row.
                new SqlCommand("EXEC sp_releaseapplock @Resource = 'JallaFenBalanceSync', @LockOwner = 'Session'", holder).ExecuteNonQuery();
            }
            Assert.Equal(HttpStatusCode.OK, ProgramFixture.Send(FProgram.Client(), HttpMethod.Get, "JallaFen/merchant/menu?merchantID=JF-STORE-OUTLET1").StatusCode);
            Assert.Equal(40m, Convert.ToDecimal(Sql("SELECT LastSyncQuantityJallaFen FROM AcJallaFenItemBalanceLocation WHERE AcJallaFenItemBalanceLocationID = @r", ("r", row))));
        }

        /// <summary>
        /// Both brands put the error in ErrorCode: 400 for an empty merchant id, 404 for an unknown
        /// one. The HTTP status stays 200, except for the lowercase-route brand with an unknown
        /// merchant, which answers 404.
        /// </summary>
        [Theory]
        [InlineData("JallaFen", "", "400", 200)]
        [InlineData("JallaFen", "NO-SUCH-STORE", "404", 200)]
        [InlineData("velrinix", "", "400", 200)]
        [InlineData("velrinix", "NO-SUCH-STORE", "404", 404)]
        public void Merchant_menu_without_a_known_merchant_answers_the_error_in_its_status(string brand, string store, string code, int httpStatus)
        {
            var response = ProgramFixture.Send(FProgram.Client(), HttpMethod.Get, brand + "/merchant/menu?merchantID=" + store);
            Assert.Equal(httpStatus, (int)response.StatusCode);
            // Both brands' bodies parse into the same menu response type and are read through
            // responseStatus.ErrorCode.
            Assert.Equal(code, response.Content.ReadAsStringAsync().Result.FromJson<SelreVik.ServiceModel.GrabGetMenuResponse>().responseStatus.ErrorCode);
        }

        [Theory]
        [InlineData("JallaFen", "JF-STORE-HQ", "/smartgrab/orders")]
        [InlineData("velrinix", "VN-STORE-HQ", "/smartgrabcart/orders")]
        public void Order_is_stored_and_pushed_to_the_store_pos(string brand, string store, string posPath)
        {
            // Ids are prefixed with the brand so the two theory cases never collide in the shared
            // database or in the POS's received list.
            var orderId = brand + "-ORD-1";
            var response = ProgramFixture.Send(FProgram.Client(), HttpMethod.Post, brand + "/orders", Order(orderId, store));
            var answer = Json(response);
            Assert.Equal("200", answer["status"]);
            Assert.Equal("Order saved and pushed to POS successfully", answer["message"]);

            // Single fails if the order reached the POS zero times or more than once.
            var received = FPos.Received(orderId).Single();
            Assert.Equal(posPath, received.Path);
            Assert.Equal(store, received.Body.Order["MerchantID"]);
            Assert.Equal("Accepted", received.Body.Order["OrderStatus"]);
            // The payload subtotal 10100 at exponent 2 arrives as 101.
            Assert.Equal(101m, decimal.Parse(received.Body.Order["Subtotal"]));
            var item = received.Body.Items.Single();
            Assert.Equal("STK0001", item["AcStockID"]);
            Assert.Equal("2", item["Quantity"]);
            Assert.Equal(100m, decimal.Parse(item["Price"]));
            Assert.Equal("Success", PosStatus(brand, orderId));
            // Only for the first brand: the stored modifier row must carry the stock id mapped for
            // the SUGAR-EXTRA modifier item.
            if (brand == "JallaFen")
                Assert.Equal(Sql("SELECT AcStockID FROM AcPOSModifierGroupCompanyItem WHERE AcPOSModifierGroupCompanyItemID = 'SUGAR-EXTRA'"), Sql("SELECT AcStockID FROM AcJallaFenOrderItemModifier WHERE OrderId = @o", ("o", orderId)));
        }

        [Theory]
        [InlineData("JallaFen", "JF-STORE-HQ")]
        [InlineData("velrinix", "VN-STORE-HQ")]
        public void An_order_without_a_ready_estimation_and_the_same_item_on_two_lines_keeps_both_lines(string brand, string store)
        {
            var orderId = brand + "-ORD-TWOLINES";
            var answer = Json(ProgramFixture.Send(FProgram.Client(), HttpMethod.Post, brand + "/orders", Order(orderId, store, lines: 2, readyEstimation: false)));
            Assert.Equal("Order saved and pushed to POS successfully", answer["message"]);
            // Two lines with the same item give quantities 2 and 3, and both lines must arrive
            // rather than be merged; sorting the text makes the check independent of line order.
            Assert.Equal(new[] { "2", "3" }, FPos.Received(orderId).Single().Body.Items.Select(i => i["Quantity"]).OrderBy(q => q));
        }

        [Theory]
        [InlineData("JallaFen", "JF-STORE-HQ")]
        [InlineData("velrinix", "VN-STORE-HQ")]
        public void An_order_with_an_item_off_the_menu_is_refused_whole_and_not_pushed(string brand, string store)
        {
            var orderId = brand + "-ORD-OFFMENU";
            var answer = Json(ProgramFixture.Send(FProgram.Client(), HttpMethod.Post, brand + "/orders", Order(orderId, store, "NO-SUCH-ITEM")));
            // The body reports 500 and names the unknown item; a null PosStatus shows that no
            // order row was saved, and no push reached the POS.
            Assert.Equal("500", answer["status"]);
            Assert.Equal("Error saving order: Item with ID 'NO-SUCH-ITEM' not found.", answer["message"]);
            Assert.Null(PosStatus(brand, orderId));
            Assert.Empty(FPos.Received(orderId));
        }

        [Theory]
        [InlineData("JallaFen", "JF-STORE-OUTLET1")]
        [InlineData("velrinix", "VN-STORE-OUTLET1")]
        public void A_pos_failure_is_retried_and_the_push_recorded(string brand, string store)
        {
            var orderId = brand + "-ORD-RETRY";
            // Arms one failure before sending; the order call must still report success after a
            // retry.
            FPos.Fail(1);
            var answer = Json(ProgramFixture.Send(FProgram.Client(), HttpMethod.Post, brand + "/orders", Order(orderId, store)));
            Assert.Equal("Order saved and pushed to POS successfully", answer["message"]);
            // Exactly one received push, so the failed attempt does not appear in the POS's list.
            Assert.Single(FPos.Received(orderId));
            Assert.Equal("Success", PosStatus(brand, orderId));
            // Only the second brand's push log in POSResponseMessage is checked; its text must
            // show HTTP 200 on attempt 2.
            if (brand != "JallaFen")
                Assert.Matches("POSTED .*\\| HTTP 200 \\| attempt 2", (string)Sql("SELECT POSResponseMessage FROM AcVelriNixOrderM WHERE OrderId = @o", ("o", orderId)));
        }

        [Fact]
        public void A_pos_refusing_the_key_is_not_retried_and_the_order_is_marked_failed()
        {
            // Only this outlet gets a key the POS rejects; the constructor of the next test writes
            // the accepted key back.
            Sql("UPDATE AcVelriNixStore2LocationAs SET POSApiKey = 'wrong-key' WHERE VelriNixStoreID = 'VN-STORE-OUTLET1'");
            var answer = Json(ProgramFixture.Send(FProgram.Client(), HttpMethod.Post, "velrinix/orders", Order("VN-ORD-REFUSED", "VN-STORE-OUTLET1")));
            // The order itself is saved, so status stays 200 while the message and the Failed
            // status record the push failure. Attempt 1 with HTTP 401 shows the refusal was not
            // retried.
            Assert.Equal("200", answer["status"]);
            Assert.Contains("failed to push to POS: Invalid API key.", answer["message"]);
            Assert.Equal("Failed", PosStatus("velrinix", "VN-ORD-REFUSED"));
            Assert.Matches("FAILED .*\\| HTTP 401 \\| attempt 1", (string)Sql("SELECT POSResponseMessage FROM AcVelriNixOrderM WHERE OrderId = 'VN-ORD-REFUSED'"));
        }

        [Theory]
        [InlineData("JallaFen", "JF-STORE-HQ")]
        [InlineData("velrinix", "VN-STORE-HQ")]
        public void Order_state_is_stored_and_pushed_again(string brand, string store)
        {
            var orderId = brand + "-ORD-STATE";
            var client = FProgram.Client();
            Assert.Equal("200", Json(ProgramFixture.Send(client, HttpMethod.Post, brand + "/orders", Order(orderId, store)))["status"]);

            // A state change pushes the order again: DRIVER_ALLOCATED is sent as OrderStatus
            // FindDriver, with the raw state and message in their own fields.
            var answer = Json(ProgramFixture.Send(client, HttpMethod.Put, brand + "/order/state", new { merchantID = store, orderID = orderId, state = "DRIVER_ALLOCATED", message = "on the way" }));
            Assert.Equal("200", answer["status"]);
            Assert.Equal("Order saved and pushed to POS successfully", answer["message"]);
            var received = FPos.Received(orderId);
            // The first push is the order itself, so the state push is at index 1.
            Assert.Equal(2, received.Count);
            Assert.Equal("FindDriver", received[1].Body.Order["OrderStatus"]);
            Assert.Equal("DRIVER_ALLOCATED", received[1].Body.Order["GrabOrderState"]);
            Assert.Equal("on the way", received[1].Body.Order["Message"]);

            // An unknown order id is answered with 404 in the body.
            var missing = Json(ProgramFixture.Send(client, HttpMethod.Put, brand + "/order/state", new { merchantID = store, orderID = "NO-SUCH-ORDER", state = "COLLECTED" }));
            Assert.Equal("404", missing["status"]);
        }

        // A receiver phone keeps its plus sign and leading digits on the webhook and on the older submit route.
        [Theory]
        [InlineData("JallaFen/orders", "JF-STORE-HQ")]
        [InlineData("JallaFenSubmitOrder", "JF-STORE-OUTLET1")]
        public void Receiver_phone_is_stored_as_sent(string route, string store)
        {
            // The store is part of the id so the two routes write different orders.
            var orderId = "JF-ORD-PHONE-" + store;
            ProgramFixture.Send(FProgram.Client(), HttpMethod.Post, route, Order(orderId, store, phones: "+60 012-345 6789"));
            Assert.Equal("+60 012-345 6789", Sql("SELECT ReceiverPhones FROM AcJallaFenOrderM WHERE OrderId = @o", ("o", orderId)));
        }

        [Fact]
        public void Legacy_jallafen_webhooks_store_the_order_and_its_status_and_push_both()
        {
            var client = FProgram.Client(null);
            // The legacy routes sit outside the brand prefix and take the same Order payload.
            var submitted = Json(ProgramFixture.Send(client, HttpMethod.Post, "JallaFenSubmitOrder", Order("JF-ORD-LEGACY", "JF-STORE-OUTLET1")));
            Assert.Equal("Order saved and pushed to POS successfully", submitted["message"]);
            var updated = Json(ProgramFixture.Send(client, HttpMethod.Post, "UpdateOrderStatus", new { merchantID = "JF-STORE-OUTLET1", orderID = "JF-ORD-LEGACY", state = "COLLECTED" }));
            Assert.Equal("Order saved and pushed to POS successfully", updated["message"]);

            var received = FPos.Received("JF-ORD-LEGACY");
            Assert.Equal(2, received.Count);
            // The legacy submit route pushes the status in upper case, unlike Accepted on the
            // newer route.
            Assert.Equal("ACCEPTED", received[0].Body.Order["OrderStatus"]);
            Assert.Equal("STK0001", received[0].Body.Items.Single()["AcStockID"]);
            Assert.Equal(Sql("SELECT AcStockID FROM AcPOSModifierGroupCompanyItem WHERE AcPOSModifierGroupCompanyItemID = 'SUGAR-EXTRA'"), Sql("SELECT AcStockID FROM AcJallaFenOrderItemModifier WHERE OrderId = 'JF-ORD-LEGACY'"));
            // The legacy status route pushes the new state unchanged, at index 1 after the order.
            Assert.Equal("COLLECTED", received[1].Body.Order["OrderStatus"]);
        }

        [Fact]
        public void Partner_routes_answer_503_while_the_database_is_older_than_2026_2()
        {
            // The registered gate caches the version for a minute: put the program's own gate without a cache in its place.
            var filters = FProgram.Host.GlobalRequestFilters;
            // Finds the registered gate through the delegate's target instance; index is reused to
            // put it back in finally.
            int index = filters.FindIndex(f => f.Target is GalsaRoVersionGateFilter);
            var registered = filters[index];
            // With TimeSpan.Zero every request reads the version from the database, so the UPDATEs
            // below take effect on the next request.
            filters[index] = new GalsaRoVersionGateFilter(ConnectionString, "2026.2", TimeSpan.Zero).Filter;
            try
            {
                // An older database version blocks partner routes with 503, and the body carries
                // the gate's error code and the version found.
                Sql("UPDATE AcSystem SET SystemVersion = '2026.1'");
                var client = FProgram.Client();
                var blocked = ProgramFixture.Send(client, HttpMethod.Get, "JallaFen/merchant/menu?merchantID=JF-STORE-HQ");
                Assert.Equal(HttpStatusCode.ServiceUnavailable, blocked.StatusCode);
                Assert.Contains(GalsaRoVersionGateFilter.ErrorCode, blocked.Content.ReadAsStringAsync().Result);
                Assert.Contains("database is version 2026.1", blocked.Content.ReadAsStringAsync().Result);
                Assert.Equal(HttpStatusCode.ServiceUnavailable, ProgramFixture.Send(client, HttpMethod.Post, "velrinix/orders", Order("VN-ORD-GATED", "VN-STORE-HQ")).StatusCode);
                // Null proves the gated order was never stored.
                Assert.Null(Sql("SELECT OrderId FROM AcVelriNixOrderM WHERE OrderId = 'VN-ORD-GATED'"));
                // A route outside the partner brands passes the gate even at the older version.
                Assert.Equal(HttpStatusCode.OK, ProgramFixture.Send(client, HttpMethod.Get, "hello/World").StatusCode);

                Sql("UPDATE AcSystem SET SystemVersion = '2026.2'");
                Assert.Equal(HttpStatusCode.OK, ProgramFixture.Send(client, HttpMethod.Get, "JallaFen/merchant/menu?merchantID=JF-STORE-HQ").StatusCode);
                // The brand text log is named with local dates, unlike the CSV request logs in the
                // next test, which use UTC.
                var log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "requestlogs", "JallaFen", DateTime.Now.ToString("yyyy-MM"), DateTime.Now.ToString("yyyy-MM-dd") + "-jallafen.log");
                Assert.Contains("GalsaRo version gate BLOCKED GET /JallaFen/merchant/menu | database 2026.1", File.ReadAllText(log));
            }
            finally
            {
                // Restores the version and the original caching gate even if an assertion failed.
                Sql("UPDATE AcSystem SET SystemVersion = '2026.2'");
                filters[index] = registered;
            }
        }

        [Fact]
        public void Brand_requests_are_logged_to_their_own_request_logs_and_log_files()
        {
            var orderId = "VN-ORD-LOGGED";
            // One request per brand, each with a marker that the CSV files are searched for.
            ProgramFixture.Send(FProgram.Client(), HttpMethod.Post, "velrinix/orders", Order(orderId, "VN-STORE-HQ"));
            ProgramFixture.Send(FProgram.Client(), HttpMethod.Get, "JallaFen/merchant/menu?merchantID=JF-STORE-LOGGED");
            // CSV names use UTC dates, which can differ near midnight from the local dates used
            // for the text log at the end.
            var month = DateTime.UtcNow.ToString("yyyy-MM");
            var day = DateTime.UtcNow.ToString("yyyy-MM-dd");
            var root = HostContext.Config.WebHostPhysicalPath;
            // The request logs are appended every 10 seconds.
            string Csv(string brand) => Path.Combine(root, "requestlogs", brand, month, day + ".csv");
            // Polls once a second for up to 30 seconds until both brand CSVs exist and hold their
            // markers; the asserts below then report whichever is still missing.
            for (int i = 0; i < 30 && !(File.Exists(Csv("VelriNix")) && File.ReadAllText(Csv("VelriNix")).Contains(orderId)
                && File.Exists(Csv("JallaFen")) && File.ReadAllText(Csv("JallaFen")).Contains("JF-STORE-LOGGED")); i++)
                Thread.Sleep(1000);
            Assert.Contains(orderId, File.ReadAllText(Csv("VelriNix")));
            // Each brand's CSV holds only its own requests, while the general request log below
            // also receives the menu request.
            Assert.DoesNotContain("JF-STORE-LOGGED", File.ReadAllText(Csv("VelriNix")));
            Assert.Contains("JF-STORE-LOGGED", File.ReadAllText(Csv("JallaFen")));
            Assert.Contains("JF-STORE-LOGGED", File.ReadAllText(Path.Combine(root, "requestlogs", month, day + ".csv")));

            // The second brand's text log, named with local dates, must show both the received
            // order and the push result.
            var log = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "requestlogs", "VelriNix", DateTime.Now.ToString("yyyy-MM"), DateTime.Now.ToString("yyyy-MM-dd") + "-velrinix.log"));
            Assert.Contains("SubmitOrder REQUEST RECEIVED | orderID=" + orderId, log);
            Assert.Contains("POS push RESULT | success=True", log);
        }
    }
}
