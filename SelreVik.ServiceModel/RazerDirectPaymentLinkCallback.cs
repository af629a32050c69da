/*
 * Declares the POST body for a payment-link callback and the response type used when that callback
 * is handled. The request is marked IReturn<string>, so typed clients expect a plain string back,
 * while RazerDirectPayCallbackResponse wraps an AcRazerDirectPaymentLinkCallback together with a
 * ResponseStatus. Every callback field is a string, so amounts, dates and codes arrive unparsed.
 */
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region RazerDirectPaymentLinkCallback
    [Api("Razer Direct Payment Link Callback API")]
    [Tag("Callback Module")]
    [Route("/RazerDirectPaymentLinkCallback", "POST")]
    public class RazerDirectPaymentLinkCallback : IReturn<string>
    {
        /// <summary>
        /// Each DataMember name declares the bracketed params[...] key for its field, while the C#
        /// property names stay unbracketed.
        /// </summary>
        [DataMember(Name = "params[nbcb]")]
        public string nbcb { get; set; }
        [DataMember(Name = "params[amount]")]
        public string amount { get; set; }
        [DataMember(Name = "params[orderid]")]
        public string orderid { get; set; }
        [DataMember(Name = "params[tranID]")]
        public string tranID { get; set; }
        [DataMember(Name = "params[domain]")]
        public string domain { get; set; }
        [DataMember(Name = "params[status]")]
        public string status { get; set; }
        [DataMember(Name = "params[appcode]")]
        public string appcode { get; set; }
        [DataMember(Name = "params[error_code]")]
        public string error_code { get; set; }
        [DataMember(Name = "params[error_desc]")]
        public string error_desc { get; set; }
        [DataMember(Name = "params[skey]")]
        public string skey { get; set; }
        [DataMember(Name = "params[currency]")]
        public string currency { get; set; }
        [DataMember(Name = "params[channel]")]
        public string channel { get; set; }
        [DataMember(Name = "params[paydate]")]
        public string paydate { get; set; }
        /// <summary>
        /// extraP arrives as an opaque string; nothing here imposes any structure on it.
        /// </summary>
        [DataMember(Name = "params[extraP]")]
        public string extraP { get; set; }     
    }

    public class RazerDirectPayCallbackResponse : IHasResponseStatus
    {
        public RazerDirectPayCallbackResponse()
        {
            // Created here, so CallbackResult is non-null before a handler copies callback values
            // into it.
            CallbackResult = new AcRazerDirectPaymentLinkCallback();
            ResponseStatus = new ResponseStatus();
        }
        public ResponseStatus ResponseStatus { get; set; }
        public AcRazerDirectPaymentLinkCallback CallbackResult { get; set; }
        
    }

    #endregion
}
