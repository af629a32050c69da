/*
 * Placement row that puts one POS menu category on one menu at a page number and a slot within
 * that page. It also holds copies of both descriptions and an edit date. Nothing here ties the
 * copied descriptions to the AcPOSMenu and AcPOSMenuCategory rows, so they keep whatever was
 * written into them.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.ComponentModel;
using ServiceStack.DataAnnotations;
using ServiceStack.OrmLite;
using ServiceStack;
using ServiceStack.Validation;
using System.Data.SqlClient;
using SelreVik.Helper;
using SelreVik.ServiceModel;
using System.Transactions;
using ServiceStack.ServiceInterface;


namespace SelreVik.ServiceModel.Types
{
    public class AcPOSMenuCategoryAs

    {
        /// <summary>
        /// The record ID is declared NVARCHAR(40), twice the width of the menu and category IDs it
        /// sits beside.
        /// </summary>
        [PrimaryKey]
        [ApiMember(Description = "POS Menu Category Record ID", DataType = "NVARCHAR(40)")]
        public string AcPOSMenuCategoryAsID { get; set; }

        [ApiMember(Description = "POS Menu ID", DataType = "NVARCHAR(20)")]
        public string AcPOSMenuID { get; set; }

        [ApiMember(Description = "POS Menu Category ID", DataType = "NVARCHAR(20)")]
        public string AcPOSMenuCategoryID { get; set; }

        /// <summary>
        /// The limits stated in the descriptions give at most 5 pages of 9 slots each, which is 45
        /// category placements per menu. The int fields themselves accept any value, and both read
        /// as 0 until they are assigned.
        /// </summary>
        [ApiMember(Description = "Menu Page Number. Support up-to 5 pages for menu categories. Each page can consists of up-to 9 categories.", DataType = "INTEGER")]
        public int MenuPageNumber { get; set; }

        [ApiMember(Description = "Category position in a Menu Page. Possible possible value from 1 to 9.", DataType = "INTEGER")]
        public int PositionInPage { get; set; }

        [ApiMember(Description = "POS Menu Description", DataType = "NVARCHAR(100)")]
        public string AcPOSMenuDesc { get; set; }

        [ApiMember(Description = "POS Menu Category Description", DataType = "NVARCHAR(100)")]
        public string AcPOSMenuCategoryDesc { get; set; }
         
        /// <summary>
        /// EditDate is non-nullable, so an unset value is DateTime.MinValue.
        /// </summary>
        [ApiMember(Description = "POS Menu Edit Date", DataType = "DATETIME")]
        public DateTime EditDate { get; set; }


    }
}
