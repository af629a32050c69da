/*
 * Parameterless GET /Locations request for location records. IReturn pairs it with
 * LocationsResponse so typed clients get that type back.
 */
using ServiceStack;
using SelreVik.ServiceModel.Types;
using System.Collections.Generic;

namespace SelreVik.ServiceModel
{
    [ApiAttribute(Description = "Locations API")]
    [TagAttribute(Name = "Common Module")]
    [Route("/Locations", "GET", Summary = "Location (Outlets) records", Notes = "List of location available")]
    public class Locations : IReturn<LocationsResponse>
    {
    }
}
