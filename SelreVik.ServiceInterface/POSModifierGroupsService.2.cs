/*
 * Returns POS modifier groups with their items, one page at a time. A stored procedure yields
 * every matching group, which is sorted by group ID in memory, counted and cut down to the
 * requested page. Then, for each group on that page only, a second procedure fetches the group's
 * items, sorted by stock barcode. Each result pairs a trimmed copy of the group row with its item
 * list, and the response carries both the overall count and the count on this page.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class POSModifierGroupsService : Service
    {
        /// <summary>
        /// Default page size of 20; Get overwrites it with the request's RecordsPerPage when one is
        /// given, and otherwise keeps the current value.
        /// </summary>
        private int PageCount = 20;

        [RequiredPermission("POSModifierGroupList-Enquiry.GET")]
        public POSModifierGroupsResponse Get(POSModifierGroups request)
        {
            PageCount = request.RecordsPerPage.GetValueOrDefault(PageCount);
            var TotalRecords = 0;
            var TotalRecordsInPage = 0;

            // A null group ID is sent to the procedure as an empty string, so the parameter is
            // never null.
            string strRequestAcPOSModifierGroupID = "";
            if (request.AcPOSModifierGroupID != null)
            {
                strRequestAcPOSModifierGroupID = request.AcPOSModifierGroupID;
            }

            var pfapi70080GetPOSModifierGroup_AcPOSModifierGroupCompany_Page = new List<AcPOSModifierGroupCompany>();

            var pfapi70080GetPOSModifierGroup_AcPOSModifierGroupCompany_All = new List<AcPOSModifierGroupCompany>();

            // Sets a 120-second command timeout on this connection before both procedure calls
            // below.
            OrmLiteConfig.SetCommandTimeout(Db, 120);

            var sbSql = new StringBuilder();

            sbSql.AppendLine("EXEC pfapi70080GetPOSModifierGroup @strRequestAcPOSModifierGroupID");
            pfapi70080GetPOSModifierGroup_AcPOSModifierGroupCompany_All = Db.SqlList<AcPOSModifierGroupCompany>(sbSql.ToString(), 
                new
                {
                    strRequestAcPOSModifierGroupID
                }
            ).OrderBy(o => o.AcPOSModifierGroupID).ToList();

            // Paging happens in memory after the full list is loaded. Page defaults to 1, so page
            // 3 with 20 per page skips 40 rows and takes up to 20.
            pfapi70080GetPOSModifierGroup_AcPOSModifierGroupCompany_Page.AddRange(pfapi70080GetPOSModifierGroup_AcPOSModifierGroupCompany_All.Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount).ToList());

            // TotalRecords counts every row the procedure returned; TotalRecordsInPage counts only
            // the rows on this page.
            TotalRecords = pfapi70080GetPOSModifierGroup_AcPOSModifierGroupCompany_All.Count;
            TotalRecordsInPage = pfapi70080GetPOSModifierGroup_AcPOSModifierGroupCompany_Page.Count;

            var ModifierGroups = new List<POSModifierGroup>();

            foreach (AcPOSModifierGroupCompany item in pfapi70080GetPOSModifierGroup_AcPOSModifierGroupCompany_Page)
            {
                POSModifierGroup ModifierGroup = new POSModifierGroup();
                List<POSMenuCategoryDetail> ModifierGroupItem = new List<POSMenuCategoryDetail>();

                // Only the company ID, group ID and description are copied into the returned group
                // row.
                AcPOSModifierGroupCompany ModifierGroupOne = new AcPOSModifierGroupCompany();

                ModifierGroupOne.AcPOSModifierGroupCompanyID = item.AcPOSModifierGroupCompanyID;

                ModifierGroupOne.AcPOSModifierGroupID = item.AcPOSModifierGroupID;
                ModifierGroupOne.AcPOSModifierGroupDesc = item.AcPOSModifierGroupDesc;

                var sbSql1 = new StringBuilder();

                sbSql1.AppendLine("EXEC pfapi70080GetPOSModifierGroupItem @strAcPOSModifierGroupID ");

                var strAcPOSModifierGroupID = item.AcPOSModifierGroupID;

                // This is one extra procedure call per group on the page, so a page of 20 groups
                // costs 20 item queries.
                var pfapi70080GetPOSModifierGroup_AcPOSModifierGroupCompanyItem = Db.SqlList<AcPOSModifierGroupCompanyItem>(sbSql1.ToString(),
                    new
                    {
                        strAcPOSModifierGroupID
                    }
                ).OrderBy(o => o.StockBarcode).ToList();

                ModifierGroup.ModifierGroup = ModifierGroupOne;
                ModifierGroup.ModifierGroupItem = pfapi70080GetPOSModifierGroup_AcPOSModifierGroupCompanyItem;

                ModifierGroups.Add(ModifierGroup);
            }

            var response = new POSModifierGroupsResponse
            {
                POSModifierGroups = ModifierGroups,
                TotalRecords = TotalRecords,
                TotalRecordsInPage = TotalRecordsInPage,
            };

            return response;
        }
    }
}
