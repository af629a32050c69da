/*
 * Declares a parameterless GET /Locations request that returns AcLocation rows in a list, plus an
 * AutoQuery search over the same type at /query/Locations.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Route("/Locations", "GET", Summary = "Location (Outlets) records", Notes = "List of location available")]
    [Api("Locations API")]
    [Tag("Common Module")]
    public class Locations : IReturn<LocationsResponse>
    {

    }

    [DataContract]
    public class LocationsResponse : IHasResponseStatus
    {
        /// <summary>
        /// ResponseStatus and the list start non-null, so an empty location table yields an empty
        /// array.
        /// </summary>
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

    [Route("/query/Locations")]
    public class QueryLocations : QueryDb<AcLocation>
    {
    }



}
