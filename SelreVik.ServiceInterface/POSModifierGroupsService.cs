/*
 * Serves authenticated, permission-checked requests for POS modifier groups, each paired with its
 * items. One stored procedure returns every matching group, and those groups are sorted by ID and
 * paged in memory. Each group on the page then triggers a second procedure call for its items,
 * sorted by StockBarcode. TotalRecords counts all matching groups, while TotalRecordsInPage counts
 * only the groups returned.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel;

namespace SelreVik.ServiceInterface
{
    //Service decorated with Authenticate attribute
    [Authenticate]
    public class POSModifierGroupsService : Service
    {
        /// <summary>
        /// This is the default page size. It is overwritten by RecordsPerPage whenever a request
        /// supplies one.
        /// </summary>
        private int PageCount = 20;
        [RequiredPermission("POSModifierGroupList-Enquiry.GET")]
        //Service for return list of POSModifierGroups and POSModifierGroupItem
        public POSModifierGroupsResponse Get(POSModifierGroups request)
        {
            PageCount = request.RecordsPerPage ?? PageCount;
            int totalRecords = 0;
            int totalRecordsInPage = 0;
            // A missing group ID is sent to the procedure as an empty string, never as null.
            string strAcPOSModifierGroupID = "";
            if (request.AcPOSModifierGroupID != null)
            {
                strAcPOSModifierGroupID = request.AcPOSModifierGroupID;
            }
            List<AcPOSModifierGroupCompany> results = new List<AcPOSModifierGroupCompany>();
            List<AcPOSModifierGroupCompany> adaptedResult = new List<AcPOSModifierGroupCompany>();
            // Allows each command on this connection up to 120 seconds.
            Db.SetCommandTimeout(120);
            StringBuilder Str70080= new StringBuilder();
            Str70080.AppendLine("EXEC pfapi70080GetPOSModifierGroup @strRequestAcPOSModifierGroupID");
            adaptedResult = Db.SqlList<AcPOSModifierGroupCompany>(Str70080.ToString(), new { @strRequestAcPOSModifierGroupID = strAcPOSModifierGroupID }).OrderBy(o => o.AcPOSModifierGroupID).ToList();
            // Page is 1-based and defaults to 1. For example, Page 3 at 20 per page skips 40
            // groups and takes groups 41 to 60. A page past the end gives an empty list, not an
            // error.
            results.AddRange(adaptedResult.Skip(((request.Page ?? 1) - 1) * PageCount).Take(PageCount).ToList());
            totalRecords = adaptedResult.Count;
            totalRecordsInPage = results.Count;
            List<POSModifierGroup> ListPOSModifierGroup = new List<POSModifierGroup>();
            // This loop costs one extra database round trip for each group on the page.
            foreach (AcPOSModifierGroupCompany ModifierGroup in results)
            {
                POSModifierGroup TempPOSModifierGroup = new POSModifierGroup();
                // Only the company ID, group ID and description are copied into the returned
                // group.
                AcPOSModifierGroupCompany TempModifierGroup = new AcPOSModifierGroupCompany();
                TempModifierGroup.AcPOSModifierGroupCompanyID = ModifierGroup.AcPOSModifierGroupCompanyID;
                TempModifierGroup.AcPOSModifierGroupID = ModifierGroup.AcPOSModifierGroupID;
                TempModifierGroup.AcPOSModifierGroupDesc = ModifierGroup.AcPOSModifierGroupDesc;
                StringBuilder StrModifierGroupItem = new StringBuilder();
                StrModifierGroupItem.AppendLine("EXEC pfapi70080GetPOSModifierGroupItem @strAcPOSModifierGroupID ");
                var strAcPOSModifierGroupID_search = ModifierGroup.AcPOSModifierGroupID;

                // Items are fetched by each group's own ID, not by the request's filter value.
                List<AcPOSModifierGroupCompanyItem> ModifierGroupCompanyItems = Db.SqlList<AcPOSModifierGroupCompanyItem>(StrModifierGroupItem.ToString(), new { @strAcPOSModifierGroupID = strAcPOSModifierGroupID_search }).OrderBy(o => o.StockBarcode).ToList();
                TempPOSModifierGroup.ModifierGroup = TempModifierGroup;
                TempPOSModifierGroup.ModifierGroupItem = ModifierGroupCompanyItems;
                ListPOSModifierGroup.Add(TempPOSModifierGroup);
            }
            var result = new POSModifierGroupsResponse { POSModifierGroups = ListPOSModifierGroup, TotalRecords = totalRecords, TotalRecordsInPage = totalRecordsInPage };
            return result;
        }
    }
}
