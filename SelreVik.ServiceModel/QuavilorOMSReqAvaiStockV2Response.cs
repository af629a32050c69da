/*
 * Reply for the available-stock call, with a header holding result code, message and reservation
 * number, plus item lines. The constructor creates the header with empty strings, so
 * QuavilorOMSReqAvaiStockV2Response_Builder can set its fields without null checks.
 * available_res_items and ResponseStatus start null, and IsSuccess starts false.
 */
using ServiceStack;

namespace SelreVik.ServiceModel
{
    public class QuavilorOMSReqAvaiStockV2Response : IHasResponseStatus
    {
        public QuavilorOMSReqAvaiStockV2Response() {
            available_res = new Available_Res()
            {
                available_res_header = new Available_Res_Header() { 
                    reservation_no = string.Empty, 
                    result_code = string.Empty, 
                    result_message = string.Empty 
                }
            };
        }

        public Available_Res available_res { get; set; }
        /// <summary>
        /// Kept outside available_res. Only the builder's reservation-success setter sets it true.
        /// </summary>
        public bool IsSuccess { get; set; }
        public ResponseStatus ResponseStatus { get; set; }

        public class Available_Res
        {
            public Available_Res_Header available_res_header { get; set; }
            public Available_Res_Items available_res_items { get; set; }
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
            public string plant { get; set; }
            public string storage_location { get; set; }
            public string model_code { get; set; }
            public string request_quantity { get; set; }
        }

    }
}
