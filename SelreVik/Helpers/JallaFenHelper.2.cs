using System;
using System.Data;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using SelreVik.ServiceModel;
using ServiceStack.OrmLite;
using ServiceStack.Text;
using ServiceStack;

namespace SelreVik.Helpers
{
    /// <summary>
    /// Pushes a stored food-delivery order to the POS of the store whose active mapping matches the
    /// order's merchant, with a retry wrapper around a single push attempt.
    /// </summary>
    public static class JallaFenHelper
    {
        // Custom result class to store success/failure status and message
        public class POSPushResult
        {
            public bool Success { get; set; }
            public string Message { get; set; }

            public POSPushResult(bool success, string message)
            {
                Success = success;
                Message = message;
            }
        }


        /// <summary>
        /// Runs up to maxRetries attempts and returns the first successful result. If maxRetries is
        /// zero or less, no attempt is made and a failure result is returned at once. Example:
        /// maxRetries 3 and delay 2000 gives at most three attempts and four seconds of waiting,
        /// because no wait follows the last attempt.
        /// </summary>
        public static async Task<POSPushResult> TryPushOrderToPOSWithRetryAsync(IDbConnection db, string orderMId, int maxRetries, int delayBetweenRetriesMs)
        {
            int attempt = 0;
            string lastErrorMessage = string.Empty;

            while (attempt < maxRetries)
            {
                attempt++;
                try
                {
                    // Attempt to push the order to POS
                    POSPushResult result = await PushOrderToPOSAsync(db, orderMId);
                    if (result.Success)
                    {
                        return result; // Success, so we return the result
                    }
                    else
                    {
                        // Only the message of the final failed attempt is kept; earlier messages
                        // are overwritten.
                        lastErrorMessage = result.Message; // Store the error message for the final result
                    }
                }
                catch (Exception ex)
                {
                    lastErrorMessage = $"Attempt {attempt}: Exception occurred while pushing order to POS. Error: {ex.Message}";
                }

                // Wait before retrying, but only if it's not the last attempt
                if (attempt < maxRetries)
                {
                    await Task.Delay(delayBetweenRetriesMs);
                }
            }

            // If all retries fail, return a failure result with the last error message
            string finalErrorMessage = $"Failed to push order to POS after {maxRetries} attempts. Last error: {lastErrorMessage}";
            return new POSPushResult(false, finalErrorMessage);
        }

        /// <summary>
        /// Returns a failure result for a missing order, a missing active store or any exception,
        /// so the retry loop sees failures as results.
        /// </summary>
        private static async Task<POSPushResult> PushOrderToPOSAsync(IDbConnection db, string orderMId)
        {
            try
            {
                // Retrieve the order details from the database
                var order = db.Single<AcJallaFenOrderM>(x => x.AcJallaFenOrderMId == orderMId);
                if (order == null)
                {
                    return new POSPushResult(false, $"Order with ID '{orderMId}' not found.");
                }

                // Lookup the AcJallaFenStore2LocationAs record based on MerchantId
                string merchantId = order.MerchantID;
                // The order's MerchantID is matched against JallaFenStoreID, and only a mapping
                // flagged "Y" counts. Single returns one row, so if several active mappings share
                // a merchant, only one is used.
                var store2LocationA = db.Single<AcJallaFenStore2LocationAs>(x => x.JallaFenStoreID == merchantId && x.IsActive == "Y");
                if (store2LocationA == null)
                {
                    return new POSPushResult(false, $"No active store found for MerchantID '{merchantId}'.");
                }

                // Prepare the URL and authentication key
                string url = store2LocationA.POSApiUrl + "/smartgrab/orders"; // Append the endpoint
                string key = store2LocationA.POSApiKey;

                // Generate the POS request from the order
                var posRequest = GeneratePOSRequest(db, orderMId);

                // Serialize the order to a JSON string
                string orderJson = posRequest.ToJson();

                // Set up the HttpClient
                using (HttpClient client = new HttpClient())
                {
                    // Set the auth key in the header
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", key);
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    // Set the content (serialized order data)
                    StringContent content = new StringContent(orderJson, Encoding.UTF8, "application/json");

                    // Make the POST request
                    HttpResponseMessage response = await client.PostAsync(url, content);

                    // Read the response as a string
                    string responseContent = await response.Content.ReadAsStringAsync();

                    // A non-success status is turned into a result by reading the POS body in the
                    // same Success/Message shape. Whatever Success value that body carries is
                    // passed back to the retry loop as it stands.
                    if (!response.IsSuccessStatusCode)
                    {
                        // Deserialize the string content into a POSPushResult object
                        var responseResult = JsonSerializer.DeserializeFromString<POSPushResult>(responseContent);
                        if (responseResult != null)
                        {
                            return responseResult;
                        }
                        else
                        {
                            return new POSPushResult(false, $"Unknown response from POS system.");
                        }
                    }
                }

                // Any success status code ends up here, whatever the response body says.
                return new POSPushResult(true, "Successfully pushed order to POS.");
            }
            catch (Exception ex)
            {
                // Return any exception as a failure result
                return new POSPushResult(false, $"Error in PushOrderToPOSAsync: {ex.Message}");
            }
        }

        /// <summary>
        /// Builds the request from the order header and every item, modifier and campaign row keyed
        /// to the same order ID. Lists can be empty. A missing order throws.
        /// </summary>
        private static POSGrabSubmitOrderPOSReceiveRequest GeneratePOSRequest(IDbConnection db, string orderMId)
        {
            // Retrieve the order details
            var order = db.Single<AcJallaFenOrderM>(x => x.AcJallaFenOrderMId == orderMId);

            if (order == null)
            {
                throw new Exception($"Order with ID '{orderMId}' not found.");
            }

            // Retrieve all order items associated with the AcJallaFenOrderMId
            var orderItems = db.Select<JallaFenOrderItem>(x => x.AcJallaFenOrderMId == orderMId);

            // Retrieve all order item modifiers associated with the AcJallaFenOrderMId
            var orderModifiers = db.Select<JallaFenOrderItemModifier>(x => x.AcJallaFenOrderMId == orderMId);

            // Retrieve all order campaigns associated with the AcJallaFenOrderMId
            var orderCampaigns = db.Select<JallaFenOrderCampaign>(x => x.AcJallaFenOrderMId == orderMId);


            var posrequest = new POSGrabSubmitOrderPOSReceiveRequest()
            {
                Order = order,
                Items = orderItems,
                Modifiers = orderModifiers,
                Campaigns = orderCampaigns
            };

            return posrequest;
        }
    }

}
