/*
 * Serves authenticated GET requests for POS modifier groups, each returned with its items. One
 * stored procedure fetches the groups, optionally narrowed by a group ID; they are sorted by ID
 * and paged in memory, and a second procedure then runs once per group on the page to load its
 * items sorted by barcode. Totals report both the full count and the page size.
 */
namespace SelreVik.ServiceInterface
{
    using SelreVik.ServiceModel;
    using SelreVik.ServiceModel.Types;
    using global::ServiceStack;
    using System.Linq;
    using System.Collections.Generic;
    using System.Text;

    using global::ServiceStack.OrmLite;
    using global::ServiceStack.Validation;
    using SelreVik.ServiceModel.BaseMFC;
    using System.Data.SqlClient;
    using EldeNixLibrary.EldeNix.Security;
    using Encryption;
    using System.Security.Cryptography;


    [global::ServiceStack.Authenticate]
    public class POSModifierGroupsService : Service
    {

        /// <summary>
        /// Instance field overwritten by each request's RecordsPerPage, so the default of 20 only
        /// applies when that is absent.
        /// </summary>
        private int PageCount = 20;

        [global::ServiceStack.RequiredPermission("POSModifierGroupList-Enquiry.GET")]
        public POSModifierGroupsResponse Get(POSModifierGroups request)
        {
            PageCount = request.RecordsPerPage.GetValueOrDefault(PageCount);

            int _TotalRecord = 0;
            int _TotalRecordsInPage = 0;
            // An absent group ID is passed to the procedure as an empty string rather than null.
            string _POSModifierGroupID = "";
            if (request.AcPOSModifierGroupID != null)
            {
                _POSModifierGroupID = (string)request.AcPOSModifierGroupID;
            }
            List<AcPOSModifierGroupCompany> ModGroupsList = new List<AcPOSModifierGroupCompany>();
            List<AcPOSModifierGroupCompany> AllModGroups = new List<AcPOSModifierGroupCompany>();
            // Timeout in seconds for the queries that follow, since the first procedure returns
            // every group before any paging.
            Db.SetCommandTimeout(120);
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.AppendLine("EXEC pfapi70080GetPOSModifierGroup @strRequestAcPOSModifierGroupID");
            AllModGroups = Db.SqlList<AcPOSModifierGroupCompany>(sbQuery.ToString(), new { strRequestAcPOSModifierGroupID = _POSModifierGroupID }).OrderBy(o => o.AcPOSModifierGroupID).ToList();
            // Pages in memory: page 3 with 10 per page skips 20 and takes 10; a missing Page means
            // 1, and zero per page gives an empty page while TotalRecords still counts all groups.
            ModGroupsList.AddRange(AllModGroups.ToList().Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount).ToList());

            _TotalRecord = AllModGroups.Count;
            _TotalRecordsInPage = ModGroupsList.Count;
            List<POSModifierGroup> responseContactCrms = new List<POSModifierGroup>();
            foreach (AcPOSModifierGroupCompany ModGroup in ModGroupsList)
            {
                POSModifierGroup ModifierGroup = new POSModifierGroup();
                // Copies only the ID, company ID and description into a fresh object, so other
                // fields of the fetched row stay at their defaults.
                AcPOSModifierGroupCompany RetAcPOSModifierGroupCompany = new AcPOSModifierGroupCompany();
                RetAcPOSModifierGroupCompany.AcPOSModifierGroupCompanyID = ModGroup.AcPOSModifierGroupCompanyID;
                RetAcPOSModifierGroupCompany.AcPOSModifierGroupID = ModGroup.AcPOSModifierGroupID;
                RetAcPOSModifierGroupCompany.AcPOSModifierGroupDesc = ModGroup.AcPOSModifierGroupDesc;
                StringBuilder sbTemp = new StringBuilder();
                sbTemp.AppendLine("EXEC pfapi70080GetPOSModifierGroupItem @strAcPOSModifierGroupID ");
                string strAcPOSModifierGroupID = ModGroup.AcPOSModifierGroupID;
                // One extra procedure call per group on the page, not per group overall.
                List<AcPOSModifierGroupCompanyItem> RetAcPOSModifierGroupCompanyItemList = Db.SqlList<AcPOSModifierGroupCompanyItem>(sbTemp.ToString(), new { strAcPOSModifierGroupID }).OrderBy(o => o.StockBarcode).ToList();
                ModifierGroup.ModifierGroup = RetAcPOSModifierGroupCompany;
                ModifierGroup.ModifierGroupItem = RetAcPOSModifierGroupCompanyItemList;
                responseContactCrms.Add(ModifierGroup);
            }
            return new POSModifierGroupsResponse()
            {
                POSModifierGroups = responseContactCrms,
                TotalRecords = _TotalRecord,
                TotalRecordsInPage = _TotalRecordsInPage
            };
        }

    }
}
