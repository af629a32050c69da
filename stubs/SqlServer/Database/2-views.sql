-- Stand-in for the accounting database (SQL Server) views, as SQLite views over the stand-in's tables.

CREATE VIEW Acvw_AcStockCompany AS
SELECT s.*,
  IFNULL((SELECT SUM(b.BalanceQuantity) FROM AcStockBalanceLocation b WHERE b.AcCompanyID = s.AcCompanyID AND b.AcStockID = s.AcStockID AND b.AcStockUOMID = s.AcStockUOMID), 0) AS StockBalanceQuantity,
  (SELECT x.AcStockBrandDesc FROM AcStockBrand x WHERE x.AcStockBrandID = s.AcStockBrandID) AS AcStockBrandDesc,
  (SELECT x.AcStockGroupDesc FROM AcStockGroup x WHERE x.AcStockGroupID = s.AcStockGroupID) AS AcStockGroupDesc,
  (SELECT x.AcStockCategoryDesc FROM AcStockCategory x WHERE x.AcStockCategoryID = s.AcStockCategoryID) AS AcStockCategoryDesc,
  (SELECT x.AcStockColorDesc FROM AcStockColor x WHERE x.AcStockColorID = s.AcStockColorID) AS AcStockColorDesc,
  (SELECT x.AcStockSizeDesc FROM AcStockSize x WHERE x.AcStockSizeID = s.AcStockSizeID) AS AcStockSizeDesc
FROM AcStockCompany s;

CREATE VIEW Acvw_api70010LocationStockBalance AS
SELECT s.AcStockID, s.AcStockUOMID, s.StockDescription1, s.StockDescription2, s.StockBarcode, s.StockArticleNo,
  s.StockPrice1, s.StockPrice2, s.StockPrice3, s.StockPrice4, s.StockPrice5,
  s.AcStockBrandID, s.AcStockGroupID, s.AcStockCategoryID, s.AcStockColorID, s.AcStockSizeID,
  s.AcStockUDGroup1ID, s.AcStockUDGroup2ID, s.AcStockUDGroup3ID,
  s.AcStockBrandDesc, s.AcStockGroupDesc, s.AcStockCategoryDesc, s.AcStockColorDesc, s.AcStockSizeDesc,
  s.AcStockUDGroup1Desc, s.AcStockUDGroup2Desc, s.AcStockUDGroup3Desc, s.EditDate,
  s.StockBalanceQuantity AS StockBalanceQuantityCompany,
  l.AcLocationID, l.AcLocationDesc,
  IFNULL((SELECT SUM(b.BalanceQuantity) FROM AcStockBalanceLocation b WHERE b.AcCompanyID = s.AcCompanyID AND b.AcStockID = s.AcStockID AND b.AcStockUOMID = s.AcStockUOMID AND b.AcLocationID = l.AcLocationID), 0) AS StockBalanceQuantityLocation
FROM Acvw_AcStockCompany s JOIN AcLocation l ON l.AcCompanyID = s.AcCompanyID;

CREATE VIEW Acvw_AcCusDebitNoteM AS SELECT * FROM AcCusDebitNoteM;

CREATE VIEW Acvw_AcCusRefundNoteM AS SELECT * FROM AcCusRefundNoteM;

CREATE VIEW Acvw_AcSupRefundNoteM AS SELECT * FROM AcSupRefundNoteM;

CREATE VIEW Acvw_AcStockTransitM AS SELECT * FROM AcStockTransitM;

CREATE VIEW Acvw_apiAcCSMPayment AS
SELECT p.DocumentNo, p.ItemNo, p.AcPaymentCode, p.Amount, p.CardNo, p.ApprovalCode, p.BankName, p.CardName, p.EwalletPaymentType,
  IFNULL(p.PaymentType, (SELECT a.PaymentType FROM AcPayment a WHERE a.AcPaymentCode = p.AcPaymentCode)) AS PaymentType
FROM AcCSMPayment p;

-- Matching state of a purchase order: the quantity of its lines taken over by active goods receive note and invoice lines.
CREATE VIEW AcSupPurchaseOrderMatchH AS
SELECT m.AcSupPurchaseOrderMID AS DocumentNo, 'Purchase Order' AS DocumentType,
  IFNULL((SELECT SUM(d.ItemQuantity) FROM (SELECT ItemQuantity, MatchType, MatchDocumentNo, MatchIsActive FROM AcSupGoodsReceiveNoteD
    UNION ALL SELECT ItemQuantity, MatchType, MatchDocumentNo, MatchIsActive FROM AcSupInvoiceD) d
    WHERE d.MatchType = 'Purchase Order' AND d.MatchDocumentNo = m.AcSupPurchaseOrderMID AND IFNULL(d.MatchIsActive, 'Y') = 'Y'), 0) AS TotalMatchQuantity
FROM AcSupPurchaseOrderM m;

CREATE VIEW vw_AcSupplierPurchaseOrderSimple_GST_SGP AS SELECT * FROM AcSupPurchaseOrderM;

-- Tables the code queries under a POCO's own name: views over the document tables.
CREATE VIEW AcCusInvoiceDSimple AS SELECT * FROM AcCusInvoiceD;

CREATE VIEW AcCusSalesOrderMSimple AS SELECT * FROM AcCusSalesOrderM;

CREATE VIEW AcSupPurchaseOrderMSimple AS SELECT * FROM AcSupPurchaseOrderM;
CREATE VIEW View_AcCustomer AS SELECT * FROM AcCustomer;
