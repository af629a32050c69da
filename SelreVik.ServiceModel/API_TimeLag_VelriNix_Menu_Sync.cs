/*
 * Declares the POST body that reports the state of a menu sync job, the reply returned for it, and
 * the table row that stores that state. Each request field has a same-named
 * AcVelriNixMenuSyncState column, and the row adds its own string key, audit columns and Stamp.
 */
using System;
using System.Collections.Generic;
using ServiceStack;
using ServiceStack.DataAnnotations;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    /* --- API Endpoints ---*/

    [Api("VelriNix Menu Sync State API")]
    [Tag("VelriNix Module")]
    [Route("/velrinix/menu/sync", "POST")]
    public class VelriNixMenuSyncStateRequest : IReturn<VelriNixMenuSyncResponse>
    {
        [DataMember]
        public string requestID { get; set; }

        [DataMember]
        public string merchantID { get; set; }

        [DataMember]
        public string partnerMerchantID { get; set; }

        [DataMember]
        public string jobID { get; set; }

        /// <summary>
        /// Kept as received text. AcVelriNixMenuSyncState.UpdatedAt is a nullable DateTime, so the
        /// text has to be parsed before storing.
        /// </summary>
        [DataMember]
        public string updatedAt { get; set; }

        [DataMember]
        public string status { get; set; }

        /// <summary>
        /// This is a list on the wire, but the row has one Error string, so several entries have to
        /// be joined into it or only one kept.
        /// </summary>
        [DataMember]
        public List<String> errors { get; set; }
    }

    public class VelriNixMenuSyncResponse
    {
        [DataMember]
        public string requestID { get; set; }

        [DataMember]
        public string jobID { get; set; }

        [DataMember]
        public string status { get; set; }

        [DataMember]
        public string message { get; set; }
    }

    /* --- Database Model ---*/

    [Alias("AcVelriNixMenuSyncState")]
    public class AcVelriNixMenuSyncState
    {
        /// <summary>
        /// The key is a string, so no database-generated number fills it, and a value has to be set
        /// before insert.
        /// </summary>
        [PrimaryKey]
        public string AcVelriNixMenuSyncStateID { get; set; }
        public string RequestID { get; set; }
        public string MerchantID { get; set; }
        public string PartnerMerchantID { get; set; }
        public string JobID { get; set; }
        public DateTime? UpdatedAt { get; set; }
        public string Status { get; set; }
        public string Error { get; set; }

        /// <summary>
        /// CreateBy, CreateDate, EditBy and EditDate have no counterpart in the request, so they
        /// must be filled separately.
        /// </summary>
        public string CreateBy { get; set; }

        public DateTime? CreateDate { get; set; }

        public string EditBy { get; set; }

        public DateTime? EditDate { get; set; }

        public int Stamp { get; set; }
    }


}
