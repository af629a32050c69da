-- Stand-in for the accounting database's own data: what the host database already holds before the Web API touches it.
-- Company GALSARO with locations HQ and OUTLET1; currency MYR (SGD as a foreign currency); tax codes; AcSystem at 2026.2.

INSERT INTO AcSystem (AcSystemID, SystemVersion, SystemBuildNumber) VALUES ('GalsaRo', '2026.2', '0000');

INSERT INTO AcCompany (AcCompanyID, AcCompanyName, AcCurrencyID, Address1, Address2, Address3, RegistrationNo, EInvoiceRegName, EInvoiceRegTIN, EInvoiceRegNumber, EInvoiceIsMalaysian, EInvoiceRegType, EInvoiceRegEmail, EInvoiceAddressLine0, EInvoiceAddressPostalZone, EInvoiceAddressCityName, AcEInvoiceAddressStateID, AcEInvoiceAddressCountryID, EditDate)
VALUES ('GALSARO', 'GalsaRo Trading Sdn Bhd', 'MYR', '1 Jalan Satu', 'Taman Dua', 'Kuala Lumpur', '202601000001', 'GalsaRo Trading Sdn Bhd', 'C20000000010', '202601000001', 'Y', 'BRN', 'accounts@galsaro.example', '1 Jalan Satu', '50000', 'Kuala Lumpur', '14', 'MYS', '2026-01-01 00:00:00.000');

INSERT INTO AcLocation (AcLocationId, AcLocationDesc, AcCompanyID, Address1, Address2, Address3, Phone1, Contact1, IsActive) VALUES
 ('HQ', 'Headquarters', 'GALSARO', '1 Jalan Satu', 'Taman Dua', 'Kuala Lumpur', '03-1111 1111', 'Store Manager', 'Y'),
 ('OUTLET1', 'Outlet 1', 'GALSARO', '8 Jalan Lapan', 'Taman Tiga', 'Petaling Jaya', '03-2222 2222', 'Outlet Manager', 'Y');

INSERT INTO AcAccountChart (AcAccountChartID, AcCompanyID, AccountNo, AccountDesc, ParentAccountNo, AcAccountTypeID, AcCurrencyID, CreateBy, CreateDate) VALUES
 ('GALSARO-300-000', 'GALSARO', '300-000', 'Trade Debtors', '', 'CA', 'MYR', 'SMART', '2026-01-01 00:00:00.000'),
 ('GALSARO-400-000', 'GALSARO', '400-000', 'Trade Creditors', '', 'CL', 'MYR', 'SMART', '2026-01-01 00:00:00.000'),
 ('GALSARO-500-000', 'GALSARO', '500-000', 'Sales', '', 'SL', 'MYR', 'SMART', '2026-01-01 00:00:00.000'),
 ('GALSARO-510-000', 'GALSARO', '510-000', 'Sales Return', '', 'SL', 'MYR', 'SMART', '2026-01-01 00:00:00.000'),
 ('GALSARO-520-000', 'GALSARO', '520-000', 'Sales Discount', '', 'SL', 'MYR', 'SMART', '2026-01-01 00:00:00.000'),
 ('GALSARO-600-000', 'GALSARO', '600-000', 'Purchase', '', 'CO', 'MYR', 'SMART', '2026-01-01 00:00:00.000'),
 ('GALSARO-610-000', 'GALSARO', '610-000', 'Purchase Return', '', 'CO', 'MYR', 'SMART', '2026-01-01 00:00:00.000'),
 ('GALSARO-620-000', 'GALSARO', '620-000', 'Purchase Discount', '', 'CO', 'MYR', 'SMART', '2026-01-01 00:00:00.000'),
 ('GALSARO-310-000', 'GALSARO', '310-000', 'Cash In Hand', '', 'CA', 'MYR', 'SMART', '2026-01-01 00:00:00.000'),
 ('GALSARO-320-000', 'GALSARO', '320-000', 'Bank', '', 'CA', 'MYR', 'SMART', '2026-01-01 00:00:00.000'),
 ('GALSARO-410-000', 'GALSARO', '410-000', 'Tax Output', '', 'CL', 'MYR', 'SMART', '2026-01-01 00:00:00.000'),
 ('GALSARO-420-000', 'GALSARO', '420-000', 'Tax Input', '', 'CA', 'MYR', 'SMART', '2026-01-01 00:00:00.000'),
 ('GALSARO-900-000', 'GALSARO', '900-000', 'Bank Charges', '', 'EX', 'MYR', 'SMART', '2026-01-01 00:00:00.000'),
 ('GALSARO-910-000', 'GALSARO', '910-000', 'Rounding', '', 'EX', 'MYR', 'SMART', '2026-01-01 00:00:00.000'),
 ('GALSARO-920-000', 'GALSARO', '920-000', 'Service Charge', '', 'IN', 'MYR', 'SMART', '2026-01-01 00:00:00.000'),
 ('GALSARO-930-000', 'GALSARO', '930-000', 'Bad Debt', '', 'EX', 'MYR', 'SMART', '2026-01-01 00:00:00.000');

INSERT INTO AcAccountDepartment (AcAccountDepartmentID, AcAccountDepartmentDesc, AcCompanyID) VALUES ('GEN', 'General', 'GALSARO');
INSERT INTO AcAccountJob (AcAccountJobID, AcAccountJobDesc, AcCompanyID) VALUES ('GEN', 'General', 'GALSARO');

INSERT INTO AcSystemTax (AcSystemTaxID, AcCountryID, AcSystemTaxDesc) VALUES
 ('MYS-SST', 'MYS', 'Malaysia Sales and Service Tax'),
 ('SGP-GST', 'SGP', 'Singapore Goods and Services Tax');

