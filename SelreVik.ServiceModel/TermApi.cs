/*
 * Exposes AcTerm records through an AutoQuery endpoint.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{

    /// <summary>
    /// AutoQuery supplies the field filters, so the request needs no custom members.
    /// </summary>
    [Route("/query/Terms")]
    public class QueryTerms : QueryDb<AcTerm>
    {
    }
}
