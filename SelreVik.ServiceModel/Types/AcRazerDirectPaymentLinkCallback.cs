/*
 * Holds the fields of a direct payment link callback, keyed by orderid, plus audit fields for who
 * created and last edited the record. As a DataContract, it is read by DataContract-based
 * serializers only through members marked DataMember, so a new property needs that attribute to be
 * carried.
 */
using System;
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    [DataContract]
    public class AcRazerDirectPaymentLinkCallback
    {
        /// <summary>
        /// Marked PrimaryKey, so a table built from this type allows one row per orderid.
        /// </summary>
        [DataMember]
        [PrimaryKey]
        public string orderid { get; set; }

        [DataMember]
        public string nbcb { get; set; }

        /// <summary>
        /// The amount is a decimal, so a two-decimal amount is stored exactly.
        /// </summary>
        [DataMember]
        public decimal amount { get; set; }

        [DataMember]
        public string tranID { get; set; }

        [DataMember]
        public string domain { get; set; }

        [DataMember]
        public string status { get; set; }

        [DataMember]
        public string appcode { get; set; }

        [DataMember]
        public string error_code { get; set; }

        [DataMember]
        public string error_desc { get; set; }

        [DataMember]
        public string skey { get; set; }

        [DataMember]
        public string currency { get; set; }

        [DataMember]
        public string channel { get; set; }

        /// <summary>
        /// paydate and the audit dates are non-nullable DateTime, so a value never set reads as
        /// DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime paydate { get; set; }

        [DataMember]
        public string extraP { get; set; }

        [DataMember]
        public string CreateBy { get; set; }

        [DataMember]
        public DateTime CreateDate { get; set; }

        [DataMember]
        public string EditBy { get; set; }

        [DataMember]
        public DateTime EditDate { get; set; }

    }
}
