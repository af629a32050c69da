/*
 * Request body for the version 2 available-stock call, mirroring a nested snake_case message: a
 * common header, a request header and an array of item lines. The route names no verb, so it
 * matches any. The nested classes give the body its shape, and property names match the wire keys
 * exactly as written, so renaming one breaks binding.
 */
using SelreVik.ServiceModel.Types;
using ServiceStack;

namespace SelreVik.ServiceModel
{
    [ServiceStack.ApiAttribute(Description = "Quavilor OMS Request Available Stock API")]
    [ServiceStack.RouteAttribute("/V2/QuavilorOMSReqAvaiStock")]
    public class QuavilorOMSReqAvaiStockV2 : IReturn<QuavilorOMSReqAvaiStockV2Response>
    {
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
            /// <summary>
            /// Null when the sender omits the items element.
            /// </summary>
            public Available_Req_Item[] available_req_item { get; set; }
        }

        public class Available_Req_Item
        {
            public string plant { get; set; }
            public string storage_location { get; set; }
            public string model_code { get; set; }
            /// <summary>
            /// Quantity arrives as text, so any numeric use requires parsing it first.
            /// </summary>
            public string request_quantity { get; set; }
        }

    }
}
