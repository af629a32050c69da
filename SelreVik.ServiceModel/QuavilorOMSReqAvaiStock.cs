/*
 * Request body for the available-stock call. A root available_req object holds a common header, a
 * request header and a wrapper around an array of item lines. The route names no verbs, so any
 * method reaches it. With no path variables, every value comes from the body. The snake_case
 * property names are the wire names the serializer reads and writes.
 */
using ServiceStack;
using SelreVik.ServiceModel.Types;
using System.Xml.Serialization;


namespace SelreVik.ServiceModel
{
    [Route("/QuavilorOMSReqAvaiStock")]
    [Api("Quavilor OMS Request Available Stock API")]
    public class QuavilorOMSReqAvaiStock : IReturn<QuavilorOMSReqAvaiStockResponse>
    {
        /// <summary>
        /// This is null when the body lacks available_req. Every nested part is also null until
        /// sent, because no class here creates them.
        /// </summary>
        public Available_Req available_req { get; set; }

        public class Available_Req
        {
            public Common_Header common_header { get; set; }
            public Available_Req_Header available_req_header { get; set; }
            public Available_Req_Items available_req_items { get; set; }
        }

        public class Common_Header
        {
            public string message_id { get; set; }
            public string send_system { get; set; }
            public string send_date { get; set; }
            public string send_time { get; set; }
            public string in_company { get; set; }
            public string send_code { get; set; }
        }

        public class Available_Req_Header
        {
            public string confirm_flag { get; set; }
            public string online_store_id { get; set; }
            public string po_no { get; set; }
        }

        public class Available_Req_Items
        {
            public Available_Req_Item[] available_req_item { get; set; }
        }

        public class Available_Req_Item
        {
            public string plant { get; set; }
            public string storage_location { get; set; }
            public string model_code { get; set; }
            /// <summary>
            /// The quantity is carried as text like every other field here, so parsing and range
            /// checks fall to whoever reads it.
            /// </summary>
            public string request_quantity { get; set; }
        }
    }
}
