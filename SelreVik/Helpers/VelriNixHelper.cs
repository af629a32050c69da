/*
 * Pushes one VelriNix order, with its items and modifiers, to the merchant's POS over HTTP and
 * records the outcome on the order row. TryPushOrderToPOSWithRetryAsync drives repeated calls to
 * PushOrderToPOSAsync. That method loads the order and the active store row, builds the payload
 * with GeneratePOSRequest, posts it through one shared HttpClient, and uses IsRetryableStatus to
 * decide whether a failed reply is worth another try. The caller can then format the result with
 * BuildPOSResponseMessage and append it to the order with UpdatePosSubmitStatusAsync. Each attempt
 * is logged under the caller's correlation id through VelriNixLogger.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using ServiceStack.Text;
using SelreVik.ServiceModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using static System.Net.Mime.MediaTypeNames;

namespace SelreVik.Helpers
{
    /// <summary>
    /// Forwards one VelriNix order with its items and modifiers to the store's POS endpoint, with
    /// bounded retries and per-attempt diagnostics.
    /// </summary>
    public static class VelriNixHelper
    {
        // Internal: hard per-attempt HTTP timeout (seconds).
        private const int POSHttpTimeoutSeconds = 30;

        // HTTP statuses worth retrying: transient POS-side problems. Anything else is
        // deterministic for this request (409 duplicate, 400/422 payload) and won't
        // succeed on a re-send, so the caller fails fast instead of churning.
        private static bool IsRetryableStatus(System.Net.HttpStatusCode status)
        {
            // For example, 408 and 429 give true, 409 or 422 give false, and 503 gives true. Any
            // code outside 400–499 counts as retryable.
            int code = (int)status;
            if (code == 408 || code == 429) return true;
            if (code >= 400 && code < 500) return false; // 400/404/409/410/422 etc.
            return true; // any 5xx
        }

        // Retries up to maxRetries times, waiting delayBetweenRetriesMs between attempts,
        // and stops early when the POS gives a non-retryable answer.
        public static async Task<POSPushResult> TryPushOrderToPOSWithRetryAsync(IDbConnection db, string orderMId, int maxRetries, int delayBetweenRetriesMs, string correlationId = null)
        {
            int attempt = 0;
            string lastErrorMessage = string.Empty;
            POSPushResult lastResult = null;

            // Cap every OrmLite command on this connection.
            db.SetCommandTimeout(POSHttpTimeoutSeconds);

            // The loop stops at the first success or the first non-retryable failure; otherwise it
            // runs maxRetries times. With maxRetries 3, replies of 503, 503 and then 409 return
            // the 409 result at attempt 3 with Attempts = 3, while three timeouts end in the
            // summary result below.
            while (attempt < maxRetries)
            {
                attempt++;
                try
                {
                    var result = await PushOrderToPOSAsync(db, orderMId, correlationId, attempt);
                    // Attempts is stamped here rather than inside the push, so the caller sees
                    // which try produced the result.
                    result.Attempts = attempt;
                    lastResult = result;
                    if (result.Success)
                    {
                        return result;
                    }

                    lastErrorMessage = result.Message;

                    if (!result.Retryable)
                    {
                        // 409 duplicate / 400 validation - the POS answered deterministically.
                        VelriNixLogger.Log(correlationId, $"POS push NOT RETRYABLE (attempt {attempt} of {maxRetries}) - giving up: {result.Message}");
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    // A thrown exception is treated as retryable: its message is kept and the loop
                    // goes on.
                    lastErrorMessage = $"Attempt {attempt}: Exception occurred while pushing order to POS. Error: {ex.Message}";
                }

                if (attempt < maxRetries)
                {
                    await Task.Delay(delayBetweenRetriesMs);
                }
            }

            // The summary result copies status, URL and POS time from the last returned result, if
            // there is one. Its Retryable stays false and ResponseBody is not carried over.
            string finalMessage = $"Failed to push order to POS after {maxRetries} attempts. Last error: {lastErrorMessage}";
            return new POSPushResult(false, finalMessage)
            {
                Attempts = attempt,
                HttpStatus = lastResult?.HttpStatus,
                Url = lastResult?.Url,
                POSResponseTime = lastResult?.POSResponseTime
            };
        }

        /// <summary>One-line summary of a POS push outcome for AcVelriNixOrderM.POSResponseMessage (appended).</summary>
        public static string BuildPOSResponseMessage(POSPushResult result)
        {
            // Example layout: 'yyyy-MM-dd HH:mm:ss | API | POSTED | POS time … | HTTP 200 |
            // attempt 1 | url | POS reply: body'. A null result gives only the timestamp, API and
            // FAILED.
            var sb = new StringBuilder();
            sb.Append(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")).Append(" | API | ");
            sb.Append(result != null && result.Success ? "POSTED" : "FAILED");
            if (result != null)
            {
                if (result.POSResponseTime.HasValue) sb.Append(" | POS time ").Append(result.POSResponseTime.Value.ToString("yyyy-MM-dd HH:mm:ss"));
                // HTTP shows '-' when no response was received, such as after a timeout.
                sb.Append(" | HTTP ").Append(result.HttpStatus.HasValue ? result.HttpStatus.Value.ToString() : "-");
                if (result.Attempts > 0) sb.Append(" | attempt ").Append(result.Attempts);
                if (!string.IsNullOrEmpty(result.Url)) sb.Append(" | ").Append(result.Url);
                // Successes show the stored response body, or '(empty)' when there is none;
                // failures show the error message instead.
                sb.Append(" | ").Append(
                    result.Success
                        ? "POS reply: " + (string.IsNullOrEmpty(result.ResponseBody) ? "(empty)" : result.ResponseBody)
                        : result.Message);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Appends a POS response line to AcVelriNixOrderM.POSResponseMessage and sets SubmitToPosStatus.
        /// Written directly by order and merchant id, and the append happens in SQL
        /// so two pushers can never clobber each other's history.
        /// </summary>
        public static async Task UpdatePosSubmitStatusAsync(IDbConnection db, string orderId, string merchantId, string status, string posResponseLine)
        {
            // SubmitToPosStatus is overwritten, while the message column grows. A NULL or empty
            // column takes the line as is; otherwise CR LF and the line are added after the
            // existing text. A null line is sent as an empty string. Rows are matched on OrderId
            // and MerchantID, so a call with no match leaves the table as it was.
            await db.ExecuteSqlAsync(
                @"UPDATE AcVelriNixOrderM
                     SET SubmitToPosStatus = @status,
                         POSResponseMessage = CASE WHEN POSResponseMessage IS NULL OR POSResponseMessage = N''
                                                   THEN @line
                                                   ELSE POSResponseMessage + CHAR(13) + CHAR(10) + @line END
                   WHERE OrderId = @orderId AND MerchantID = @merchantId",
                new { status, line = posResponseLine ?? "", orderId, merchantId });
        }

        /// <summary>
        /// Runs one attempt and returns a result in every case. A missing order, a missing active
        /// store or an empty URL is non-retryable. HTTP timeouts and other exceptions are
        /// retryable. HTTP replies are classified by their status.
        /// </summary>
        private static async Task<POSPushResult> PushOrderToPOSAsync(IDbConnection db, string orderMId, string correlationId, int attempt)
        {
            try
            {
                var order = await db.SingleAsync<AcVelriNixOrderM>(x => x.AcVelriNixOrderMId == orderMId);
                if (order == null) return new POSPushResult(false, "Order with ID '" + orderMId + "' not found.") { Retryable = false };
                string merchantId = order.MerchantID;
                var storeDetails = await db.SingleAsync<AcVelriNixStore2LocationAs>(x => x.VelriNixStoreID == merchantId && x.IsActive == "Y");
                if (storeDetails == null) return new POSPushResult(false, "No active store found for MerchantID '" + merchantId + "'.") { Retryable = false };

                var baseUrl = storeDetails.POSApiUrl?.Trim();
                if (string.IsNullOrEmpty(baseUrl)) return new POSPushResult(false, "POSApiUrl is not configured for MerchantID '" + merchantId + "'.") { Retryable = false };
                // Trailing slashes are removed before the path is added, so a base ending in '/'
                // still yields a single slash before smartgrabcart.
                string apiUrl = baseUrl.TrimEnd('/') + "/smartgrabcart/orders";
                string apiKey = storeDetails.POSApiKey;
                // The already loaded order is passed in, so the order row is not read a second
                // time.
                var posRequest = await GeneratePOSRequest(db, order);
                string jsonRequestBody = posRequest.ToJson();

                VelriNixLogger.Log(correlationId, $"HTTP POS PUSH >>> START attempt={attempt} url={apiUrl} timeoutSec={POSHttpTimeoutSeconds}");
                var httpSw = System.Diagnostics.Stopwatch.StartNew();

                using (var httpRequest = new HttpRequestMessage(HttpMethod.Post, apiUrl))
                {
                    httpRequest.Headers.Authorization = new AuthenticationHeaderValue("Bearer", apiKey);
                    httpRequest.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    httpRequest.Content = new StringContent(jsonRequestBody, Encoding.UTF8, "application/json");

                    // The shared client's 30-second timeout bounds this call; exceeding it
                    // surfaces as a TaskCanceledException, handled below.
                    using (var response = await _posHttpClient.SendAsync(httpRequest))
                    {
                        string responseContent = await response.Content.ReadAsStringAsync();
                        httpSw.Stop();
                        int statusCode = (int)response.StatusCode;
                        VelriNixLogger.Log(correlationId, $"HTTP POS PUSH <<< END attempt={attempt} httpStatus={statusCode} elapsedMs={httpSw.ElapsedMilliseconds}");

                        // When the POS sends a Date header, it is converted to local time and kept
                        // as the POS response time.
                        var posResponseTime = response.Headers.Date.HasValue
                            ? response.Headers.Date.Value.LocalDateTime
                            : (System.DateTime?)null;

                        if (response.IsSuccessStatusCode)
                        {
                            // Body is surfaced only in a successful POS reply (POSResponseMessage detail).
                            // Capped so an odd giant 2xx body can't bloat the row.
                            return new POSPushResult(true, "Successfully pushed order to POS.")
                            {
                                HttpStatus = statusCode,
                                Retryable = false,
                                Url = apiUrl,
                                POSResponseTime = posResponseTime,
                                ResponseBody = responseContent?.Length > 500 ? responseContent.Substring(0, 500) : responseContent
                            };
                        }

                        // Only transient statuses (408, 429, 5xx) are worth another attempt.
                        var retryable = IsRetryableStatus(response.StatusCode);
                        // Non-success bodies are logged, cut to the first 1000 characters, but are
                        // not stored on the result.
                        VelriNixLogger.Log(correlationId, $"HTTP POS PUSH non-success body: {(responseContent?.Length > 1000 ? responseContent.Substring(0, 1000) : responseContent)}");
                        POSPushResult posResult = null;
                        try
                        {
                            posResult = responseContent.FromJson<POSPushResult>();
                        }
                        catch (Exception parseEx)
                        {
                            VelriNixLogger.Log(correlationId, $"HTTP POS PUSH body is not JSON ({parseEx.Message}) - reporting the HTTP status instead");
                        }
                        // A parsed body is used only when it carries a message. Its Success is
                        // forced to false, and the diagnostics from this reply overwrite whatever
                        // the body held. A body without a message, or one that failed to parse,
                        // gives the generic HTTP status message.
                        if (posResult != null && !string.IsNullOrEmpty(posResult.Message))
                        {
                            posResult.Success = false;
                            posResult.HttpStatus = statusCode;
                            posResult.Retryable = retryable;
                            posResult.Url = apiUrl;
                            posResult.POSResponseTime = posResponseTime;
                            return posResult;
                        }
                        return new POSPushResult(false, $"POS returned HTTP {statusCode} ({response.StatusCode}) for {apiUrl}")
                        {
                            HttpStatus = statusCode,
                            Retryable = retryable,
                            Url = apiUrl,
                            POSResponseTime = posResponseTime
                        };
                    }
                }
            }
            catch (TaskCanceledException ex)
            {
                // HttpClient reports its timeout as a cancellation, so this case is logged and
                // retried.
                VelriNixLogger.LogException(correlationId, $"HTTP POS PUSH TIMEOUT/cancelled after {POSHttpTimeoutSeconds}s (attempt {attempt})", ex);
                return new POSPushResult(false, $"POS request timed out after {POSHttpTimeoutSeconds}s (attempt {attempt}).")
                {
                    Retryable = true
                };
            }
            catch (Exception ex)
            {
                VelriNixLogger.LogException(correlationId, $"PushOrderToPOSAsync failed (attempt {attempt})", ex);
                // Any other failure, database lookups included, is also marked retryable.
                return new POSPushResult(false, "Error in PushOrderToPOSAsync: " + ex.Message) { Retryable = true };
            }
        }

        /// <summary>
        /// One client is shared by every push and reused across attempts; its Timeout sets the
        /// per-attempt limit named by POSHttpTimeoutSeconds.
        /// </summary>
        private static readonly HttpClient _posHttpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(POSHttpTimeoutSeconds) };

        /// <summary>
        /// Carries the outcome of one attempt or of the whole run. Retryable is false unless set,
        /// so a result built from the constructor alone stops the retry loop.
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

            // Diagnostics - let callers surface WHY a push failed.
            public int? HttpStatus { get; set; }      // null = the request never got a response
            public bool Retryable { get; set; }       // network/5xx = true, POS 4xx rejection = false
            public string Url { get; set; }           // which POS URL was actually called
            public DateTime? POSResponseTime { get; set; } // POS response Date header (local)
            public string ResponseBody { get; set; }  // POS response body on success (truncated)
            public int Attempts { get; set; }         // attempts used, 0 = none tracked
        }
        /// <summary>
        /// The payload serialized to JSON for the POS: the order header, with its item and modifier
        /// rows as two flat lists.
        /// </summary>
        public class POSVelriNixSubmitOrderPOSReceiveRequest
        {
            public AcVelriNixOrderM Order { get; set; }
            public List<AcVelriNixOrderItem> Items { get; set; }
            public List<AcVelriNixOrderItemModifier> Modifiers { get; set; }
        }

        /// <summary>
        /// Store-to-location row. The push matches it on VelriNixStoreID with IsActive == "Y".
        /// </summary>
        public class AcVelriNixStore2LocationAs
        {
            public string AcVelriNixStoreLocationAsID { get; set; }
            public string AcVelriNixStoreID { get; set; }
            public string AcLocationID { get; set; }
            public string AcCompanyID { get; set; }
            public string IsActive { get; set; }
            public string IsTemperoryPause { get; set; }
            public DateTime? PauseTimestampFrom { get; set; }
            public DateTime? PauseTimestampTo { get; set; }
            public string GrabStoreTypeID { get; set; }
            /// <summary>
            /// This column, not AcVelriNixStoreID, is the one compared with the order's MerchantID
            /// during a push.
            /// </summary>
            public string VelriNixStoreID { get; set; }
            public string VelriNixStoreName { get; set; }
            public decimal VelriNixTaxPercent { get; set; }
            public string VelriNixOrderAcceptanceTypeID { get; set; }
            public string VelriNixOrderDeliveredBy { get; set; }
            public decimal VelriNixOrderDeliveryFee { get; set; }
            /// <summary>
            /// Trimmed and stripped of trailing slashes before use; an empty value makes the push
            /// fail without a retry.
            /// </summary>
            public string POSApiUrl { get; set; }
            public string POSApiUserID { get; set; }
            public string POSApiUserPassword { get; set; }
            /// <summary>
            /// Sent as the bearer token on every push to this store.
            /// </summary>
            public string POSApiKey { get; set; }
            public DateTime? CreateDate { get; set; }
            public string CreateBy { get; set; }
            public DateTime? EditDate { get; set; }
            public string EditBy { get; set; }
            public int Stamp { get; set; }
        }

        /// <summary>
        /// Loads every item and modifier row that shares the order's AcVelriNixOrderMId; when none
        /// are found, the lists are empty.
        /// </summary>
        private static async Task<POSVelriNixSubmitOrderPOSReceiveRequest> GeneratePOSRequest(IDbConnection db, AcVelriNixOrderM order)
        {
            var orderItems = await db.SelectAsync<AcVelriNixOrderItem>(x => x.AcVelriNixOrderMId == order.AcVelriNixOrderMId);
            var orderItemModifiers = await db.SelectAsync<AcVelriNixOrderItemModifier>(x => x.AcVelriNixOrderMId == order.AcVelriNixOrderMId);

            var posRequest = new POSVelriNixSubmitOrderPOSReceiveRequest
            {
                Order = order,
                Items = orderItems,
                Modifiers = orderItemModifiers
            };

            return posRequest;
        }
    }
}
