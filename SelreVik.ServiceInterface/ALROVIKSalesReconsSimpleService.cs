/*
 * Reads and creates sales reconciliation header records through OrmLite, with each method gated by
 * authentication and a named permission. Get returns either the rows matching one ID or a
 * database-side page of 20 rows, and wraps each row in a simple document that holds only its
 * header. Post copies the posted header onto a new entity with a server-made key and audit fields,
 * saves it, and then reads it back by that key so the reply shows the stored row.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class ALROVIKSalesReconsSimpleService : Service
    {
        private const int PageCount = 20;

        [RequiredPermission("ALROVIKSalesRecon-Transaction.GET")]
        public ALROVIKSalesReconsSimpleResponse Get(ALROVIKSalesReconsSimple request)
        {
            // With no ID, the database pages the rows in descending order of the string ID; Page
            // defaults to 1, so page 3 skips 40 rows and takes 20. With an ID, every matching row
            // is returned and Page is ignored.
            List<AcALROVIKSalesRecon> recs = request.AcALROVIKSalesReconID.IsNullOrEmpty() ?
                Db.Select(Db.From<AcALROVIKSalesRecon>().OrderByDescending(o => (o.AcALROVIKSalesReconID) ).Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount)) :
                Db.Select<AcALROVIKSalesRecon>(x => x.AcALROVIKSalesReconID == request.AcALROVIKSalesReconID);

                // No rows gives a response whose list is left unset rather than an empty list.
                if (recs.Count == 0)
                return new ALROVIKSalesReconsSimpleResponse();
            List<ALROVIKSalesReconSimple> documents = recs.ConvertAll(o => new ALROVIKSalesReconSimple
            {
                DocumentHeader = o
            });

            return new ALROVIKSalesReconsSimpleResponse
            {
                ALROVIKSalesRecons = documents,
            };
        }

        [RequiredPermission("ALROVIKSalesRecon-Transaction.ADD")]
        public object Post(CreateALROVIKSalesReconSimple request)
        {
            Db.SetCommandTimeout(600); //set to 10 minutes all command related to this document
            // ConvertTo maps the posted header onto the entity by property name, and doc then
            // serves only as the source of values.
            AcALROVIKSalesRecon doc = request.ALROVIKSalesRecon.DocumentHeader.ConvertTo<AcALROVIKSalesRecon>();

            var recHeader = new AcALROVIKSalesRecon();
            String userId = "WEB API";

            // update header
            if (string.IsNullOrEmpty(doc.HasResponse))
            {
                // An absent or empty HasResponse is stored as "Y".
                doc.HasResponse = "Y";
            }

            // The key is always a new GUID and any ID in the request is ignored, so each Post
            // inserts a new row.
            recHeader.AcALROVIKSalesReconID = System.Guid.NewGuid().ToString();
            recHeader.AcLocationID = doc.AcLocationID;
            recHeader.DocumentDate = doc.DocumentDate;
            recHeader.ALROVIK_SalesCapture = doc.ALROVIK_SalesCapture;
            recHeader.ALROVIK_C1TransCnt = doc.ALROVIK_C1TransCnt;
            recHeader.ALROVIK_C1TotalQty = doc.ALROVIK_C1TotalQty;
            recHeader.ALROVIK_C1TotalAmt = doc.ALROVIK_C1TotalAmt;
            recHeader.ALROVIK_C1TotalAmt = doc.ALROVIK_C1TotalAmt;
            recHeader.ALROVIK_C2TransCnt = doc.ALROVIK_C2TransCnt;
            recHeader.ALROVIK_C2TotalQty = doc.ALROVIK_C2TotalQty;
            recHeader.ALROVIK_C2TotalAmt = doc.ALROVIK_C2TotalAmt;
            recHeader.ALROVIK_C3TransCnt = doc.ALROVIK_C3TransCnt;
            recHeader.ALROVIK_C3TotalQty = doc.ALROVIK_C3TotalQty;
            recHeader.ALROVIK_C3TotalAmt = doc.ALROVIK_C3TotalAmt;

            recHeader.RequestBy = doc.RequestBy;
            recHeader.RequestDate = doc.RequestDate;
            recHeader.RequestDateTime = doc.RequestDateTime;
            recHeader.HasResponse = doc.HasResponse;
            recHeader.ResponseDate = doc.ResponseDate;
            recHeader.ResponseDateTime = doc.ResponseDateTime;

            // Audit fields use the fixed user "WEB API" and the server's local time, and Stamp
            // starts at 0 for a new row.
            recHeader.CreateBy = userId;
            recHeader.CreateDate = System.DateTime.Now;
            recHeader.EditBy = userId;
            recHeader.EditDate = System.DateTime.Now;
            recHeader.Stamp = 0;

            Db.Save(recHeader);

            // response
            AcALROVIKSalesRecon resultHeader = Db.Single<AcALROVIKSalesRecon>(x => x.AcALROVIKSalesReconID == recHeader.AcALROVIKSalesReconID);

            ALROVIKSalesReconSimple result = new ALROVIKSalesReconSimple();
            result.DocumentHeader = resultHeader;


            return new CreateALROVIKSalesReconSimpleResponse
            {
                ALROVIKSalesRecon = result
            };
        }
    }
}
