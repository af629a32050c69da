/*
 * Creates a customer invoice for signed-in callers who hold the ADD permission. Post maps the
 * request's header and lines onto row types, then saves the header and each line and runs the
 * pfPostCusInvoice stored procedure inside one transaction. After that it reads the stored invoice
 * back and returns it. If a save or the procedure throws before Commit, the transaction is
 * disposed without being committed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    using SelreVik.ServiceModel.Types.CustomerInvoice;
    [Authenticate]
    public class CustomerInvoicesService : Service
    {
        private const int PageCount = 20;

        #region --Post--
        [RequiredPermission("CustomerInvoice-Transaction.ADD")]
        public object Post(CreateCustomerInvoice request)
        {
            // ConvertTo copies values across by matching property names into the stored row type.
            AcCusInvoiceM docHeader = request.CustomerInvoice.DocumentHeader.ConvertTo<AcCusInvoiceM>();
            List<AcCusInvoiceD> docDetailList = request.CustomerInvoice.DocumentDetails.ConvertTo<List<AcCusInvoiceD>>();

            // The header is stored first, because its AcCusInvoiceMID is passed to the posting
            // procedure and used to read back the lines.
            using (var trans = Db.OpenTransaction())
            {
            Db.Save(docHeader);

            // Lines are saved one at a time, in the order they arrived in the request.
            foreach (AcCusInvoiceD d in docDetailList)
            {
                Db.Save(d);
            }

            var command = Db.CreateCommand();
            // Binds the command to the open transaction, so the procedure's work is committed or
            // abandoned together with the saves.
            command.Transaction = trans.ToDbTransaction();
            command.CommandText = "pfPostCusInvoice";
            command.CommandType = System.Data.CommandType.StoredProcedure;                
            command.Parameters.Add(Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID));
            // Posting runs only after the header and every line are saved.
            command.ExecNonQuery();
            // Nothing is committed unless every save and the procedure call succeed.
            trans.Commit();
            }

            CustomerInvoice newDoc = new CustomerInvoice();
            // Reading back after posting returns what the database holds once the procedure has
            // run; lines come in ItemDisplaySeq order.
            newDoc.DocumentHeader = Db.Single<AcCusInvoiceM>(x => x.AcCusInvoiceMID == docHeader.AcCusInvoiceMID);
            // Reads the lines after the commit, so the response shows any changes the procedure
            // made.
            newDoc.DocumentDetails = Db.Select<AcCusInvoiceD>(o => o.AcCusInvoiceMID == docHeader.AcCusInvoiceMID).OrderBy(p => p.ItemDisplaySeq).ToList();

            return new CreateCustomerInvoiceResponse()
            {
                CustomerInvoice = newDoc.ConvertTo<CustomerInvoice>()
            };

         }

        #endregion
    }
}
