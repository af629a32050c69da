/*
 * Fluent builder that marks one wrapped purchase-order response as "Success" or "Failed" and
 * returns that same instance from Build. Each setter overwrites all three strings, so the last
 * call wins.
 */
namespace SelreVik.ServiceModel
{
    public class SDSPurchaseOrderCreationResponse_Builder
    { 
        private const string RESULTCODE_SUCCESS = "Success";
        private const string RESULTCODE_FAILED = "Failed";

        private SDSPurchaseOrderCreationResponse _response = new SDSPurchaseOrderCreationResponse();

        public SDSPurchaseOrderCreationResponse_Builder() { }

        /// <summary>
        /// Wraps the caller's response instead of a new one. Passing null makes the first setter
        /// throw.
        /// </summary>
        public SDSPurchaseOrderCreationResponse_Builder(SDSPurchaseOrderCreationResponse response)
        {
            _response = response;
        }

        public SDSPurchaseOrderCreationResponse_Builder SetSuccess(string message) {
            _response.resultCode = RESULTCODE_SUCCESS;
            _response.message = message;
            // Clears any error code left by an earlier SetFailed on the same response.
            _response.errorCode = string.Empty;

            return this;
        }

        public SDSPurchaseOrderCreationResponse_Builder SetFailed(string errorCode, string message)
        {
            _response.resultCode = RESULTCODE_FAILED;
            _response.errorCode = errorCode;
            _response.message = message;

            return this;
        }

        public SDSPurchaseOrderCreationResponse Build() {
            return _response;
        }
    }
}
