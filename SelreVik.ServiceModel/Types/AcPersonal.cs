/*
 * Cashier record in which Code is the cashier ID and primary key, Name is the cashier's name, and
 * Active marks whether the cashier is in use.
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
    public class AcPersonal

    {
        [PrimaryKey]
        [ApiMember(Description = "Cashier ID",DataType = "NVARCHAR(10)")]
        public string Code { get; set; }

        [ApiMember(Description = "Cashier Name", DataType = "NVARCHAR(100)")]
        public string Name { get; set; }

        /// <summary>
        /// Y/N flag held as a string, and any other text passes through this class unchanged.
        /// </summary>
        [ApiMember(Description = "Active (Y/N)", DataType = "NVARCHAR(1)")]
        public string Active { get; set; }

        
    }
}
