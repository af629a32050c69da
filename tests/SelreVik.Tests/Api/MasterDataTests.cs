/*
 * Tests the master-data and sign-in endpoints over HTTP on the running program, and provides the
 * request and database helpers that other test classes import statically. Call sends one request,
 * asserts its status and returns the body. Ok parses a 200 body as JSON, Values reads one field
 * from each object of a list, and Sql writes rows directly to the database. Tests make rows either
 * through the API (CreateLookup, CustomerRecord) or through Sql, then read them back through list,
 * by-ID and AutoQuery routes. The sign-in tests cover a session cookie, a JWT, Basic, an API key,
 * client-credential tokens, the rate limit and the request log. Refusals are shown with an
 * anonymous client and with LimitedClient's user.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using ServiceStack;
using ServiceStack.Auth;
using ServiceStack.Text;
using SelreVik.lib;
using Xunit;

namespace SelreVik.Tests
{
    /// <summary>
    /// API jobs of master data and sign-in through HTTP on the started program: built-in pages, the sign-in ways,
    /// refusals, customers, member cards, customer look-ups and suppliers.
    /// </summary>
    [Collection("Program")]
    public class MasterDataTests
    {
        /// <summary>
        /// The shared fixture; Client(null) gives a client with no sign-in, and Client(user,
        /// password) signs in as that user.
        /// </summary>
        private readonly ProgramFixture FProgram;
        /// <summary>
        /// A client signed in as the default user on every request, which the Basic check below
        /// relies on.
        /// </summary>
        private readonly HttpClient FClient;

        public MasterDataTests(ProgramFixture program)
        {
            FProgram = program;
            FClient = program.Client();
        }

        /// <summary>
        /// Used by every test as the single way to send a request. It returns the body text
        /// whatever the status, so callers can inspect error answers after the status has been
        /// asserted.
        /// </summary>
        internal static string Call(HttpClient client, HttpStatusCode expected, string method, string path, object body = null)
        {
            var request = new HttpRequestMessage(new HttpMethod(method), path);
            // A string body is sent as it is, which lets callers pass JSON built by Wrap. Any
            // other object is serialised with ToJson.
            if (body != null) request.Content = new StringContent(body as string ?? body.ToJson(), Encoding.UTF8, "application/json");
            // Blocks on the async call, so each test stays synchronous and its requests run
            // strictly in order.
            var response = client.SendAsync(request).Result;
            var text = response.Content.ReadAsStringAsync().Result;
            // Assert.True with a message, not Assert.Equal, so that a failure shows the method,
            // path, actual status and server body.
            Assert.True(expected == response.StatusCode, method + " " + path + " -> " + (int)response.StatusCode + " " + text);
            return text;
        }

        /// <summary>
        /// Any status other than 200 fails inside Call before any parsing is tried.
        /// </summary>
        internal static JsonObject Ok(HttpClient client, string method, string path, object body = null) => JsonObject.Parse(Call(client, HttpStatusCode.OK, method, path, body));

        /// <summary>
        /// A missing list gives an empty list, not null, so a list that is absent and a list that
        /// is empty assert the same way.
        /// </summary>
        internal static List<string> Values(JsonObject response, string list, string field) => response.ArrayObjects(list)?.Select(o => o.Get(field)).ToList() ?? new List<string>();

        /// <summary>Rows that no API or screen of this program creates (the accounting program keeps them).</summary>
        internal static void Sql(string sql)
        {
            // Each call opens its own connection with the GalsaRo connection string from
            // configuration and disposes it at the end of the block.
            using (var connection = new SqlConnection(ConfigurationManager.ConnectionStrings["GalsaRo"].ConnectionString))
            {
                connection.Open();
                // The whole text runs as one batch, so several INSERT statements separated by
                // semicolons go in with one call.
                new SqlCommand(sql, connection).ExecuteNonQuery();
            }
        }

        /// <summary>The request as JSON text: a dictionary of objects would be written with their type names.</summary>
        private static string Wrap(string member, object record) => "{\"" + member + "\":" + record.ToJson() + "}";

        /// <summary>
        /// Creates one look-up row through its POST route and checks that the answer echoes the ID.
        /// The description is always "Test " followed by the ID, which the AutoQuery check below
        /// expects.
        /// </summary>
        private void CreateLookup(string path, string member, string idField, string descField, string id)
        {
            // A dictionary lets the field names be chosen at run time from the theory's arguments;
            // Wrap serialises it as plain JSON.
            var record = new Dictionary<string, object> { { idField, id }, { descField, "Test " + id }, { "CreateDate", "2026-01-01" }, { "EditDate", "2026-01-01" } };
            Assert.Equal(id, Ok(FClient, "POST", path, Wrap(member, record)).Object(member).Get(idField));
        }

        [Fact]
        public void Metadata_openapi_postman_and_explorer_page_answer_with_the_operations()
        {
            var anonymous = FProgram.Client(null);
            // The metadata page must list the operations and the link to the explorer page.
            var metadata = Call(anonymous, HttpStatusCode.OK, "GET", "metadata");
            Assert.Contains("CreateCustomerSimple", metadata);
            Assert.Contains("API Explorer (Scalar - modern documentation and testing)", metadata);
            var openApi = Ok(anonymous, "GET", "openapi");
            // Only the major version is checked: the document must be OpenAPI 3.x.
            Assert.StartsWith("3.", openApi.Get("openapi"));
            // Path keys appear in route form, which shows that routes are exported and not only
            // operation names.
            Assert.Contains("/Customers/simple/create", openApi.Object("paths").Keys);
            Assert.Contains("/auth/token", openApi.Object("paths").Keys);
            Assert.Contains("POST /Suppliers/simple/create", Call(anonymous, HttpStatusCode.OK, "GET", "postman"));
            // GetAsync is used directly rather than Call, because the check is on the content type
            // of an HTML page rather than on JSON.
            var page = anonymous.GetAsync("ApiExplorer.html").Result;
            Assert.Equal(HttpStatusCode.OK, page.StatusCode);
            Assert.Equal("text/html", page.Content.Headers.ContentType.MediaType);
            Assert.Contains("<html", page.Content.ReadAsStringAsync().Result, StringComparison.OrdinalIgnoreCase);
        }

        [Fact]
        public void Default_user_signs_in_by_credentials_basic_and_api_key_and_a_client_by_token()
        {
            // Credentials: the session cookie signs the later calls in.
            var cookieClient = FProgram.Client(null);
            // The sign-in answer includes a BearerToken, which is reused below, and sets the
            // session cookie on this client.
            var signedIn = Ok(cookieClient, "POST", "auth/credentials", new { UserName = "smart", Password = "smart123" });
            Assert.Equal("smart", signedIn.Get("UserName"));
            // This call carries no credentials of its own; only the session cookie from the
            // sign-in above can let it through.
            Assert.Equal("Hello, Cookie!", Ok(cookieClient, "GET", "hello/Cookie").Get("Result"));
            // The BearerToken from the credentials sign-in works as a JWT on a fresh client.
            Assert.Equal("Hello, Jwt!", Ok(Bearer(signedIn.Get("BearerToken")), "GET", "hello/Jwt").Get("Result"));
            // A wrong password is refused with 401 and starts no session.
            Call(FProgram.Client(null), HttpStatusCode.Unauthorized, "POST", "auth/credentials", new { UserName = "smart", Password = "wrong" });

            // Basic on each request, and the user's API key.
            Assert.Equal("Hello, Basic!", Ok(FClient, "GET", "hello/Basic").Get("Result"));
            // Reads the default user's first API key; the call itself is signed in by Basic.
            var key = Ok(FClient, "GET", "apikeys").ArrayObjects("Results")[0].Get("Key");
            // The key is sent as the apikey query parameter on a client with no other sign-in.
            Assert.Equal("Hello, Key!", Ok(FProgram.Client(null), "GET", "hello/Key?apikey=" + key).Get("Result"));

            // The seed's client credential: a token carrying exactly the credential's permissions.
            var bearer = Bearer(ClientToken("galsaro-client", "galsaro-secret"));
            Assert.Equal("Hello, Token!", Ok(bearer, "GET", "hello/Token").Get("Result"));
            // The credential's permissions include price books, so the token can read them.
            Assert.Contains("PB-MEMBER", Call(bearer, HttpStatusCode.OK, "GET", "StockPriceBooks"));
            // The same token lacks the customer-group permission, so it gets 403 rather than 401:
            // it is signed in but not allowed.
            Call(bearer, HttpStatusCode.Forbidden, "GET", "CustomerGroups");
            // A wrong secret gives 401 with the invalid_client error in the body.
            Assert.Contains("invalid_client", Call(FProgram.Client(null), HttpStatusCode.Unauthorized, "POST", "auth/token",
                new { grant_type = "client_credentials", client_id = "galsaro-client", client_secret = "wrong" }));
            // The request's registered validator answers before the service.
            var refused = JsonObject.Parse(Call(FProgram.Client(null), HttpStatusCode.BadRequest, "POST", "auth/token", new { grant_type = "password", client_id = "galsaro-client" }));
            // The validator names grant_type (not client_credentials) and client_secret (missing),
            // in that order, before the service runs.
            Assert.Equal(new[] { "grant_type", "client_secret" }, refused.Object("ResponseStatus").ArrayObjects("Errors").Select(e => e.Get("FieldName")));
        }

        // The request log (EnableRequestLogging = Y) holds requests refused by validation, and no sign-in password.
        [Fact]
        public void Request_log_holds_refused_requests_but_no_sign_in_password()
        {
            // A GUID in "N" format is 32 hex digits with no dashes, so the marker is unique to
            // this run and easy to find in the log.
            var marker = "md-log-" + Guid.NewGuid().ToString("N");
            Call(FProgram.Client(null), HttpStatusCode.BadRequest, "POST", "auth/token", new { grant_type = "password", client_id = marker });
            Call(FProgram.Client(null), HttpStatusCode.Unauthorized, "POST", "auth/credentials", new { UserName = "smart", Password = marker + "-pw" });
            // Reads the ten latest entries from the program's registered request logger, which
            // hold the two requests just made.
            var logs = FProgram.Host.Container.Resolve<ServiceStack.Web.IRequestLogger>().GetLatestLogs(10);
            // Shows that a request refused with 400 is logged with its body.
            Assert.Contains(logs, e => e.PathInfo == "/auth/token" && e.StatusCode == 400 && e.RequestBody.Contains(marker));
            Assert.Contains(logs, e => e.PathInfo == "/auth/credentials");
            // The whole log is serialised and searched, so the marker password must appear nowhere
            // in it.
            Assert.DoesNotContain(marker + "-pw", logs.ToJson());
        }

        /// <summary>A token for the client; with permissions, its credential is put in first.</summary>
        private string ClientToken(string clientId, string secret, string permissions = null)
        {
            // With permissions, ClientToken first writes a credential row for the client, so each
            // test can get a token with just the rights it needs.
            if (permissions != null)
            {
                string hash;
                using (var sha = SHA256.Create())
                    hash = string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(secret)).Select(b => b.ToString("x2")));
                Sql("INSERT INTO AcApiClientCredential (AcClientID, SecretHash, Permissions, IsActive, ExpiresAt, CreatedAt) VALUES ('" + clientId + "', '" + hash + "', '" + permissions + "', 'Y', '2099-01-01', '2026-01-01')");
            }
            // Asks for a token with the client-credentials grant on a client with no other
            // sign-in.
            var response = Ok(FProgram.Client(null), "POST", "auth/token", new { grant_type = "client_credentials", client_id = clientId, client_secret = secret });
            Assert.Equal("Bearer", response.Get("token_type"));
            // Every token issued here must report 3600 seconds until it expires.
            Assert.Equal("3600", response.Get("expires_in"));
            return response.Get("access_token");
        }

        /// <summary>
        /// Returns a new client with no sign-in that carries the token in the Authorization header
        /// of every request.
        /// </summary>
        private HttpClient Bearer(string token)
        {
            var client = FProgram.Client(null);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return client;
        }

        [Fact]
        public void A_token_client_is_refused_with_429_after_100_requests_in_a_minute()
        {
            // A new client ID with only the Hello.GET permission, so its request count starts from
            // zero and is not shared with other tests.
            var bearer = Bearer(ClientToken("md-client-2", "md-client-2-secret", "Hello.GET"));
            // All 100 requests inside the minute must pass.
            for (int i = 0; i < 100; i++)
                Call(bearer, HttpStatusCode.OK, "GET", "hello/Again");
            // Send is used instead of Call so that the response headers can be read as well as the
            // status.
            var refused = ProgramFixture.Send(bearer, HttpMethod.Get, "hello/Again");
            Assert.Equal(429, (int)refused.StatusCode);
            // Retry-After gives the seconds left in the minute window, so it must lie between 1
            // and 60.
            Assert.InRange(int.Parse(refused.Headers.GetValues("Retry-After").Single()), 1, 60);
        }

        [Fact]
        public void Anonymous_calls_are_refused_and_a_user_without_the_permission_is_forbidden()
        {
            var anonymous = FProgram.Client(null);
            // With no sign-in, a read, a look-up create and a customer create are all refused with
            // 401.
            Call(anonymous, HttpStatusCode.Unauthorized, "GET", "CustomerAreas");
            Call(anonymous, HttpStatusCode.Unauthorized, "POST", "Terms", Wrap("Term", new { AcTermID = "MD-ANON" }));
            Call(anonymous, HttpStatusCode.Unauthorized, "POST", "Customers/simple/create", Wrap("Customer", new { CustomerRecord = new { AcCustomerID = "MD-ANON" } }));

            var limited = LimitedClient(FProgram);
            // The limited user is signed in, so refusals give 403, even on the hello route.
            Call(limited, HttpStatusCode.Forbidden, "GET", "hello/Limited");
            Call(limited, HttpStatusCode.Forbidden, "GET", "Customers/simple");
            Call(limited, HttpStatusCode.Forbidden, "POST", "Suppliers/simple/create", Wrap("Supplier", new { SupplierRecord = new { AcSupplierID = "MD-LIM" } }));
            // The refused create must leave no supplier behind; this is checked through the
            // default user, who is allowed to read.
            Assert.Empty(Values(Ok(FClient, "GET", "Suppliers/simple/SupplierID/MD-LIM"), "Suppliers", "AcSupplierID"));
        }

        /// <summary>A user made as the user screens make one, with every access right refused.</summary>
        internal static HttpClient LimitedClient(ProgramFixture program)
        {
            // Resolves the auth repository the running program registered, so the user lands where
            // sign-in looks.
            var authRepo = HostContext.AppHost.Container.Resolve<IAuthRepository>();
            // Creates the user only if missing, because the database outlives each test and later
            // calls reuse the user.
            if (authRepo.GetUserAuthByUserName("mdlimited") == null)
            {
                // The user is added with role USER and an empty list for the last argument.
                new ManageUserHelper().AddUser(authRepo, "mdlimited", "limited123", "USER", new List<string>());
                var userId = authRepo.GetUserAuthByUserName("mdlimited").Id.ToString();
                var accessRight = new AccessRightHelper();
                // Access rights are first set to their default values with false, then copied into
                // the user's auth record; the order matters because the copy reads what the first
                // call wrote.
                accessRight.SetDefaultValues_ForAccessRight(userId, false);
                accessRight.SavePermissionFromAcWebApiUserSecurityAs_IntoUserAuth(userId);
            }
            return program.Client("mdlimited", "limited123");
        }

        [Theory]
        [InlineData("CustomerAreas", "CustomerArea", "AcAreaID", "AcAreaDesc")]
        [InlineData("CustomerGroups", "CustomerGroup", "AcCusGroupID", "AcCusGroupDesc")]
        [InlineData("CustomerUDGroups", "CustomerUDGroup", "AcCusUDGroupID", "AcCusUDGroupDesc")]
        [InlineData("MemberEthnics", "MemberEthnic", "AcMemberEthnicID", "AcMemberEthnicDesc")]
        [InlineData("MemberIncomes", "MemberIncome", "AcMemberIncomeID", "AcMemberIncomeDesc")]
        [InlineData("MemberOccupations", "MemberOccupation", "AcMemberOccupationID", "AcMemberOccupationDesc")]
        [InlineData("Terms", "Term", "AcTermID", "AcTermDesc")]
        public void Customer_lookup_is_created_and_listed(string path, string member, string idField, string descField)
        {
            // Two rows per look-up, with IDs built from the member name, so the theory cases never
            // clash.
            CreateLookup(path, member, idField, descField, "MDL-" + member + "-1");
            CreateLookup(path, member, idField, descField, "MDL-" + member + "-2");
            var listed = Values(Ok(FClient, "GET", path), path, idField);
            Assert.Contains("MDL-" + member + "-1", listed);
            Assert.Contains("MDL-" + member + "-2", listed);
            // The AutoQuery form answers without sign-in and filters by equality on the ID field.
            var queried = Ok(FProgram.Client(null), "GET", "query/" + path + "?" + idField + "=MDL-" + member + "-2");
            // Total is "1" because only the one row carries that ID.
            Assert.Equal("1", queried.Get("Total"));
            Assert.Equal("Test MDL-" + member + "-2", queried.ArrayObjects("Results")[0].Get(descField));
        }

        [Fact]
        public void Salesmen_are_listed_and_found_by_id()
        {
            // Salesmen are written by SQL because this program has no create route for them.
            Sql("INSERT INTO AcSalesman (AcSalesmanID, AcSalesmanName, Active) VALUES ('MD-S2', 'Sales Person Two', 'Y')");
            Assert.Contains("MD-S2", Values(Ok(FClient, "GET", "Salesmans"), "Salesmans", "AcSalesmanID"));
            Assert.Equal(new[] { "S01" }, Values(Ok(FClient, "GET", "Salesmans/AcSalesmanID/S01"), "Salesmans", "AcSalesmanID"));
            Assert.Empty(Values(Ok(FClient, "GET", "Salesmans/AcSalesmanID/NO-SUCH"), "Salesmans", "AcSalesmanID"));
        }

        /// <summary>
        /// The record points to the look-ups MDC-AREA, MDC-UD, MDC-ETH, MDC-INC and MDC-OCC, which
        /// the customer test creates first. The term defaults to the seed's 30DAYS.
        /// </summary>
        private Dictionary<string, object> CustomerRecord(string id, string name, string mobile, string term = "30DAYS")
        {
            var record = new Dictionary<string, object>
            {
                { "AcCustomerID", id }, { "AcCustomerName", name }, { "AcTermID", term }, { "AcAreaID", "MDC-AREA" }, { "AcCusGroupID", "RETAIL" },
                { "AcCusUDGroupID", "MDC-UD" }, { "AcSalesmanID", "S01" }, { "AcMemberEthnicID", "MDC-ETH" }, { "AcMemberIncomeID", "MDC-INC" },
                { "AcMemberOccupationID", "MDC-OCC" }, { "MobileNo", mobile }, { "IsActive", "Y" }, { "IsMember", "Y" }, { "Gender", "F" }, { "PriceCode", "1" },
                { "DateOfBirth", "1990-05-01" }, { "MemberJoinDate", "2026-01-01" }, { "MemberExpireDate", "2027-01-01" }, { "EditDate", "2026-03-01" },
            };
            // The update's length rules read every text field, so a full record carries them all.
            foreach (var field in new[] { "BillingAddress1", "BillingAddress2", "BillingAddress3", "BillingAddress4", "BillingTel1", "BillingTel2", "BillingFax1", "BillingFax2",
                "BillingPostalCode", "BillingContact1", "BillingContact2", "BillingEmail", "BillingHomePage", "AcCustomerNickName", "MemberNo" })
                record[field] = field == "BillingPostalCode" ? "50000" : name + " " + field;
            // The caller changes the term through the parameter; the theory below passes NO-TERM
            // to break that reference.
            return record;
        }

        [Fact]
        public void Customers_simple_are_created_updated_and_read_back()
        {
            // The look-ups that CustomerRecord points to are created first, so the customer create
            // finds every reference.
            CreateLookup("CustomerAreas", "CustomerArea", "AcAreaID", "AcAreaDesc", "MDC-AREA");
            CreateLookup("CustomerUDGroups", "CustomerUDGroup", "AcCusUDGroupID", "AcCusUDGroupDesc", "MDC-UD");
            CreateLookup("MemberEthnics", "MemberEthnic", "AcMemberEthnicID", "AcMemberEthnicDesc", "MDC-ETH");
            CreateLookup("MemberIncomes", "MemberIncome", "AcMemberIncomeID", "AcMemberIncomeDesc", "MDC-INC");
            CreateLookup("MemberOccupations", "MemberOccupation", "AcMemberOccupationID", "AcMemberOccupationDesc", "MDC-OCC");

            var created = Ok(FClient, "POST", "Customers/simple/create", Wrap("Customer", new { CustomerRecord = CustomerRecord("MDC-1", "Customer MD One", "0190001") }));
            // The create answers the saved record nested under Customer.CustomerRecord.
            Assert.Equal("Customer MD One", created.Object("Customer").Object("CustomerRecord").Get("AcCustomerName"));
            Ok(FClient, "POST", "Customers/simple/create", Wrap("Customer", new { CustomerRecord = CustomerRecord("MDC-2", "Customer MD Two", "0190002") }));

            Assert.Equal(new[] { "Customer MD One" }, Values(Ok(FClient, "GET", "Customers/simple/CustomerID/MDC-1"), "Customers", "AcCustomerName"));
            // Each customer has its own mobile number, so a look-up by mobile finds exactly one.
            Assert.Equal(new[] { "MDC-2" }, Values(Ok(FClient, "GET", "Customers/simple/MobileNo/0190002"), "Customers", "AcCustomerID"));
            // The full customer route, not the simple one, returns fields such as AcAreaID.
            Assert.Equal(new[] { "MDC-AREA" }, Values(Ok(FClient, "GET", "Customers/CustomerID/MDC-2"), "Customers", "AcAreaID"));
            // The record's edit date is later than the day given, so MDC-1 is listed.
            Assert.Contains("MDC-1", Values(Ok(FClient, "GET", "Customers/simple/EditDate/2026-02-01"), "Customers", "AcCustomerID"));

            // The update renames the customer and changes the mobile number at the same time.
            Ok(FClient, "POST", "Customers/simple/update", Wrap("Customer", new { CustomerRecord = CustomerRecord("MDC-1", "Customer MD Renamed", "0190009") }));
            // Reading back by the new mobile number shows that both changes were saved.
            Assert.Equal(new[] { "Customer MD Renamed" }, Values(Ok(FClient, "GET", "Customers/simple/MobileNo/0190009"), "Customers", "AcCustomerName"));
        }

        [Theory]
        [InlineData("Customers/simple/create", "300-C0001", "30DAYS", "RecordExists", "Record already exists. AcCustomerID: 300-C0001")]
        [InlineData("Customers/simple/create", "MDC-BAD", "NO-TERM", "RecordNotExists", "Term not exists. Term ID: NO-TERM")]
        [InlineData("Customers/simple/update", "MDC-NONE", "30DAYS", "RecordNotExists", "Record not exists. AcCustomerID: MDC-NONE")]
        public void Customer_with_a_harmless_mistake_answers_400_with_its_errors(string path, string id, string term, string code, string message)
        {
            // Case one reuses the seed customer 300-C0001, case two names a term that does not
            // exist, and case three updates an ID that was never created.
            var text = Call(FClient, HttpStatusCode.BadRequest, "POST", path, Wrap("Customer", new { CustomerRecord = CustomerRecord(id, "Customer Mistake", "0199999", term) }));
            var errors = JsonObject.Parse(text).Object("ResponseStatus").ArrayObjects("Errors");
            // Contains is used because the answer may carry other errors too. The required one is
            // reported on the IsExists field with the exact code and message.
            Assert.Contains(errors, e => e.Get("ErrorCode") == code && e.Get("Message") == message && e.Get("FieldName") == "IsExists");
            // Reading the ID back must not show the rejected name, so nothing was saved or
            // overwritten.
            Assert.DoesNotContain("Customer Mistake", Call(FClient, HttpStatusCode.OK, "GET", "Customers/simple/CustomerID/" + id));
        }

        [Fact]
        public void Member_cards_are_created_and_read_back_and_an_empty_card_number_is_refused()
        {
            // The ethnic look-up is created first because each card's Race refers to it.
            CreateLookup("MemberEthnics", "MemberEthnic", "AcMemberEthnicID", "AcMemberEthnicDesc", "MDI-ETH");
            foreach (var n in new[] { "1", "2" })
            {
                var card = new { CardNumber = "MDI-CARD" + n, Name = "Card Holder " + n, Gender = "M", Race = "MDI-ETH", AcSalesmanID = "S01", MobileNo = "018000" + n, DOB = "1985-02-03" };
                var created = Ok(FClient, "POST", "INCardCustomers/simple/create", Wrap("Customer", new { INCardCustomerRecord = card }));
                Assert.Equal("Card Holder " + n, created.Object("Customer").Object("INCardCustomerRecord").Get("Name"));
            }
            // Looking up by card number finds only card 1.
            Assert.Equal(new[] { "Card Holder 1" }, Values(Ok(FClient, "GET", "INCardCustomers/simple/CardNumber/MDI-CARD1"), "Customers", "Name"));
            // Looking up by mobile number gives the card number of the one card holder with that
            // mobile.
            Assert.Equal(new[] { "MDI-CARD2" }, Values(Ok(FClient, "GET", "INCardCustomers/simple/MobileNo/0180002"), "Customers", "CardNumber"));
            Assert.Contains("MDI-CARD1", Values(Ok(FClient, "GET", "INCardCustomers/simple"), "Customers", "CardNumber"));

            // An empty CardNumber is refused by validation before anything is saved.
            var text = Call(FClient, HttpStatusCode.BadRequest, "POST", "INCardCustomers/simple/create",
                Wrap("Customer", new { INCardCustomerRecord = new { CardNumber = "", Name = "No Card", Gender = "M", Race = "MDI-ETH", AcSalesmanID = "S01" } }));
            var errors = JsonObject.Parse(text).Object("ResponseStatus").ArrayObjects("Errors");
            // The field name is the dotted path inside the request,
            // INCardCustomerRecord.CardNumber.
            Assert.Contains(errors, e => e.Get("ErrorCode") == "NotEmpty" && e.Get("FieldName") == "INCardCustomerRecord.CardNumber");
        }

        [Fact]
        public void Suppliers_are_created_and_read_back_with_their_groups()
        {
            // The supplier group is written by SQL so that the supplier creates below can refer to
            // it.
            Sql("INSERT INTO AcSupGroup (AcSupGroupID, AcSupGroupDesc) VALUES ('MDS-GRP', 'Overseas Supplier')");
            foreach (var n in new[] { "1", "2" })
            {
                var supplier = new { AcSupplierID = "MDS-" + n, AcSupplierName = "Supplier MD " + n, AcTermID = "30DAYS", AcSupGroupID = "MDS-GRP", AcSupUDGroupID = "GENERAL", AcCurrencyID = "MYR", IsActive = "Y", AcTaxIDSST = "PSLT10", EditDate = "2026-03-01" };
                var created = Ok(FClient, "POST", "Suppliers/simple/create", Wrap("Supplier", new { SupplierRecord = supplier }));
                Assert.Equal("Supplier MD " + n, created.Object("Supplier").Object("SupplierRecord").Get("AcSupplierName"));
            }
            // The simple supplier route answers the AcSupUDGroupID that the create stored.
            Assert.Equal(new[] { "GENERAL" }, Values(Ok(FClient, "GET", "Suppliers/simple/SupplierID/MDS-2"), "Suppliers", "AcSupUDGroupID"));
            Assert.Contains("MDS-1", Values(Ok(FClient, "GET", "Suppliers/simple"), "Suppliers", "AcSupplierID"));
            // A new supplier is edited when it is created, whatever edit date the caller sends.
            Assert.Contains("MDS-1", Values(Ok(FClient, "GET", "Suppliers/simple/EditDate/" + DateTime.Today.ToString("yyyy-MM-dd")), "Suppliers", "AcSupplierID"));
            Assert.Equal(new[] { "Overseas Supplier" }, Values(Ok(FClient, "GET", "SupplierGroups/AcSupGroupID/MDS-GRP"), "SupplierGroups", "AcSupGroupDesc"));
            Assert.Contains("GENERAL", Values(Ok(FClient, "GET", "SupplierUDGroups"), "SupplierUDGroups", "AcSupUDGroupID"));

            // This request breaks two rules at once: MDS-1 already exists and NO-GROUP does not.
            var text = Call(FClient, HttpStatusCode.BadRequest, "POST", "Suppliers/simple/create", Wrap("Supplier", new { SupplierRecord = new
                { AcSupplierID = "MDS-1", AcSupplierName = "Supplier Again", AcTermID = "30DAYS", AcSupGroupID = "NO-GROUP", AcSupUDGroupID = "GENERAL", AcCurrencyID = "MYR", IsActive = "Y", EditDate = "2026-03-01" } }));
            // Both error codes come back in one answer, which shows the rules are checked together
            // and not stopped at the first.
            var codes = JsonObject.Parse(text).Object("ResponseStatus").ArrayObjects("Errors").Select(e => e.Get("ErrorCode")).ToList();
            Assert.Contains("RecordExists", codes);
            Assert.Contains("RecordNotExists", codes);
            // The refused create leaves the first supplier's name unchanged.
            Assert.Equal(new[] { "Supplier MD 1" }, Values(Ok(FClient, "GET", "Suppliers/simple/SupplierID/MDS-1"), "Suppliers", "AcSupplierName"));
        }
    }
}
