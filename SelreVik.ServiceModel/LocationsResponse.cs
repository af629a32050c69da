/*
 * List response for locations. The constructor starts with an empty list and a blank
 * ResponseStatus, so an empty result still serializes as an array, and errors are placed into
 * ResponseStatus.
 */
using ServiceStack;
using SelreVik.ServiceModel.Types;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SelreVik.ServiceModel
{
    [DataContract]
    public class LocationsResponse : IHasResponseStatus
    {
        public LocationsResponse()
        {
            this.ResponseStatus = new ResponseStatus();
            this.Locations = new List<AcLocation>();
        }

        [DataMember]
        public List<AcLocation> Locations { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
}
