/*
 * Tests the read-only enquiry endpoints over HTTP against the shared running program, and compares
 * the JSON answers with the seed's rows and with rows each test writes through Sql. The helpers
 * Ok, Call, Values, Sql and LimitedClient come from MasterDataTests by static import. Ok fails the
 * test unless the answer is 200 and parses it. Values takes one field from every object of a named
 * array. MakeStock writes one shared stock the first time any test asks for it, so the stock tests
 * can run in any order. All tests share one database through the "Program" collection, so the
 * inserted IDs start with MDQ to keep them apart from other rows, and list checks use Contains
 * wherever other rows may also be listed.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using ServiceStack.Text;
using Xunit;
using static SelreVik.Tests.MasterDataTests;

namespace SelreVik.Tests
{
    /// <summary>
    /// Read-only API jobs through HTTP: reference look-ups, stocks, balances and prices, price books, promotions,
    /// POS menus, customer enquiries and the anonymous AutoQuery requests, over the seed's rows and rows the tests put in.
    /// </summary>
    [Collection("Program")]
    public class LookupEnquiryTests
    {
        /// <summary>
        /// The shared fixture for the whole collection. Client(null) gives a client with no
        /// sign-in, which the tests use for 401 checks and for anonymous AutoQuery calls.
        /// </summary>
        private readonly ProgramFixture FProgram;
        /// <summary>
        /// A client signed in as the default user. Every test here that expects 200 from a
        /// protected route goes through it.
        /// </summary>
        private readonly HttpClient FClient;
        /// <summary>
        /// This is static because xUnit builds a new instance of the class for each test. A static
        /// flag lives on across those instances, so the stock rows go in only once per process
        /// however many tests call MakeStock.
        /// </summary>
        private static bool FStockMade;

        public LookupEnquiryTests(ProgramFixture program)
        {
            FProgram = program;
            FClient = program.Client();
        }

        /// <summary>Stock MDQ-STK (POS price 30) with 7 at HQ and 5 at OUTLET1, sold at 32 at OUTLET1.</summary>
        private static void MakeStock()
        {
            // When an earlier test has already written the rows, MakeStock returns at once so the
            // same rows are not inserted a second time.
            if (FStockMade) return;
            // The balance rows give 7 at HQ and 5 at OUTLET1, so the company-wide balance the
            // Stocks route reports is 7 + 5 = 12. The company POS price is 30, and the OUTLET1
            // location row overrides it with the text '32'. The single edit date on the rows is
            // what the EditDate filters below compare against.
            Sql(@"INSERT INTO AcStockCompany (AcStockCompanyID, AcCompanyID, AcStockID, AcStockUOMID, StockDescription1, StockDescription2, StockCost, StockPrice1, StockPrice2, StockPrice3, StockPrice4, StockPrice5,
					StockPosPrice, StockBarcode, StockArticleNo, AcStockBrandID, AcStockCategoryID, AcStockGroupID, AcStockColorID, AcStockSizeID, StockIsActive, StockIsGSTInclusive, StockIsSerialNumber,
					AcStockUOMIDBaseID, StockRootUomCost, AcStockTypeID, QuantityMinimumLevel, Stamp, EditDate)
				VALUES ('GALSARO-MDQ-STK-UNIT', 'GALSARO', 'MDQ-STK', 'UNIT', 'Test Stock MDQ', 'Enquiry', 20, 30, 29, 28, 27, 26, 30, 'MDQ-BAR', 'MDQ-ART', 'GENERIC', 'DRINK', 'FOOD', 'NA', 'REG', 'Y', 'N', 'N',
					'UNIT', 20, 'STOCK', 0, 1, '2026-04-01 00:00:00.000');
				INSERT INTO AcStockBarcode (AcCompanyID, AcStockID, AcStockUOMID, Barcode) VALUES ('GALSARO', 'MDQ-STK', 'UNIT', 'MDQ-BAR');
				INSERT INTO AcStockBalanceLocation (AcStockID, AcStockUOMID, AcLocationID, AcCompanyID, BalanceQuantity) VALUES ('MDQ-STK', 'UNIT', 'HQ', 'GALSARO', 7), ('MDQ-STK', 'UNIT', 'OUTLET1', 'GALSARO', 5);
				INSERT INTO AcStockLocation (AcStockLocationID, AcCompanyID, AcLocationID, AcStockID, AcStockUOMID, StockPosPrice, StockIsActiveAtPOS, EditDate)
				VALUES ('OUTLET1-MDQ-STK-UNIT', 'GALSARO', 'OUTLET1', 'MDQ-STK', 'UNIT', '32', 'Y', '2026-04-01 00:00:00.000')");
            // The flag is set only after the batch succeeds. If Sql throws, the flag stays false
            // and the next caller tries the insert again.
            FStockMade = true;
        }

        /// <summary>
        /// One case for each simple look-up table whose columns follow the pattern table+"ID" and
        /// table+"Desc". The route path and the JSON list name are both the first argument.
        /// </summary>
        [Theory]
        [InlineData("StockBrands", "AcStockBrand")]
        [InlineData("StockCategories", "AcStockCategory")]
        [InlineData("StockColors", "AcStockColor")]
        [InlineData("StockGroups", "AcStockGroup")]
        [InlineData("StockSizes", "AcStockSize")]
        [InlineData("StockAdjustmentTypes", "AcStockAdjustmentType")]
        [InlineData("StockIssueTypes", "AcStockIssueType")]
        [InlineData("StockReceiveTypes", "AcStockReceiveType")]
        [InlineData("StockWriteOffTypes", "AcStockWriteOffType")]
        [InlineData("AccountDepartments", "AcAccountDepartment")]
        [InlineData("AccountJobs", "AcAccountJob")]
        [InlineData("BillPaymentMethods", "AcBillPaymentMethod")]
        [InlineData("SupplierUDGroups", "AcSupUDGroup")]
        public void Reference_lookup_lists_its_rows_and_finds_one_by_id(string path, string table)
        {
            // Each case writes two rows into its own table, so the rows inserted by different
            // cases never clash.
            Sql("INSERT INTO " + table + " (" + table + "ID, " + table + "Desc) VALUES ('MDQ-1', 'Lookup One'), ('MDQ-2', 'Lookup Two')");
            // The list is asked for with a page of up to 500 rows, so the two new rows appear
            // together with whatever the seed already holds.
            var all = Values(Ok(FClient, "GET", path + "?RecordsPerPage=500"), path, table + "ID");
            Assert.Contains("MDQ-1", all);
            Assert.Contains("MDQ-2", all);
            // The route path/{table}ID/{id} filters down to exactly the one matching row, and the
            // test checks that row through its description.
            Assert.Equal(new[] { "Lookup Two" }, Values(Ok(FClient, "GET", path + "/" + table + "ID/MDQ-2"), path, table + "Desc"));
            // An unknown ID still answers 200, with no rows. Values turns a missing or empty array
            // into an empty list, so either form passes.
            Assert.Empty(Values(Ok(FClient, "GET", path + "/" + table + "ID/NO-SUCH"), path, table + "ID"));
            // A client with no sign-in must get 401 even on the plain list route.
            Call(FProgram.Client(null), HttpStatusCode.Unauthorized, "GET", path);
        }

        [Fact]
        public void Company_location_tax_currency_cashier_and_payment_lookups_answer()
        {
            // Writes one row each for location, currency (bank buy rate 1.9), cashier and payment
            // type, all under MDQ IDs that the look-ups below search for.
            Sql(@"INSERT INTO AcLocation (AcLocationId, AcLocationDesc, AcCompanyID, IsActive) VALUES ('MDQ-LOC', 'Enquiry Outlet', 'GALSARO', 'Y');
				INSERT INTO AcCurrency (AcCurrencyID, AcCurrencyDesc, CurrencySymbol, DefaultEntry, LocalExchRate, BankBuyRate, BankSellRate, EditDate) VALUES ('MDQ', 'Enquiry Dollar', 'Q$', 'N', 2, 1.9, 2.1, '2026-01-01 00:00:00.000');
				INSERT INTO AcPersonal (Code, Name, Active) VALUES ('MDQ-CASH', 'Cashier Enquiry', 'Y');
				INSERT INTO AcPayment (AcPaymentCode, AcPaymentDesc, PaymentType, Active, PaymentValue) VALUES ('MDQ-PAY', 'Voucher', 'VOUCHER', 'Y', 1)");
            // An exact match, not Contains, because the seed and these tests hold only the one
            // company.
            Assert.Equal(new[] { "GALSARO" }, Values(Ok(FClient, "GET", "Companies"), "Companies", "AcCompanyID"));
            Assert.Contains("MDQ-LOC", Values(Ok(FClient, "GET", "Locations"), "Locations", "AcLocationId"));
            // Single() requires that the as-at-date rate route answers exactly one currency row
            // for MDQ.
            var rate = Ok(FClient, "GET", "CurrenciesAsAtDateRate/CurrencyID/MDQ").ArrayObjects("Currencies").Single();
            // The decimal parse compares the rate by value, so the check does not depend on how
            // many decimal places the answer writes.
            Assert.Equal(1.9m, decimal.Parse(rate.Get("BankBuyRate")));
            Assert.Equal(new[] { "Cashier Enquiry" }, Values(Ok(FClient, "GET", "Cashiers/Code/MDQ-CASH"), "Cashiers", "Name"));
            Assert.Equal(new[] { "Voucher" }, Values(Ok(FClient, "GET", "POSPaymentTypes/AcPaymentCode/MDQ-PAY"), "POSPaymentTypes", "AcPaymentDesc"));
            // The tax list nests each tax under TaxMaster. Filtering by TaxType SLT must keep
            // SLT10 and drop SVT8, two of the seed's taxes.
            var salesTaxes = Ok(FClient, "GET", "Taxes/TaxType/SLT").ArrayObjects("TaxList").Select(t => t.Object("TaxMaster").Get("AcTaxID")).ToList();
            Assert.Contains("SLT10", salesTaxes);
            Assert.DoesNotContain("SVT8", salesTaxes);
        }

        [Fact]
        public void Stocks_are_found_by_id_barcode_article_and_edit_date()
        {
            // Writes MDQ-STK on the first call; later tests reuse the same rows.
            MakeStock();
            var stock = Ok(FClient, "GET", "Stocks/StockID/MDQ-STK").ArrayObjects("Stocks").Single();
            Assert.Equal("Test Stock MDQ", stock.Get("StockDescription1"));
            // This is the sum over both location balance rows: 7 at HQ plus 5 at OUTLET1 gives 12.
            Assert.Equal(12m, decimal.Parse(stock.Get("StockBalanceQuantity")));
            Assert.Equal(new[] { "MDQ-STK" }, Values(Ok(FClient, "GET", "Stocks/StockBarcode/MDQ-BAR"), "Stocks", "AcStockID"));
            Assert.Equal(new[] { "MDQ-STK" }, Values(Ok(FClient, "GET", "Stocks/StockArticleNo/MDQ-ART"), "Stocks", "AcStockID"));
            // The EditDate route lists stocks edited on or after the given day. MDQ-STK's edit
            // date is later, so it is listed, while the seed's STK0001 is earlier and is left out.
            Assert.Contains("MDQ-STK", Values(Ok(FClient, "GET", "Stocks/EditDate/2026-03-31"), "Stocks", "AcStockID"));
            Assert.DoesNotContain("STK0001", Values(Ok(FClient, "GET", "Stocks/EditDate/2026-03-31"), "Stocks", "AcStockID"));
        }

        [Fact]
        public void Stock_balances_and_prices_by_location_are_computed_from_the_stock_rows()
        {
            MakeStock();
            // Asks for the balance per location, keyed by stock and UOM; the answer holds one
            // object for each location with a balance row.
            var byLocation = Ok(FClient, "GET", "StocksWithLocationBalance/StockID/MDQ-STK/UNIT").ArrayObjects("Stocks");
            // Turns each object into a "location quantity" string, so that each location needs
            // only one Contains check.
            var balances = byLocation.Select(b => b.Get("AcLocationID") + " " + decimal.Parse(b.Get("StockBalanceQuantityLocation"))).ToList();
            Assert.Contains("HQ 7", balances);
            Assert.Contains("OUTLET1 5", balances);
            // Giving the location makes the answer use the OUTLET1 price of 32 instead of the
            // company POS price of 30.
            Assert.Equal(32m, decimal.Parse(Ok(FClient, "GET", "Stocks/StockBarcode/MDQ-BAR?AcLocationID=OUTLET1").ArrayObjects("Stocks").Single().Get("StockPosPrice")));
            // The AutoQuery form of the same balance answers without sign-in, filtered to a single
            // stock and location, so only the OUTLET1 quantity of 5 remains.
            var anonymous = Ok(FProgram.Client(null), "GET", "query/stockswithlocationbalance?AcStockID=MDQ-STK&AcLocationID=OUTLET1");
            Assert.Equal(5m, decimal.Parse(anonymous.ArrayObjects("Results").Single().Get("StockBalanceQuantityLocation")));
            // Other stocks also carry OUTLET1 prices, so the test picks MDQ-STK out by ID rather
            // than with a bare Single().
            var price = Ok(FClient, "GET", "StocksWithLocationPrice/?AcLocationID=OUTLET1").ArrayObjects("StocksWithLocationPrice").Single(p => p.Get("AcStockID") == "MDQ-STK");
            // The check compares text because the location price was stored as the text '32'.
            Assert.Equal("32", price.Get("StockPosPrice"));
            // This route answers a single Result object, not a list, for one location, stock and
            // UOM.
            var hq = Ok(FClient, "GET", "SubCompStockBalanceLocation?AcLocationID=HQ&AcStockID=MDQ-STK&AcStockUOMID=UNIT").Object("Result");
            Assert.Equal(7m, decimal.Parse(hq.Get("BalanceQuantity")));
            // The stock and UOM lists are comma-separated and paired by position: MDQ-STK with
            // UNIT and STK0001 with UNIT. One call answers both stocks at OUTLET1.
            var outlet = Ok(FClient, "GET", "SubCompStockBalanceLocationLANVAFEN?AcLocationID=OUTLET1&AcStockIDList=MDQ-STK,STK0001&AcStockUOMIDList=UNIT,UNIT").ArrayObjects("Results");
            Assert.Equal(5m, decimal.Parse(outlet.Single(r => r.Get("AcStockID") == "MDQ-STK").Get("BalanceQuantity")));
            // The seed's STK0001 must appear too, which shows that every pair in the list is
            // looked up and not only the first.
            Assert.Contains(outlet, r => r.Get("AcStockID") == "STK0001");
        }

        /// <summary>
        /// Each case leaves out the one parameter that its route requires; the second argument is
        /// the field the error must name.
        /// </summary>
        [Theory]
        [InlineData("StocksWithLocationPrice/", "AcLocationID")]
        [InlineData("SubCompStockBalanceLocation?AcStockID=MDQ-STK&AcStockUOMID=UNIT", "AcLocationID")]
        [InlineData("SubCompStockBalanceLocationLANVAFEN?AcLocationID=HQ", "AcStockID")]
        [InlineData("CustomerSalesOrderOutstandingListing", "AcCustomerID")]
        public void Enquiry_without_its_required_parameter_answers_400(string path, string field)
        {
            // Call asserts the 400 and returns the body text, which carries the validation errors.
            var text = Call(FClient, HttpStatusCode.BadRequest, "GET", path);
            var errors = JsonObject.Parse(text).Object("ResponseStatus").ArrayObjects("Errors");
            // Contains is used because the answer may hold other errors as well. The test needs
            // only the MissingRequiredParameter error on this field.
            Assert.Contains(errors, e => e.Get("ErrorCode") == "MissingRequiredParameter" && e.Get("FieldName") == field);
        }

        [Fact]
        public void Stock_price_book_is_read_with_its_customers_locations_and_stocks()
        {
            // PB-MEMBER is the seed's price book; the route answers the header together with its
            // customer, location and stock lists.
            var book = Ok(FClient, "GET", "StockPriceBooks/AcStockPriceBookMID/PB-MEMBER").ArrayObjects("StockPriceBooks").Single();
            Assert.Equal("Member Price Book", book.Object("PriceBook").Get("AcStockPriceBookMDesc"));
            Assert.Equal(new[] { "STK0001", "STK0002" }, Values(book, "PriceBookStockList", "AcStockID"));
            // The prices 47 and 16.5 are checked in the same order as the stock list, STK0001 then
            // STK0002.
            Assert.Equal(new[] { 47m, 16.5m }, book.ArrayObjects("PriceBookStockList").Select(d => decimal.Parse(d.Get("PriceBookPrice"))));
            Assert.Equal(new[] { "300-C0002" }, Values(book, "PriceBookCustomerList", "AcCustomerID"));
            Assert.Equal(new[] { "OUTLET1" }, Values(book, "PriceBookLocationList", "AcLocationID"));
            // An EditDate before the book's edit lists it; the check only searches the raw text
            // for the ID.
            Assert.Contains("PB-MEMBER", Call(FClient, HttpStatusCode.OK, "GET", "StockPriceBooks/EditDate/2025-12-31"));
            // A later EditDate must leave the book out, which shows that the filter keeps only
            // rows edited on or after the day.
            Assert.DoesNotContain("PB-MEMBER", Call(FClient, HttpStatusCode.OK, "GET", "StockPriceBooks/EditDate/2026-03-01"));
        }

        [Fact]
        public void Promotions_running_at_a_location_price_the_stock()
        {
            // The seed's promotion PROMO1 runs at OUTLET1 and prices STK0001 at 48, or 46 for
            // members.
            var plan = Ok(FClient, "GET", "Promotion/Stock/OUTLET1/STK0001/UNIT").ArrayObjects("PromotionPlanStockByLocation").Single();
            Assert.Equal("PROMO1", plan.Get("AcPromotionPlanID"));
            Assert.Equal(48m, decimal.Parse(plan.Get("POSPromoPrice")));
            Assert.Equal(46m, decimal.Parse(plan.Get("PosPromoMemberPrice")));
            // The same promotion can be found by article number; ART-0002 leads to STK0002.
            Assert.Equal(new[] { "STK0002" }, Values(Ok(FClient, "GET", "Promotion/Stock/StockArticleNo/OUTLET1/ART-0002"), "PromotionPlanStockByLocation", "AcStockID"));
            // At HQ the promotion does not run, so the answer is an empty list rather than an
            // error.
            Assert.Empty(Values(Ok(FClient, "GET", "Promotion/Stock/HQ/STK0001/UNIT"), "PromotionPlanStockByLocation", "AcPromotionPlanID"));
            // The member-group form of the enquiry has its own list name and gives STK0002 a price
            // of 18.
            var group = Ok(FClient, "GET", "Promotion/MemberGroup/OUTLET1/STK0002/UNIT").ArrayObjects("PromotionMemberGroupPlanStockByLocation").Single();
            Assert.Equal(18m, decimal.Parse(group.Get("POSPromoPrice")));
            // The trailing 1/10 are the page number and page size; the date picks which promotions
            // are counted as running.
            var listing = Ok(FClient, "GET", "Promotion/Listing/Stock/OUTLET1/2025-12-31/1/10").ArrayObjects("PromotionPlanStockByLocationListing");
            Assert.Equal(new[] { "STK0001", "STK0002" }, listing.Select(l => l.Get("AcStockID")));
            // The listing gives STK0002 the price 17, which differs from the member-group price of
            // 18 for the same stock.
            Assert.Equal(new[] { 48m, 17m }, listing.Select(l => decimal.Parse(l.Get("POSPromoPrice"))));
        }

        [Fact]
        public void POS_menus_and_modifier_groups_list_their_items()
        {
            // Writes a menu with one category and two items. Potato Chips points to the modifier
            // group MDQ-ICE with two choices; Salted Nuts has no modifier group.
            Sql(@"INSERT INTO AcPOSMenu (AcPOSMenuID, AcPOSMenuDesc) VALUES ('MDQ-MENU', 'Enquiry Menu');
				INSERT INTO AcPOSMenuCategoryAs (AcPOSMenuCategoryAsID, AcPOSMenuID, AcPOSMenuCategoryID, MenuPageNumber, PositionInPage, AcPOSMenuDesc, AcPOSMenuCategoryDesc, EditDate)
					VALUES ('MDQ-MENU-SNACK', 'MDQ-MENU', 'SNACK', 1, 1, 'Enquiry Menu', 'Snacks', '2026-04-01 00:00:00.000');
				INSERT INTO AcPOSModifierGroupCompany (AcPOSModifierGroupCompanyID, AcPOSModifierGroupID, AcPOSModifierGroupDesc) VALUES ('GALSARO-MDQ-ICE', 'MDQ-ICE', 'Ice Level');
				INSERT INTO AcPOSModifierGroupCompanyItem (AcPOSModifierGroupCompanyItemID, AcPOSModifierGroupID, StockBarcode, ModifierItemIsStock, ModifierItemDesc, ModifierItemPrice, AcPOSModifierGroupDesc, EditDate)
					VALUES ('MDQ-ICE-LESS', 'MDQ-ICE', 'MDQ-ICE-LESS', 'N', 'Less Ice', 0, 'Ice Level', '2026-04-01 00:00:00.000'), ('MDQ-ICE-NONE', 'MDQ-ICE', 'MDQ-ICE-NONE', 'N', 'No Ice', 0, 'Ice Level', '2026-04-01 00:00:00.000');
				INSERT INTO AcPOSMenuCategoryItemAs (AcPOSMenuCategoryItemAsID, AcPOSMenuCategoryAsID, AcPOSMenuID, AcPOSMenuDesc, AcPOSMenuCategoryID, AcPOSMenuCategoryDesc, ItemPageNumber, ItemPositionInPage,
					StockBarcode, AcStockID, AcStockUOMID, StockDescription1, StockPosPrice, IsModifierItemFlow, AcPOSModifierGroupID01, AcPOSModifierGroupDesc01, ModifierGroupQty01)
					VALUES ('MDQ-MENU-SNACK-1', 'MDQ-MENU-SNACK', 'MDQ-MENU', 'Enquiry Menu', 'SNACK', 'Snacks', 1, 1, 'MDQ-CHIPS', 'MDQ-CHIPS', 'UNIT', 'Potato Chips', 4.5, 'Y', 'MDQ-ICE', 'Ice Level', '1'),
						('MDQ-MENU-SNACK-2', 'MDQ-MENU-SNACK', 'MDQ-MENU', 'Enquiry Menu', 'SNACK', 'Snacks', 1, 2, 'MDQ-NUTS', 'MDQ-NUTS', 'UNIT', 'Salted Nuts', 3.5, NULL, NULL, NULL, NULL)");
            // The raw text is kept so that names nested anywhere in the menu tree can be found
            // with one Contains check.
            var text = Call(FClient, HttpStatusCode.OK, "GET", "POSMenus/AcPOSMenuID/MDQ-MENU");
            var menu = JsonObject.Parse(text);
            Assert.Equal(new[] { "Enquiry Menu" }, menu.ArrayObjects("POSMenus").Select(m => m.Object("Menu").Get("AcPOSMenuDesc")));
            Assert.Contains("Potato Chips", text);
            Assert.Contains("No Ice", text);
            Assert.Contains("Salted Nuts", text);
            // Coffee Beans belongs to some other menu, so its absence shows that the route answers
            // only this menu's items.
            Assert.DoesNotContain("Coffee Beans", text);
            var groups = Ok(FClient, "GET", "POSModifierGroups/AcPOSModifierGroupID/MDQ-ICE").ArrayObjects("POSModifierGroups").Single();
            // The two modifier items are sorted before comparing, because the order of the answer
            // is not what this test checks.
            Assert.Equal(new[] { "Less Ice", "No Ice" }, groups.ArrayObjects("ModifierGroupItem").Select(i => i.Get("ModifierItemDesc")).OrderBy(d => d));
        }

        [Fact]
        public void Customer_enquiries_compute_outstanding_documents_purchase_history_and_open_orders()
        {
            // MakeStock must run first, because the invoice line and the sales order line point to
            // MDQ-STK and the POS history reads its description.
            MakeStock();
            // Writes two invoices (100 and 60) and a receipt that pays 30 against MDQ-IV1. It also
            // writes a sales order line for 10 units; the invoice line matches 4 of them through
            // MatchDocumentNo MDQ-SO1, item 1.
            Sql(@"INSERT INTO AcCustomer (AcCustomerID, AcCustomerName, AcTermID, AcCusGroupID, AcCurrencyID, IsActive, AcSalesmanID) VALUES ('MDQ-CUS', 'Enquiry Customer', '30DAYS', 'RETAIL', 'MYR', 'Y', 'S01');
				INSERT INTO AcCusInvoiceM (AcCusInvoiceMID, AcCustomerID, AcLocationID, DocumentDate, AcTermID, AcSalesmanID, DocumentFinalAmount, DocumentLocalFinalAmount, AcCurrencyID, CurrencyRate, IsCancel, AcCompanyID)
					VALUES ('MDQ-IV1', 'MDQ-CUS', 'HQ', '2026-04-05 10:00:00.000', '30DAYS', 'S01', 100, 100, 'MYR', 1, 'N', 'GALSARO'),
					       ('MDQ-IV2', 'MDQ-CUS', 'OUTLET1', '2026-04-06 11:00:00.000', '30DAYS', 'S01', 60, 60, 'MYR', 1, 'N', 'GALSARO');
				INSERT INTO AcCusInvoiceD (AcCusInvoiceDID, AcCusInvoiceMID, ItemNo, ItemDisplaySeq, AcCompanyID, AcStockID, AcStockUOMID, ItemUnitPrice, ItemQuantity, ItemGrossTotal, ItemTotalPrice, MatchIsActive, MatchType, MatchDocumentNo, MatchItemNo)
					VALUES ('MDQ-IV1-1', 'MDQ-IV1', 1, 1, 'GALSARO', 'MDQ-STK', 'UNIT', 25, 4, 100, 100, 'Y', 'Sales Order', 'MDQ-SO1', 1),
					       ('MDQ-IV2-1', 'MDQ-IV2', 1, 1, 'GALSARO', 'STK0001', 'UNIT', 60, 1, 60, 60, 'N', '', '', 0);
				INSERT INTO AcCusReceiptD (AcCusReceiptDID, AcCusReceiptMID, ItemNo, MatchType, MatchDocumentNo, ItemAppliedAmount, ItemAppliedDiscountAmount) VALUES ('MDQ-RC1-1', 'MDQ-RC1', 1, 'Customer Invoice', 'MDQ-IV1', 30, 0);
				INSERT INTO AcCusSalesOrderM (AcCusSalesOrderMID, AcCustomerID, AcLocationID, DocumentDate, AcCurrencyID, IsCancel, AcCompanyID) VALUES ('MDQ-SO1', 'MDQ-CUS', 'HQ', '2026-04-01 09:00:00.000', 'MYR', 'N', 'GALSARO');
				INSERT INTO AcCusSalesOrderD (AcCusSalesOrderDID, AcCusSalesOrderMID, ItemNo, ItemDisplaySeq, AcCompanyID, AcStockID, AcStockUOMID, ItemUnitPrice, ItemQuantity)
					VALUES ('MDQ-SO1-1', 'MDQ-SO1', 1, 1, 'GALSARO', 'MDQ-STK', 'UNIT', 25, 10)");

            var outstanding = Ok(FClient, "GET", "CustomerOutstandingDocumentListing/AcCustomerID/MDQ-CUS").ArrayObjects("CustomerOutstandingDocumentListing");
            // The outstanding list answers in document order, MDQ-IV1 before MDQ-IV2.
            Assert.Equal(new[] { "MDQ-IV1", "MDQ-IV2" }, outstanding.Select(d => d.Get("MatchDocumentNo")));
            // The balance is the invoice total less the receipt applied to it: 100 - 30 = 70.
            Assert.Equal(70m, decimal.Parse(outstanding[0].Get("ItemBalanceAmount")));
            // No receipt names MDQ-IV2, so its whole 60 is still outstanding.
            Assert.Equal(60m, decimal.Parse(outstanding[1].Get("ItemBalanceAmount")));

            var history = Ok(FClient, "GET", "Customers/MDQ-CUS/PurchaseHistory").ArrayObjects("CustomerPurchaseHistory");
            // Purchase history lists the newest document first, so MDQ-IV2 comes before MDQ-IV1.
            Assert.Equal(new[] { "MDQ-IV2", "MDQ-IV1" }, history.Select(h => h.Get("DocumentNo")));
            // The date in the path keeps only documents on or after that day, which leaves only
            // MDQ-IV2.
            Assert.Equal(new[] { "MDQ-IV2" }, Values(Ok(FClient, "GET", "Customers/MDQ-CUS/2026-04-06/PurchaseHistory"), "CustomerPurchaseHistory", "DocumentNo"));
            var pos = Ok(FClient, "GET", "Customers/PurchaseHistoryPOS/MDQ-CUS").ArrayObjects("CustomerPurchaseHistoryPOS");
            // The POS form of the history joins each line to its stock, so MDQ-IV1's line carries
            // MDQ-STK's description.
            Assert.Equal("Test Stock MDQ", pos.Single(h => h.Get("DocumentNo") == "MDQ-IV1").Get("StockDescription1"));

            // The route requires AcCustomerID, as the 400 theory above checks. Here the only open
            // order is MDQ-SO1.
            var open = Ok(FClient, "GET", "CustomerSalesOrderOutstandingListing?AcCustomerID=MDQ-CUS").ArrayObjects("CustomerSalesOrderOutstandingListing").Single();
            Assert.Equal("MDQ-SO1", open.Object("DocumentHeader").Get("AcCusSalesOrderMID"));
            // 10 ordered less the 4 invoiced through the matched invoice line leaves 6 still open.
            Assert.Equal(6m, decimal.Parse(open.ArrayObjects("DocumentDetails").Single().Get("ItemBalanceQuantity")));
        }

        [Fact]
        public void Enquiries_refuse_callers_without_sign_in_or_permission()
        {
            var anonymous = FProgram.Client(null);
            // The limited user is created once and then reused by every test that calls
            // LimitedClient.
            var limited = LimitedClient(FProgram);
            foreach (var path in new[] { "Companies", "Taxes", "CurrenciesAsAtDateRate/CurrencyID/MYR", "Stocks/StockID/STK0001", "StockPriceBooks", "StocksWithLocationBalance/StockID/STK0001/UNIT",
                "StocksWithLocationPrice/?AcLocationID=HQ", "SubCompStockBalanceLocation?AcLocationID=HQ&AcStockID=STK0001&AcStockUOMID=UNIT", "Promotion/Stock/HQ/STK0001/UNIT",
                "Promotion/MemberGroup/HQ/STK0001/UNIT", "Promotion/Listing/Stock/HQ/2026-01-01/1/10", "POSMenus", "POSModifierGroups", "Customers/300-C0001/PurchaseHistory",
                "Customers/PurchaseHistoryPOS/300-C0001", "CustomerOutstandingDocumentListing/AcCustomerID/300-C0001", "CustomerSalesOrderOutstandingListing?AcCustomerID=300-C0001",
                "INCardCustomers/simple", "Salesmans", "SupplierGroups" })
            {
                // Every enquiry must refuse a caller with no sign-in with 401, before any
                // permission check.
                Call(anonymous, HttpStatusCode.Unauthorized, "GET", path);
                // A signed-in user whose access rights are all refused must get 403 on the same
                // route.
                Call(limited, HttpStatusCode.Forbidden, "GET", path);
            }
        }

        [Fact]
        public void AutoQuery_requests_answer_anonymously_with_filters_and_pages()
        {
            // AutoQuery routes under query/ answer without sign-in, unlike the routes they mirror.
            var anonymous = FProgram.Client(null);
            foreach (var name in new[] { "customers", "CustomersSimple", "CustomerAreas", "CustomerGroups", "CustomerUDGroups", "MemberEthnics", "MemberIncomes", "MemberOccupations", "Salesmans", "Terms", "Companies", "Locations", "Stocks", "StockBrands", "StockCategories", "StockGroups", "stockswithlocationbalance", "CustomerInvoiceHeaders", "CustomerInvoiceDetails", "CustomerInvoiceSimpleHeaders", "CustomerInvoiceSimpleDetails", "customersalesorderheaders", "customersalesorderdetails", "CustomerSalesOrderSimpleHeaders", "CustomerSalesOrderSimpleDetails", "CustomerDeliveryOrderHeaders", "CustomerDeliveryOrderDetails", "CustomerDeliveryOrderSimpleHeaders", "CustomerDeliveryOrderSimpleDetails" })
            {
                // Take=1 limits each page to at most one row, whatever the table holds.
                var page = Ok(anonymous, "GET", "query/" + name + "?Take=1");
                // The null-conditional read and ?? 0 count a missing Results array as zero rows.
                // The name is passed as the assertion message, so a failure shows which route
                // broke.
                Assert.True((page.ArrayObjects("Results")?.Count ?? 0) <= 1, name);
            }
            // Ordering by AcTermID, skipping one row and taking one gives the second term in ID
            // order, which is C.O.D. in the seed.
            var terms = Ok(anonymous, "GET", "query/Terms?Take=1&Skip=1&OrderBy=AcTermID");
            Assert.Equal(new[] { "C.O.D." }, Values(terms, "Results", "AcTermID"));
            // Total counts every matching row, not just the one on the page, so it is at least the
            // two rows the Skip implies.
            Assert.True(int.Parse(terms.Get("Total")) >= 2);
            // A field given as a query parameter filters by equality, which leaves only the seed's
            // 300-C0002.
            Assert.Equal(new[] { "Customer Two" }, Values(Ok(anonymous, "GET", "query/customers?AcCustomerID=300-C0002"), "Results", "AcCustomerName"));
        }
    }
}
