/*
 * Describes a bill payment method by ID, description and payment type, with two Y/N flags and the
 * payment and bank charge account numbers, and unlike its neighbours it carries no DataContract or
 * DataMember attributes and marks no member as required.
 */
using System;
using ServiceStack;
using System.ComponentModel.DataAnnotations;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    public class AcBillPaymentMethod
    {

        [ApiMember(Description = "Payment Method ID", DataType = "NVARCHAR(20)"), PrimaryKey]
        public string AcBillPaymentMethodID { get; set; }

        [ApiMember(Description = "Payment Method Description", DataType = "NVARCHAR(100)")]
        public string AcBillPaymentMethodDesc { get; set; }

        [ApiMember(Description = "Payment Type ID", DataType = "NVARCHAR(20)")]
        public string AcBillPaymentTypeID { get; set; }

        /// <summary>
        /// The Y/N flags are plain strings, so nothing here limits them to those two letters or to
        /// the single character the metadata describes.
        /// </summary>
        [ApiMember(Description = "Active (Y/N)", DataType = "NVARCHAR(1)")]
        public string IsActive { get; set; }

        [ApiMember(Description = "Is Force Reference Number (Y/N)", DataType = "NVARCHAR(1)")]
        public string IsForceReferenceNumber { get; set; }

        [ApiMember(Description = "Account Number (Payment)", DataType = "NVARCHAR(20)")]
        public string AccountNoPayment { get; set; }

        [ApiMember(Description = "Account Number (Bank Charge)", DataType = "NVARCHAR(20)")]
        public string AccountNoBankCharge { get; set; }

    }
}