INSERT INTO AcTax (AcTaxID, AcTaxDesc, TaxOption, TaxPercent, TaxRemark, AcSystemTaxID, IsActive, TaxType, CreateBy, CreateDate) VALUES
 ('SLT10', 'Sales Tax 10%', 'SUPPLY', 10, '', 'MYS-SST', 'Y', 'SLT', 'SMART', '2026-01-01 00:00:00.000'),
 ('SVT8', 'Service Tax 8%', 'SUPPLY', 8, '', 'MYS-SST', 'Y', 'SVT', 'SMART', '2026-01-01 00:00:00.000'),
 ('PSLT10', 'Purchase Sales Tax 10%', 'PURCHASE', 10, '', 'MYS-SST', 'Y', 'SLT', 'SMART', '2026-01-01 00:00:00.000'),
 ('SR', 'GST Standard Rated Supply 9%', 'SUPPLY', 9, '', 'SGP-GST', 'Y', 'GST', 'SMART', '2026-01-01 00:00:00.000'),
 ('ZR', 'GST Zero Rated Supply', 'SUPPLY', 0, '', 'SGP-GST', 'Y', 'GST', 'SMART', '2026-01-01 00:00:00.000'),
 ('TX', 'GST Standard Rated Purchase 9%', 'PURCHASE', 9, '', 'SGP-GST', 'Y', 'GST', 'SMART', '2026-01-01 00:00:00.000'),
 ('NT', 'No Tax', 'SUPPLY', 0, '', 'MYS-SST', 'Y', 'NT', 'SMART', '2026-01-01 00:00:00.000');

INSERT INTO AcTaxEffectiveAs (AcTaxEffectiveAsID, AcTaxID, EffectiveFrom, EffectiveTo, TaxPercent, AcSystemTaxID, CreateBy, CreateDate) VALUES
 ('SLT10-1', 'SLT10', '2018-09-01 00:00:00.000', '2099-12-31 00:00:00.000', 10, 'MYS-SST', 'SMART', '2026-01-01 00:00:00.000'),
 ('SVT8-1', 'SVT8', '2024-03-01 00:00:00.000', '2099-12-31 00:00:00.000', 8, 'MYS-SST', 'SMART', '2026-01-01 00:00:00.000'),
 ('PSLT10-1', 'PSLT10', '2018-09-01 00:00:00.000', '2099-12-31 00:00:00.000', 10, 'MYS-SST', 'SMART', '2026-01-01 00:00:00.000'),
 ('SR-1', 'SR', '2024-01-01 00:00:00.000', '2099-12-31 00:00:00.000', 9, 'SGP-GST', 'SMART', '2026-01-01 00:00:00.000'),
 ('ZR-1', 'ZR', '2000-01-01 00:00:00.000', '2099-12-31 00:00:00.000', 0, 'SGP-GST', 'SMART', '2026-01-01 00:00:00.000'),
 ('TX-1', 'TX', '2024-01-01 00:00:00.000', '2099-12-31 00:00:00.000', 9, 'SGP-GST', 'SMART', '2026-01-01 00:00:00.000'),
 ('NT-1', 'NT', '2000-01-01 00:00:00.000', '2099-12-31 00:00:00.000', 0, 'MYS-SST', 'SMART', '2026-01-01 00:00:00.000');

INSERT INTO AcCompanyTaxAs (AcCompanyTaxAsID, AcCompanyID, AcTaxID, AccountNo, MSICCode, CreateBy, CreateDate) VALUES
 ('GALSARO-SLT10', 'GALSARO', 'SLT10', '410-000', '46900', 'SMART', '2026-01-01 00:00:00.000'),
 ('GALSARO-SVT8', 'GALSARO', 'SVT8', '410-000', '46900', 'SMART', '2026-01-01 00:00:00.000');

INSERT INTO AcCompanySystemSetting (AcCompanyID, AccountNoTradeDebtorControl, AccountNoSales, AccountNoSalesReturn, AccountNoSalesTax, AccountNoSalesDiscount, AccountNoGSTOutputControl, AccountNoGSTInputControl, AccountNoBankCharge, AccountNoServiceCharge, AccountNoRoundCent, AccountNoOtherBalance, AccountNoSalesCashCollect, AccountNoServiceChargeGST, AcAccountDepartmentID, AcAccountJobID, AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseTax, AccountNoPurchaseDiscount, AccountNoTradeDebtorBadDebtControl, AcTaxIDSupplyStandardRate, AcTaxIDRealizedGainLoss, AccountNoTradeCreditorBadDebtControl, AccountNoTradeCreditorControl, IsEnableEInvoiceMYS, EInvoiceMYSProcessFrequency, EInvoiceMYSConsolidateByDaysAfterMonth, AcTaxIDSupplySST, CentRoundOptionCusInvoice, CentRoundOptionCusCreditNote, CentRoundOptionCusDebitNote, CentRoundOptionCusRefundNote, IsEnableMRAPINotification)
VALUES ('GALSARO', '300-000', '500-000', '510-000', '410-000', '520-000', '410-000', '420-000', '900-000', '920-000', '910-000', '910-000', '310-000', '410-000', 'GEN', 'GEN', '600-000', '610-000', '420-000', '620-000', '930-000', 'SR', '', '930-000', '400-000', 'N', 0, 7, 'SLT10', 'N', 'N', 'N', 'N', 'N');

