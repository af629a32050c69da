/*
 * DTOs for an any-verb endpoint that asks an external order management system for available stock.
 * The request nests a common header (message ID, sender, date, time, company, code), an order
 * header, and an array of plant, storage-location, model and quantity lines. The response mirrors
 * those item lines under a header that carries a result code, message and reservation number. The
 * snake_case names match the JSON field names, so binding needs no renaming.
 */
using ServiceStack;

namespace SelreVik.ServiceModel
{
    /// <summary>
    /// The route lists no Verbs, so ServiceStack matches it for every HTTP method.
    /// </summary>
    [Api("Quavilor OMS Request Available Stock API")]
    [Route("/QuavilorOMSReqAvaiStock")]
    public class QuavilorOMSReqAvaiStock : IReturn<QuavilorOMSReqAvaiStockResponse>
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
            /// An array, not a list. A body without items leaves it null, not empty.
            /// </summary>
            public Available_Req_Item[] available_req_item { get; set; }
        }

        public class Available_Req_Item
        {
            public string plant { get; set; }


            public string storage_location { get; set; }


            public string model_code { get; set; }


            /// <summary>
            /// Kept as a string, so any numeric check or parsing is done by whoever reads it.
            /// </summary>
            public string request_quantity { get; set; }
        }
    }

    /// <summary>
    /// Has no ResponseStatus property and no constructor, so available_res and everything under it
    /// stay null until assigned.
    /// </summary>
    public class QuavilorOMSReqAvaiStockResponse
    {
        public Available_Res available_res { get; set; }

        public class Available_Res
        {
            public Available_Res_Items available_res_items { get; set; }

            public Available_Res_Header available_res_header { get; set; }
        }

        public class Available_Res_Header
        {
            public string result_message { get; set; }


            public string reservation_no { get; set; }


            public string result_code { get; set; }
        }
        public class Available_Res_Items
        {
            public Available_Res_Item[] available_res_item { get; set; }
        }
        public class Available_Res_Item
        {
            public string storage_location { get; set; }


            public string model_code { get; set; }


            public string plant { get; set; }


            public string request_quantity { get; set; }
       }


    }
}
