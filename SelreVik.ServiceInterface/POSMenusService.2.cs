/*
 * Serves a paged, nested listing of POS menus to authenticated callers who hold the enquiry
 * permission. Get calls one stored procedure for the menus that match optional menu, location and
 * company filters, then sorts and pages the result in memory. For each menu on the page it calls a
 * second procedure for the menu's categories, and a third for each category's items. For each item
 * flagged "Y" it calls a fourth procedure for up to ten modifier groups. The results are nested
 * into POSMenu and POSMenuCategoryDetail objects, and RemoveBase64ImageData strips image data from
 * them in place unless the request asks for images.
 */
using System;
using System.Linq;
using System.Text;
using ServiceStack;
using SelreVik.ServiceModel;
using System.Collections.Generic;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;
using System.Data;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack rejects unauthenticated requests to this service, and the attribute on Get also
    /// requires the named permission string.
    /// </summary>
    [Authenticate]
    public class POSMenusService : Service
    {
        /// <summary>
        /// Default page size. Get overwrites this field with request.RecordsPerPage when that is
        /// non-null, so paging uses the request's value if one is given and the field's current
        /// value otherwise.
        /// </summary>
        private int PageCount = 20;

        [RequiredPermission("POSMenuList-Enquiry.GET")]
        public POSMenusResponse Get(POSMenus request)
        {
            // With RecordsPerPage 0, the Take call below returns an empty page, while TotalRecords
            // still counts every match.
            this.PageCount = request.RecordsPerPage ?? this.PageCount;

            int TotalRecords = 0;
            int TotalRecordsInPage = 0;

            // A null menu or location filter becomes an empty string before it reaches the
            // procedure, but a whitespace-only value is passed unchanged.
            string whereAcPOSMenuID = "";
            if (request.AcPOSMenuID != null)
            {
                whereAcPOSMenuID = request.AcPOSMenuID;

            }
            string whereAcLocationID = "";
            if (request.AcLocationID != null)
            {
                whereAcLocationID = request.AcLocationID;

            }
            // The company filter is handled more strictly than the two above: null, empty and
            // whitespace-only values all become an empty string.
            string whereAcCompanyID = string.Empty;
            if (!string.IsNullOrWhiteSpace(request.AcCompanyID))
            {
                whereAcCompanyID = request.AcCompanyID;
            }

            List<AcPOSMenu> AcPOSMenuList = new List<AcPOSMenu>();
            List<AcPOSMenu> tempTotalRecords = new List<AcPOSMenu>();

            // Raises the timeout for the commands that follow to 120 seconds, because one request
            // can issue many procedure calls.
            Db.SetCommandTimeout(120);

            var sqlBuilder = new StringBuilder();
            sqlBuilder.AppendLine("EXEC pfapi70070GetPOSMenu @strRequestAcPOSMenuID, @strRequestAcLocationID, @strRequestAcCompanyID");

            // Sorting by AcPOSMenuID after the fetch gives the pages a fixed order, whatever order
            // the procedure returns rows in.
            tempTotalRecords = Db.SqlList<AcPOSMenu>(sqlBuilder.ToString(),
            new
            {
                strRequestAcPOSMenuID = whereAcPOSMenuID,
                strRequestAcLocationID = whereAcLocationID,
                strRequestAcCompanyID = whereAcCompanyID
            }).OrderBy(o => o.AcPOSMenuID).ToList();

            // Pages are 1-based, and a missing Page counts as 1. For example, 45 matches with page
            // size 20 and Page 3 give Skip(40).Take(20), which returns 5 menus. Page 0 gives
            // Skip(-20), which skips nothing and returns the first page.
            AcPOSMenuList.AddRange(tempTotalRecords
                .Skip((request.Page.GetValueOrDefault(1) - 1) * this.PageCount)
                .Take(this.PageCount).ToList());

            // TotalRecords is the count before paging and TotalRecordsInPage the count after it;
            // in the example above they are 45 and 5.
            TotalRecords = tempTotalRecords.Count;
            TotalRecordsInPage = AcPOSMenuList.Count;

            List<POSMenu> POSMenus = new List<POSMenu>();

            // Only menus on the current page get the nested lookups. A page of 20 menus with 5
            // categories each costs 1 + 20 + 100 procedure calls before any modifier lookups.
            foreach (var I in AcPOSMenuList)
            {
                POSMenu posMenu = new POSMenu();
                List<POSMenuCategoryDetail> posCategoryDetails = new List<POSMenuCategoryDetail>();

                // The response menu carries only the ID and description, not every field the
                // procedure returned.
                AcPOSMenu newAcPOSMenu = new AcPOSMenu();
                newAcPOSMenu.AcPOSMenuID = I.AcPOSMenuID;
                newAcPOSMenu.AcPOSMenuDesc = I.AcPOSMenuDesc;

                var sqlBuilder2 = new StringBuilder();
                sqlBuilder2.AppendLine("EXEC pfapi70070GetPOSMenuCategoryAs @strAcPOSMenuID, @strRequestAcLocationID, @strRequestAcCompanyID ");

                var strAcPOSMenuID = I.AcPOSMenuID;

                // Categories are fetched with the same location and company filters as the menus,
                // then ordered by menu page and by position within that page.
                foreach (var J in Db.SqlList<AcPOSMenuCategoryAs>(sqlBuilder2.ToString(),
                    new
                    {
                        strAcPOSMenuID = strAcPOSMenuID,
                        strRequestAcLocationID = whereAcLocationID,
                        strRequestAcCompanyID = whereAcCompanyID
                    }).OrderBy(o => o.MenuPageNumber).ThenBy(o => o.PositionInPage).ToList())
                {
                    POSMenuCategoryDetail posCategoryDetail = new POSMenuCategoryDetail();

                    // Copies eight fields of the category row into a fresh object, and that object
                    // is what the response exposes.
                    AcPOSMenuCategoryAs newAcPOSMenuCategoryAs = new AcPOSMenuCategoryAs();
                    newAcPOSMenuCategoryAs.AcPOSMenuCategoryAsID = J.AcPOSMenuCategoryAsID;
                    newAcPOSMenuCategoryAs.AcPOSMenuID = J.AcPOSMenuID;
                    newAcPOSMenuCategoryAs.AcPOSMenuCategoryID = J.AcPOSMenuCategoryID;
                    newAcPOSMenuCategoryAs.MenuPageNumber = J.MenuPageNumber;
                    newAcPOSMenuCategoryAs.PositionInPage = J.PositionInPage;
                    newAcPOSMenuCategoryAs.AcPOSMenuDesc = J.AcPOSMenuDesc;
                    newAcPOSMenuCategoryAs.AcPOSMenuCategoryDesc = J.AcPOSMenuCategoryDesc;
                    newAcPOSMenuCategoryAs.EditDate = J.EditDate;

                    List<AcPOSMenuCategoryItemAs> acPOSMenuCategoryItemAs = new List<AcPOSMenuCategoryItemAs>();

                    var sqlBuilder3 = new StringBuilder();
                    sqlBuilder3.AppendLine("EXEC pfapi70070GetPOSMenuCategoryItemAs @strAcPOSMenuCategoryAsID, @strRequestAcLocationID, @strRequestAcCompanyID");

                    var strAcPOSMenuCategoryAsID = newAcPOSMenuCategoryAs.AcPOSMenuCategoryAsID;

                    // Items are ordered by item page, then by position within the page, so the
                    // list follows the screen layout.
                    acPOSMenuCategoryItemAs = Db.SqlList<AcPOSMenuCategoryItemAs>(sqlBuilder3.ToString(),
                        new
                        {
                            strAcPOSMenuCategoryAsID = strAcPOSMenuCategoryAsID,
                            strRequestAcLocationID = whereAcLocationID,
                            strRequestAcCompanyID = whereAcCompanyID
                        }).OrderBy(o => o.ItemPageNumber).ThenBy(o => o.ItemPositionInPage).ToList();

                    posCategoryDetail.MenuCategoryAs = newAcPOSMenuCategoryAs;
                    // The detail holds a reference to this same list, so modifier lists attached
                    // and images cleared further down still appear in the response.
                    posCategoryDetail.MenuCategoryItemAs = acPOSMenuCategoryItemAs;

                    foreach (var K in acPOSMenuCategoryItemAs)
                    {
                        // The match is exact and case-sensitive, so only "Y" loads modifiers.
                        // Equals is called on the literal, so a null IsModifierItemFlow skips.
                        if ("Y".Equals(K.IsModifierItemFlow))
                        {
                            var sqlBuilder4 = new StringBuilder();
                            // One command text serves all ten modifier group lookups below. This
                            // procedure takes only the group ID and the company filter, not the
                            // location.
                            sqlBuilder4.AppendLine("EXEC pfapi70080GetPOSModifierGroupItem @strAcPOSModifierGroupID, @strRequestAcCompanyID ");

                            // Each of the ten blocks skips its lookup only when the ID is exactly
                            // the empty string; a null ID does not fail this test. Every fetched
                            // list is ordered by StockBarcode and assigned to the matching
                            // POSModifierGroupNNItemAs property.
                            if (K.AcPOSModifierGroupID01 != string.Empty)
                            {
                                var acPOSModifierGroupID01 = K.AcPOSModifierGroupID01;
                                var posModifierGroup01ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(sqlBuilder4.ToString(),
                                new
                                {
                                    strAcPOSModifierGroupID = acPOSModifierGroupID01,
                                    strRequestAcCompanyID = whereAcCompanyID
                                }).OrderBy(o => o.StockBarcode).ToList();
                                K.POSModifierGroup01ItemAs = posModifierGroup01ItemAs;
                            }

                            if (K.AcPOSModifierGroupID02 != string.Empty)
                            {
                                var acPOSModifierGroupID02 = K.AcPOSModifierGroupID02;
                                var posModifierGroup02ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(sqlBuilder4.ToString(),
                                new
                                {
                                    strAcPOSModifierGroupID = acPOSModifierGroupID02,
                                    strRequestAcCompanyID = whereAcCompanyID
                                }).OrderBy(o => o.StockBarcode).ToList();
                                K.POSModifierGroup02ItemAs = posModifierGroup02ItemAs;
                            }

                            if (K.AcPOSModifierGroupID03 != string.Empty)
                            {
                                var acPOSModifierGroupID03 = K.AcPOSModifierGroupID03;
                                var posModifierGroup03ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(sqlBuilder4.ToString(),
                                new
                                {
                                    strAcPOSModifierGroupID = acPOSModifierGroupID03,
                                    strRequestAcCompanyID = whereAcCompanyID
                                }).OrderBy(o => o.StockBarcode).ToList();
                                K.POSModifierGroup03ItemAs = posModifierGroup03ItemAs;
                            }

                            if (K.AcPOSModifierGroupID04 != string.Empty)
                            {
                                var acPOSModifierGroupID04 = K.AcPOSModifierGroupID04;
                                var posModifierGroup04ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(sqlBuilder4.ToString(),
                                new
                                {
                                    strAcPOSModifierGroupID = acPOSModifierGroupID04,
                                    strRequestAcCompanyID = whereAcCompanyID
                                }).OrderBy(o => o.StockBarcode).ToList();
                                K.POSModifierGroup04ItemAs = posModifierGroup04ItemAs;
                            }

                            if (K.AcPOSModifierGroupID05 != string.Empty)
                            {
                                var acPOSModifierGroupID05 = K.AcPOSModifierGroupID05;
                                var posModifierGroup05ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(sqlBuilder4.ToString(),
                                new
                                {
                                    strAcPOSModifierGroupID = acPOSModifierGroupID05,
                                    strRequestAcCompanyID = whereAcCompanyID
                                }).OrderBy(o => o.StockBarcode).ToList();
                                K.POSModifierGroup05ItemAs = posModifierGroup05ItemAs;
                            }

                            if (K.AcPOSModifierGroupID06 != string.Empty)
                            {
                                var acPOSModifierGroupID06 = K.AcPOSModifierGroupID06;
                                var posModifierGroup06ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(sqlBuilder4.ToString(),
                                new
                                {
                                    strAcPOSModifierGroupID = acPOSModifierGroupID06,
                                    strRequestAcCompanyID = whereAcCompanyID
                                }).OrderBy(o => o.StockBarcode).ToList();
                                K.POSModifierGroup06ItemAs = posModifierGroup06ItemAs;
                            }

                            if (K.AcPOSModifierGroupID07 != string.Empty)
                            {
                                var acPOSModifierGroupID07 = K.AcPOSModifierGroupID07;
                                var posModifierGroup07ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(sqlBuilder4.ToString(),
                                new
                                {
                                    strAcPOSModifierGroupID = acPOSModifierGroupID07,
                                    strRequestAcCompanyID = whereAcCompanyID
                                }).OrderBy(o => o.StockBarcode).ToList();
                                K.POSModifierGroup07ItemAs = posModifierGroup07ItemAs;
                            }

                            if (K.AcPOSModifierGroupID08 != string.Empty)
                            {
                                var acPOSModifierGroupID08 = K.AcPOSModifierGroupID08;
                                var posModifierGroup08ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(sqlBuilder4.ToString(),
                                new
                                {
                                    strAcPOSModifierGroupID = acPOSModifierGroupID08,
                                    strRequestAcCompanyID = whereAcCompanyID
                                }).OrderBy(o => o.StockBarcode).ToList();
                                K.POSModifierGroup08ItemAs = posModifierGroup08ItemAs;
                            }

                            if (K.AcPOSModifierGroupID09 != string.Empty)
                            {
                                var acPOSModifierGroupID09 = K.AcPOSModifierGroupID09;
                                var posModifierGroup09ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(sqlBuilder4.ToString(),
                                new
                                {
                                    strAcPOSModifierGroupID = acPOSModifierGroupID09,
                                    strRequestAcCompanyID = whereAcCompanyID
                                }).OrderBy(o => o.StockBarcode).ToList();
                                K.POSModifierGroup09ItemAs = posModifierGroup09ItemAs;
                            }

                            if (K.AcPOSModifierGroupID10 != string.Empty)
                            {
                                var acPOSModifierGroupID10 = K.AcPOSModifierGroupID10;
                                var posModifierGroup10ItemAs = Db.SqlList<AcPOSModifierGroupCompanyItem>(sqlBuilder4.ToString(),
                                new
                                {
                                    strAcPOSModifierGroupID = acPOSModifierGroupID10,
                                    strRequestAcCompanyID = whereAcCompanyID
                                }).OrderBy(o => o.StockBarcode).ToList();
                                K.POSModifierGroup10ItemAs = posModifierGroup10ItemAs;
                            }
                        }
                    }

                    // This runs after the modifier lists are attached, so their entries are
                    // cleared too; if it ran earlier, modifier images would survive.
                    if (!request.IsReturnImage)
                    {
                        // clear all image for performance enhancement
                        RemoveBase64ImageData(acPOSMenuCategoryItemAs);
                    }

                    // Categories are added in the sorted order, and menus in paged order, so the
                    // nesting keeps every ordering set above.
                    posCategoryDetails.Add(posCategoryDetail);
                }

                posMenu.Menu = newAcPOSMenu;
                posMenu.MenuCategoryDetail = posCategoryDetails;

                POSMenus.Add(posMenu);
            }

            // When nothing matches, POSMenus is an empty list and both counts are zero.
            return new POSMenusResponse
            {
                POSMenus = POSMenus,
                TotalRecords = TotalRecords,
                TotalRecordsInPage = TotalRecordsInPage
            };
        }

        /// <summary>
        /// Sets ImageDisplayBase64 to null on each item, and on each entry of the item's ten
        /// modifier lists, changing the objects in place. A list left null, for an item not flagged
        /// "Y" or with an empty group ID, is skipped. Nothing is returned, because the caller's
        /// list is the one placed in the response.
        /// </summary>
        private static void RemoveBase64ImageData(List<AcPOSMenuCategoryItemAs> menuCategoryItems)
        {
            foreach (var I in menuCategoryItems)
            {
                // The item's own image is cleared whether or not it has any modifier lists.
                I.ImageDisplayBase64 = null;

                // The ten blocks below are identical except for which group list they walk, and
                // the null check keeps an unloaded group from throwing.
                if (I.POSModifierGroup01ItemAs != null)
                {
                    foreach (var J in I.POSModifierGroup01ItemAs)
                    {
                        J.ImageDisplayBase64 = null;
                    }
                }
                if (I.POSModifierGroup02ItemAs != null)
                {
                    foreach (var J in I.POSModifierGroup02ItemAs)
                    {
                        J.ImageDisplayBase64 = null;
                    }
                }
                if (I.POSModifierGroup03ItemAs != null)
                {
                    foreach (var J in I.POSModifierGroup03ItemAs)
                    {
                        J.ImageDisplayBase64 = null;
                    }
                }
                if (I.POSModifierGroup04ItemAs != null)
                {
                    foreach (var J in I.POSModifierGroup04ItemAs)
                    {
                        J.ImageDisplayBase64 = null;
                    }
                }
                if (I.POSModifierGroup05ItemAs != null)
                {
                    foreach (var J in I.POSModifierGroup05ItemAs)
                    {
                        J.ImageDisplayBase64 = null;
                    }
                }
                if (I.POSModifierGroup06ItemAs != null)
                {
                    foreach (var J in I.POSModifierGroup06ItemAs)
                    {
                        J.ImageDisplayBase64 = null;
                    }
                }
                if (I.POSModifierGroup07ItemAs != null)
                {
                    foreach (var J in I.POSModifierGroup07ItemAs)
                    {
                        J.ImageDisplayBase64 = null;
                    }
                }
                if (I.POSModifierGroup08ItemAs != null)
                {
                    foreach (var J in I.POSModifierGroup08ItemAs)
                    {
                        J.ImageDisplayBase64 = null;
                    }
                }
                if (I.POSModifierGroup09ItemAs != null)
                {
                    foreach (var J in I.POSModifierGroup09ItemAs)
                    {
                        J.ImageDisplayBase64 = null;
                    }
                }
                if (I.POSModifierGroup10ItemAs != null)
                {
                    foreach (var J in I.POSModifierGroup10ItemAs)
                    {
                        J.ImageDisplayBase64 = null;
                    }
                }
            }
        }
    }
}