INSERT INTO AcCurrency (AcCurrencyID, AcCurrencyDesc, CurrencySymbol, DecimalInExchAmt, DecimalInExchTrans, DecimalInQty, DecimalInUnitCost, DefaultEntry, LocalExchRate, UnitOfMeasureId, BankBuyRate, BankSellRate, EditDate) VALUES
 ('MYR', 'Malaysian Ringgit', 'RM', '2', '6', 2, 4, 'Y', 1, 'CENT', 1, 1, '2026-01-01 00:00:00.000'),
 ('SGD', 'Singapore Dollar', 'S$', '2', '6', 2, 4, 'N', 3.3, 'CENT', 3.28, 3.32, '2026-01-01 00:00:00.000');

INSERT INTO AcTerm (AcTermID, AcTermDesc, TermDays, CreateBy, CreateDate) VALUES
 ('C.O.D.', 'Cash On Delivery', 0, 'SMART', '2026-01-01 00:00:00.000'),
 ('30DAYS', '30 Days', 30, 'SMART', '2026-01-01 00:00:00.000');

INSERT INTO AcSalesman (AcSalesmanID, AcSalesmanName, SmCountry, Active) VALUES ('S01', 'Sales Person One', 'MYS', 'Y');

INSERT INTO AcPayment (AcPaymentCode, AcPaymentDesc, PaymentType, Active, PaymentValue) VALUES
 ('CASH', 'Cash', 'CASH', 'Y', 1),
 ('CARD', 'Credit Card', 'CARD', 'Y', 1),
 ('EWALLET', 'E-Wallet', 'EWALLET', 'Y', 1);
INSERT INTO AcPersonal (Code, Name, Active) VALUES ('CASHIER1', 'Cashier One', 'Y');

INSERT INTO AcBillPaymentMethod (AcBillPaymentMethodID, AcBillPaymentMethodDesc, AcBillPaymentTypeID, IsActive, IsForceReferenceNumber, AccountNoPayment, AccountNoBankCharge) VALUES
 ('CASH', 'Cash', 'CASH', 'Y', 'N', '310-000', '900-000'),
 ('BANK', 'Bank Transfer', 'BANK', 'Y', 'N', '320-000', '900-000');

INSERT INTO AcEInvoiceItemClassification (AcEInvoiceItemClassificationID, AcEInvoiceItemClassificationDesc) VALUES ('022', 'Others');
INSERT INTO AcEInvoiceItemTaxType (AcEInvoiceItemTaxTypeID, AcEInvoiceItemTaxTypeDesc) VALUES ('01', 'Sales Tax'), ('02', 'Service Tax'), ('06', 'Not Applicable');

INSERT INTO AcCusGroup (AcCusGroupID, AcCusGroupDesc, CreateBy, CreateDate) VALUES ('RETAIL', 'Retail', 'SMART', '2026-01-01 00:00:00.000');
INSERT INTO AcSupGroup (AcSupGroupID, AcSupGroupDesc, CreateBy, CreateDate) VALUES ('LOCAL', 'Local Supplier', 'SMART', '2026-01-01 00:00:00.000');

INSERT INTO AcCustomer (AcCustomerID, AcCustomerName, AcTermID, AcCusGroupID, BillingAddress1, BillingAddress2, BillingTel1, BillingFax1, BillingEmail, IsActive, IsMember, AcSalesmanID, AcCurrencyID, IsAllowExceedCreditTerm, IsAllowExceedCreditLimit, LocalCreditLimit, LocalBalanceAmount, AcTaxID, AcTaxIDSST, EInvoiceIsNotApplicable, EInvoiceRegName, EInvoiceRegTIN, EInvoiceIsMalaysian, EInvoiceRegType, CreateBy, CreateDate, EditBy, EditDate) VALUES
 ('300-C0001', 'Customer One Sdn Bhd', '30DAYS', 'RETAIL', '10 Jalan Pelanggan', 'Kuala Lumpur', '012-1111111', 'SITE01', 'one@customer.example', 'Y', 'N', 'S01', 'MYR', 'Y', 'Y', 10000, 0, 'SR', 'SLT10', 'N', 'Customer One Sdn Bhd', 'C10000000010', 'Y', 'BRN', 'SMART', '2026-01-01 00:00:00.000', 'SMART', '2026-01-01 00:00:00.000'),
 ('300-C0002', 'Customer Two', 'C.O.D.', 'RETAIL', '20 Jalan Pelanggan', 'Petaling Jaya', '012-2222222', 'SITE02', 'two@customer.example', 'Y', 'Y', 'S01', 'MYR', 'Y', 'Y', 5000, 0, 'SR', 'SLT10', 'N', 'Customer Two', 'IG10000000020', 'Y', 'NRIC', 'SMART', '2026-01-01 00:00:00.000', 'SMART', '2026-01-01 00:00:00.000');

