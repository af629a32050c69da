/*
 * Answers authenticated, permission-checked GET requests for supplier, supplier user-defined
 * group, tax and term lists. Each service reads rows through OrmLite's Db connection and wraps
 * them in a response object. Supplier and group lookups choose between a single-ID filter and a
 * full ordered list, then cut a page with Skip/Take. The tax lookup also attaches each tax's
 * effective-as rows, and terms come back whole. Page size comes from a per-class field, which the
 * group and tax services replace with the request's RecordsPerPage before paging.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Model;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;
using System.Net.Mail;
using SmartAccLibrary;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class SuppliersSimpleService : Service
    {
        /// <summary>
        /// Fixed page size for the unfiltered branch only; the EditDate and AcSupplierID branches
        /// return every matching row.
        /// </summary>
        private const int PageCount = 20;

        [RequiredPermission("Supplier-Setup.GET")]
        public SuppliersSimpleResponse Get(SuppliersSimple request)
        {
            List<AcSupplierSimple> suppliers = null;
            // Branch order sets precedence: an EditDate wins over AcSupplierID, and paging applies
            // only when neither is given. This branch returns every supplier edited on or after
            // that moment, sorted by name.
            if(request.EditDate.HasValue)
            {
                suppliers = Db.Select<AcSupplierSimple>()
                                    .Where(o => o.EditDate >= request.EditDate)
                                    .OrderBy(p => p.AcSupplierName)
                                    .ToList();
            }

            else if (request.AcSupplierID != null)
            {
                suppliers = Db.Select<AcSupplierSimple>()
                            .Where(o => o.AcSupplierID == request.AcSupplierID)
                            .OrderBy(p => p.AcSupplierID)
                            .ToList();
            }
            else
            {
                // Page is 1-based and defaults to 1, so page 3 skips (3-1)*20 = 40 suppliers and
                // takes the next 20. Page 0 or below gives a negative skip, which Skip treats as
                // zero, so it returns the first page.
                suppliers = Db.Select<AcSupplierSimple>()
                            .OrderBy(p => p.AcSupplierName)
                            .Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount)
                            .Take(PageCount).ToList();
            }

            // An empty result yields a response with Suppliers left unassigned rather than set to
            // an empty list.
            if (suppliers.Count == 0)
                return new SuppliersSimpleResponse();

            return new SuppliersSimpleResponse() { Suppliers = suppliers };
        }
    }

    [Authenticate]
    public class SupplierUDGroupsService : Service
    {
        /// <summary>
        /// Starts at 20 and is overwritten by each Get call when the request carries
        /// RecordsPerPage.
        /// </summary>
        int RecordPerPage = 20;
        [RequiredPermission("SupplierUDGroup-Setup.GET")]
        public SupplierUDGroupsResponse Get(SupplierUDGroups request)
        {
            RecordPerPage = request.RecordsPerPage.GetValueOrDefault(RecordPerPage);
            int iTotalRecords = 0;
            int iRecordInPage = 0;

            List<AcSupUDGroup> udGroupList = new List<AcSupUDGroup>();
            List<AcSupUDGroup> udGroupListFinal = new List<AcSupUDGroup>();
            if (request.AcSupUDGroupID != null)
            {
                udGroupListFinal = Db.Select<AcSupUDGroup>().Where(o => o.AcSupUDGroupID == request.AcSupUDGroupID).ToList();
            }
            else
            {
                // The whole ordered list is kept so its full count can be reported; paging is then
                // done in memory below.
                udGroupListFinal = Db.Select<AcSupUDGroup>().OrderBy(p => p.AcSupUDGroupDesc).ToList();
            }

            if (udGroupListFinal.Count > 0)
            {
                // Example: with 45 groups, 20 per page and page 3, this skips 40 and takes 5, so
                // TotalRecords is 45 and TotalRecordsInPage is 5.
                udGroupList.AddRange(udGroupListFinal.Skip((request.Page.GetValueOrDefault(1) - 1) * RecordPerPage).Take(RecordPerPage).ToList());
                iTotalRecords = udGroupListFinal.Count;
                iRecordInPage = udGroupList.Count;
            }

            // A page past the end (page 4 in the example above) returns an empty response, so the
            // totals are not reported either.
            if (udGroupList.Count == 0)
                return new SupplierUDGroupsResponse();

            return new SupplierUDGroupsResponse() {
                SupplierUDGroups = udGroupList,
                TotalRecords = iTotalRecords,
                TotalRecordsInPage = iRecordInPage};
        }
    }

    [Authenticate]
    public class TaxesService : Service
    {
        private int PageCount = 20;
        [RequiredPermission("TaxCodeListing-Enquiry.GET")]
        public TaxesResponse Get(Taxes request)
        {
            // PageCount keeps 20 unless the request overrides it; Page defaults to 1 below.
            PageCount = request.RecordsPerPage.GetValueOrDefault(PageCount);
            int iTotalRecords = 0;
            int iRecordInPage = 0;

            string strAcTaxID="";
            if(request.AcTaxID != null)
            strAcTaxID = request.AcTaxID;
            string strTaxType = "";
            if (request.TaxType != null)
                strTaxType = request.TaxType;

            List<AcTax> taxMasterList = new List<AcTax>();
            List<AcTax> taxMasterListFinal = new List<AcTax>();
            // Raises the command timeout to 120 seconds for the queries this request runs on Db,
            // including the per-tax queries in the loop.
            Db.SetCommandTimeout(120);

            System.Text.StringBuilder sbSQL = new System.Text.StringBuilder();

            // Both branches filter on TaxType; AcTaxID narrows the match further only when it is
            // non-empty.
            if (string.IsNullOrEmpty(strAcTaxID))
                taxMasterListFinal = Db.Select<AcTax>().Where(o => o.TaxType == request.TaxType).ToList();
            else
                taxMasterListFinal = Db.Select<AcTax>().Where(o => o.AcTaxID == request.AcTaxID && o.TaxType == request.TaxType).ToList();

            taxMasterList.AddRange(taxMasterListFinal.Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount).ToList());
            // The total counts every match before paging, while TotalRecordsInPage counts only the
            // current page.
            iTotalRecords = taxMasterListFinal.Count;
            iRecordInPage = taxMasterList.Count;

            List<Tax> listofTax = new List<Tax>();
            foreach (AcTax taxRow in taxMasterList)
            {
                Tax tax = new Tax();
                // Each tax is copied field by field into a new AcTax, so only these eight fields
                // reach the response.
                AcTax taxMaster = new AcTax();

                taxMaster.AcTaxID = taxRow.AcTaxID;
                taxMaster.AcTaxDesc = taxRow.AcTaxDesc;
                taxMaster.TaxOption = taxRow.TaxOption;
                taxMaster.TaxPercent = taxRow.TaxPercent;
                taxMaster.TaxRemark = taxRow.TaxRemark;
                taxMaster.IsActive = taxRow.IsActive;
                taxMaster.TaxType = taxRow.TaxType;
                taxMaster.AcSystemTaxID = taxRow.AcSystemTaxID;

                tax.TaxMaster = taxMaster;

                // This runs one extra query per tax on the page, so a full page of 20 costs 20
                // more queries.
                List<AcTaxEffectiveAs> taxEffectiveAsList = Db.Select<AcTaxEffectiveAs>().Where(o => o.AcTaxID == taxRow.AcTaxID).ToList();
                tax.TaxEffectiveAs = taxEffectiveAsList;

                listofTax.Add(tax);
            }
            // Unlike the supplier and group services, an empty page still returns TaxList and both
            // totals, as zero counts.
            return new TaxesResponse()
            {
                TaxList = listofTax,
                TotalRecords = iTotalRecords,
                TotalRecordsInPage = iRecordInPage
            };
        }
    }

    [Authenticate]
    public class TermsService : Service
    {
        [RequiredPermission("Term-Setup.GET")]
        public object Get(Terms request)
        {
            // Returns every term ordered by AcTermID, with no paging or filter.
            return new TermsResponse()
            {
                Terms = Db.Select<AcTerm>().OrderBy(o => o.AcTermID).ToList()
            };
        }
    }
}
