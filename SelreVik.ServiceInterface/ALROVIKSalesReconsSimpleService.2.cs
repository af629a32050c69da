/*
 * Reads and creates sales reconciliation headers through the ServiceStack database connection. Get
 * either looks up one header by ID or returns a page of up to 20 headers in descending ID order,
 * wrapping each in a simple DTO that carries only the header. Post copies the posted header onto a
 * fresh record with a new GUID and server-set audit fields, saves it, then reads it back so the
 * response holds the stored row. Both operations need an authenticated caller plus their own
 * permission string.
 */
using System;
using System.Linq;
using ServiceStack;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;
using SmartAccLibrary;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class ALROVIKSalesReconsSimpleService : Service
    {
        /// <summary>
        /// Fixed page size for the unfiltered Get; callers cannot change it.
        /// </summary>
        private const int PageCount = 20;

        [RequiredPermission("ALROVIKSalesRecon-Transaction.GET")]
        public ALROVIKSalesReconsSimpleResponse Get(ALROVIKSalesReconsSimple request)
        {

            // Without an ID, every row is loaded sorted and the page is cut in memory: page 3
            // skips (3-1)*20 = 40 rows and takes the next 20, and a missing page counts as 1. With
            // an ID, paging is ignored and the match is returned as is.
            var alrovikSalesReconHeader = request.AcALROVIKSalesReconID.IsNullOrEmpty() ?
                Db.Select(Db.From<AcALROVIKSalesRecon>().OrderByDescending(o => o.AcALROVIKSalesReconID)).Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount).ToList() :
                Db.Select<AcALROVIKSalesRecon>(x => x.AcALROVIKSalesReconID == request.AcALROVIKSalesReconID);

            // No rows, including a page past the end, yields a response whose list is left unset.
            if (alrovikSalesReconHeader.Count == 0)
            {
                return new ALROVIKSalesReconsSimpleResponse();
            }

            // Only DocumentHeader is filled on each wrapper.
            var alrovikSalesRecons = alrovikSalesReconHeader.ConvertAll(o =>
                new ALROVIKSalesReconSimple
                {
                    DocumentHeader = o,

                });
            

            return new ALROVIKSalesReconsSimpleResponse
            {                        
                ALROVIKSalesRecons = alrovikSalesRecons

            };
        }

        [RequiredPermission("ALROVIKSalesRecon-Transaction.ADD")]
        public object Post(CreateALROVIKSalesReconSimple request)
        {
            // Extend the command timeout

            Db.SetCommandTimeout(600);

            // The posted header is mapped to the entity type so its fields can be read below; this
            // converted object is never saved itself.
            var transferStocksSimple = request.ALROVIKSalesRecon.DocumentHeader.ConvertTo<AcALROVIKSalesRecon>();



            // The saved record is built field by field, so any ID or audit values sent by the
            // client are dropped, and a blank HasResponse has already been set to "Y".
            var recHeader = new AcALROVIKSalesRecon();

            // Setting Audit Fields

            var ApplicationUser = "WEB API";

            // ================ SETTING HEADER ==================== //            

            if (string.IsNullOrEmpty(transferStocksSimple.HasResponse)) transferStocksSimple.HasResponse = "Y";
            // A fresh GUID string becomes the primary key on every Post.
            recHeader.AcALROVIKSalesReconID = Guid.NewGuid().ToString();
            recHeader.AcLocationID = transferStocksSimple.AcLocationID;
            recHeader.DocumentDate = transferStocksSimple.DocumentDate;
            recHeader.ALROVIK_SalesCapture = transferStocksSimple.ALROVIK_SalesCapture;
            recHeader.ALROVIK_C1TransCnt = transferStocksSimple.ALROVIK_C1TransCnt;
            recHeader.ALROVIK_C1TotalQty = transferStocksSimple.ALROVIK_C1TotalQty;
            recHeader.ALROVIK_C1TotalAmt = transferStocksSimple.ALROVIK_C1TotalAmt;
            recHeader.ALROVIK_C1TotalAmt = transferStocksSimple.ALROVIK_C1TotalAmt;
            recHeader.ALROVIK_C2TransCnt = transferStocksSimple.ALROVIK_C2TransCnt;
            recHeader.ALROVIK_C2TotalQty = transferStocksSimple.ALROVIK_C2TotalQty;
            recHeader.ALROVIK_C2TotalAmt = transferStocksSimple.ALROVIK_C2TotalAmt;
            recHeader.ALROVIK_C3TransCnt = transferStocksSimple.ALROVIK_C3TransCnt;
            recHeader.ALROVIK_C3TotalQty = transferStocksSimple.ALROVIK_C3TotalQty;
            recHeader.ALROVIK_C3TotalAmt = transferStocksSimple.ALROVIK_C3TotalAmt;            
            recHeader.RequestBy = transferStocksSimple.RequestBy;
            recHeader.RequestDate = transferStocksSimple.RequestDate;
            recHeader.RequestDateTime = transferStocksSimple.RequestDateTime;
            recHeader.HasResponse = transferStocksSimple.HasResponse;
            recHeader.ResponseDate = transferStocksSimple.ResponseDate;
            recHeader.ResponseDateTime = transferStocksSimple.ResponseDateTime;
            // Audit fields use a fixed user label and local server time, and Stamp starts at 0.
            recHeader.CreateBy = ApplicationUser;
            recHeader.CreateDate = DateTime.Now;
            recHeader.EditBy = ApplicationUser;
            recHeader.EditDate = DateTime.Now;
            recHeader.Stamp = 0;            

            Db.Save(recHeader);
           
            var newHeader = new ALROVIKSalesReconSimple();
            
            // Reading the row back returns what the database actually stored.
            newHeader.DocumentHeader = Db.Single<AcALROVIKSalesRecon>(x => x.AcALROVIKSalesReconID == recHeader.AcALROVIKSalesReconID);            

            return new CreateALROVIKSalesReconSimpleResponse
            {
                ALROVIKSalesRecon = newHeader
            };

        }

    }
}
