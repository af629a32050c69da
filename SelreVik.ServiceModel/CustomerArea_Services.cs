/*
 * Pairs a GET and a POST on the same /CustomerAreas path, told apart only by verb. The GET returns
 * AcArea records with no filter. The POST sends one AcArea in CreateCustomerArea and gets one back
 * in CreateCustomerAreaResponse.
 */
using System.Collections.Generic;
using ServiceStack;
using SelreVik.ServiceModel.Types;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace SelreVik.ServiceModel
{
    #region Customer Areas

    [Api("Customer Areas API")]
    [Tag("Customer Module")]
    [Route("/CustomerAreas", "GET")]
    public class CustomerAreas : IReturn<CustomerAreasResponse>
    {
    }

    [DataContract]
    public class CustomerAreasResponse : IHasResponseStatus
    {
        public CustomerAreasResponse()
        {
            ResponseStatus = new ResponseStatus();
            CustomerAreas = new List<AcArea>();
        }

        [DataMember]
        public List<AcArea> CustomerAreas { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    [Api("Customer Areas API")]
    [Tag("Customer Module")]
    [Route("/CustomerAreas", Verbs = "POST")]
    public class CreateCustomerArea
    {
        public AcArea CustomerArea { get; set; }
    }

    /// <summary>
    /// No constructor sets defaults, so both properties are null until assigned.
    /// </summary>
    public class CreateCustomerAreaResponse
    {
        [DataMember]
        public AcArea CustomerArea { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion

}