INSERT INTO AcSupplier (AcSupplierID, AcSupplierName, AcCurrencyID, AcTermID, AcSupGroupID, BillingAddress1, BillingAddress2, BillingTel1, BillingEmail, IsActive, AcTaxID, AcTaxIDSST, IsAllowExceedCreditTerm, IsAllowExceedCreditLimit, LocalCreditLimit, LocalBalanceAmount, PurchasePriceIsGSTInclusive, EInvoiceRegName, EInvoiceRegTIN, EInvoiceIsMalaysian, EInvoiceRegType, EInvoiceIsSelfBilledSupplier, CreateBy, CreateDate, EditBy, EditDate) VALUES
 ('400-S0001', 'Supplier One Sdn Bhd', 'MYR', '30DAYS', 'LOCAL', '1 Jalan Pembekal', 'Shah Alam', '03-3333 3333', 'one@supplier.example', 'Y', 'TX', 'PSLT10', 'Y', 'Y', 50000, 0, 'N', 'Supplier One Sdn Bhd', 'C30000000010', 'Y', 'BRN', 'N', 'SMART', '2026-01-01 00:00:00.000', 'SMART', '2026-01-01 00:00:00.000'),
 ('400-S0002', 'Supplier Two Pte Ltd', 'SGD', '30DAYS', 'LOCAL', '2 Supplier Road', 'Singapore', '+65 6333 3333', 'two@supplier.example', 'Y', 'TX', 'PSLT10', 'Y', 'Y', 50000, 0, 'N', 'Supplier Two Pte Ltd', 'EI00000000030', 'N', 'BRN', 'N', 'SMART', '2026-01-01 00:00:00.000', 'SMART', '2026-01-01 00:00:00.000');

INSERT INTO AcStockBrand (AcStockBrandID, AcStockBrandDesc) VALUES ('GENERIC', 'Generic');
INSERT INTO AcStockGroup (AcStockGroupID, AcStockGroupDesc) VALUES ('FOOD', 'Food');
INSERT INTO AcStockCategory (AcStockCategoryID, AcStockCategoryDesc) VALUES ('DRINK', 'Drinks');
INSERT INTO AcStockColor (AcStockColorID, AcStockColorDesc) VALUES ('NA', 'Not Applicable');
INSERT INTO AcStockSize (AcStockSizeID, AcStockSizeDesc) VALUES ('REG', 'Regular');

INSERT INTO AcStockCompany (AcStockCompanyID, AcCompanyID, AcStockID, AcStockUOMID, StockDescription1, StockDescription2, StockCost, StockPrice1, StockPrice2, StockPrice3, StockPrice4, StockPrice5, StockPosPrice, StockBarcode, StockArticleNo, AcStockBrandID, AcStockCategoryID, AcStockGroupID, AcStockColorID, AcStockSizeID, AcStockUDGroup2ID, StockIsActive, StockIsGSTInclusive, StockIsSerialNumber, StockIsMeterReading, IsStockNotesAddToSales, IsStockNotesAddToPurchase, StockNotes, AcStockUOMIDBaseID, StockRootUomCost, AcStockTypeID, QuantityMinimumLevel, AccountNoSales, AccountNoSalesReturn, AccountNoSalesDiscount, AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseDiscount, AcEInvoiceItemClassificationID, AcEInvoiceItemTaxTypeID, AcTaxIDSupply, AcTaxIDPurchase, AcTaxIDSupplySST, AcTaxIDPurchaseSST, AcTariffID, Stamp, EditDate) VALUES
 ('GALSARO-STK0001-UNIT', 'GALSARO', 'STK0001', 'UNIT', 'Coffee Beans 1kg', 'Arabica', 30, 50, 48, 46, 45, 44, 50, '9555000000011', 'ART-0001', 'GENERIC', 'DRINK', 'FOOD', 'NA', 'REG', 'OMS', 'Y', 'N', 'N', 'N', 'N', 'N', '', 'UNIT', 30, 'STOCK', 0, '500-000', '510-000', '520-000', '600-000', '610-000', '620-000', '022', '01', 'SR', 'TX', 'SLT10', 'PSLT10', '0901.21.000', 1, '2026-01-01 00:00:00.000'),
 ('GALSARO-STK0002-UNIT', 'GALSARO', 'STK0002', 'UNIT', 'Green Tea 100 bags', 'Sencha', 10, 18, 17, 16, 15, 14, 18, '9555000000028', 'ART-0002', 'GENERIC', 'DRINK', 'FOOD', 'NA', 'REG', 'OMS', 'Y', 'N', 'N', 'N', 'N', 'N', '', 'UNIT', 10, 'STOCK', 0, '500-000', '510-000', '520-000', '600-000', '610-000', '620-000', '022', '01', 'SR', 'TX', 'SLT10', 'PSLT10', '0902.10.000', 1, '2026-01-01 00:00:00.000');

INSERT INTO AcStockBarcode (AcCompanyID, AcStockID, AcStockUOMID, Barcode) VALUES
 ('GALSARO', 'STK0001', 'UNIT', '9555000000011'),
 ('GALSARO', 'STK0002', 'UNIT', '9555000000028');

INSERT INTO AcStockLocation (AcStockLocationID, AcCompanyID, AcLocationID, AcStockID, AcStockUOMID, StockPosPrice, StockIsActiveAtPOS, EditDate) VALUES
 ('HQ-STK0001-UNIT', 'GALSARO', 'HQ', 'STK0001', 'UNIT', '50', 'Y', '2026-01-01 00:00:00.000'),
 ('HQ-STK0002-UNIT', 'GALSARO', 'HQ', 'STK0002', 'UNIT', '18', 'Y', '2026-01-01 00:00:00.000'),
 ('OUTLET1-STK0001-UNIT', 'GALSARO', 'OUTLET1', 'STK0001', 'UNIT', '52', 'Y', '2026-01-01 00:00:00.000'),
 ('OUTLET1-STK0002-UNIT', 'GALSARO', 'OUTLET1', 'STK0002', 'UNIT', '19', 'Y', '2026-01-01 00:00:00.000');

INSERT INTO AcStockBalanceLocation (AcStockID, AcStockUOMID, AcLocationID, AcCompanyID, BalanceQuantity) VALUES
 ('STK0001', 'UNIT', 'HQ', 'GALSARO', 100),
 ('STK0002', 'UNIT', 'HQ', 'GALSARO', 200),
 ('STK0001', 'UNIT', 'OUTLET1', 'GALSARO', 20),
 ('STK0002', 'UNIT', 'OUTLET1', 'GALSARO', 40);

