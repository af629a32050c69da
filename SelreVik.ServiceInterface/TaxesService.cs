/*
 * Lists tax codes of one tax type, optionally narrowed to one tax ID, for authenticated callers
 * with the enquiry permission, and pages the result in memory. Each row on the returned page is
 * copied into a fresh AcTax and paired with its effective-as rows, which are fetched by a separate
 * query per row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using ServiceStack.Text;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;
using System.Text;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class TaxesService : Service
    {
        private int PageCount = 20;

        [RequiredPermission("TaxCodeListing-Enquiry.GET")]
        public TaxesResponse Get(Taxes request)
        {
            PageCount = request.RecordsPerPage ?? PageCount;
            int total = 0;
            int countFiltered = 0;

            string acTaxID = "";
            if (request.AcTaxID != null)
            {
                acTaxID = request.AcTaxID;
            }

            // The tax type falls back to SVT when the request leaves it null.
            string taxType = "SVT";
            if (request.TaxType != null)
            {
                taxType = request.TaxType;
            }


            List<AcTax> acTax = new List<AcTax>();
            List<AcTax> taxes = new List<AcTax>();

            // Commands on this connection get 120 seconds; each Select below loads every row
            // before the LINQ filter runs.
            Db.SetCommandTimeout(120);

            if (String.IsNullOrEmpty(acTaxID))
            {
                taxes = Db.Select<AcTax>().Where(o => o.TaxType == taxType).ToList();
            }
            else
            {
                taxes = Db.Select<AcTax>().Where(o => o.AcTaxID == request.AcTaxID && o.TaxType == taxType).ToList();
            }

            // Rows keep the order the select returned them in, and page 2 at 20 per page takes
            // rows 21 to 40. total counts every matching row, while countFiltered counts only this
            // page.
            acTax.AddRange(taxes.Skip(((request.Page ?? 1) - 1) * PageCount).Take(PageCount).ToList());

            total = taxes.Count;
            countFiltered = acTax.Count;

            List<Tax> tax = new List<Tax>();

            foreach (var taxRow in acTax)
            {

                Tax tRow = new Tax();
                AcTax taxRec = new AcTax();
                taxRec.AcTaxID = taxRow.AcTaxID;
                taxRec.AcTaxDesc = taxRow.AcTaxDesc;
                taxRec.TaxOption = taxRow.TaxOption;
                taxRec.TaxPercent = taxRow.TaxPercent;
                taxRec.TaxRemark = taxRow.TaxRemark;
                taxRec.IsActive = taxRow.IsActive;
                taxRec.TaxType = taxRow.TaxType;
                taxRec.AcSystemTaxID = taxRow.AcSystemTaxID;
                tRow.TaxMaster = taxRec;

                // This is one extra query per tax row on the page, so a full page of 20 issues 20
                // more selects.
                List<AcTaxEffectiveAs> effectiveAs = Db.Select<AcTaxEffectiveAs>().Where(o => o.AcTaxID == taxRow.AcTaxID).ToList();
                tRow.TaxEffectiveAs = effectiveAs;

                tax.Add(tRow);
            }

            TaxesResponse resp = new TaxesResponse
            {
                TaxList = tax,
                TotalRecords = total,
                TotalRecordsInPage = countFiltered
            };

            return resp;
        }

    }
}
