/*
 * Holds one bill payment method: its ID, description, payment type, Y/N flags, and the account
 * numbers used for the payment and for bank charges; BillPaymentMethodsResponse returns lists of
 * it.
 */
using System;
using ServiceStack.DataAnnotations;
using ServiceStack;

namespace SelreVik.ServiceModel.Types
{
    public class AcBillPaymentMethod
    {
        /// <summary>
        /// Without [DataContract], every public property is serialized; the NVARCHAR sizes in
        /// ApiMember document the column lengths but are not enforced by this class.
        /// </summary>
        [ApiMember(DataType = "NVARCHAR(20)", Description = "Payment Method ID")]
        [PrimaryKey]
        public string AcBillPaymentMethodID { get; set; }

        [ApiMember(DataType = "NVARCHAR(100)", Description = "Payment Method Description")]
        public string AcBillPaymentMethodDesc { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Payment Type ID")]
        public string AcBillPaymentTypeID { get; set; }

        [ApiMember(DataType = "NVARCHAR(1)", Description = "Active (Y/N)")]
        public string IsActive { get; set; }

        [ApiMember(DataType = "NVARCHAR(1)", Description = "Is Force Reference Number (Y/N)")]
        public string IsForceReferenceNumber { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Account Number (Payment)")]
        public string AccountNoPayment { get; set; }

        [ApiMember(DataType = "NVARCHAR(20)", Description = "Account Number (Bank Charge)")]
        public string AccountNoBankCharge { get; set; }
    }
}
