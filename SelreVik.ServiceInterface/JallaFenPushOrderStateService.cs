/*
 * Receives a delivery-state push for an existing order, identified by merchant and order ID. It
 * records the raw state and a mapped order status, saves the order, and then tries to push it to
 * the POS through a helper. The order's POS-submit status is stored as "Failed" before the push
 * and then set from the push result. A separate partial update touches only that column. Failures
 * come back as response objects carrying 400, 404 or 500 in a status string, not as thrown errors.
 */
using System;
using System.Data;
using ServiceStack;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;
using System.Linq;
using System.Threading.Tasks;
using System.Security.Cryptography;
using ServiceStack.IO;
using ServiceStack.Auth;
using ServiceStack.Logging;
using ServiceStack.Web;
using ServiceStack.Host;
using SelreVik.Helpers;
using ServiceStack.Host.Handlers;
using ServiceStack.Messaging.Redis;
using System.Linq.Expressions;
namespace SelreVik.ServiceInterface
{
    public class JallaFenPushOrderStateService : Service
    {

        [RequiredPermission("JallaFenPushOrderState.POST")]
        public async Task<object> Put(JallaFenPushOrderState request)
        {

            // Both keys are needed to find the order. Without them, the code returns a 400-coded
            // response without touching the database.
            if (string.IsNullOrEmpty(request.merchantID) || string.IsNullOrEmpty(request.orderID))
            {
                return new UpdateOrderStatusResponse
                {
                    orderID = request.orderID,
                    status = "400",
                    message = "Invalid merchantID or orderID"
                };
            }

            try
            {

                // Matches on both order ID and merchant ID, so the same order ID under another
                // merchant is not touched.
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

                // Update the message
                existingOrder.Message = request.message;

                // Map the state to your order status
                string mappedStatus;
                // Both driver states map to "FindDriver" and "FAILED" maps to "Cancelled". Any
                // other state is turned into a status by removing underscores and proper-casing
                // the result.
                switch (request.state)
                {
                    case "DRIVER_ALLOCATED":
                        mappedStatus = "FindDriver";
                        break;
                    case "DRIVER_ARRIVED":
                        mappedStatus = "FindDriver";
                        break;
                    case "FAILED":
                        mappedStatus = "Cancelled";
                        break;
                    default:
                        // For example, "COMPLETED" becomes "Completed" and "IN_DELIVERY" becomes
                        // "INDELIVERY" and then "Indelivery". With no spaces left, only the first
                        // letter is capitalised.
                        mappedStatus = ConvertToProperCase(request.state.Replace("_", ""));
                        break;
                }

                existingOrder.GrabOrderState = request.state;
                existingOrder.OrderStatus = mappedStatus;
                existingOrder.GrabOrderState = request.state;

                existingOrder.EditDate = DateTime.Now;
                existingOrder.EditBy = "WEB API";
                // The stamp grows by one on every saved state change.
                existingOrder.Stamp = existingOrder.Stamp + 1;

                // Storing "Failed" before the push means that, if the push or its follow-up
                // throws, the saved row already shows the order as not submitted.
                existingOrder.SubmitToPosStatus = "Failed";

                // Saves the state change before the POS push, so the new state is kept even when
                // the push fails.
                Db.Update(existingOrder);


                // Push the order to POS with retry logic
                var posResult = await JallaFenHelper.TryPushOrderToPOSWithRetryAsync(Db, existingOrder.AcJallaFenOrderMId, 3, 3000);

                // Update the submit to POS status accordingly.

                await UpdatePosSubmitStatusOrderM(request.orderID, request.merchantID, posResult.Success ? "Success" : "Failed");


                // Returns 200 whenever the state was saved. Whether the POS push worked shows only
                // in the message text.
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
                // Try to update status to Failed if an error occurred
                try
                {
                    // Best effort. An error here is swallowed, so the 500 response still goes back
                    // with the original exception message.
                    await UpdatePosSubmitStatusOrderM(request.orderID, request.merchantID, "Failed");
                }
                catch
                {
                    // Ignore errors on status update during error handling
                }

                return new UpdateOrderStatusResponse
                {
                    orderID = request.orderID,
                    status = "500",
                    message = "Error updating order status: " + ex.Message
                };
            }

        }

        /// <summary>
        /// Lower-cases the input, splits it on spaces, capitalises each word and joins the words
        /// with no separator. For example, "out for delivery" becomes "OutForDelivery". Null or
        /// whitespace input is returned as it is.
        /// </summary>
        private string ConvertToProperCase(string input)
        {
            if (string.IsNullOrWhiteSpace(input))
                return input;

            // Split at spaces
            string[] words = input.ToLower().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            // Convert each word, capitalize first letter and join
            return string.Join("", words.Select(word =>
                char.ToUpper(word[0]) + word.Substring(1)));
        }



        // define the method to update the POS submit status
        private async Task UpdatePosSubmitStatusOrderM(string orderId, string merchantID, string status)
        {

            // Partial update based on an expression
            await Db.UpdateOnlyAsync(() => new AcJallaFenOrderM
            {
                SubmitToPosStatus = status
            }, where: x => x.OrderId == orderId && x.MerchantID == merchantID);
        }


    }
}