INSERT INTO AcStockIssueType (AcStockIssueTypeID, AcStockIssueTypeDesc) VALUES ('ISSUE', 'General Issue');
INSERT INTO AcStockReceiveType (AcStockReceiveTypeID, AcStockReceiveTypeDesc) VALUES ('RECEIVE', 'General Receive');
INSERT INTO AcStockWriteOffType (AcStockWriteOffTypeID, AcStockWriteOffTypeDesc) VALUES ('DAMAGE', 'Damaged Goods');
INSERT INTO AcStockAdjustmentType (AcStockAdjustmentTypeID, AcStockAdjustmentTypeDesc, PlusMinus, AdjustmentFactor) VALUES
 ('ADJIN', 'Adjust In', '+', 1),
 ('ADJOUT', 'Adjust Out', '-', -1);

-- Document numbering read by pfGetSystemDocument and advanced by pfSetSystemDocumentNextNumber.
INSERT INTO AcDocumentAs (AcDocumentAsID, AcCompanyID, AcDocumentDID, AcDocumentAsDesc, Prefix, NextNumber, NumberLength, CreateBy, EditDate) VALUES
 ('GALSARO-1100', 'GALSARO', '1100', 'Stock Issue', 'SI', 1, 6, 'SMART', '2026-01-01 00:00:00.000'),
 ('GALSARO-2020', 'GALSARO', '2020', 'Customer Sales Order', 'SO', 1, 6, 'SMART', '2026-01-01 00:00:00.000'),
 ('GALSARO-2060', 'GALSARO', '2060', 'Customer Invoice', 'IV', 1, 6, 'SMART', '2026-01-01 00:00:00.000'),
 ('GALSARO-2070', 'GALSARO', '2070', 'Customer Credit Note', 'CN', 1, 6, 'SMART', '2026-01-01 00:00:00.000');

-- Partner stores: orders are pushed to the store POS stand-in on 127.0.0.1:5077 with the bearer key below.
INSERT INTO AcJallaFenStore2LocationAs (AcJallaFenStoreLocationAsID, AcJallaFenStoreID, AcLocationID, AcCompanyID, IsActive, JallaFenStoreID, JallaFenStoreName, JallaFenTaxPercent, JallaFenOrderAcceptanceTypeID, JallaFenOrderDeliveredBy, JallaFenOrderDeliveryFee, POSApiUrl, POSApiUserID, POSApiUserPassword, POSApiKey, CreateBy, CreateDate, Stamp) VALUES
 ('JF-HQ', 'JF-HQ', 'HQ', 'GALSARO', 'Y', 'JF-STORE-HQ', 'GalsaRo HQ', 0, 'AUTO', 'PARTNER', 0, 'http://127.0.0.1:5077', 'pos', 'pos', 'pos-standin-key', 'SMART', '2026-01-01 00:00:00.000', 1),
 ('JF-OUTLET1', 'JF-OUTLET1', 'OUTLET1', 'GALSARO', 'Y', 'JF-STORE-OUTLET1', 'GalsaRo Outlet 1', 0, 'AUTO', 'PARTNER', 0, 'http://127.0.0.1:5077', 'pos', 'pos', 'pos-standin-key', 'SMART', '2026-01-01 00:00:00.000', 1);
INSERT INTO AcVelriNixStore2LocationAs (AcVelriNixStoreLocationAsID, AcVelriNixStoreID, AcLocationID, AcCompanyID, IsActive, IsTemperoryPause, VelriNixStoreID, VelriNixStoreName, VelriNixTaxPercent, VelriNixOrderAcceptanceTypeID, VelriNixOrderDeliveredBy, VelriNixOrderDeliveryFee, POSApiUrl, POSApiUserID, POSApiUserPassword, POSApiKey, CreateBy, CreateDate, Stamp) VALUES
 ('VN-HQ', 'VN-HQ', 'HQ', 'GALSARO', 'Y', 'N', 'VN-STORE-HQ', 'GalsaRo HQ', 0, 'AUTO', 'PARTNER', 0, 'http://127.0.0.1:5077', 'pos', 'pos', 'pos-standin-key', 'SMART', '2026-01-01 00:00:00.000', 1),
 ('VN-OUTLET1', 'VN-OUTLET1', 'OUTLET1', 'GALSARO', 'Y', 'N', 'VN-STORE-OUTLET1', 'GalsaRo Outlet 1', 0, 'AUTO', 'PARTNER', 0, 'http://127.0.0.1:5077', 'pos', 'pos', 'pos-standin-key', 'SMART', '2026-01-01 00:00:00.000', 1);

