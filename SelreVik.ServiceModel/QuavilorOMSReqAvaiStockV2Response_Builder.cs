/*
 * Fluent builder around one QuavilorOMSReqAvaiStockV2Response. Each setter edits the wrapped
 * response in place and returns the builder, and Build returns that same instance, not a copy.
 * Typical use: create the builder, call SetErrorResultCodeMessage or SetReserveSuccessCode, then
 * Build.
 */
namespace SelreVik.ServiceModel
{
    public class QuavilorOMSReqAvaiStockV2Response_Builder
    {
        /// <summary>
        /// Result code written by SetReserveSuccessCode. The error setter takes its code from the
        /// caller instead.
        /// </summary>
        private const string RESULTCODE_SUCCESS = "00"; 

        private QuavilorOMSReqAvaiStockV2Response _V2Response = new QuavilorOMSReqAvaiStockV2Response();

        public QuavilorOMSReqAvaiStockV2Response_Builder() { }

        /// <summary>
        /// this() runs first and creates a default response, which is then replaced by the given
        /// one. That response needs available_res and its header set, because both setters
        /// dereference them.
        /// </summary>
        public QuavilorOMSReqAvaiStockV2Response_Builder(QuavilorOMSReqAvaiStockV2Response v2Response) : this() {
            _V2Response = v2Response;
        }

        public QuavilorOMSReqAvaiStockV2Response_Builder SetErrorResultCodeMessage(string result_code, string result_message, QuavilorOMSReqAvaiStockV2Response.Available_Res_Items ResponseItems = null) {
            // Edits the existing header object itself, so the changes show in the response through
            // the shared reference.
            var available_res_header = _V2Response.available_res.available_res_header;
            available_res_header.result_code = result_code;
            available_res_header.result_message = result_message;
            _V2Response.available_res.available_res_header = available_res_header;

            // A null argument keeps whatever items the response already has, so this setter can
            // replace items but never clears them.
            if (ResponseItems != null)
            {
                _V2Response.available_res.available_res_items = ResponseItems;
            }
            
            return this;
        }

        /// <summary>
        /// Sets code "00", a fixed message and the reservation number, then marks IsSuccess true.
        /// The error setter never touches IsSuccess, so it stays false on a new response.
        /// </summary>
        public QuavilorOMSReqAvaiStockV2Response_Builder SetReserveSuccessCode(string reservation_no, QuavilorOMSReqAvaiStockV2Response.Available_Res_Items ResponseItems = null)
        {
            var available_res_header = _V2Response.available_res.available_res_header;
            available_res_header.result_code = RESULTCODE_SUCCESS;
            available_res_header.result_message = "Reservation OK";
            available_res_header.reservation_no = reservation_no;
            _V2Response.available_res.available_res_header = available_res_header;

            if (ResponseItems != null)
            {
                _V2Response.available_res.available_res_items = ResponseItems;
            }
            _V2Response.IsSuccess = true;
            return this;
        }

        public QuavilorOMSReqAvaiStockV2Response Build()
        {
            return _V2Response;
        }
    }
}
