/*
 * Holds the settings for one link between a company location and an order management service,
 * keyed through OrmLite's [PrimaryKey] on AcQuavilorOMSStoreID. It carries the API URL, the login
 * fields, the access and refresh tokens and a stock issue type ID. Every member is a string,
 * including the date, the active flag and the buffer stock.
 */
using System.Runtime.Serialization;
using ServiceStack;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    public class AcQuavilorOMSStore
    {  

        [PrimaryKey]
        [DataMember]
        public string AcQuavilorOMSStoreID { get; set; }

        [DataMember]
        public string AcQuavilorOMSStoreDesc { get; set; }

        [DataMember]
        public string AcCompanyID { get; set; }

        [DataMember]
        public string AcLocationID { get; set; }

        [DataMember]
        public string IsActive { get; set; }

        /// <summary>
        /// The access token, refresh token and TokenCreateDate are separate plain properties, so
        /// whatever refreshes a token must set all three itself.
        /// </summary>
        [DataMember]
        public string OMSAccessToken { get; set; }

        [DataMember]
        public string OMSRefreshToken { get; set; }

        /// <summary>
        /// Kept as text rather than DateTime, so the caller that reads or writes it does the
        /// formatting and parsing.
        /// </summary>
        [DataMember]
        public string TokenCreateDate { get; set; }

        [DataMember]
        public string OMSSendSystem { get; set; }

        [DataMember]
        public string OMSUsername { get; set; }

        [DataMember]
        public string OMSPassword { get; set; }

        [DataMember]
        public string OMSPlant { get; set; }

        [DataMember]
        public string OMSBufferStock { get; set; }

        [DataMember]
        public string QuavilorOMSAPIUrl { get; set; }

        [DataMember]
        public string AcStockIssueTypeID { get; set; }
    }
}