-- POS menu of the outlets (also the source of the partner menus): one menu, one category, the two stocks, one modifier group.
INSERT INTO AcPOSMenu (AcPOSMenuID, AcPOSMenuDesc) VALUES ('MAIN', 'Main Menu');
INSERT INTO AcPOSMenuCategoryAs (AcPOSMenuCategoryAsID, AcPOSMenuID, AcPOSMenuCategoryID, MenuPageNumber, PositionInPage, AcPOSMenuDesc, AcPOSMenuCategoryDesc, EditDate)
VALUES ('MAIN-DRINKS', 'MAIN', 'DRINKS', 1, 1, 'Main Menu', 'Drinks', '2026-01-01 00:00:00.000');
INSERT INTO AcPOSModifierGroupCompany (AcPOSModifierGroupCompanyID, AcPOSModifierGroupID, AcPOSModifierGroupDesc) VALUES ('GALSARO-SUGAR', 'SUGAR', 'Sugar Level');
INSERT INTO AcPOSModifierGroupCompanyItem (AcPOSModifierGroupCompanyItemID, AcPOSModifierGroupID, StockBarcode, ModifierItemIsStock, ModifierItemDesc, ModifierItemPrice, AcPOSModifierGroupDesc, EditDate) VALUES
 ('SUGAR-LESS', 'SUGAR', 'SUGAR-LESS', 'N', 'Less Sugar', 0, 'Sugar Level', '2026-01-01 00:00:00.000'),
 ('SUGAR-EXTRA', 'SUGAR', 'SUGAR-EXTRA', 'N', 'Extra Sugar', 0.5, 'Sugar Level', '2026-01-01 00:00:00.000');
INSERT INTO AcPOSMenuCategoryItemAs (AcPOSMenuCategoryItemAsID, AcPOSMenuCategoryAsID, AcPOSMenuID, AcPOSMenuDesc, AcPOSMenuCategoryID, AcPOSMenuCategoryDesc, ItemPageNumber, ItemPositionInPage,
  StockBarcode, AcStockID, AcStockUOMID, StockDescription1, StockDescription2, StockPosPrice, IsModifierItemFlow, AcPOSModifierGroupID01, AcPOSModifierGroupDesc01, ModifierGroupQty01) VALUES
 ('MAIN-DRINKS-1', 'MAIN-DRINKS', 'MAIN', 'Main Menu', 'DRINKS', 'Drinks', 1, 1, '9555000000011', 'STK0001', 'UNIT', 'Coffee Beans 1kg', 'Arabica', 50, 'Y', 'SUGAR', 'Sugar Level', '1'),
 ('MAIN-DRINKS-2', 'MAIN-DRINKS', 'MAIN', 'Main Menu', 'DRINKS', 'Drinks', 1, 2, '9555000000028', 'STK0002', 'UNIT', 'Green Tea 100 bags', 'Sencha', 18, 'N', NULL, NULL, NULL);

-- Integration settings: SDS purchase orders enabled for the company; the Quavilor OMS store served from HQ.
INSERT INTO AcQuavilorSDSParam (AcQuavilorSDSParamID, AcCompanyID, IsStaging, IsEnableSDSIntegration, CreateBy, CreateDate) VALUES ('GALSARO', 'GALSARO', 'N', 'Y', 'SMART', '2026-01-01 00:00:00.000');
INSERT INTO AcQuavilorOMSStore (AcQuavilorOMSStoreID, AcQuavilorOMSStoreDesc, AcCompanyID, AcLocationID, IsActive, OMSPlant, OMSBufferStock, AcStockIssueTypeID, AcUserID, AcStockUDGroup2ID)
VALUES ('OMS1', 'Quavilor OMS', 'GALSARO', 'HQ', 'Y', 'HQ', '0', 'ISSUE', 'SMART', 'OMS');
INSERT INTO AcQuavilorOMSLocationAs (AcLocationID, AcQuavilorOMSStoreID, OMSLocation) VALUES ('HQ', 'OMS1', 'HQ');

-- RFID stock: the adjustment statuses and one tagged unit of STK0001 already registered.
INSERT INTO AcRFIDCyrivelStockAdjustmentType (AcRFIDCyrivelStockAdjustmentTypeID, AcRFIDCyrivelStockAdjustmentTypeDesc, PlusMinus, AdjustmentFactor) VALUES
 ('NEW', 'New Tag', '+', 1),
 ('AVAILABLE', 'Available', '+', 1),
 ('NOT_AVAILABLE', 'Not Available', '-', -1);
INSERT INTO AcRFIDCyrivelStockCompany (AcRFIDCyrivelStockCompanyID, AcStockID, AcStockUOMID, AcCompanyID, RFIDSerialNumber, RFIDStatus, RFIDQuantityBalance, IsPosSellable) VALUES
 ('RFID-0001', 'STK0001', 'UNIT', 'GALSARO', 'E2000017221101441890', 'AVAILABLE', 1, 'Y');
