/*
 * Payment method row made up of a short code as primary key, a description, a payment type, an
 * active flag and a face value that applies mainly to cash codes.
 */
using System;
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
    public class AcPayment

    {
        [PrimaryKey]
        [ApiMember(Description = "Payment Code",DataType = "NVARCHAR(10)")]
        public string AcPaymentCode { get; set; }

        [ApiMember(Description = "Payment Description", DataType = "NVARCHAR(100)")]
        public string AcPaymentDesc { get; set; }

        [ApiMember(Description = "Payment Type", DataType = "NVARCHAR(20)")]
        public string PaymentType { get; set; }

        /// <summary>
        /// Active is a one-character string expected to be Y or N, and this class does not check
        /// it.
        /// </summary>
        [ApiMember(Description = "Active (Y/N)", DataType = "NVARCHAR(1)")]
        public string Active { get; set; }

        /// <summary>
        /// PaymentValue is a decimal, so a code with no value set reads as 0. For example, a cash
        /// code for a 50.00 note would carry 50.00 here.
        /// </summary>
        [ApiMember(Description = "Payment Value of the code. Typically applicable to Payment Type = 'CASH'", DataType = "Numeric(18,2)")]
        public decimal PaymentValue { get; set; }
        
    }
}
