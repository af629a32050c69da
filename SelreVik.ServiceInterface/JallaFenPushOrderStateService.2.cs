/*
 * Receives order-state updates for a stored delivery order and records them. The handler checks
 * the merchant and order ids, loads the matching order row, maps the incoming state to an internal
 * status and saves the row. It then asks a helper to push the order to the POS. The save happens
 * first, so a failed push still leaves the new state stored, and only the response message reports
 * the push failure.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using System;
using System.Linq;
using System.Threading.Tasks;
using SelreVik.Helpers;

namespace SelreVik.ServiceInterface
{
    public class JallaFenPushOrderStateService : Service
    {

        [RequiredPermission("JallaFenPushOrderState.POST")]
        public async Task<object> Put(JallaFenPushOrderState request)
        {
            if (string.IsNullOrEmpty(request.merchantID) || string.IsNullOrEmpty(request.orderID))
            {
                // The status codes are carried as strings in the response body.
                return new UpdateOrderStatusResponse
                {
                    orderID = request.orderID,
                    status = "400",
                    message = "Invalid merchantID or orderID"
                };
            }

            try
            {
                var existingOrder = Db.Single<AcJallaFenOrderM>(x => x.OrderId == request.orderID && x.MerchantID == request.merchantID);
                if (existingOrder == null)
                {
                    return new UpdateOrderStatusResponse
                    {
                        orderID = request.orderID,
                        status = "404",
                        message = "Order not found"
                    };
                }

                existingOrder.Message = request.message;

                // DRIVER_ALLOCATED and DRIVER_ARRIVED both map to FindDriver, and FAILED maps to
                // Cancelled. Any other state has its underscores removed and is then proper-cased,
                // so PICKING_UP becomes Pickingup. A null state goes to the default arm, where
                // Replace throws, and the catch below turns this into a 500 response.
                string transformedStatus = request.state switch
                {
                    "DRIVER_ALLOCATED" => "FindDriver",
                    "DRIVER_ARRIVED" => "FindDriver",
                    "FAILED" => "Cancelled",
                    _ => ConvertToProperCase(request.state.Replace("_", ""))
                };

                existingOrder.GrabOrderState = request.state;
                existingOrder.OrderStatus = transformedStatus;
                existingOrder.GrabOrderState = request.state;
                existingOrder.EditDate = DateTime.Now;
                existingOrder.EditBy = "WEB API";
                // Stamp goes up by one on every accepted update.
                existingOrder.Stamp = existingOrder.Stamp + 1;

                Db.Update(existingOrder);

                // push to POS with retry
                var posResult = await JallaFenHelper.TryPushOrderToPOSWithRetryAsync(Db, existingOrder.AcJallaFenOrderMId, 3, 3000);

               
                // This response type differs from the one used for the error paths, which is why
                // the method returns object.
                return new SubmitOrderResponse
                {
                    orderID = request.orderID,
                    status = "200",
                    message = posResult.Success
                     ? "Order saved and pushed to POS successfully"
                     : "Order saved, but failed to push to POS: " + posResult.Message
                };
            }
            catch (Exception ex)
            {
                // Any exception from the lookup, update or push ends here, and its message is
                // returned to the caller.
                return new UpdateOrderStatusResponse
                {
                    orderID = request.orderID,
                    status = "500",
                    message = "Error updating order status: " + ex.Message
                };
            }
        }

        /// <summary>
        /// Lowercases the input and uppercases the first letter of each space-separated word,
        /// joining the words with no separator, so "order placed" becomes OrderPlaced.
        /// </summary>
        private string ConvertToProperCase(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
                return input;

            return string.Join("", input.ToLower()
                                        .Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                                        .Select(word => char.ToUpper(word[0]) + word.Substring(1)));
        }
    }
}
