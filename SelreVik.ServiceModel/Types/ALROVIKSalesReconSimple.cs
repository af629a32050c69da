/*
 * Carries one ALROVIK sales reconciliation header as a single property of a ServiceStack model.
 * The class declares no table mapping of its own, so storage rules come from the
 * AcALROVIKSalesRecon type it wraps.
 */
using System.Runtime.Serialization;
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
    /// <summary>
    /// This is a wrapper whose only content is the sales reconciliation header, keyed by
    /// AcALROVIKSalesReconID.
    /// </summary>
    public class ALROVIKSalesReconSimple
    {
        /// <summary>
        /// ApiMember only describes the property in the service metadata. Nothing in this class
        /// enforces IsRequired, so a null header is not rejected here.
        /// </summary>
        [ApiMember(Description = "ALROVIK Sales Recon Header - Primary Key: AcALROVIKSalesReconID", DataType = "DocumentHeader", IsRequired=true)]
        [DataMember]
       
        public AcALROVIKSalesRecon DocumentHeader {get;set;}

    }
}
