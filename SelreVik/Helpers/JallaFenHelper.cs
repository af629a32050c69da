/*
 * Sends one stored order, with its items, modifiers and campaigns, to the POS endpoint configured
 * for the order's merchant, retrying a fixed number of times. The public retry method calls
 * PushOrderToPOSAsync, which looks up the order and the active store row, builds the body through
 * GeneratePOSRequest and posts it as JSON with a bearer key. Failures inside a push come back as
 * an unsuccessful POSPushResult carrying a message. All lookups use the caller's connection.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using ServiceStack.Text;
using SelreVik.ServiceModel;
using System;
using System.Data;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using static System.Net.Mime.MediaTypeNames;

namespace SelreVik.Helpers
{
    public static class JallaFenHelper
    {
        public static async Task<POSPushResult> TryPushOrderToPOSWithRetryAsync(IDbConnection db, string orderMId, int maxRetries, int delayBetweenRetriesMs)
        {
            int attempt = 0;
            string lastErrorMessage = string.Empty;

            // Every failed result is retried, whatever the reason it failed. With maxRetries 3 and
            // a 1000 ms delay, the worst case is three pushes and two 1000 ms waits. With
            // maxRetries 0 or less, no push is made and the final failure reports an empty last
            // error.
            while (attempt < maxRetries)
            {
                attempt++;
                try
                {
                    var result = await PushOrderToPOSAsync(db, orderMId);
                    if (result.Success)
                    {
                        return result; // Success
                    }
                    else
                    {
                        lastErrorMessage = result.Message;
                    }
                }
                catch (Exception ex)
                {
                    lastErrorMessage = $"Attempt {attempt}: Exception occurred while pushing order to POS. Error: {ex.Message}";
                }

                // No wait follows the last attempt, so the failure is returned as soon as it is
                // known.
                if (attempt < maxRetries)
                {
                    await Task.Delay(delayBetweenRetriesMs); // Wait before retrying
                }
            }

            string finalMessage = $"Failed to push order to POS after {maxRetries} attempts. Last error: {lastErrorMessage}";
            return new POSPushResult(false, finalMessage);
        }

        private static async Task<POSPushResult> PushOrderToPOSAsync(IDbConnection db, string orderMId)
        {
            try
            {
                
                // These lookups are synchronous, unlike the VelriNix path.
                var order = db.Single<AcJallaFenOrderM>(x => x.AcJallaFenOrderMId == orderMId);
                if (order == null) return new POSPushResult(false, "Order with ID '" + orderMId + "' not found.");
                string merchantId = order.MerchantID;
                var storeDetails = db.Single<AcJallaFenStore2LocationAs>(x => x.JallaFenStoreID == merchantId && x.IsActive == "Y");
                if (storeDetails == null) return new POSPushResult(false, "No active store found for MerchantID '" + merchantId + "'.");

                // The store row supplies both the POS base URL and the bearer key used below.
                string apiUrl = storeDetails.POSApiUrl + "/smartgrab/orders";
                string apiKey = storeDetails.POSApiKey;
                // GeneratePOSRequest reads the order again by the same ID and throws if it is
                // gone. That exception lands in the catch below and becomes a failed result.
                var posRequest = GeneratePOSRequest(db, orderMId);

                // Serialize the request to JSON using ServiceStack's ToJson extension
                string jsonRequestBody = posRequest.ToJson();

                // A new HttpClient is created for each attempt and disposed when the block ends.
                using (var client = new HttpClient())
                {
                    // Set API key in headers
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", apiKey);
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    // Prepare the request body
                    var content = new StringContent(jsonRequestBody, Encoding.UTF8, "application/json");

                    // Send the request
                    var response = await client.PostAsync(apiUrl, content);
                    string responseContent = await response.Content.ReadAsStringAsync();

                    // On a non-2xx status, the body is read as a POSPushResult, so the POS reply's
                    // own success flag and message are passed back as received. A body that
                    // deserializes to null gives a generic failure. A 2xx status falls through to
                    // the success result.
                    if (!response.IsSuccessStatusCode)
                    {
                        var posResult = responseContent.FromJson<POSPushResult>();

                        if (posResult != null)
                        {
                            return posResult;
                        }
                        else
                        {
                            return new POSPushResult(false, "Unknown response from POS system.");
                        }
                    }
                }

                return new POSPushResult(true, "Successfully pushed order to POS.");
            }
            catch (Exception ex)
            {
                return new POSPushResult(false, "Error in PushOrderToPOSAsync: " + ex.Message);
            }
        }

        /// <summary>
        /// Gathers the order header and every item, modifier and campaign row keyed by the same
        /// order ID into one request object. Rows with no match give empty lists.
        /// </summary>
        private static POSGrabSubmitOrderPOSReceiveRequest GeneratePOSRequest(IDbConnection db, string orderMId)
        {
            // Fetch order, items, modifiers, and campaigns from the database using the Db connection
            var order = db.Single<AcJallaFenOrderM>(x => x.AcJallaFenOrderMId == orderMId);
            if (order == null)
            {
                throw new Exception("Order with ID '" + orderMId + "' not found.");
            }

            var orderItems = db.Select<JallaFenOrderItem>(x => x.AcJallaFenOrderMId == orderMId);
            var orderItemModifiers = db.Select<JallaFenOrderItemModifier>(x => x.AcJallaFenOrderMId == orderMId);
            var orderCampaigns = db.Select<JallaFenOrderCampaign>(x => x.AcJallaFenOrderMId == orderMId);

            var posRequest = new POSGrabSubmitOrderPOSReceiveRequest
            {
                Order = order,
                Items = orderItems,
                Modifiers = orderItemModifiers,
                Campaigns = orderCampaigns
            };

            return posRequest;
        }

        /// <summary>
        /// Outcome of one push or of the whole retry run: a success flag plus a message for the
        /// caller.
        /// </summary>
        public class POSPushResult
        {
            public POSPushResult(bool success, string message)
            {
                this.Success = success;
                this.Message = message;
            }

            public bool Success { get; set; }
            public string Message { get; set; }
        }
    }
}
