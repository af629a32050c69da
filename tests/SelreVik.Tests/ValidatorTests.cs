/*
 * Runs the request validators on hand-built requests without going through the web host. Each
 * named case pairs a request that must pass with one small change that must produce exactly one
 * error. That error's property path and code are checked, and its message too when one is given.
 * The case names feed a theory through CaseNames, so each case is its own test row. A second
 * theory resolves IValidator<T> from the running host's container to check that requests have
 * their validators registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel.Types.MeterReading;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using Xunit;
using SupInvoice = SelreVik.ServiceModel.Types.SupplierInvoice;

namespace SelreVik.Tests
{
    /// <summary>The request validators of SelreVik.ServiceModel run directly, one rule shape per module.</summary>
    [Collection("Program")]
    public class ValidatorTests
    {
        private readonly ProgramFixture FProgram;

        public ValidatorTests(ProgramFixture program)
        {
            FProgram = program;
        }

        private sealed class Case
        {
            /// <summary>
            /// Deferred so each call builds a fresh request; Spoiled calls the good factory again
            /// and changes only that copy.
            /// </summary>
            public Func<ValidationResult> Good, Spoiled;
            /// <summary>
            /// Property is the expected PropertyName and Code the expected ErrorCode, where null
            /// requires the error to carry no code; a null Message skips the message check.
            /// </summary>
            public string Property, Code, Message;

            public static Case Of<T>(AbstractValidator<T> validator, Func<T> good, Action<T> spoil, string property, string code, string message = null)
            {
                return new Case
                {
                    Good = () => validator.Validate(good()),
                    Spoiled = () => { var request = good(); spoil(request); return validator.Validate(request); },
                    Property = property, Code = code, Message = message
                };
            }
        }

        /// <summary>
        /// Two detail lines, STK0001 and STK0002, carrying serials SN1 and SN2, moved from HQ to
        /// OUTLET1, so every cross-line rule passes until a case changes one field.
        /// </summary>
        private static StockTransferSimple Transfer() => new StockTransferSimple
        {
            DocumentHeader = new AcStockTransferMSimple { AcStockTransferMID = "TRF1", AcLocationIDFrom = "HQ", AcLocationIDTo = "OUTLET1", DocumentDate = DateTime.Today },
            DocumentDetails = Enumerable.Range(1, 2).Select(n => new AcStockTransferDSimple { AcStockTransferMID = "TRF1", AcStockID = "STK000" + n, AcStockUOMID = "UNIT",
                AcStockTransferDSerial = new List<AcStockTransferDSerialSimple> { new AcStockTransferDSerialSimple { StockSerialNumber = "SN" + n } } }).ToList()
        };

        // A customer not registered for tax: every text field filled but the tax registration and exemption numbers.
        private static Customer NotTaxRegistered()
        {
            var record = new AcCustomer();
            // "Y" is one character, so it also satisfies one-letter flag fields as well as any
            // required text field.
            foreach (var property in typeof(AcCustomer).GetProperties().Where(p => p.PropertyType == typeof(string) && p.CanWrite)) property.SetValue(record, "Y");
            record.GSTRegisterNumber = record.BusinessRegisterNumber = record.TaxSLTRegistrationNo = record.TaxSVTRegistrationNo = record.SSTExemptionCertNumber = null;
            return new Customer { CustomerRecord = record };
        }

        private static readonly Dictionary<string, Case> Cases = new Dictionary<string, Case>
        {
            ["customer update: not registered for tax, tax number too long"] = Case.Of(new Customer_Update_Validator(), NotTaxRegistered,
                r => r.CustomerRecord.GSTRegisterNumber = new string('G', 31), "CustomerRecord.GSTRegisterNumber.Length", "LessThanOrEqual"),
            ["customer update: no customer id, no nickname"] = Case.Of(new Customer_Update_Validator(), NotTaxRegistered,
                r => r.CustomerRecord.AcCustomerID = r.CustomerRecord.AcCustomerNickName = null, "CustomerRecord.AcCustomerID", "NotEmpty"),
            ["customer: blank name"] = Case.Of(new CustomerSimpleValidator(),
                () => new CustomerSimple { CustomerRecord = new AcCustomerSimple { AcCustomerID = "C1", AcCustomerName = "Customer One" } },
                r => r.CustomerRecord.AcCustomerName = "   ", "CustomerRecord.AcCustomerName", "NotEmpty"),
            ["stock enquiry: article number with stock ID"] = Case.Of(new SubCompStockBalanceLocationValidator(),
                () => new SubCompStockBalanceLocation { AcLocationID = "HQ", IsSearchByAcStockCompanyID = true, AcStockCompanyID = "SC1" },
                r => { r.IsSearchByAcStockCompanyID = false; r.AcStockID = "STK0001"; r.AcStockUOMID = "UNIT"; r.StockArticleNo = "ART1"; }, "StockArticleNo", "InvalidParameterCombination"),
            ["stock transfer: same location both ways"] = Case.Of(new StockTransferSimple_Add_Validator(), Transfer,
                r => r.DocumentHeader.AcLocationIDTo = "HQ", "DocumentHeader.AcLocationIDFrom", "NotEqual"),
            ["stock transfer: serial on two lines"] = Case.Of(new StockTransferSimple_Add_Validator(), Transfer,
                r => r.DocumentDetails[1].AcStockTransferDSerial[0].StockSerialNumber = "SN1", "DocumentDetails", null, "Duplicate stock serial numbers found: SN1."),
            ["supplier invoice: unit too long on line 2"] = Case.Of(new SupplierInvoiceSimple_Add_Validator(),
                () => new SupplierInvoiceSimple
                {
                    DocumentHeader = new SupInvoice.AcSupInvoiceMSimple { AcSupInvoiceMID = "SI1", AcSupplierID = "400-S0001", AcLocationID = "HQ", DocumentDate = DateTime.Today, SupplierInvoiceNumber = "INV-1" },
                    DocumentDetails = Enumerable.Range(1, 2).Select(n => new SupInvoice.AcSupInvoiceDSimple { AcSupInvoiceMID = "SI1", AcStockID = "STK000" + n, AcStockUOMID = "UNIT" }).ToList()
                },
                r => r.DocumentDetails[1].AcStockUOMID = new string('U', 21), "DocumentDetails[1].AcStockUOMID.Length", "LessThanOrEqual"),
            ["customer receipt: neither customer nor payee"] = Case.Of(new CustomerOtherReceiptSimple_Add_Validator(),
                () => new CustomerOtherReceiptSimple { DocumentHeader = new AcCusOtherReceiptMSimple { AcCusReceiptMID = "OR1", AcLocationID = "HQ", DocumentDate = DateTime.Today, Payee = "Walk-in" } },
                r => r.DocumentHeader.Payee = null, "", "Predicate", "Either AcsutomerId or PayeeName must be provided."),
            ["customer receipt: no location"] = Case.Of(new CustomerOtherReceiptSimple_Add_Validator(),
                () => new CustomerOtherReceiptSimple { DocumentHeader = new AcCusOtherReceiptMSimple { AcCusReceiptMID = "OR1", AcLocationID = "HQ", DocumentDate = DateTime.Today, Payee = "Walk-in" } },
                r => r.DocumentHeader.AcLocationID = null, "DocumentHeader.AcLocationID", "NotEmpty"),
            ["customer receipt: no header"] = Case.Of(new CustomerReceiptSimple_Add_Validator(),
                () => new CustomerReceiptSimple { DocumentHeader = new AcCusReceiptMSimple { AcCusReceiptMID = "CR1", AcCustomerID = "300-C0001", AcLocationID = "HQ", DocumentDate = DateTime.Today } },
                r => r.DocumentHeader = null, "DocumentHeader", "NotNull"),
            ["customer update: no billing details, price code 6"] = Case.Of(new CustomerSimple_Update_Validator(),
                () => new CustomerSimple { CustomerRecord = new AcCustomerSimple { AcCustomerID = "C1", AcCustomerName = "Customer One", AcTermID = "30DAYS", AcAreaID = "A1", AcCusGroupID = "RETAIL",
                    AcCusUDGroupID = "UD1", IsActive = "Y", IsMember = "Y", Gender = "F", AcMemberEthnicID = "E1", AcMemberIncomeID = "I1", AcMemberOccupationID = "O1", PriceCode = "1", AcSalesmanID = "S01" } },
                r => r.CustomerRecord.PriceCode = "6", "CustomerRecord.PriceCode", "Predicate"),
            ["member card: no card number"] = Case.Of(new INCardCustomerSimple_Update_Validator(),
                () => new INCardCustomerSimple { INCardCustomerRecord = new AcINCardCustomerSimple { CardNumber = "CARD1", Name = "Card Holder", Gender = "M" } },
                r => r.INCardCustomerRecord.CardNumber = null, "INCardCustomerRecord.CardNumber", "NotEmpty"),
            ["customer receipt: details and payments differ"] = Case.Of(new CustomerOtherReceiptSimple_Add_Validator(),
                () => new CustomerOtherReceiptSimple
                {
                    DocumentHeader = new AcCusOtherReceiptMSimple { AcCusReceiptMID = "OR1", AcLocationID = "HQ", DocumentDate = DateTime.Today, AcCustomerID = "300-C0001" },
                    DocumentDetails = { new AcCusOtherReceiptDSimple { AcCusReceiptMID = "OR1", AccountNoItem = "500-000", ItemRemark1 = "Deposit", ItemAmount = 150.50m } },
                    DocumentPaymentDetails = { new AcCusOtherReceiptPaySimple { ItemCurrencyPaymentAmount = 150.50m } }
                },
                r => r.DocumentPaymentDetails[0].ItemCurrencyPaymentAmount = 150.49m, "DocumentDetails", null),
            ["HR staff: resign flag longer than one letter"] = Case.Of(new CARHRStaff_Add_Validator(),
                () => new CARHRStaff { Staff = new AcCARHRStaff { UserID = "U1", UserName = "Ali", Grade = "G1", GradeTitle = "Clerk", ContactNo = "0123", Race = "M", Gender = "M", IsResign = "N" } },
                r => r.Staff.IsResign = "Yes", "Staff.IsResign.Length", "LessThanOrEqual"),
            ["HR new employee without a second location: grade too long"] = Case.Of(new CARHRNewEmployee_Add_Validator(),
                () => new CARHRNewEmployee { Employee = new AcCARHRNewEmployee { UserID = "U1", UserName = "Ali", UserPassword = "pw", AcLocationID = "HQ", LocationName = "Headquarters", Grade = "G1",
                    PositionName = "Clerk", JoinDate = DateTime.Today, mDate = DateTime.Today } },
                r => r.Employee.Grade = new string('G', 101), "Employee.Grade.Length", "LessThanOrEqual"),
            ["meter reading: negative discount"] = Case.Of(new CreateMeterReading_Validator(),
                () => new CreateMeterReading { contractNo = "CT1", tmsbNumber = "TMSB0001", readingDate = "2026-11-20", monoReading = 10, colourReading = 0 },
                r => r.discount = -1, "discount", "GreaterThanOrEqual", "discount must be 0 or greater."),
        };

        /// <summary>
        /// Each dictionary key is wrapped as the single argument of one theory row.
        /// </summary>
        public static IEnumerable<object[]> CaseNames => Cases.Keys.Select(k => new object[] { k });

        [Theory]
        [MemberData(nameof(CaseNames))]
        public void Validator_passes_a_good_request_and_names_the_harmless_mistake(string name)
        {
            var c = Cases[name];
            var good = c.Good();
            // On failure the message lists every error of the good request as property and
            // message.
            Assert.True(good.IsValid, string.Join("; ", good.Errors.Select(e => e.PropertyName + ": " + e.ErrorMessage)));
            // Exactly one error is required, so the change must trip one rule and no other.
            var failure = Assert.Single(c.Spoiled().Errors);
            Assert.Equal(c.Property, failure.PropertyName);
            Assert.Equal(c.Code, failure.ErrorCode);
            if (c.Message != null) Assert.Equal(c.Message, failure.ErrorMessage);
        }

        [Theory]
        [InlineData(typeof(SubCompStockBalanceLocation), typeof(SubCompStockBalanceLocationValidator))]
        [InlineData(typeof(CreateMeterReading), typeof(CreateMeterReading_Validator))]
        [InlineData(typeof(CARHRStaff), typeof(CARHRStaff_Add_Validator))]
        public void Program_registers_the_validators_of_its_requests(Type request, Type validator)
        {
            // TryResolve yields null for an unregistered request, which IsType rejects; IsType
            // also requires the exact validator type, not a subclass.
            Assert.IsType(validator, FProgram.Host.Container.TryResolve(typeof(IValidator<>).MakeGenericType(request)));
        }
    }
}
