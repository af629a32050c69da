-- GalsaRo Web API database upgrade to 2026.2 Build 0001.
-- Run by SmartUpdaterInfo.RunUpdateScript: batches split on lines holding only GO.
-- The Web API's own security catalogue: modules (access-right tree), one object security row per permission the
-- services check, and the per-user allow flags (filled by pfapiUserSecurityAddNewOnly).
IF not exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[AcWebApiModuleD]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)
BEGIN
CREATE TABLE [dbo].[AcWebApiModuleD](
[AcWebApiModuleDID] [nvarchar](100) NOT NULL,
[AcWebApiModuleDDesc] [nvarchar](200) NULL,
[ParentID] [nvarchar](100) NULL,
[AcWebApiObjectID] [nvarchar](100) NOT NULL,
CONSTRAINT [PK_AcWebApiModuleD] PRIMARY KEY CLUSTERED
(
[AcWebApiModuleDID] ASC
)
) ON [PRIMARY]
END
GO
IF not exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[AcWebApiObjectSecurityAs]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)
BEGIN
CREATE TABLE [dbo].[AcWebApiObjectSecurityAs](
[AcWebApiObjectSecurityID] [nvarchar](100) NOT NULL,
[AcWebApiObjectID] [nvarchar](100) NOT NULL,
[AcWebApiObjectSecurityDesc] [nvarchar](200) NULL,
CONSTRAINT [PK_AcWebApiObjectSecurityAs] PRIMARY KEY CLUSTERED
(
[AcWebApiObjectSecurityID] ASC
)
) ON [PRIMARY]
END
GO
IF not exists (select * from dbo.sysobjects where id = object_id(N'[dbo].[AcWebApiUserSecurityAs]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)
BEGIN
CREATE TABLE [dbo].[AcWebApiUserSecurityAs](
[AcWebApiUserID] [nvarchar](50) NOT NULL,
[AcWebApiObjectSecurityID] [nvarchar](100) NOT NULL,
[IsAllow] [nvarchar](1) NOT NULL DEFAULT (N'N'),
[CreateBy] [nvarchar](50) NULL,
[CreateDate] [datetime] NULL,
CONSTRAINT [PK_AcWebApiUserSecurityAs] PRIMARY KEY CLUSTERED
(
[AcWebApiUserID] ASC,
[AcWebApiObjectSecurityID] ASC
)
) ON [PRIMARY]
END
GO
IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'Enquiry') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'Enquiry', N'Enquiry', NULL, N'Enquiry')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'Other') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'Other', N'Other', NULL, N'Other')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'Partner') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'Partner', N'Partner', NULL, N'Partner')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'Setup', N'Setup', NULL, N'Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'Transaction', N'Transaction', NULL, N'Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'AccountDepartment-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'AccountDepartment-Setup', N'AccountDepartment', N'Setup', N'AccountDepartment-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'AccountJob-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'AccountJob-Setup', N'AccountJob', N'Setup', N'AccountJob-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'ALROVIKSalesRecon-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'ALROVIKSalesRecon-Transaction', N'ALROVIKSalesRecon', N'Transaction', N'ALROVIKSalesRecon-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'BillPaymentMethod-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'BillPaymentMethod-Setup', N'BillPaymentMethod', N'Setup', N'BillPaymentMethod-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'CARHREmployee') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'CARHREmployee', N'CARHREmployee', N'Partner', N'CARHREmployee')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'CARHREmployeeMovement') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'CARHREmployeeMovement', N'CARHREmployeeMovement', N'Partner', N'CARHREmployeeMovement')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'Cashier-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'Cashier-Setup', N'Cashier', N'Setup', N'Cashier-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'Company-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'Company-Setup', N'Company', N'Setup', N'Company-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'Contract-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'Contract-Transaction', N'Contract', N'Transaction', N'Contract-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'CurrenciesAsAtDateRate-Enquiry') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'CurrenciesAsAtDateRate-Enquiry', N'CurrenciesAsAtDateRate', N'Enquiry', N'CurrenciesAsAtDateRate-Enquiry')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'Customer-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'Customer-Setup', N'Customer', N'Setup', N'Customer-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'CustomerArea-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'CustomerArea-Setup', N'CustomerArea', N'Setup', N'CustomerArea-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'CustomerCashSale-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'CustomerCashSale-Transaction', N'CustomerCashSale', N'Transaction', N'CustomerCashSale-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'CustomerCreditNote-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'CustomerCreditNote-Transaction', N'CustomerCreditNote', N'Transaction', N'CustomerCreditNote-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'CustomerDebitNote-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'CustomerDebitNote-Transaction', N'CustomerDebitNote', N'Transaction', N'CustomerDebitNote-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'CustomerDeliveryOrder-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'CustomerDeliveryOrder-Transaction', N'CustomerDeliveryOrder', N'Transaction', N'CustomerDeliveryOrder-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'CustomerGroup-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'CustomerGroup-Setup', N'CustomerGroup', N'Setup', N'CustomerGroup-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'CustomerInvoice-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'CustomerInvoice-Transaction', N'CustomerInvoice', N'Transaction', N'CustomerInvoice-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'CustomerOutstandingDocumentListing-Enquiry') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'CustomerOutstandingDocumentListing-Enquiry', N'CustomerOutstandingDocumentListing', N'Enquiry', N'CustomerOutstandingDocumentListing-Enquiry')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'CustomerPurchaseHistory-Enquiry') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'CustomerPurchaseHistory-Enquiry', N'CustomerPurchaseHistory', N'Enquiry', N'CustomerPurchaseHistory-Enquiry')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'CustomerPurchaseHistoryPOS-Enquiry') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'CustomerPurchaseHistoryPOS-Enquiry', N'CustomerPurchaseHistoryPOS', N'Enquiry', N'CustomerPurchaseHistoryPOS-Enquiry')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'CustomerQuotation') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'CustomerQuotation', N'CustomerQuotation', N'Other', N'CustomerQuotation')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'CustomerQuotation-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'CustomerQuotation-Transaction', N'CustomerQuotation', N'Transaction', N'CustomerQuotation-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'CustomerReceipt-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'CustomerReceipt-Transaction', N'CustomerReceipt', N'Transaction', N'CustomerReceipt-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'CustomerRefundNote-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'CustomerRefundNote-Transaction', N'CustomerRefundNote', N'Transaction', N'CustomerRefundNote-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'CustomerSalesOrder-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'CustomerSalesOrder-Transaction', N'CustomerSalesOrder', N'Transaction', N'CustomerSalesOrder-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'CustomerSalesOrderOutstandingListing-Enquiry') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'CustomerSalesOrderOutstandingListing-Enquiry', N'CustomerSalesOrderOutstandingListing', N'Enquiry', N'CustomerSalesOrderOutstandingListing-Enquiry')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'CustomerUDGroup-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'CustomerUDGroup-Setup', N'CustomerUDGroup', N'Setup', N'CustomerUDGroup-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'Hello') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'Hello', N'Hello', N'Other', N'Hello')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'Invoice-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'Invoice-Transaction', N'Invoice', N'Transaction', N'Invoice-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'JallaFenGetMenu') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'JallaFenGetMenu', N'JallaFenGetMenu', N'Partner', N'JallaFenGetMenu')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'JallaFenPushOrderState') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'JallaFenPushOrderState', N'JallaFenPushOrderState', N'Partner', N'JallaFenPushOrderState')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'JallaFenSubmitOrder') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'JallaFenSubmitOrder', N'JallaFenSubmitOrder', N'Partner', N'JallaFenSubmitOrder')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'Location-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'Location-Setup', N'Location', N'Setup', N'Location-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'MemberEthnic-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'MemberEthnic-Setup', N'MemberEthnic', N'Setup', N'MemberEthnic-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'MemberIncome-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'MemberIncome-Setup', N'MemberIncome', N'Setup', N'MemberIncome-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'MemberOccupation-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'MemberOccupation-Setup', N'MemberOccupation', N'Setup', N'MemberOccupation-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'MeterReading-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'MeterReading-Transaction', N'MeterReading', N'Transaction', N'MeterReading-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'POSMenuList-Enquiry') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'POSMenuList-Enquiry', N'POSMenuList', N'Enquiry', N'POSMenuList-Enquiry')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'POSModifierGroupList-Enquiry') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'POSModifierGroupList-Enquiry', N'POSModifierGroupList', N'Enquiry', N'POSModifierGroupList-Enquiry')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'POSPaymentType-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'POSPaymentType-Setup', N'POSPaymentType', N'Setup', N'POSPaymentType-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'PromotionMemberGroupPlanStockByLocation-Enquiry') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'PromotionMemberGroupPlanStockByLocation-Enquiry', N'PromotionMemberGroupPlanStockByLocation', N'Enquiry', N'PromotionMemberGroupPlanStockByLocation-Enquiry')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'PromotionPlanStockByLocation-Enquiry') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'PromotionPlanStockByLocation-Enquiry', N'PromotionPlanStockByLocation', N'Enquiry', N'PromotionPlanStockByLocation-Enquiry')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'PromotionPlanStockByLocationListing-Enquiry') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'PromotionPlanStockByLocationListing-Enquiry', N'PromotionPlanStockByLocationListing', N'Enquiry', N'PromotionPlanStockByLocationListing-Enquiry')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'RentalInvoice-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'RentalInvoice-Transaction', N'RentalInvoice', N'Transaction', N'RentalInvoice-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'RentalStock-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'RentalStock-Transaction', N'RentalStock', N'Transaction', N'RentalStock-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'RFIDCyrivelStock') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'RFIDCyrivelStock', N'RFIDCyrivelStock', N'Partner', N'RFIDCyrivelStock')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'Salesman-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'Salesman-Setup', N'Salesman', N'Setup', N'Salesman-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'Stock-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'Stock-Setup', N'Stock', N'Setup', N'Stock-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'StockAdjustment-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'StockAdjustment-Transaction', N'StockAdjustment', N'Transaction', N'StockAdjustment-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'StockAdjustmentRFID-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'StockAdjustmentRFID-Transaction', N'StockAdjustmentRFID', N'Transaction', N'StockAdjustmentRFID-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'StockAdjustmentType-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'StockAdjustmentType-Setup', N'StockAdjustmentType', N'Setup', N'StockAdjustmentType-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'StockBrand-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'StockBrand-Setup', N'StockBrand', N'Setup', N'StockBrand-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'StockCategory-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'StockCategory-Setup', N'StockCategory', N'Setup', N'StockCategory-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'StockColor-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'StockColor-Setup', N'StockColor', N'Setup', N'StockColor-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'StockGroup-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'StockGroup-Setup', N'StockGroup', N'Setup', N'StockGroup-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'StockIssue-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'StockIssue-Transaction', N'StockIssue', N'Transaction', N'StockIssue-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'StockIssueType-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'StockIssueType-Setup', N'StockIssueType', N'Setup', N'StockIssueType-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'StockPriceBookList-Enquiry') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'StockPriceBookList-Enquiry', N'StockPriceBookList', N'Enquiry', N'StockPriceBookList-Enquiry')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'StockReceive-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'StockReceive-Transaction', N'StockReceive', N'Transaction', N'StockReceive-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'StockReceiveType-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'StockReceiveType-Setup', N'StockReceiveType', N'Setup', N'StockReceiveType-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'StockSize-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'StockSize-Setup', N'StockSize', N'Setup', N'StockSize-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'StocksWithLocationBalances-Enquiry') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'StocksWithLocationBalances-Enquiry', N'StocksWithLocationBalances', N'Enquiry', N'StocksWithLocationBalances-Enquiry')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'StockTake-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'StockTake-Transaction', N'StockTake', N'Transaction', N'StockTake-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'StockTransfer-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'StockTransfer-Transaction', N'StockTransfer', N'Transaction', N'StockTransfer-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'StockTransit-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'StockTransit-Transaction', N'StockTransit', N'Transaction', N'StockTransit-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'StockWriteOff-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'StockWriteOff-Transaction', N'StockWriteOff', N'Transaction', N'StockWriteOff-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'StockWriteOffType-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'StockWriteOffType-Setup', N'StockWriteOffType', N'Setup', N'StockWriteOffType-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'SubCompStockBalanceLocationEnquiry-Enquiry') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'SubCompStockBalanceLocationEnquiry-Enquiry', N'SubCompStockBalanceLocationEnquiry', N'Enquiry', N'SubCompStockBalanceLocationEnquiry-Enquiry')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'SubCompStockBalanceLocationLANVAFENEnquiry-Enquiry') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'SubCompStockBalanceLocationLANVAFENEnquiry-Enquiry', N'SubCompStockBalanceLocationLANVAFENEnquiry', N'Enquiry', N'SubCompStockBalanceLocationLANVAFENEnquiry-Enquiry')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'Supplier-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'Supplier-Setup', N'Supplier', N'Setup', N'Supplier-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'SupplierCreditNote-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'SupplierCreditNote-Transaction', N'SupplierCreditNote', N'Transaction', N'SupplierCreditNote-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'SupplierDebitNote-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'SupplierDebitNote-Transaction', N'SupplierDebitNote', N'Transaction', N'SupplierDebitNote-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'SupplierGoodsReceiveNote-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'SupplierGoodsReceiveNote-Transaction', N'SupplierGoodsReceiveNote', N'Transaction', N'SupplierGoodsReceiveNote-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'SupplierGoodsReturnNote-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'SupplierGoodsReturnNote-Transaction', N'SupplierGoodsReturnNote', N'Transaction', N'SupplierGoodsReturnNote-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'SupplierGroup-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'SupplierGroup-Setup', N'SupplierGroup', N'Setup', N'SupplierGroup-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'SupplierInvoice-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'SupplierInvoice-Transaction', N'SupplierInvoice', N'Transaction', N'SupplierInvoice-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'SupplierPurchaseOrder-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'SupplierPurchaseOrder-Transaction', N'SupplierPurchaseOrder', N'Transaction', N'SupplierPurchaseOrder-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'SupplierRefundNote-Transaction') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'SupplierRefundNote-Transaction', N'SupplierRefundNote', N'Transaction', N'SupplierRefundNote-Transaction')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'SupplierUDGroup-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'SupplierUDGroup-Setup', N'SupplierUDGroup', N'Setup', N'SupplierUDGroup-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'TaxCodeListing-Enquiry') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'TaxCodeListing-Enquiry', N'TaxCodeListing', N'Enquiry', N'TaxCodeListing-Enquiry')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'Term-Setup') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'Term-Setup', N'Term', N'Setup', N'Term-Setup')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'VelriNixGetMartMenu') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'VelriNixGetMartMenu', N'VelriNixGetMartMenu', N'Partner', N'VelriNixGetMartMenu')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'VelriNixGetPartnerAccessToken') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'VelriNixGetPartnerAccessToken', N'VelriNixGetPartnerAccessToken', N'Partner', N'VelriNixGetPartnerAccessToken')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'VelriNixPushOrderState') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'VelriNixPushOrderState', N'VelriNixPushOrderState', N'Partner', N'VelriNixPushOrderState')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiModuleD WHERE AcWebApiModuleDID = N'VelriNixSubmitOrder') BEGIN
INSERT INTO AcWebApiModuleD (AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID)
VALUES (N'VelriNixSubmitOrder', N'VelriNixSubmitOrder', N'Partner', N'VelriNixSubmitOrder')
END
GO
IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'AccountDepartment-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'AccountDepartment-Setup.GET', N'AccountDepartment-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'AccountJob-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'AccountJob-Setup.GET', N'AccountJob-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'ALROVIKSalesRecon-Transaction.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'ALROVIKSalesRecon-Transaction.ADD', N'ALROVIKSalesRecon-Transaction', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'ALROVIKSalesRecon-Transaction.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'ALROVIKSalesRecon-Transaction.GET', N'ALROVIKSalesRecon-Transaction', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'BillPaymentMethod-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'BillPaymentMethod-Setup.GET', N'BillPaymentMethod-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'CARHREmployee.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'CARHREmployee.ADD', N'CARHREmployee', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'CARHREmployee.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'CARHREmployee.GET', N'CARHREmployee', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'CARHREmployeeMovement.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'CARHREmployeeMovement.ADD', N'CARHREmployeeMovement', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'CARHREmployeeMovement.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'CARHREmployeeMovement.GET', N'CARHREmployeeMovement', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'Cashier-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'Cashier-Setup.GET', N'Cashier-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'Company-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'Company-Setup.GET', N'Company-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'Contract-Transaction.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'Contract-Transaction.GET', N'Contract-Transaction', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'CurrenciesAsAtDateRate-Enquiry.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'CurrenciesAsAtDateRate-Enquiry.GET', N'CurrenciesAsAtDateRate-Enquiry', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'Customer-Setup.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'Customer-Setup.ADD', N'Customer-Setup', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'Customer-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'Customer-Setup.GET', N'Customer-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'Customer-Setup.UPDATE') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'Customer-Setup.UPDATE', N'Customer-Setup', N'UPDATE')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'CustomerArea-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'CustomerArea-Setup.GET', N'CustomerArea-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'CustomerCashSale-Transaction.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'CustomerCashSale-Transaction.ADD', N'CustomerCashSale-Transaction', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'CustomerCreditNote-Transaction.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'CustomerCreditNote-Transaction.ADD', N'CustomerCreditNote-Transaction', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'CustomerDebitNote-Transaction.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'CustomerDebitNote-Transaction.ADD', N'CustomerDebitNote-Transaction', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'CustomerDeliveryOrder-Transaction.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'CustomerDeliveryOrder-Transaction.ADD', N'CustomerDeliveryOrder-Transaction', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'CustomerGroup-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'CustomerGroup-Setup.GET', N'CustomerGroup-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'CustomerInvoice-Transaction.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'CustomerInvoice-Transaction.ADD', N'CustomerInvoice-Transaction', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'CustomerOutstandingDocumentListing-Enquiry.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'CustomerOutstandingDocumentListing-Enquiry.GET', N'CustomerOutstandingDocumentListing-Enquiry', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'CustomerPurchaseHistory-Enquiry.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'CustomerPurchaseHistory-Enquiry.GET', N'CustomerPurchaseHistory-Enquiry', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'CustomerPurchaseHistoryPOS-Enquiry.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'CustomerPurchaseHistoryPOS-Enquiry.GET', N'CustomerPurchaseHistoryPOS-Enquiry', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'CustomerQuotation-Transaction.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'CustomerQuotation-Transaction.ADD', N'CustomerQuotation-Transaction', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'CustomerQuotation-Transaction.UPDATE') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'CustomerQuotation-Transaction.UPDATE', N'CustomerQuotation-Transaction', N'UPDATE')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'CustomerQuotation.VIEW') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'CustomerQuotation.VIEW', N'CustomerQuotation', N'VIEW')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'CustomerReceipt-Transaction.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'CustomerReceipt-Transaction.ADD', N'CustomerReceipt-Transaction', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'CustomerRefundNote-Transaction.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'CustomerRefundNote-Transaction.ADD', N'CustomerRefundNote-Transaction', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'CustomerSalesOrder-Transaction.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'CustomerSalesOrder-Transaction.ADD', N'CustomerSalesOrder-Transaction', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'CustomerSalesOrder-Transaction.DELETE') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'CustomerSalesOrder-Transaction.DELETE', N'CustomerSalesOrder-Transaction', N'DELETE')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'CustomerSalesOrder-Transaction.UPDATE') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'CustomerSalesOrder-Transaction.UPDATE', N'CustomerSalesOrder-Transaction', N'UPDATE')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'CustomerSalesOrderOutstandingListing-Enquiry.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'CustomerSalesOrderOutstandingListing-Enquiry.GET', N'CustomerSalesOrderOutstandingListing-Enquiry', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'CustomerUDGroup-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'CustomerUDGroup-Setup.GET', N'CustomerUDGroup-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'Hello.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'Hello.GET', N'Hello', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'Invoice-Transaction.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'Invoice-Transaction.GET', N'Invoice-Transaction', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'Invoice-Transaction.VOID') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'Invoice-Transaction.VOID', N'Invoice-Transaction', N'VOID')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'JallaFenGetMenu.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'JallaFenGetMenu.GET', N'JallaFenGetMenu', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'JallaFenPushOrderState.POST') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'JallaFenPushOrderState.POST', N'JallaFenPushOrderState', N'POST')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'JallaFenSubmitOrder.POST') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'JallaFenSubmitOrder.POST', N'JallaFenSubmitOrder', N'POST')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'Location-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'Location-Setup.GET', N'Location-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'MemberEthnic-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'MemberEthnic-Setup.GET', N'MemberEthnic-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'MemberIncome-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'MemberIncome-Setup.GET', N'MemberIncome-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'MemberOccupation-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'MemberOccupation-Setup.GET', N'MemberOccupation-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'MeterReading-Transaction.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'MeterReading-Transaction.ADD', N'MeterReading-Transaction', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'MeterReading-Transaction.EDIT') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'MeterReading-Transaction.EDIT', N'MeterReading-Transaction', N'EDIT')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'MeterReading-Transaction.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'MeterReading-Transaction.GET', N'MeterReading-Transaction', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'POSMenuList-Enquiry.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'POSMenuList-Enquiry.GET', N'POSMenuList-Enquiry', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'POSModifierGroupList-Enquiry.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'POSModifierGroupList-Enquiry.GET', N'POSModifierGroupList-Enquiry', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'POSPaymentType-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'POSPaymentType-Setup.GET', N'POSPaymentType-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'PromotionMemberGroupPlanStockByLocation-Enquiry.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'PromotionMemberGroupPlanStockByLocation-Enquiry.GET', N'PromotionMemberGroupPlanStockByLocation-Enquiry', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'PromotionPlanStockByLocation-Enquiry.GET ') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'PromotionPlanStockByLocation-Enquiry.GET ', N'PromotionPlanStockByLocation-Enquiry', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'PromotionPlanStockByLocationListing-Enquiry.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'PromotionPlanStockByLocationListing-Enquiry.GET', N'PromotionPlanStockByLocationListing-Enquiry', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'RentalInvoice-Transaction.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'RentalInvoice-Transaction.ADD', N'RentalInvoice-Transaction', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'RentalStock-Transaction.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'RentalStock-Transaction.GET', N'RentalStock-Transaction', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'RFIDCyrivelStock.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'RFIDCyrivelStock.GET', N'RFIDCyrivelStock', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'Salesman-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'Salesman-Setup.GET', N'Salesman-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'Stock-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'Stock-Setup.GET', N'Stock-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'StockAdjustment-Transaction.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'StockAdjustment-Transaction.ADD', N'StockAdjustment-Transaction', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'StockAdjustmentRFID-Transaction.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'StockAdjustmentRFID-Transaction.ADD', N'StockAdjustmentRFID-Transaction', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'StockAdjustmentType-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'StockAdjustmentType-Setup.GET', N'StockAdjustmentType-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'StockBrand-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'StockBrand-Setup.GET', N'StockBrand-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'StockCategory-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'StockCategory-Setup.GET', N'StockCategory-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'StockColor-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'StockColor-Setup.GET', N'StockColor-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'StockGroup-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'StockGroup-Setup.GET', N'StockGroup-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'StockIssue-Transaction.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'StockIssue-Transaction.ADD', N'StockIssue-Transaction', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'StockIssueType-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'StockIssueType-Setup.GET', N'StockIssueType-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'StockPriceBookList-Enquiry.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'StockPriceBookList-Enquiry.GET', N'StockPriceBookList-Enquiry', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'StockReceive-Transaction.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'StockReceive-Transaction.ADD', N'StockReceive-Transaction', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'StockReceiveType-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'StockReceiveType-Setup.GET', N'StockReceiveType-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'StockSize-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'StockSize-Setup.GET', N'StockSize-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'StocksWithLocationBalances-Enquiry.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'StocksWithLocationBalances-Enquiry.GET', N'StocksWithLocationBalances-Enquiry', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'StockTake-Transaction.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'StockTake-Transaction.ADD', N'StockTake-Transaction', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'StockTransfer-Transaction.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'StockTransfer-Transaction.ADD', N'StockTransfer-Transaction', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'StockTransit-Transaction.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'StockTransit-Transaction.ADD', N'StockTransit-Transaction', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'StockWriteOff-Transaction.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'StockWriteOff-Transaction.ADD', N'StockWriteOff-Transaction', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'StockWriteOffType-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'StockWriteOffType-Setup.GET', N'StockWriteOffType-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'SubCompStockBalanceLocationEnquiry-Enquiry.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'SubCompStockBalanceLocationEnquiry-Enquiry.GET', N'SubCompStockBalanceLocationEnquiry-Enquiry', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'SubCompStockBalanceLocationLANVAFENEnquiry-Enquiry.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'SubCompStockBalanceLocationLANVAFENEnquiry-Enquiry.GET', N'SubCompStockBalanceLocationLANVAFENEnquiry-Enquiry', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'Supplier-Setup.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'Supplier-Setup.ADD', N'Supplier-Setup', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'Supplier-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'Supplier-Setup.GET', N'Supplier-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'SupplierCreditNote-Transaction.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'SupplierCreditNote-Transaction.ADD', N'SupplierCreditNote-Transaction', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'SupplierCreditNote-Transaction.VIEW') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'SupplierCreditNote-Transaction.VIEW', N'SupplierCreditNote-Transaction', N'VIEW')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'SupplierDebitNote-Transaction.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'SupplierDebitNote-Transaction.ADD', N'SupplierDebitNote-Transaction', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'SupplierGoodsReceiveNote-Transaction.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'SupplierGoodsReceiveNote-Transaction.ADD', N'SupplierGoodsReceiveNote-Transaction', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'SupplierGoodsReturnNote-Transaction.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'SupplierGoodsReturnNote-Transaction.ADD', N'SupplierGoodsReturnNote-Transaction', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'SupplierGroup-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'SupplierGroup-Setup.GET', N'SupplierGroup-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'SupplierInvoice-Transaction.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'SupplierInvoice-Transaction.ADD', N'SupplierInvoice-Transaction', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'SupplierPurchaseOrder-Transaction.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'SupplierPurchaseOrder-Transaction.ADD', N'SupplierPurchaseOrder-Transaction', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'SupplierPurchaseOrder-Transaction.UPDATE') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'SupplierPurchaseOrder-Transaction.UPDATE', N'SupplierPurchaseOrder-Transaction', N'UPDATE')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'SupplierRefundNote-Transaction.ADD') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'SupplierRefundNote-Transaction.ADD', N'SupplierRefundNote-Transaction', N'ADD')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'SupplierUDGroup-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'SupplierUDGroup-Setup.GET', N'SupplierUDGroup-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'TaxCodeListing-Enquiry.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'TaxCodeListing-Enquiry.GET', N'TaxCodeListing-Enquiry', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'Term-Setup.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'Term-Setup.GET', N'Term-Setup', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'VelriNixGetMartMenu.GET') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'VelriNixGetMartMenu.GET', N'VelriNixGetMartMenu', N'GET')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'VelriNixGetPartnerAccessToken.POST') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'VelriNixGetPartnerAccessToken.POST', N'VelriNixGetPartnerAccessToken', N'POST')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'VelriNixPushOrderState.PUT') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'VelriNixPushOrderState.PUT', N'VelriNixPushOrderState', N'PUT')
END

IF NOT EXISTS (SELECT 1 FROM AcWebApiObjectSecurityAs WHERE AcWebApiObjectSecurityID = N'VelriNixSubmitOrder.POST') BEGIN
INSERT INTO AcWebApiObjectSecurityAs (AcWebApiObjectSecurityID, AcWebApiObjectID, AcWebApiObjectSecurityDesc)
VALUES (N'VelriNixSubmitOrder.POST', N'VelriNixSubmitOrder', N'POST')
END
GO
UPDATE AcSystemWebAPI SET SystemVersion = N'2026.2', SystemBuildNumber = N'0001', EditDate = GETDATE() WHERE AcSystemID = N'GalsaRoWebAPI'
