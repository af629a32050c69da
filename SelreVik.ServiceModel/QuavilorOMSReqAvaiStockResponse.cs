/*
 * Response for the available-stock call. It carries a nested available_res with a result header
 * and an item array, plus an IsSuccess flag. Through IHasResponseStatus, ServiceStack fills
 * ResponseStatus when the service throws.
 */
using ServiceStack;
using SelreVik.ServiceModel.Types;
using System.Xml.Serialization;


namespace SelreVik.ServiceModel
{
    public class QuavilorOMSReqAvaiStockResponse : IHasResponseStatus
    {
        /// <summary>
        /// No constructor creates this, so it stays null unless the service sets it. IsSuccess
        /// likewise stays false by default.
        /// </summary>
        public Available_Res available_res { get; set; }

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
