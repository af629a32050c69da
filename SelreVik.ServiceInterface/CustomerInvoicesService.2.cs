/*
 * Creates a customer invoice by saving the request's header and detail lines and then running the
 * posting stored procedure with the header's document number. All of this happens in one
 * transaction, so the rows and the posting commit together. The posted header and lines are then
 * read back and returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;


namespace SelreVik.ServiceInterface
{
    public class CustomerInvoicesService : Service
    {
        private const int PageCount = 20;

        public object Post(CreateCustomerInvoice request)
        {
            var docHeader = request.CustomerInvoice.DocumentHeader.ConvertTo<AcCusInvoiceM>();
            var docDetails = request.CustomerInvoice.DocumentDetails.ConvertTo<List<AcCusInvoiceD>>();

            using (var trans = Db.OpenTransaction())
            {
            Db.Save(docHeader, references: false);


            foreach (var custInvcDtl in docDetails)
            {
                Db.Save(custInvcDtl, references: false);
            }


            //Call Post Customer Invoice stored procedure to post customer invoice
            var cmd = Db.CreateCommand();
            // Attaching the transaction puts the procedure in the same unit of work as the saved
            // rows, and it runs only after every row has been saved.
            cmd.Transaction = trans.ToDbTransaction();
            cmd.CommandText = "pfPostCusInvoice";
            cmd.CommandType = CommandType.StoredProcedure;

            var param = Db.CreateParam("DocumentNumber", docHeader.AcCusInvoiceMID);
            cmd.Parameters.Add(param as System.Data.IDbDataParameter);
            cmd.ExecNonQuery();
            trans.Commit();
            }


            var customerInvoice = new CustomerInvoice();
            customerInvoice.DocumentHeader = Db.Single<AcCusInvoiceM>(x => x.AcCusInvoiceMID == docHeader.AcCusInvoiceMID);
            // All detail rows are fetched, then filtered to this invoice and ordered by
            // ItemDisplaySeq in memory.
            customerInvoice.DocumentDetails = Db.Select<AcCusInvoiceD>()
                .Where(o => o.AcCusInvoiceMID == docHeader.AcCusInvoiceMID)
                .OrderBy(p => p.ItemDisplaySeq).ToList();

            
            return new CreateCustomerInvoiceResponse {
                CustomerInvoice = customerInvoice.ConvertTo<CustomerInvoice>()
            };
        }
    }
}
