/*
 * Serves an authenticated GET that returns a page of POS menus, each expanded into its assigned
 * categories, the items in each category and, for flagged items, up to ten modifier-group item
 * lists. Get calls one stored procedure for the full menu list, sorts it and slices out a page. It
 * then walks each menu on that page and makes further stored-procedure calls per menu, per
 * category and per modifier group, copying the results into response objects. The company filter
 * goes to every call, and the location filter goes to all calls except the modifier-group lookups.
 * When the caller does not ask for images, RemoveBase64ImageData runs last for each category and
 * clears image data in place on the item and modifier objects already loaded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack;
using ServiceStack.Auth;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Text;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Unauthenticated requests are rejected before any method in this service runs.
    /// </summary>
    [Authenticate]
    public class POSMenusService : ServiceStack.Service
    {
        /// <summary>
        /// Records per page. It starts at 20, and Get overwrites it with RecordsPerPage when the
        /// request supplies one, so the value lives on the instance rather than in a local.
        /// </summary>
        int PageCount = 20;

        /// <summary>
        /// Callers need this permission in addition to the authentication required on the class.
        /// </summary>
        [RequiredPermission("POSMenuList-Enquiry.GET")]
        public POSMenusResponse Get(POSMenus request)
        {
            // GetValueOrDefault keeps the current field value when RecordsPerPage is null. A value
            // of 0 makes Take return nothing, so the page comes back empty while TotalRecords
            // still counts all menus.
            PageCount = request.RecordsPerPage.GetValueOrDefault(PageCount);

            int TotalRecords = 0;
            int TotalRecordsInPage = 0;

            // Null menu and location IDs become empty strings, so the stored procedures receive a
            // string parameter for these two rather than null.
            string menuFilter = "";
            if (request.AcPOSMenuID != null)
            {
                menuFilter = request.AcPOSMenuID;
            }

            string locationFilter = "";
            if (request.AcLocationID != null)
            {
                locationFilter = request.AcLocationID;
            }

            // Unlike the two filters above, a company ID made only of whitespace is also turned
            // into an empty string.
            string companyFilter = string.Empty;
            if (!String.IsNullOrWhiteSpace(request.AcCompanyID))
                companyFilter = request.AcCompanyID;

            // rowResult2 holds every menu the procedure returns; rowResult holds only the
            // requested page of it.
            var rowResult = new List<AcPOSMenu>();
            var rowResult2 = new List<AcPOSMenu>();

            // Raises the command timeout to 120 seconds for the queries run through Db in this
            // request.
            OrmLiteConfig.SetCommandTimeout(Db, 120);
            var POSMenuSql = new StringBuilder();
            POSMenuSql.AppendLine("EXEC pfapi70070GetPOSMenu @strRequestAcPOSMenuID, @strRequestAcLocationID, @strRequestAcCompanyID");
            // The full result is loaded and sorted by AcPOSMenuID in memory. Paging happens
            // afterward in LINQ, not in the procedure, so every matching menu is read on each
            // request.
            rowResult2 = Db.SqlList<AcPOSMenu>(POSMenuSql.ToString(), new { strRequestAcPOSMenuID = menuFilter, strRequestAcLocationID = locationFilter, strRequestAcCompanyID = companyFilter }).OrderBy(o => o.AcPOSMenuID).ToList();
            // Page is 1-based and defaults to 1. For example, Page 3 with 20 per page skips
            // (3-1)*20 = 40 rows and takes rows 41 to 60. Page 0 gives a negative skip, which Skip
            // treats as zero, so it returns the first page.
            rowResult.AddRange(rowResult2.Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount).ToList());

            // TotalRecords counts all matching menus before paging, and TotalRecordsInPage counts
            // only the slice, which is smaller on the last page: 45 menus at 20 per page gives 5
            // on page 3.
            TotalRecords = rowResult2.Count;
            TotalRecordsInPage = rowResult.Count;

            var POSMenusList = new List<POSMenu>();
            // Each menu on the page costs one category query, each category one item query, and
            // each flagged item up to ten modifier queries. Two menus with three categories each
            // make 1 + 2 + 6 calls before any modifier lookups.
            foreach (AcPOSMenu o in rowResult)
            {
                var posMenu = new POSMenu();
                var menuCategory = new List<POSMenuCategoryDetail>();

                // Only the ID and description are copied, so any other AcPOSMenu columns the
                // procedure returns are not sent back.
                var menu = new AcPOSMenu
                    {
                        AcPOSMenuID = o.AcPOSMenuID,
                        AcPOSMenuDesc = o.AcPOSMenuDesc,
                    };

                // Get Assign Menu Category for particular menu
                var POSMenuCategoryAsSql = new StringBuilder();
                // Category assignments are fetched per menu, using that menu's ID plus the same
                // location and company filters as the menu query.
                POSMenuCategoryAsSql.AppendLine("EXEC pfapi70070GetPOSMenuCategoryAs @strAcPOSMenuID, @strRequestAcLocationID, @strRequestAcCompanyID ");
                var strAcPOSMenuID = o.AcPOSMenuID;

                // Categories come back ordered by page number, then by position within the page,
                // and that is the order they take in the response.
                var posMenuCategoryA = Db.SqlList<AcPOSMenuCategoryAs>(POSMenuCategoryAsSql.ToString(), new { strAcPOSMenuID = strAcPOSMenuID, strRequestAcLocationID = locationFilter, strRequestAcCompanyID = companyFilter }).OrderBy(o2 => o2.MenuPageNumber).ThenBy(o2 => o2.PositionInPage).ToList();

                foreach (AcPOSMenuCategoryAs pmc in posMenuCategoryA)
                {
                    var POSMenuCategory = new POSMenuCategoryDetail();

                    // A fresh object gets only the listed fields; any columns not listed here are
                    // dropped from the response.
                    var pMenuCategoryAs = new AcPOSMenuCategoryAs
                    {
                        AcPOSMenuCategoryAsID = pmc.AcPOSMenuCategoryAsID,
                        AcPOSMenuID = pmc.AcPOSMenuID,
                        AcPOSMenuCategoryID = pmc.AcPOSMenuCategoryID,
                        MenuPageNumber = pmc.MenuPageNumber,
                        PositionInPage = pmc.PositionInPage,
                        AcPOSMenuDesc = pmc.AcPOSMenuDesc,
                        AcPOSMenuCategoryDesc = pmc.AcPOSMenuCategoryDesc,
                        EditDate = pmc.EditDate,
                    };

                    // Get Assign Menu Category Item for particular menu category
                    var POSMenuCategoryItemAsSql = new StringBuilder();
                    POSMenuCategoryItemAsSql.AppendLine("EXEC pfapi70070GetPOSMenuCategoryItemAs @strAcPOSMenuCategoryAsID, @strRequestAcLocationID, @strRequestAcCompanyID");
                    var strAcPOSMenuCategoryAsID = pMenuCategoryAs.AcPOSMenuCategoryAsID;
                    // Items are ordered by item page number, then by position within that page.
                    var posMenuCategoryItemA = Db.SqlList<AcPOSMenuCategoryItemAs>(POSMenuCategoryItemAsSql.ToString(), new { strAcPOSMenuCategoryAsID = strAcPOSMenuCategoryAsID, strRequestAcLocationID = locationFilter, strRequestAcCompanyID = companyFilter }).OrderBy(o2 => o2.ItemPageNumber).ThenBy(o2 => o2.ItemPositionInPage).ToList();

                    POSMenuCategory.MenuCategoryAs = pMenuCategoryAs;
                    // The response holds this same list instance. The modifier lists attached and
                    // the images cleared below are both applied in place on these items, so they
                    // appear in the response.
                    POSMenuCategory.MenuCategoryItemAs = posMenuCategoryItemA;

                    foreach (AcPOSMenuCategoryItemAs menuCategoryItem in posMenuCategoryItemA)
                    {
                        // The comparison is case-sensitive, and a null IsModifierItemFlow skips
                        // here. Items not marked "Y" keep whatever modifier group lists they
                        // already had.
                        if ("Y".Equals(menuCategoryItem.IsModifierItemFlow))
                        {
                            var POSModifierGroupItemSql = new StringBuilder();
                            // One SQL string is built per flagged item and reused for all ten
                            // slots; only the group ID parameter changes between calls.
                            POSModifierGroupItemSql.AppendLine("EXEC pfapi70080GetPOSModifierGroupItem @strAcPOSModifierGroupID, @strRequestAcCompanyID ");
                            string strAcPOSModifierGroupID;

                            // All ten slots are handled the same way. Only an empty-string ID
                            // skips the lookup; any other ID replaces that slot's list with the
                            // procedure's rows sorted by StockBarcode. These calls pass the
                            // company filter but not the location filter.
                            if (menuCategoryItem.AcPOSModifierGroupID01 != string.Empty)
                            {
                                strAcPOSModifierGroupID = menuCategoryItem.AcPOSModifierGroupID01;
                                var posModifierGroup01ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(POSModifierGroupItemSql.ToString(), new { strAcPOSModifierGroupID = strAcPOSModifierGroupID, strRequestAcCompanyID = companyFilter }).OrderBy(o3 => o3.StockBarcode).ToList();
                                menuCategoryItem.POSModifierGroup01ItemAs = posModifierGroup01ItemAs;
                            }

                            if (menuCategoryItem.AcPOSModifierGroupID02 != string.Empty)
                            {
                                strAcPOSModifierGroupID = menuCategoryItem.AcPOSModifierGroupID02;
                                var posModifierGroup02ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(POSModifierGroupItemSql.ToString(), new { strAcPOSModifierGroupID = strAcPOSModifierGroupID, strRequestAcCompanyID = companyFilter }).OrderBy(o3 => o3.StockBarcode).ToList();
                                menuCategoryItem.POSModifierGroup02ItemAs = posModifierGroup02ItemAs;
                            }

                            if (menuCategoryItem.AcPOSModifierGroupID03 != string.Empty)
                            {
                                strAcPOSModifierGroupID = menuCategoryItem.AcPOSModifierGroupID03;
                                var posModifierGroup03ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(POSModifierGroupItemSql.ToString(), new { strAcPOSModifierGroupID = strAcPOSModifierGroupID, strRequestAcCompanyID = companyFilter }).OrderBy(o3 => o3.StockBarcode).ToList();
                                menuCategoryItem.POSModifierGroup03ItemAs = posModifierGroup03ItemAs;
                            }

                            if (menuCategoryItem.AcPOSModifierGroupID04 != string.Empty)
                            {
                                strAcPOSModifierGroupID = menuCategoryItem.AcPOSModifierGroupID04;
                                var posModifierGroup04ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(POSModifierGroupItemSql.ToString(), new { strAcPOSModifierGroupID = strAcPOSModifierGroupID, strRequestAcCompanyID = companyFilter }).OrderBy(o3 => o3.StockBarcode).ToList();
                                menuCategoryItem.POSModifierGroup04ItemAs = posModifierGroup04ItemAs;
                            }

                            if (menuCategoryItem.AcPOSModifierGroupID05 != string.Empty)
                            {
                                strAcPOSModifierGroupID = menuCategoryItem.AcPOSModifierGroupID05;
                                var posModifierGroup05ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(POSModifierGroupItemSql.ToString(), new { strAcPOSModifierGroupID = strAcPOSModifierGroupID, strRequestAcCompanyID = companyFilter }).OrderBy(o3 => o3.StockBarcode).ToList();
                                menuCategoryItem.POSModifierGroup05ItemAs = posModifierGroup05ItemAs;
                            }

                            if (menuCategoryItem.AcPOSModifierGroupID06 != string.Empty)
                            {
                                strAcPOSModifierGroupID = menuCategoryItem.AcPOSModifierGroupID06;
                                var posModifierGroup06ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(POSModifierGroupItemSql.ToString(), new { strAcPOSModifierGroupID = strAcPOSModifierGroupID, strRequestAcCompanyID = companyFilter }).OrderBy(o3 => o3.StockBarcode).ToList();
                                menuCategoryItem.POSModifierGroup06ItemAs = posModifierGroup06ItemAs;
                            }

                            if (menuCategoryItem.AcPOSModifierGroupID07 != string.Empty)
                            {
                                strAcPOSModifierGroupID = menuCategoryItem.AcPOSModifierGroupID07;
                                var posModifierGroup07ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(POSModifierGroupItemSql.ToString(), new { strAcPOSModifierGroupID = strAcPOSModifierGroupID, strRequestAcCompanyID = companyFilter }).OrderBy(o3 => o3.StockBarcode).ToList();
                                menuCategoryItem.POSModifierGroup07ItemAs = posModifierGroup07ItemAs;
                            }

                            if (menuCategoryItem.AcPOSModifierGroupID08 != string.Empty)
                            {
                                strAcPOSModifierGroupID = menuCategoryItem.AcPOSModifierGroupID08;
                                var posModifierGroup08ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(POSModifierGroupItemSql.ToString(), new { strAcPOSModifierGroupID = strAcPOSModifierGroupID, strRequestAcCompanyID = companyFilter }).OrderBy(o3 => o3.StockBarcode).ToList();
                                menuCategoryItem.POSModifierGroup08ItemAs = posModifierGroup08ItemAs;
                            }

                            if (menuCategoryItem.AcPOSModifierGroupID09 != string.Empty)
                            {
                                strAcPOSModifierGroupID = menuCategoryItem.AcPOSModifierGroupID09;
                                var posModifierGroup09ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(POSModifierGroupItemSql.ToString(), new { strAcPOSModifierGroupID = strAcPOSModifierGroupID, strRequestAcCompanyID = companyFilter }).OrderBy(o3 => o3.StockBarcode).ToList();
                                menuCategoryItem.POSModifierGroup09ItemAs = posModifierGroup09ItemAs;
                            }

                            if (menuCategoryItem.AcPOSModifierGroupID10 != string.Empty)
                            {
                                strAcPOSModifierGroupID = menuCategoryItem.AcPOSModifierGroupID10;
                                var posModifierGroup10ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(POSModifierGroupItemSql.ToString(), new { strAcPOSModifierGroupID = strAcPOSModifierGroupID, strRequestAcCompanyID = companyFilter }).OrderBy(o3 => o3.StockBarcode).ToList();
                                menuCategoryItem.POSModifierGroup10ItemAs = posModifierGroup10ItemAs;
                            }
                        }
                    }

                    // This runs after the modifier lists are loaded, so their items are cleared
                    // too. Stripping earlier would leave images on modifier items fetched
                    // afterward.
                    if (!request.IsReturnImage)
                    {
                        RemoveBase64ImageData(posMenuCategoryItemA);
                    }

                    menuCategory.Add(POSMenuCategory);
                }

                // return Menu object
                posMenu.Menu = menu;
                // Categories were added in the sorted order from above, so the response keeps
                // page-then-position order.
                posMenu.MenuCategoryDetail = menuCategory;

                POSMenusList.Add(posMenu);
            }

            // The two totals come from the menu list before and after paging, not from the nested
            // categories or items.
            var response = new POSMenusResponse()
            {
                POSMenus = POSMenusList,
                TotalRecords = TotalRecords,
                TotalRecordsInPage = TotalRecordsInPage
            };

            return response;
        }

        /// <summary>
        /// Sets ImageDisplayBase64 to null on each item and on every entry in each of its ten
        /// modifier-group lists, changing the objects in place rather than copying them. Null lists
        /// are skipped, so items that never had modifiers loaded pass through without error.
        /// </summary>
        private static void RemoveBase64ImageData(List<AcPOSMenuCategoryItemAs> menuCategoryItems)
        {
            foreach (AcPOSMenuCategoryItemAs menuCategoryItem in menuCategoryItems)
            {
                menuCategoryItem.ImageDisplayBase64 = null;

                // The same null check and loop repeat for groups 01 to 10; an empty list simply
                // loops zero times.
                if (menuCategoryItem.POSModifierGroup01ItemAs != null)
                {
                    foreach (AcPOSModifierGroupCompanyItem item in menuCategoryItem.POSModifierGroup01ItemAs)
                    {
                        item.ImageDisplayBase64 = null;
                    }
                }

                if (menuCategoryItem.POSModifierGroup02ItemAs != null)
                {
                    foreach (AcPOSModifierGroupCompanyItem item in menuCategoryItem.POSModifierGroup02ItemAs)
                    {
                        item.ImageDisplayBase64 = null;
                    }
                }

                if (menuCategoryItem.POSModifierGroup03ItemAs != null)
                {
                    foreach (AcPOSModifierGroupCompanyItem item in menuCategoryItem.POSModifierGroup03ItemAs)
                    {
                        item.ImageDisplayBase64 = null;
                    }
                }

                if (menuCategoryItem.POSModifierGroup04ItemAs != null)
                {
                    foreach (AcPOSModifierGroupCompanyItem item in menuCategoryItem.POSModifierGroup04ItemAs)
                    {
                        item.ImageDisplayBase64 = null;
                    }
                }

                if (menuCategoryItem.POSModifierGroup05ItemAs != null)
                {
                    foreach (AcPOSModifierGroupCompanyItem item in menuCategoryItem.POSModifierGroup05ItemAs)
                    {
                        item.ImageDisplayBase64 = null;
                    }
                }

                if (menuCategoryItem.POSModifierGroup06ItemAs != null)
                {
                    foreach (AcPOSModifierGroupCompanyItem item in menuCategoryItem.POSModifierGroup06ItemAs)
                    {
                        item.ImageDisplayBase64 = null;
                    }
                }

                if (menuCategoryItem.POSModifierGroup07ItemAs != null)
                {
                    foreach (AcPOSModifierGroupCompanyItem item in menuCategoryItem.POSModifierGroup07ItemAs)
                    {
                        item.ImageDisplayBase64 = null;
                    }
                }

                if (menuCategoryItem.POSModifierGroup08ItemAs != null)
                {
                    foreach (AcPOSModifierGroupCompanyItem item in menuCategoryItem.POSModifierGroup08ItemAs)
                    {
                        item.ImageDisplayBase64 = null;
                    }
                }

                if (menuCategoryItem.POSModifierGroup09ItemAs != null)
                {
                    foreach (AcPOSModifierGroupCompanyItem item in menuCategoryItem.POSModifierGroup09ItemAs)
                    {
                        item.ImageDisplayBase64 = null;
                    }
                }

                if (menuCategoryItem.POSModifierGroup10ItemAs != null)
                {
                    foreach (AcPOSModifierGroupCompanyItem item in menuCategoryItem.POSModifierGroup10ItemAs)
                    {
                        item.ImageDisplayBase64 = null;
                    }
                }
            }
        }
    }
}
