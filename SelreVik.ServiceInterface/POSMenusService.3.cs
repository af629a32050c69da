/*
 * Serves an authenticated GET that returns POS menus as a nested tree: a page of menus, each with
 * its categories, each category with its items, and each flagged item with up to ten lists of
 * modifier-group items. Get runs one stored procedure for the full menu list, then sorts and pages
 * it in memory. For each menu on the page it runs one procedure for categories, one per category
 * for items, and one per non-empty modifier group ID on items flagged "Y". After a category's
 * items and modifiers are loaded, RemoveBase64ImageData strips image data unless the request asks
 * for images. The response carries the page plus record counts from before and after paging.
 */
using ServiceStack;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using SelreVik.ServiceModel.Entity;
using ServiceStack.Text;
using ServiceStack.OrmLite;
using SmartAccLibrary;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// The attribute on the class makes every action here require an authenticated session; Get
    /// also demands the permission named on it.
    /// </summary>
    [Authenticate]
    public class POSMenusService : Service
    {
        /// <summary>
        /// Page size read by Get. It starts at 20, and Get overwrites it with RecordsPerPage
        /// whenever the request supplies one, because that assignment writes back to this field
        /// rather than to a local.
        /// </summary>
        int PageCount = 20;

        /// <summary>
        /// Builds the whole response in one pass: filters, the full menu list, the requested page,
        /// then the nested lookups for each menu on that page.
        /// </summary>
        [RequiredPermission("POSMenuList-Enquiry.GET")]
        public POSMenusResponse Get(POSMenus request)
        {
            // Pagination

            #region Pagination
            PageCount = request.RecordsPerPage ?? PageCount;
            #endregion

            // totalRecords counts every menu the procedure returned, before paging;
            // totalRecordsInPage counts only those on the requested page.
            int totalRecords = 0;
            int totalRecordsInPage = 0;

            // Default value for filtering
            string strAcPOSMenuID = "";
            string strAcLocationID = "";
            string strAcCompanyID = String.Empty;

            // Null menu and location IDs become empty strings, and any other value, whitespace
            // included, passes through unchanged. The company ID is handled differently: a null,
            // empty or whitespace-only value becomes String.Empty.
            if (request.AcPOSMenuID != null)
                strAcPOSMenuID = request.AcPOSMenuID;
            if (request.AcLocationID != null)
                strAcLocationID = request.AcLocationID;
            if (!String.IsNullOrWhiteSpace(request.AcCompanyID))
                strAcCompanyID = request.AcCompanyID;

            // Paging skips (Page − 1) × PageCount rows and takes PageCount, with Page defaulting
            // to 1. Page 3 with RecordsPerPage 20 skips 40 rows and returns rows 41 to 60. Page 0
            // gives a negative skip, which LINQ treats as zero, so it returns the first page.
            // RecordsPerPage 0 returns an empty page while totalRecords still counts every row.
            List<AcPOSMenu> tempPOSMenuList = new List<AcPOSMenu>();
            List<AcPOSMenu> POSMenuDetailList = new List<AcPOSMenu>();

            // Sets the command timeout to 120 seconds for the queries that follow, which can be
            // many for a single request.
            Db.SetCommandTimeout(120);

            StringBuilder strSQL_AcPOSMenu = new StringBuilder();
            // The procedure returns the full, unpaged menu list. Sorting by AcPOSMenuID and paging
            // both happen in memory afterwards, so page boundaries don't depend on the order in
            // which the procedure returns rows.
            strSQL_AcPOSMenu.AppendLine("EXEC pfapi70070GetPOSMenu @strRequestAcPOSMenuID, @strRequestAcLocationID, @strRequestAcCompanyID");

            // Get Total record 
            POSMenuDetailList = Db.SqlList<AcPOSMenu>(strSQL_AcPOSMenu.ToString(), new
            {
                strRequestAcPOSMenuID = strAcPOSMenuID,
                strRequestAcLocationID = strAcLocationID,
                strRequestAcCompanyID = strAcCompanyID
            })
            .OrderBy(o => o.AcPOSMenuID)
            .ToList();

            // Add data to an Object
            tempPOSMenuList.AddRange(POSMenuDetailList.Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount)
                                                  .Take(PageCount)
                                                  .ToList());

            // Data count
            totalRecords = POSMenuDetailList.Count();
            // A page past the end gives zero here while totalRecords keeps the full count, and the
            // response then carries an empty POSMenus list.
            totalRecordsInPage = tempPOSMenuList.Count();

            // Output menus are built separately from the raw rows so that categories and items can
            // nest under each menu.
            List<POSMenu> POSMenuList = new List<POSMenu>();

            // Each menu on the page costs one database call for its categories and one per
            // category for its items, plus any modifier lookups. For 20 menus with 5 categories
            // each, that is 120 calls before modifiers are counted.
            foreach (AcPOSMenu imostrec in tempPOSMenuList)
            {
                // Contents
                POSMenu pm = new POSMenu();
                // Collects this menu's categories; a menu with none still appears in the output,
                // with an empty list.
                List<POSMenuCategoryDetail> POSMenuCategoryDetailList = new List<POSMenuCategoryDetail>();

                // Master
                AcPOSMenu AcPOSMenu = new AcPOSMenu();
                // Only the ID and description are copied into a fresh master object, so any other
                // column the menu procedure returned is left out of the response.
                AcPOSMenu.AcPOSMenuID = imostrec.AcPOSMenuID;
                AcPOSMenu.AcPOSMenuDesc = imostrec.AcPOSMenuDesc;

                StringBuilder strSQL_AcPOSMenuCategoryAs = new StringBuilder();
                // Categories are filtered by this menu's ID together with the same location and
                // company filters used for the menu list.
                strSQL_AcPOSMenuCategoryAs.AppendLine("EXEC pfapi70070GetPOSMenuCategoryAs @strAcPOSMenuID, @strRequestAcLocationID, @strRequestAcCompanyID ");

                string strAcPOSMenuID_temp = imostrec.AcPOSMenuID;

                List<AcPOSMenuCategoryAs> tempAcPOSMenuCategoryAsList = Db.SqlList<AcPOSMenuCategoryAs>(strSQL_AcPOSMenuCategoryAs.ToString(), new 
                { 
                    strAcPOSMenuID = strAcPOSMenuID_temp, 
                    strRequestAcLocationID = strAcLocationID,
                    strRequestAcCompanyID = strAcCompanyID 
                });

                // Categories are placed in menu-page order, then by position within the page, so
                // the client receives them in display order.
                foreach (AcPOSMenuCategoryAs iACPOSMenuCaTeAs in tempAcPOSMenuCategoryAsList
                                                                .OrderBy(o => o.MenuPageNumber)
                                                                .ThenBy(o => o.PositionInPage)
                                                                .ToList())
                {
                    POSMenuCategoryDetail pmcd = new POSMenuCategoryDetail();

                    // The response carries a copy that holds only the eight fields set below; any
                    // other column of the category row is dropped.
                    AcPOSMenuCategoryAs ACPOSMenuCategoryAs = new AcPOSMenuCategoryAs();

                    ACPOSMenuCategoryAs.AcPOSMenuCategoryAsID = iACPOSMenuCaTeAs.AcPOSMenuCategoryAsID;
                    ACPOSMenuCategoryAs.AcPOSMenuID = iACPOSMenuCaTeAs.AcPOSMenuID;
                    ACPOSMenuCategoryAs.AcPOSMenuCategoryID = iACPOSMenuCaTeAs.AcPOSMenuCategoryID;
                    ACPOSMenuCategoryAs.MenuPageNumber = iACPOSMenuCaTeAs.MenuPageNumber;
                    ACPOSMenuCategoryAs.PositionInPage = iACPOSMenuCaTeAs.PositionInPage;
                    ACPOSMenuCategoryAs.AcPOSMenuDesc = iACPOSMenuCaTeAs.AcPOSMenuDesc;
                    ACPOSMenuCategoryAs.AcPOSMenuCategoryDesc = iACPOSMenuCaTeAs.AcPOSMenuCategoryDesc;
                    ACPOSMenuCategoryAs.EditDate = iACPOSMenuCaTeAs.EditDate;

                    // Contents
                    List<AcPOSMenuCategoryItemAs> ACPOSMenuCategoryItemAsList = new List<AcPOSMenuCategoryItemAs>();

                    StringBuilder strSQL_AcPOSMenuCategoryItemAs = new StringBuilder();
                    // Items are looked up per category by the category-assignment ID copied above,
                    // with the same location and company filters, then ordered by item page and by
                    // position within that page.
                    strSQL_AcPOSMenuCategoryItemAs.AppendLine("EXEC pfapi70070GetPOSMenuCategoryItemAs @strAcPOSMenuCategoryAsID, @strRequestAcLocationID, @strRequestAcCompanyID");
                    string strAcPOSMenuCategoryAsID_temp = ACPOSMenuCategoryAs.AcPOSMenuCategoryAsID;

                    ACPOSMenuCategoryItemAsList = Db.SqlList<AcPOSMenuCategoryItemAs>(strSQL_AcPOSMenuCategoryItemAs.ToString(), new 
                    {
                        strAcPOSMenuCategoryAsID = strAcPOSMenuCategoryAsID_temp,
                        strRequestAcLocationID = strAcLocationID,
                        strRequestAcCompanyID = strAcCompanyID,
                    })
                                                                   .OrderBy(o => o.ItemPageNumber)
                                                                   .ThenBy(o => o.ItemPositionInPage)
                                                                   .ToList();

                    // Binding POSModifierGroupCompanyItem
                    foreach (AcPOSMenuCategoryItemAs imenucategoryitemas in ACPOSMenuCategoryItemAsList)
                    {
                        // Equals is called on the literal, so a null IsModifierItemFlow skips
                        // here. Only the exact value "Y" loads modifier groups; any other value,
                        // lowercase included, skips them.
                        if ("Y".Equals(imenucategoryitemas.IsModifierItemFlow))
                        {
                            // The SQL text is built once per flagged item and reused for all ten
                            // group lookups; only the group ID parameter changes between them.
                            // Unlike the menu, category and item procedures, this one takes no
                            // location filter.
                            StringBuilder strSQL_AcPOSModifierGroupCompanyItem = new StringBuilder();
                            strSQL_AcPOSModifierGroupCompanyItem.AppendLine("EXEC pfapi70080GetPOSModifierGroupItem @strAcPOSModifierGroupID, @strRequestAcCompanyID ");

                            // All ten slots follow this same pattern: a group ID different from
                            // the empty string loads that group's items, sorted by StockBarcode,
                            // into the matching list. The test compares against the empty string
                            // only, so a null ID also passes and is sent as the parameter. An
                            // empty ID leaves that slot's list untouched.
                            if (imenucategoryitemas.AcPOSModifierGroupID01 != String.Empty)
                            {
                                string strAcPOSModifierGroupID = imenucategoryitemas.AcPOSModifierGroupID01;

                                List<AcPOSModifierGroupCompanyItem> POSModifierGroup01ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(strSQL_AcPOSModifierGroupCompanyItem.ToString(), new { strAcPOSModifierGroupID = strAcPOSModifierGroupID, strRequestAcCompanyID = strAcCompanyID})
                                    .OrderBy(o => o.StockBarcode)
                                    .ToList();

                                // The list is written onto the item row itself, which is the same
                                // object later placed in the response, so no separate copy is
                                // made.
                                imenucategoryitemas.POSModifierGroup01ItemAs = POSModifierGroup01ItemAs;
                            }

                            if (imenucategoryitemas.AcPOSModifierGroupID02 != String.Empty)
                            {
                                string strAcPOSModifierGroupID = imenucategoryitemas.AcPOSModifierGroupID02;

                                List<AcPOSModifierGroupCompanyItem> POSModifierGroup02ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(strSQL_AcPOSModifierGroupCompanyItem.ToString(), new { strAcPOSModifierGroupID = strAcPOSModifierGroupID, strRequestAcCompanyID = strAcCompanyID })
                                    .OrderBy(o => o.StockBarcode)
                                    .ToList();

                                imenucategoryitemas.POSModifierGroup02ItemAs = POSModifierGroup02ItemAs;
                            }

                            if (imenucategoryitemas.AcPOSModifierGroupID03 != String.Empty)
                            {
                                string strAcPOSModifierGroupID = imenucategoryitemas.AcPOSModifierGroupID03;

                                List<AcPOSModifierGroupCompanyItem> POSModifierGroup03ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(strSQL_AcPOSModifierGroupCompanyItem.ToString(), new { strAcPOSModifierGroupID = strAcPOSModifierGroupID, strRequestAcCompanyID = strAcCompanyID })
                                    .OrderBy(o => o.StockBarcode)
                                    .ToList();

                                imenucategoryitemas.POSModifierGroup03ItemAs = POSModifierGroup03ItemAs;
                            }

                            if (imenucategoryitemas.AcPOSModifierGroupID04 != String.Empty)
                            {
                                string strAcPOSModifierGroupID = imenucategoryitemas.AcPOSModifierGroupID04;

                                List<AcPOSModifierGroupCompanyItem> POSModifierGroup04ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(strSQL_AcPOSModifierGroupCompanyItem.ToString(), new { strAcPOSModifierGroupID = strAcPOSModifierGroupID, strRequestAcCompanyID = strAcCompanyID })
                                    .OrderBy(o => o.StockBarcode)
                                    .ToList();

                                imenucategoryitemas.POSModifierGroup04ItemAs = POSModifierGroup04ItemAs;
                            }

                            if (imenucategoryitemas.AcPOSModifierGroupID05 != String.Empty)
                            {
                                string strAcPOSModifierGroupID = imenucategoryitemas.AcPOSModifierGroupID05;

                                List<AcPOSModifierGroupCompanyItem> POSModifierGroup05ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(strSQL_AcPOSModifierGroupCompanyItem.ToString(), new { strAcPOSModifierGroupID = strAcPOSModifierGroupID, strRequestAcCompanyID = strAcCompanyID })
                                    .OrderBy(o => o.StockBarcode)
                                    .ToList();

                                imenucategoryitemas.POSModifierGroup05ItemAs = POSModifierGroup05ItemAs;
                            }

                            if (imenucategoryitemas.AcPOSModifierGroupID06 != String.Empty)
                            {
                                string strAcPOSModifierGroupID = imenucategoryitemas.AcPOSModifierGroupID06;

                                List<AcPOSModifierGroupCompanyItem> POSModifierGroup06ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(strSQL_AcPOSModifierGroupCompanyItem.ToString(), new { strAcPOSModifierGroupID = strAcPOSModifierGroupID, strRequestAcCompanyID = strAcCompanyID })
                                    .OrderBy(o => o.StockBarcode)
                                    .ToList();

                                imenucategoryitemas.POSModifierGroup06ItemAs = POSModifierGroup06ItemAs;
                            }

                            if (imenucategoryitemas.AcPOSModifierGroupID07 != String.Empty)
                            {
                                string strAcPOSModifierGroupID = imenucategoryitemas.AcPOSModifierGroupID07;

                                List<AcPOSModifierGroupCompanyItem> POSModifierGroup07ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(strSQL_AcPOSModifierGroupCompanyItem.ToString(), new { strAcPOSModifierGroupID = strAcPOSModifierGroupID, strRequestAcCompanyID = strAcCompanyID })
                                    .OrderBy(o => o.StockBarcode)
                                    .ToList();

                                imenucategoryitemas.POSModifierGroup07ItemAs = POSModifierGroup07ItemAs;
                            }

                            if (imenucategoryitemas.AcPOSModifierGroupID08 != String.Empty)
                            {
                                string strAcPOSModifierGroupID = imenucategoryitemas.AcPOSModifierGroupID08;

                                List<AcPOSModifierGroupCompanyItem> POSModifierGroup08ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(strSQL_AcPOSModifierGroupCompanyItem.ToString(), new { strAcPOSModifierGroupID = strAcPOSModifierGroupID, strRequestAcCompanyID = strAcCompanyID })
                                    .OrderBy(o => o.StockBarcode)
                                    .ToList();

                                imenucategoryitemas.POSModifierGroup08ItemAs = POSModifierGroup08ItemAs;
                            }

                            if (imenucategoryitemas.AcPOSModifierGroupID09 != String.Empty)
                            {
                                string strAcPOSModifierGroupID = imenucategoryitemas.AcPOSModifierGroupID09;

                                List<AcPOSModifierGroupCompanyItem> POSModifierGroup09ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(strSQL_AcPOSModifierGroupCompanyItem.ToString(), new { strAcPOSModifierGroupID = strAcPOSModifierGroupID, strRequestAcCompanyID = strAcCompanyID })
                                    .OrderBy(o => o.StockBarcode)
                                    .ToList();

                                imenucategoryitemas.POSModifierGroup09ItemAs = POSModifierGroup09ItemAs;
                            }

                            // Tenth and last slot. A further group ID column would need its own
                            // block both here and in RemoveBase64ImageData.
                            if (imenucategoryitemas.AcPOSModifierGroupID10 != String.Empty)
                            {
                                string strAcPOSModifierGroupID = imenucategoryitemas.AcPOSModifierGroupID10;

                                List<AcPOSModifierGroupCompanyItem> POSModifierGroup10ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(strSQL_AcPOSModifierGroupCompanyItem.ToString(), new { strAcPOSModifierGroupID = strAcPOSModifierGroupID, strRequestAcCompanyID = strAcCompanyID })
                                    .OrderBy(o => o.StockBarcode)
                                    .ToList();

                                imenucategoryitemas.POSModifierGroup10ItemAs = POSModifierGroup10ItemAs;
                            }
                        }

                    }

                    // Remove Base64 Image Data
                    if (!request.IsReturnImage)
                        RemoveBase64ImageData(ACPOSMenuCategoryItemAsList);

                    // Image stripping has already run by this point, after the modifier lists were
                    // attached. Running it before the modifier loop would leave the images on the
                    // modifier items.
                    pmcd.MenuCategoryAs = ACPOSMenuCategoryAs;
                    pmcd.MenuCategoryItemAs = ACPOSMenuCategoryItemAsList;

                    // Categories are added in the sorted display order established above.
                    POSMenuCategoryDetailList.Add(pmcd);
                }

                pm.Menu = AcPOSMenu;
                pm.MenuCategoryDetail = POSMenuCategoryDetailList;

                POSMenuList.Add(pm);

            }

            // TotalRecords lets the client work out the page count: 45 menus at 20 per page gives
            // 3 pages, and the last page returns TotalRecordsInPage 5.
            var response = new POSMenusResponse
            {
                POSMenus = POSMenuList,
                TotalRecords = totalRecords,
                TotalRecordsInPage = totalRecordsInPage
            };

            return response;
                                                                  
        }

        /// <summary>
        /// Clears ImageDisplayBase64 on each item in the list and on every modifier item in its ten
        /// modifier lists. It changes the objects in place and returns nothing, so the caller's
        /// list is what gets serialized. Lists that Get never filled, such as those of items not
        /// flagged "Y", may be null and are skipped.
        /// </summary>
        private static void RemoveBase64ImageData(List<AcPOSMenuCategoryItemAs> menuCategoryItems)
        {
            foreach (AcPOSMenuCategoryItemAs iMenuAs in menuCategoryItems)
            {
                // The item's own image is cleared whether or not the item has modifiers.
                iMenuAs.ImageDisplayBase64 = null;

                // The same null check and loop repeat for slots 02 through 10.
                if (iMenuAs.POSModifierGroup01ItemAs != null)
                {
                    foreach (AcPOSModifierGroupCompanyItem im01 in iMenuAs.POSModifierGroup01ItemAs)
                    {
                        im01.ImageDisplayBase64 = null;
                    }
                }

                if (iMenuAs.POSModifierGroup02ItemAs != null)
                {
                    foreach (AcPOSModifierGroupCompanyItem im02 in iMenuAs.POSModifierGroup02ItemAs)
                    {
                        im02.ImageDisplayBase64 = null;
                    }
                }

                if (iMenuAs.POSModifierGroup03ItemAs != null)
                {
                    foreach (AcPOSModifierGroupCompanyItem im03 in iMenuAs.POSModifierGroup03ItemAs)
                    {
                        im03.ImageDisplayBase64 = null;
                    }
                }

                if (iMenuAs.POSModifierGroup04ItemAs != null)
                {
                    foreach (AcPOSModifierGroupCompanyItem im04 in iMenuAs.POSModifierGroup04ItemAs)
                    {
                        im04.ImageDisplayBase64 = null;
                    }
                }

                if (iMenuAs.POSModifierGroup05ItemAs != null)
                {
                    foreach (AcPOSModifierGroupCompanyItem im05 in iMenuAs.POSModifierGroup05ItemAs)
                    {
                        im05.ImageDisplayBase64 = null;
                    }
                }

                if (iMenuAs.POSModifierGroup06ItemAs != null)
                {
                    foreach (AcPOSModifierGroupCompanyItem im06 in iMenuAs.POSModifierGroup06ItemAs)
                    {
                        im06.ImageDisplayBase64 = null;
                    }
                }

                if (iMenuAs.POSModifierGroup07ItemAs != null)
                {
                    foreach (AcPOSModifierGroupCompanyItem im07 in iMenuAs.POSModifierGroup07ItemAs)
                    {
                        im07.ImageDisplayBase64 = null;
                    }
                }

                if (iMenuAs.POSModifierGroup08ItemAs != null)
                {
                    foreach (AcPOSModifierGroupCompanyItem im08 in iMenuAs.POSModifierGroup08ItemAs)
                    {
                        im08.ImageDisplayBase64 = null;
                    }
                }

                if (iMenuAs.POSModifierGroup09ItemAs != null)
                {
                    foreach (AcPOSModifierGroupCompanyItem im09 in iMenuAs.POSModifierGroup09ItemAs)
                    {
                        im09.ImageDisplayBase64 = null;
                    }
                }

                if (iMenuAs.POSModifierGroup10ItemAs != null)
                {
                    foreach (AcPOSModifierGroupCompanyItem im10 in iMenuAs.POSModifierGroup10ItemAs)
                    {
                        im10.ImageDisplayBase64 = null;
                    }
                }
            }
        }

    }
}