-- The in-transit location that stock transits pass through.
INSERT INTO AcLocation (AcLocationId, AcLocationDesc, AcCompanyID, IsActive) VALUES ('TRANSIT', 'Goods In Transit', 'GALSARO', 'Y');
-- Payment-gateway stores: one merchant secret kept encrypted (Rijndael, the program's key), one kept as plain text.
INSERT INTO AcRazerInvoiceStore (AcRazerInvoiceStoreID, AcRazerInvoiceStoreDesc, AcCompanyID, AcLocationID, IsActive, MerchantID, MerchantKey, MerchantSecretKey, IsSandBox, ServiceUrlSandbox, ServiceUrlProduction, AcPaymentCode, CreateBy, CreateDate) VALUES
 ('RZ-HQ', 'Razer HQ', 'GALSARO', 'HQ', 'Y', 'galsaro_hq', 'verify-key-hq', 'd/0zzF8z/+Zts8kni/gh2VmvajFySo5h1ZkN+psQyTc=', 'Y', 'https://sandbox.merchant.example/galsaro_hq', 'https://pay.merchant.example/galsaro_hq', 'EWALLET', 'SMART', '2026-01-01 00:00:00.000'),
 ('RZ-OUTLET1', 'Razer Outlet 1', 'GALSARO', 'OUTLET1', 'Y', 'galsaro_outlet1', 'verify-key-o1', 'razer-secret-plain', 'Y', 'https://sandbox.merchant.example/galsaro_outlet1', 'https://pay.merchant.example/galsaro_outlet1', 'EWALLET', 'SMART', '2026-01-01 00:00:00.000');
-- Meter reading and rental billing: the package user the invoices are numbered for, the rental charge item, a metered copier
-- (mono and colour meters) and a rental-only machine on contract CT-0001 of customer 300-C0001.
INSERT OR IGNORE INTO AcUser (AcUserID, AcUserName) VALUES ('WEB API', 'Web API');
UPDATE AcCompanySystemSetting SET AcStockIDMRRental = 'RENTAL', AcStockUOMIDMRRental = 'UNIT' WHERE AcCompanyID = 'GALSARO';
INSERT INTO AcStockCompany (AcStockCompanyID, AcCompanyID, AcStockID, AcStockUOMID, StockDescription1, StockCost, StockPrice1, StockBarcode, StockIsActive, StockIsGSTInclusive, StockIsSerialNumber, StockIsMeterReading, IsStockNotesAddToSales, AcStockUOMIDBaseID, AcStockTypeID, AccountNoSales, AcEInvoiceItemClassificationID, AcEInvoiceItemTaxTypeID, AcTaxIDSupply, AcTaxIDSupplySST, AcCustomerID, MRAgreement, MRBillingDay, MRCalculationMethod, MRDateInstalled, MRModel, MRRentalFees, StockExtraRemark1, ShipToAddress1, ShipToAddress2, Stamp, EditDate) VALUES
 ('GALSARO-RENTAL-UNIT', 'GALSARO', 'RENTAL', 'UNIT', 'Machine Rental Charge', 0, 0, 'RENTAL', 'Y', 'N', 'N', 'N', 'N', 'UNIT', 'SERVICE', '500-000', '022', '02', 'SR', 'SVT8', NULL, NULL, NULL, NULL, NULL, NULL, 0, NULL, NULL, NULL, 1, '2026-01-01 00:00:00.000'),
 ('GALSARO-TMSB0001-UNIT', 'GALSARO', 'TMSB0001', 'UNIT', 'Colour Copier X1', 0, 0, 'SN-X1-0001', 'Y', 'N', 'N', 'Y', 'N', 'UNIT', 'STOCK', '500-000', '022', '02', 'SR', 'SVT8', '300-C0001', 'CT-0001', 1, '1', '2026-01-01', 'Copier X1', 100, 'Copier X1 RM100|0|CT-0001 36 months|RM10', '10 Jalan Pelanggan', 'Level 2', 1, '2026-01-01 00:00:00.000'),
 ('GALSARO-RNT0001-UNIT', 'GALSARO', 'RNT0001', 'UNIT', 'Shredder S1', 0, 0, 'SN-S1-0001', 'Y', 'N', 'N', 'N', 'N', 'UNIT', 'STOCK', '500-000', '022', '02', 'SR', 'SVT8', '300-C0001', 'CT-0001', 1, '1', '2026-01-01', 'Shredder S1', 80, 'Shredder S1 RM80|0|CT-0001 12 months|', '10 Jalan Pelanggan', 'Level 3', 1, '2026-01-01 00:00:00.000');
INSERT INTO AcStockMeterReading (AcCompanyID, AcMRMeterTypeID, AcStockID, AcStockUOMID, Active, MRChargeDay, MRLastMeter, MRMinCharge, MRMinCopies, MRSpoilePercent, Price) VALUES
 ('GALSARO', 'MONO', 'TMSB0001', 'UNIT', 'Y', 0, 1000, 0, 0, 0, 0.05),
 ('GALSARO', 'COLOUR', 'TMSB0001', 'UNIT', 'Y', 0, 500, 0, 0, 0, 0.30);

-- Customer documents: a serial-numbered stock with three serials in hand at HQ.
INSERT INTO AcStockCompany (AcStockCompanyID, AcCompanyID, AcStockID, AcStockUOMID, StockDescription1, StockDescription2, StockCost, StockPrice1, StockPosPrice, StockBarcode, StockIsActive, StockIsGSTInclusive, StockIsSerialNumber, StockIsMeterReading, AcStockUOMIDBaseID, StockRootUomCost, AcStockTypeID, AccountNoSales, AccountNoSalesReturn, AccountNoSalesDiscount, AccountNoPurchase, AccountNoPurchaseReturn, AccountNoPurchaseDiscount, AcEInvoiceItemClassificationID, AcEInvoiceItemTaxTypeID, AcTaxIDSupply, AcTaxIDPurchase, AcTaxIDSupplySST, AcTaxIDPurchaseSST, Stamp, EditDate) VALUES
 ('GALSARO-STK0003-UNIT', 'GALSARO', 'STK0003', 'UNIT', 'Espresso Machine', 'Serial numbered', 800, 1200, 1200, '9555000000035', 'Y', 'N', 'Y', 'N', 'UNIT', 800, 'STOCK', '500-000', '510-000', '520-000', '600-000', '610-000', '620-000', '022', '01', 'SR', 'TX', 'SLT10', 'PSLT10', 1, '2026-01-01 00:00:00.000');
INSERT INTO AcStockBalanceLocation (AcStockID, AcStockUOMID, AcLocationID, AcCompanyID, BalanceQuantity) VALUES ('STK0003', 'UNIT', 'HQ', 'GALSARO', 3);
INSERT INTO AcStockSerialBalanceLocation (AcStockID, AcStockUOMID, AcCompanyID, StockSerialNumber, AcLocationID, QuantityIn, QuantityOut, BalanceQuantity, CreateDate, EditDate) VALUES
 ('STK0003', 'UNIT', 'GALSARO', 'SN-0001', 'HQ', 1, 0, 1, '2026-01-01 00:00:00.000', '2026-01-01 00:00:00.000'),
 ('STK0003', 'UNIT', 'GALSARO', 'SN-0002', 'HQ', 1, 0, 1, '2026-01-01 00:00:00.000', '2026-01-01 00:00:00.000'),
 ('STK0003', 'UNIT', 'GALSARO', 'SN-0003', 'HQ', 1, 0, 1, '2026-01-01 00:00:00.000', '2026-01-01 00:00:00.000');

-- Suppliers: the user-defined group a new supplier is put in.
INSERT INTO AcSupUDGroup (AcSupUDGroupID, AcSupUDGroupDesc, CreateBy, CreateDate) VALUES ('GENERAL', 'General Supplier', 'SMART', '2026-01-01 00:00:00.000');

-- Member pricing at OUTLET1: a price book of the two stocks for member 300-C0002; a discount plan (off the POS price, more
-- off for members) and a member-group plan on the two stocks, running from 2026 on.
INSERT INTO AcStockPriceBookM (AcStockPriceBookMID, AcStockPriceBookMDesc, AcCompanyID, IsApplyToAllCustomer, IsApplyToAllLocation, IsPriceExclusive, IsActive, CreateBy, CreateDate, EditDate)
VALUES ('PB-MEMBER', 'Member Price Book', 'GALSARO', 'N', 'N', 'N', 'Y', 'SMART', '2026-01-01 00:00:00.000', '2026-01-01 00:00:00.000');
INSERT INTO AcStockPriceBookD (AcStockPriceBookDID, AcStockPriceBookMID, ItemNo, ItemDisplaySeq, AcCompanyID, AcStockID, AcStockUOMID, PriceBookPrice, PriceBookIsTaxInclusive, CreateBy, CreateDate) VALUES
 ('PB-MEMBER-1', 'PB-MEMBER', 1, 1, 'GALSARO', 'STK0001', 'UNIT', 47, 'N', 'SMART', '2026-01-01 00:00:00.000'),
 ('PB-MEMBER-2', 'PB-MEMBER', 2, 2, 'GALSARO', 'STK0002', 'UNIT', 16.5, 'N', 'SMART', '2026-01-01 00:00:00.000');
INSERT INTO AcStockPriceBookCustomerAs (AcStockPriceBookCustomerAsID, AcStockPriceBookMID, AcCustomerID, IsActive, CreateBy, CreateDate) VALUES ('PB-MEMBER-300-C0002', 'PB-MEMBER', '300-C0002', 'Y', 'SMART', '2026-01-01 00:00:00.000');
INSERT INTO AcStockPriceBookLocationAs (AcStockPriceBookLocationAsID, AcStockPriceBookMID, AcLocationID, IsActive, CreateBy, CreateDate) VALUES ('PB-MEMBER-OUTLET1', 'PB-MEMBER', 'OUTLET1', 'Y', 'SMART', '2026-01-01 00:00:00.000');
INSERT INTO AcPromotionPlanSchStock (AcPromotionPlanSchStockID, AcPromotionPlanID, AcPromotionPlanRefNo, AcPromotionPlanDesc, PromotionPlanType, AcLocationID, AcStockID, AcStockUOMID, SchPromoStartDate, SchPromoEndDate, DiscountAmount, DiscountAmountForMember, EditDate) VALUES
 ('PROMO1-STK0001', 'PROMO1', 'PR-0001', 'Outlet Drinks Sale', 'DISCOUNT', 'OUTLET1', 'STK0001', 'UNIT', '2026-01-01 00:00:00.000', '2099-12-31 00:00:00.000', 4, 6, '2026-01-01 00:00:00.000'),
 ('PROMO1-STK0002', 'PROMO1', 'PR-0001', 'Outlet Drinks Sale', 'DISCOUNT', 'OUTLET1', 'STK0002', 'UNIT', '2026-01-01 00:00:00.000', '2099-12-31 00:00:00.000', 2, 3, '2026-01-01 00:00:00.000'),
 ('MGPROMO1-STK0001', 'MGPROMO1', 'PR-0002', 'Member Group Drinks Sale', 'MEMBERGROUP', 'OUTLET1', 'STK0001', 'UNIT', '2026-01-01 00:00:00.000', '2099-12-31 00:00:00.000', 5, 5, '2026-01-01 00:00:00.000'),
 ('MGPROMO1-STK0002', 'MGPROMO1', 'PR-0002', 'Member Group Drinks Sale', 'MEMBERGROUP', 'OUTLET1', 'STK0002', 'UNIT', '2026-01-01 00:00:00.000', '2099-12-31 00:00:00.000', 1, 1, '2026-01-01 00:00:00.000');

-- An API client for POST /auth/token: client galsaro-client, secret galsaro-secret (kept as its SHA-256 in hex), with
-- permissions from the Web API's security catalogue, which the program's upgrade creates.
INSERT INTO AcApiClientCredential (AcClientID, SecretHash, Permissions, IsActive, ExpiresAt, CreatedAt)
VALUES ('galsaro-client', '63637295f300d166ce1673dabe5836e95496aea427044ce0f362e957ab84f6db', 'Hello.GET StockPriceBookList-Enquiry.GET PromotionPlanStockByLocationListing-Enquiry.GET PromotionMemberGroupPlanStockByLocation-Enquiry.GET', 'Y', '2099-12-31 00:00:00.000', '2026-01-01 00:00:00.000');
