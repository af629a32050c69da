/*
 * Lookup row for a POS menu category. AcPOSMenuCategoryAs places a category on a menu page by
 * holding this AcPOSMenuCategoryID together with an AcPOSMenuID.
 */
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
    public class AcPOSMenuCategory

    {
        /// <summary>
        /// Primary key, so each category ID appears once in this table even if placement rows refer
        /// to it more than once.
        /// </summary>
        [PrimaryKey]
        [ApiMember(Description = "POS Menu Category ID", DataType = "NVARCHAR(20)")]
        public string AcPOSMenuCategoryID { get; set; }

        [ApiMember(Description = "POS Menu Category Description", DataType = "NVARCHAR(100)")]
        public string AcPOSMenuCategoryDesc { get; set; }

        
    }
}
