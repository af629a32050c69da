/*
 * Receives an order-state update from a delivery partner, records it on the stored order head,
 * then pushes the order to the POS and records the result. Put checks the ids, loads the order by
 * order id and merchant id, and maps the partner state to a local order status. It saves the row
 * with SubmitToPosStatus already set to Failed, and only then calls the helper that retries the
 * POS push. Every exit is logged under one correlation id. Responses carry an HTTP-like code as a
 * string in status rather than setting the real HTTP status.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ServiceStack;
using ServiceStack.OrmLite;
using ServiceStack.Text;
using SelreVik.Helpers;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types.UserDB;

namespace SelreVik.ServiceInterface
{
    public class VelriNixPushOrderStateService : Service
    {
        /// <summary>
        /// Lower-cases the input, splits it on spaces and capitalises the first letter of each part
        /// before joining the parts, so "picking up" becomes "PickingUp". Null, empty or blank
        /// input is returned unchanged.
        /// </summary>
        private string ConvertToProperCase(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
                return input;

            return string.Join("", input.ToLower()
                                        .Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                                        .Select(word => char.ToUpper(word[0]) + word.Substring(1)));
        }
        /// <summary>
        /// The named permission is required before Put runs.
        /// </summary>
        [RequiredPermission("VelriNixPushOrderState.PUT")]
        public async Task<object> Put(VelriNixPushOrderStateRequest request)
        {
            var correlationId = VelriNixLogger.NewCorrelationId();
            var sw = Stopwatch.StartNew();

            VelriNixLogger.Log(correlationId,
                $"PushOrderState REQUEST RECEIVED | orderID={request?.orderID} merchantID={request?.merchantID} state={request?.state}");

            // A missing id returns a 400 response object without touching the database or the POS.
            if (string.IsNullOrEmpty(request.merchantID) || string.IsNullOrEmpty(request.orderID))
            {
                VelriNixLogger.Log(correlationId, "PushOrderState REJECTED 400 | Invalid merchantID or orderID");

                return new VelriNixPushOrderStateResponse()
                {
                    orderID = request.orderID,
                    status = "400",
                    message = "Invalid merchantID or orderID"
                };
            }

            try
            {
                // Both ids must match, so an order id that belongs to another merchant is reported
                // as not found.
                var orderMHead = Db.Single<AcVelriNixOrderM>(x =>
                    x.OrderId == request.orderID &&
                    x.MerchantID == request.merchantID);

                if (orderMHead == null)
                {
                    VelriNixLogger.Log(correlationId, "PushOrderState RESULT 404 | Order not found");

                    return new VelriNixPushOrderStateResponse()
                    {
                        orderID = request.orderID,
                        status = "404",
                        message = "Order not found"
                    };
                }

                orderMHead.Message = request.message;

                string orderStatus;

                // Three partner states map to fixed local statuses, and any other state is derived
                // from its own text.
                switch (request.state)
                {
                    case "DRIVER_ALLOCATED":
                        orderStatus = "FindDriver";
                        break;
                    case "DRIVER_ARRIVED":
                        orderStatus = "FindDriver";
                        break;
                    case "FAILED":
                        orderStatus = "Cancelled";
                        break;
                    default:
                        // Underscores are removed rather than turned into spaces, so "IN_DELIVERY"
                        // becomes "INDELIVERY" and then "Indelivery". A null state throws here,
                        // and the catch turns that into a 500 response.
                        orderStatus = ConvertToProperCase(request.state.Replace("_", ""));
                        break;
                }

                orderMHead.GrabOrderState = request.state;
                orderMHead.OrderStatus = orderStatus;
                orderMHead.GrabOrderState = request.state;
                orderMHead.EditDate = DateTime.Now;
                orderMHead.EditBy = "WEB API";
                orderMHead.Stamp = orderMHead.Stamp + 1;
                // The row is saved as Failed before the push, so if the push never completes the
                // order stays marked as not sent. A successful push overwrites this status
                // afterwards.
                orderMHead.SubmitToPosStatus = "Failed";

                Db.Update(orderMHead);

                VelriNixLogger.Log(correlationId, $"POS push START | orderMId={orderMHead.AcVelriNixOrderMId}");

                var posSw = Stopwatch.StartNew();
                // The helper gets the internal row id, not the partner order id. It is called with
                // maxRetries 3 and a 3000 ms delay, so the request can wait several seconds before
                // it replies.
                var pos = await VelriNixHelper.TryPushOrderToPOSWithRetryAsync(Db, orderMHead.AcVelriNixOrderMId, maxRetries: 3, delayBetweenRetriesMs: 3000, correlationId: correlationId);
                posSw.Stop();

                VelriNixLogger.Log(correlationId,
                    $"POS push RESULT | success={pos.Success} elapsedMs={posSw.ElapsedMilliseconds} msg={pos.Message}");

                // The push outcome is written back by partner order id and merchant id, together
                // with a message line built from the push result.
                await UpdatePosSubmitStatusOrderM(
                    request.orderID,
                    request.merchantID,
                    pos.Success ? "Success" : "Failed",
                    VelriNixHelper.BuildPOSResponseMessage(pos)
                );

                sw.Stop();

                VelriNixLogger.Log(correlationId,
                    $"PushOrderState RESULT 200 | posSuccess={pos.Success} totalElapsedMs={sw.ElapsedMilliseconds}");

                // A failed POS push still returns status 200 because the state update itself was
                // saved, and only the message tells the two cases apart. This path returns
                // VelriNixSubmitOrderResponse, while the other paths return
                // VelriNixPushOrderStateResponse.
                return new VelriNixSubmitOrderResponse()
                {
                    orderID = request.orderID,
                    status = "200",
                    message = pos.Success
                        ? "Order saved and pushed to POS successfully"
                        : "Order saved, but failed to push to POS: " + pos.Message
                };
            }
            catch (Exception ex)
            {
                sw.Stop();

                VelriNixLogger.LogException(correlationId,
                    "PushOrderState RESULT 500 (totalElapsedMs=" + sw.ElapsedMilliseconds + ")", ex);

                // Marking the order as Failed runs in its own try block. A second error, such as a
                // lost database connection, is then only logged, and the 500 response is still
                // returned.
                try
                {
                    if (request != null)
                    {
                        await UpdatePosSubmitStatusOrderM(
                            request.orderID,
                            request.merchantID,
                            "Failed",
                            DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " | API | FAILED | EXCEPTION | " + ex.Message
                        );
                    }
                }
                catch (Exception exc)
                {
                    VelriNixLogger.LogException(correlationId,
                        "Failed to mark order SubmitToPosStatus='Failed' after error", exc);
                }

                return new VelriNixPushOrderStateResponse()
                {
                    orderID = request.orderID,
                    status = "500",
                    message = "Error updating order status: " + ex.Message
                };
            }
        }
        /// <summary>
        /// Passes straight through to the shared helper using this service's Db connection.
        /// </summary>
        private async Task UpdatePosSubmitStatusOrderM(string orderId, string merchantID, string status, string posResponseLine)
        {
            await VelriNixHelper.UpdatePosSubmitStatusAsync(Db, orderId, merchantID, status, posResponseLine);
        }

    }
}
