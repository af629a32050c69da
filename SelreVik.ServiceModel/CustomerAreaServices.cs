/*
 * Declares the customer area contract. GET /CustomerAreas lists AcArea records, POST
 * /CustomerAreas creates one, and /query/CustomerAreas adds AutoQuery. The GET and POST requests
 * share one path and are told apart only by verb.
 */
using System.Runtime.Serialization;
using ServiceStack;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    [Api("Customer Areas API")]
    [Tag("Customer Module")]
    [Route("/CustomerAreas", "GET")]
    public class CustomerAreas : IReturn<CustomerAreasResponse>
    { }

    [DataContract]
    public class CustomerAreasResponse : IHasResponseStatus
    {
        /// <summary>
        /// The list and status start non-null, so a GET with no matches still returns an empty
        /// list.
        /// </summary>
        public CustomerAreasResponse()
        {
            ResponseStatus = new ResponseStatus();
            CustomerAreas = new System.Collections.Generic.List<AcArea>();
        }
        [DataMember]
        public System.Collections.Generic.List<AcArea> CustomerAreas { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

   /// <summary>
   /// Unlike the GET request, this type declares no IReturn&lt;&gt;, so nothing in this code ties
   /// it to CreateCustomerAreaResponse.
   /// </summary>
   [Api("Customer Areas API")]
   [Tag("Customer Module")]
   [Route("/CustomerAreas", Verbs = "POST")]
   public class CreateCustomerArea
   {
       public AcArea CustomerArea { get; set; }
   }

   /// <summary>
   /// There is no constructor here, so CustomerArea and ResponseStatus stay null until a handler
   /// sets them.
   /// </summary>
   public class CreateCustomerAreaResponse
   {
       [DataMember]
       public AcArea CustomerArea { get; set; }

       [DataMember]
       public ResponseStatus ResponseStatus { get; set; }
   }

   [Route("/query/CustomerAreas")]
    public class QueryCustomerAreas : QueryDb<AcArea>
    {
    }
}
