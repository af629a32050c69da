/*
 * Lookup row for a POS menu that pairs an ID with its description. AcPOSMenuCategoryAs refers to a
 * menu by the same AcPOSMenuID value and also keeps a copy of this description.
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
    public class AcPOSMenu

    {
        /// <summary>
        /// Primary key, which OrmLite uses to locate the row on update and delete.
        /// </summary>
        [PrimaryKey]
        [ApiMember(Description = "POS Menu ID", DataType = "NVARCHAR(20)")]
        public string AcPOSMenuID { get; set; }

        [ApiMember(Description = "POS Menu Description", DataType = "NVARCHAR(100)")]
        public string AcPOSMenuDesc { get; set; }

        
    }
}
