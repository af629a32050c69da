/*
 * Available-stock request DTOs on a /V2 route, a response that adds IsSuccess and ResponseStatus,
 * and a fluent builder that fills that response. The response constructor creates available_res
 * and its header with empty strings, and the builder's setters depend on that because they write
 * straight into the header. A caller makes a builder, calls SetErrorResultCodeMessage or
 * SetReserveSuccessCode, optionally passing items, then calls Build. Build returns the same
 * response object that the setters changed.
 */
using ServiceStack;

namespace SelreVik.ServiceModel
{
    [Api("Quavilor OMS Request Available Stock API")]
    [Route("/V2/QuavilorOMSReqAvaiStock")]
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
            public Available_Req_Item[] available_req_item { get; set; }
        }

        public class Available_Req_Item
        {
            public string plant { get; set; }


            public string storage_location { get; set; }


            public string model_code { get; set; }


            public string request_quantity { get; set; }
        }
    }

    public class QuavilorOMSReqAvaiStockV2Response : IHasResponseStatus
    {
        /// <summary>
        /// Creates only the header, with empty strings, so reservation_no reads "" rather than null
        /// on an error result. available_res_items and ResponseStatus stay null.
        /// </summary>
        public QuavilorOMSReqAvaiStockV2Response()
        {
            available_res = new QuavilorOMSReqAvaiStockV2Response.Available_Res()
            {
                available_res_header = new QuavilorOMSReqAvaiStockV2Response.Available_Res_Header()
                {
                    reservation_no = string.Empty,
                    result_code = string.Empty,
                    result_message = string.Empty
                }
            };
        }

        public Available_Res available_res { get; set; }

        /// <summary>
        /// False on a new response. Only SetReserveSuccessCode sets it.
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
    /// <summary>
    /// A fluent builder: each setter changes the one held response and returns this, so calls can
    /// be chained before Build.
    /// </summary>
    public class QuavilorOMSReqAvaiStockV2Response_Builder
    {
        /// <summary>
        /// The result code written on a successful reservation.
        /// </summary>
        private const string RESULTCODE_SUCCESS = "00";

        /// <summary>
        /// Starts as a fresh response whose header already exists, which lets the setters write
        /// into it without null checks.
        /// </summary>
        private QuavilorOMSReqAvaiStockV2Response _V2Response = new QuavilorOMSReqAvaiStockV2Response();

        public QuavilorOMSReqAvaiStockV2Response_Builder()
        {
        }
        /// <summary>
        /// Runs the parameterless constructor first, so the default response is created and then
        /// replaced. The supplied response must have non-null available_res and
        /// available_res_header, or the setters throw NullReferenceException.
        /// </summary>
        public QuavilorOMSReqAvaiStockV2Response_Builder(QuavilorOMSReqAvaiStockV2Response v2Response) : this()
        {
            _V2Response = v2Response;
        }

        /// <summary>
        /// Overwrites only the result code and message. reservation_no and IsSuccess keep their
        /// current values, which on a fresh response are "" and false.
        /// </summary>
        public QuavilorOMSReqAvaiStockV2Response_Builder SetErrorResultCodeMessage(string result_code, string result_message, QuavilorOMSReqAvaiStockV2Response.Available_Res_Items ResponseItems = null)
        {
            QuavilorOMSReqAvaiStockV2Response.Available_Res_Header resHeader = _V2Response.available_res.available_res_header;

            resHeader.result_code = result_code;
            resHeader.result_message = result_message;

            _V2Response.available_res.available_res_header = resHeader;

            // Null items leave any items already present. On a fresh response, available_res_items
            // stays null.
            if (ResponseItems != null)
            { _V2Response.available_res.available_res_items = ResponseItems; }

            return this;
        }

        /// <summary>
        /// Writes code "00", the message "Reservation OK" and the given reservation number, then
        /// marks the response successful.
        /// </summary>
        public QuavilorOMSReqAvaiStockV2Response_Builder SetReserveSuccessCode(string reservation_no, QuavilorOMSReqAvaiStockV2Response.Available_Res_Items ResponseItems = null)
        {
            QuavilorOMSReqAvaiStockV2Response.Available_Res_Header resHeader = _V2Response.available_res.available_res_header;

            resHeader.result_code = RESULTCODE_SUCCESS;
            resHeader.result_message = "Reservation OK";
            resHeader.reservation_no = reservation_no;

            _V2Response.available_res.available_res_header = resHeader;

            if (ResponseItems != null)
            { _V2Response.available_res.available_res_items = ResponseItems; }

            // Set only here. An error result built on a fresh response therefore reports IsSuccess
            // false.
            _V2Response.IsSuccess = true;

            return this;
        }
        /// <summary>
        /// Returns the held instance, not a copy, so setter calls made after Build still change the
        /// object already returned.
        /// </summary>
        public QuavilorOMSReqAvaiStockV2Response Build()
        {
            return _V2Response;
        }

   }
}
