/*
 * Returns a page of tax codes of the request's TaxType, optionally narrowed to one AcTaxID, to
 * authenticated callers with the TaxCodeListing-Enquiry.GET permission. Rows are loaded, filtered
 * and sliced to the page in memory. Each row on the page is copied into a Tax together with its
 * AcTaxEffectiveAs rows, which a separate query fetches for each tax.
 */
using ServiceStack;
using ServiceStack.Configuration;
using ServiceStack.OrmLite;
using ServiceStack.Text;

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class TaxesService : Service
    {
        /// <summary>
        /// Default page size of 20; Get replaces it with RecordsPerPage when the request supplies
        /// one.
        /// </summary>
        int PageCount = 20;
  
        [RequiredPermission("TaxCodeListing-Enquiry.GET")]
        public TaxesResponse Get(Taxes request)
        {                     

            PageCount = request.RecordsPerPage.GetValueOrDefault(PageCount);

            int totalRecords = 0;
            int TotalRecordsInPage = 0;

            var AcTaxID = "";
          

            if (request.AcTaxID != null){ AcTaxID = request.AcTaxID; }

            List<AcTax> recordListMaster = new List<AcTax>();
            List<AcTax> recordList = new List<AcTax>();

            // Raises the command timeout on Db to 120 seconds for the queries that follow.
            Db.SetCommandTimeout(120);
            // A null or empty AcTaxID lists every tax of the requested type.
            if (String.IsNullOrEmpty(AcTaxID))
            {
                recordList = Db.Select<AcTax>().Where(o => o.TaxType == request.TaxType).ToList();
            }
            else
            {
                recordList = Db.Select<AcTax>().Where(o => o.AcTaxID == request.AcTaxID && o.TaxType == request.TaxType).ToList();
            }

            // Page defaults to 1; Page 2 at 20 per page skips 20 rows. An empty page still returns
            // an empty TaxList with TotalRecords set.
            recordListMaster.AddRange(recordList.Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount)
                    .Take(PageCount).ToList());
            totalRecords = recordList.Count;
            TotalRecordsInPage = recordListMaster.Count;

            List<Tax> TaxListMaster = new List<Tax>();
            Tax rowdata;

            foreach (AcTax taxRow in recordListMaster)
            {
                rowdata = new Tax();

                // Only the fields copied below reach the response; any other AcTax field stays at
                // its default.
                AcTax procInfo = new AcTax();
                procInfo.AcTaxID = taxRow.AcTaxID;
                procInfo.AcTaxDesc = taxRow.AcTaxDesc;
                procInfo.TaxOption = taxRow.TaxOption;
                procInfo.TaxPercent = taxRow.TaxPercent;
                procInfo.TaxRemark = taxRow.TaxRemark;
                procInfo.IsActive = taxRow.IsActive;
                procInfo.TaxType = taxRow.TaxType;
                procInfo.AcSystemTaxID = taxRow.AcSystemTaxID;

                rowdata.TaxMaster = procInfo;

                List<AcTaxEffectiveAs> TaxEffectiveAsList = new List<AcTaxEffectiveAs>();
                // Runs one query per tax on the page, so a full page of 20 issues 20 extra
                // queries.
                TaxEffectiveAsList = Db.Select<AcTaxEffectiveAs>().Where(o => o.AcTaxID == taxRow.AcTaxID).ToList();
                rowdata.TaxEffectiveAs = TaxEffectiveAsList;
                

                TaxListMaster.Add(rowdata);
            }
            return new TaxesResponse { TaxList = TaxListMaster, TotalRecords = totalRecords, TotalRecordsInPage = TotalRecordsInPage };
        }


    }
}
