/*
 * Receives two kinds of order webhook over ServiceStack, stores them through OrmLite, then
 * forwards the stored order to a POS through JallaFenHelper. The status webhook finds an existing
 * order header by order and merchant IDs, overwrites its message and state, bumps its Stamp and
 * pushes it. The submit webhook writes the header, its items, item modifiers and campaigns inside
 * one transaction, all keyed to the same header ID, commits, and only then pushes to the POS. Each
 * outcome, errors included, comes back as a response object whose status field carries an
 * HTTP-like code string.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.Helpers;
using SelreVik.ServiceModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Handles status-change callbacks for orders already stored by the submit webhook; it never
    /// creates an order.
    /// </summary>
    public class JallaFenUpdateOrderStateWebhookService : Service
    {
        /// <summary>
        /// Returns "400" when either key is empty, "404" when no header matches both keys and "500"
        /// on an exception. Otherwise it returns "200", with a message saying whether the POS push
        /// succeeded; a failed push still leaves the update saved.
        /// </summary>
        public async Task<object> Post(UpdateOrderStatusRequest request)
        {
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
                // Single yields null when no row matches both keys, which leads to the 404 branch
                // below.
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

                // Update the order with new data
                existingOrder.Message = request.message;
                // Only message and state come from the request; every other header column keeps
                // its stored value.
                existingOrder.OrderStatus = request.state;

                existingOrder.EditDate = DateTime.Now;
                existingOrder.EditBy = "WEB API";
                // Stamp counts saves of the header: a stored Stamp of 4 is written back as 5,
                // matching the increment the submit path applies.
                existingOrder.Stamp = existingOrder.Stamp + 1;

                // Save the updated order
                Db.Update(existingOrder);

                // Push to POS via helper (with retry)
                var posResult = await JallaFenHelper.TryPushOrderToPOSWithRetryAsync(Db, existingOrder.AcJallaFenOrderMId, 3, 3000);

                // The push runs after Db.Update, so the helper works from the saved state; 3 and
                // 3000 are passed straight to it. Push success or failure only changes the
                // message, and the status stays "200".
                return new SubmitOrderResponse
                {
                    orderID = request.orderID,
                    status = "200",
                    message = posResult.Success
                        ? "Order saved and pushed to POS successfully"
                        : $"Order saved, but failed to push to POS: {posResult.Message}"
                };
            }
            catch (Exception ex)
            {
                // Exceptions from the lookup, the update or the push all end here, so the caller
                // gets a "500" response carrying the exception text instead of a thrown error.
                return new UpdateOrderStatusResponse
                {
                    orderID = request.orderID,
                    status = "500",
                    message = "Error updating order status: " + ex.Message
                };
            }
        }
    }

    /// <summary>
    /// Stores a full order snapshot from the submit webhook, inserting rows on the first delivery
    /// and updating the same rows when that order arrives again.
    /// </summary>
    public class JallaFenSubmitOrderWebhookService : Service
    {
        /// <summary>
        /// Steps run in a fixed order: resolve the header ID, save the header, then the items
        /// (which also save modifiers and prune stale rows), then the campaigns. All of them run in
        /// one transaction, so a failure in any step leaves none of them written. The POS push
        /// comes only after Commit, so a push failure is reported in the "200" message and does not
        /// undo the saved order.
        /// </summary>
        public async Task<object> Post(SubmitOrderRequest request)
        {
            // The 600-second timeout applies to commands on this connection, including the menu
            // stored procedures run inside SaveOrderItems.
            Db.SetCommandTimeout(600); // 10 mins
            var myTransaction = Db.OpenTransaction();
            try
            {
                // Generate a new GUID if it's a new insert, otherwise use existing AcJallaFenOrderMId
                var orderMId = GetExistingOrderMId(request) ?? Guid.NewGuid().ToString();

                // The header ID passed here is either the stored header's ID, for a repeat
                // delivery with the same order, merchant and partner merchant, or a fresh GUID.
                // Every child row is written against it, which is how later deliveries find and
                // replace those rows.
                SaveOrUpdateOrderM(request, orderMId);
                SaveOrderItems(request, orderMId);
                SaveCampaigns(request, orderMId);
                myTransaction.Commit();
                // Push the order to POS with retry
                var posResult = await JallaFenHelper.TryPushOrderToPOSWithRetryAsync(Db, orderMId, 3, 3000);

                return new SubmitOrderResponse
                {
                    orderID = request.orderID,
                    status = "200",
                    message = posResult.Success
                        ? "Order saved and pushed to POS successfully"
                        : $"Order saved, but failed to push to POS: {posResult.Message}"
                };
            }
            catch (Exception ex)
            {
                // Rolling back discards any header, item, modifier or campaign rows written before
                // the failing step, for example when SaveOrderItems throws on an unknown item ID.
                myTransaction.Rollback();
                return new SubmitOrderResponse
                {
                    orderID = request.orderID,
                    status = "500",
                    message = "Error saving order: " + ex.Message
                };
            }
        }

        /// <summary>
        /// Builds a complete header from the request and relies on Db.Save, which in OrmLite
        /// inserts or updates by primary key. A repeat delivery therefore overwrites every column
        /// with the new payload instead of merging the two.
        /// </summary>
        private void SaveOrUpdateOrderM(SubmitOrderRequest request, string orderMId)
        {
            // Missing or unparseable times become null here and then fall back to DateTime.Now in
            // the four time fields below. The three ready-estimation times further down stay null
            // instead.
            var parsedOrderTime = ParseDateTime(request.orderTime);
            var parsedSubmitTime = ParseDateTime(request.submitTime);
            var parsedCompleteTime = ParseDateTime(request.completeTime);
            var parsedScheduledTime = ParseDateTime(request.scheduledTime);
            // Check if the order already exists
            var existingOrder = Db.Single<AcJallaFenOrderM>(x => x.OrderId == request.orderID && x.MerchantID == request.merchantID && x.PartnerMerchantID == request.partnerMerchantID);

            // Create fields are copied from the stored row so they survive updates, and Edit
            // fields are set only when a row already exists. A first delivery gets Stamp 0 + 1 =
            // 1, and a second delivery of that row stores 2. Boolean flags such as cutlery are
            // stored as "Y" or "N", and the whole request is kept as JSON.
            var jallaFenOrderM = new AcJallaFenOrderM
            {
                AcJallaFenOrderMId = existingOrder?.AcJallaFenOrderMId ?? orderMId,
                OrderId = request.orderID,
                ShortOrderNumber = request.shortOrderNumber,
                MerchantID = request.merchantID,
                PartnerMerchantID = request.partnerMerchantID,
                PaymentType = request.paymentType,
                OrderStatus = request.orderState,
                Cutlery = request.cutlery ? "Y" : "N",
                OrderTime = parsedOrderTime != null ? parsedOrderTime.GetValueOrDefault() : DateTime.Now,
                SubmitTime = parsedSubmitTime != null ? parsedSubmitTime.GetValueOrDefault() : DateTime.Now,
                CompleteTime = parsedCompleteTime != null ? parsedCompleteTime.GetValueOrDefault() : DateTime.Now,
                ScheduledTime = parsedScheduledTime != null ? parsedScheduledTime.GetValueOrDefault() : DateTime.Now,
                CurrencyCode = request.currency.code,
                CurrencySymbol = request.currency.symbol,
                CurrencyExponent = request.currency.exponent,
                FeatureFlagOrderAcceptType = request.featureFlags.orderAcceptedType,
                FeatureFlagOrderType = request.featureFlags.orderType,
                FeatureFlagIsMexEditOrder = request.featureFlags.isMexEditOrder ? "Y" : "N",
                Subtotal = request.price.subtotal,
                Tax = request.price.tax,
                MerchantChargeFee = request.price.merchantChargeFee,
                GrabFundPromo = request.price.grabFundPromo,
                MerchantFundPromo = request.price.merchantFundPromo,
                BasketPromo = request.price.basketPromo,
                DeliveryFee = request.price.deliveryFee,
                EaterPayment = request.price.eaterPayment,
                DineInTableId = request.dineIn?.tableID,
                DineInEaterCount = request.dineIn?.eaterCount ?? 0,
                ReceiverName = request.receiver?.name,
                ReceiverPhones = request.receiver?.phones,
                ReceiverAddress = request.receiver?.address?.address,
                ReceiverPostcode = request.receiver?.address?.postcode,
                ReceiverLatitude = request.receiver?.address?.coordinates.latitude.ToString(),
                ReceiverLongitude = request.receiver?.address?.coordinates.longitude.ToString(),
                ReceiverUnitNumber = request.receiver?.address?.unitNumber,
                ReceiverDeliveryInstruction = request.receiver?.address?.deliveryInstruction,
                ReceiverPoiSource = request.receiver?.address?.poiSource,
                ReceiverPoiID = request.receiver?.address?.poiID,
                AllowChange = (request.orderReadyEstimation?.allowChange ?? false) ? "Y" : "N",
                EstimatedOrderReadyTime = ParseDateTime(request.orderReadyEstimation?.estimatedOrderReadyTime),
                MaxOrderReadyTime = ParseDateTime(request.orderReadyEstimation?.maxOrderReadyTime),
                NewOrderReadyTime = ParseDateTime(request.orderReadyEstimation?.newOrderReadyTime),
                MembershipID = request.membershipID, // Save membershipID
                JsonRequest = request.ToJson(),
                Stamp = (existingOrder?.Stamp ?? 0) + 1,
                CreateDate = existingOrder?.CreateDate ?? DateTime.Now,
                CreateBy = "WEB API",
                EditDate = existingOrder != null ? DateTime.Now : (DateTime?)null,
                EditBy = existingOrder != null ? "WEB API" : null
            };

            // With references set to false, only this header row is saved; the related tables are
            // written by the methods the caller runs next.
            Db.Save(jallaFenOrderM, references: false);
        }

        /// <summary>
        /// Checks every ordered item against the merchant's menu and upserts one row per item,
        /// keyed by order, menu item ID and 1-based position. It then deletes rows from earlier
        /// deliveries that were not saved this time.
        /// </summary>
        private void SaveOrderItems(SubmitOrderRequest request, string orderMId)
        {
            Db.SetCommandTimeout(600); // 10 mins
            // This stored-procedure result is the only source of AcStockID and AcStockUOMID. An
            // empty result throws, and the caller rolls back the whole order.
            var itemsResult = Db.SqlList<CategoryItemResult>("EXEC dbo.pfGetJallaFenMenuCategoriesAndItems @MerchantID", new { MerchantID = request.merchantID });
            if (itemsResult == null || itemsResult.Count == 0)
            {
                throw new Exception("No items found for the given MerchantID.");
            }

            var modifiersResult = Db.SqlList<ModifierGroupResult>("EXEC dbo.pfGetJallaFenMenuModifiers @MerchantID", new { MerchantID = request.merchantID });
            // A missing modifier list only matters when some item carries modifiers; otherwise the
            // list is never read, because SaveOrderItemModifiers returns early for items without
            // modifiers.
            if ((modifiersResult == null || modifiersResult.Count == 0) &&
                request.items.Any(i => i.modifiers != null && i.modifiers.Count > 0))
            {
                throw new Exception("No modifiers found for the given MerchantID.");
            }

            // itemNo is the item's position in the request, so matching depends on order. Suppose
            // a stored order had A then B and a new delivery sends B then A: neither item matches
            // its old row (A was at 1 and is now at 2), both get new GUIDs, and the deletes after
            // the loop remove the old rows.
            int itemNo = 1;
            var savedItemIds = new List<string>();
            foreach (var item in request.items)
            {
                var matchedItem = itemsResult.FirstOrDefault(x => x.AcJallaFenItemID == item.id);
                if (matchedItem == null)
                {
                    throw new Exception($"Item with ID '{item.id}' not found.");
                }

                // Check if the order item already exists
                var existingOrderItem = Db.Single<JallaFenOrderItem>(x => x.OrderId == request.orderID && x.AcJallaFenItemID == item.id && x.ItemNo == itemNo);
                // Reusing the stored row's ID makes Db.Save update that row instead of inserting a
                // duplicate.
                var itemId = existingOrderItem?.AcJallaFenOrderItemId ?? Guid.NewGuid().ToString();

                // Quantity and OriQuantity both start as the requested quantity; the stock and
                // unit IDs come from the matched menu row, not from the request.
                var orderItem = new JallaFenOrderItem
                {
                    AcJallaFenOrderItemId = itemId,
                    AcJallaFenOrderMId = orderMId,
                    OrderId = request.orderID,
                    AcJallaFenItemID = item.id,
                    JallaFenItemID = item.grabItemID,
                    AcStockID = matchedItem.AcStockID,
                    AcStockUOMID = matchedItem.AcStockUOMID,
                    Quantity = item.quantity,
                    OriQuantity = item.quantity,
                    Price = item.price,
                    Tax = item.tax,
                    Specifications = item.specifications,
                    ItemNo = itemNo
                };

                Db.Save(orderItem, references: false);
                // These IDs are the keep-list for the deletes after the loop, so every saved item
                // must be added here.
                savedItemIds.Add(itemId);
                // Modifiers are saved with this item's row ID and position, which links them to
                // the row just saved.
                SaveOrderItemModifiers(request, orderMId, itemId, itemNo, item.modifiers, modifiersResult);
                itemNo++;
            }

            // Remove items (and their modifiers) that are no longer part of the order
            Db.Delete<JallaFenOrderItemModifier>(x => x.AcJallaFenOrderMId == orderMId && !savedItemIds.Contains(x.AcJallaFenOrderItemId));
            // Runs after the modifier delete above it, so a dropped item's modifier rows are
            // removed before the item row itself. Both deletes are limited to this header's ID,
            // leaving other orders untouched.
            Db.Delete<JallaFenOrderItem>(x => x.AcJallaFenOrderMId == orderMId && !savedItemIds.Contains(x.AcJallaFenOrderItemId));
        }

        /// <summary>
        /// Upserts one row per requested modifier of a single item, matching each against the
        /// merchant's modifier menu. A modifier ID missing from that menu throws, and the caller
        /// rolls back the whole order.
        /// </summary>
        private void SaveOrderItemModifiers(SubmitOrderRequest request, string orderMId, string itemId, int itemNo, List<SubmitOrderRequest.Modifier> modifiers, List<ModifierGroupResult> modifiersResult)
        {
            if (modifiers == null || modifiers.Count == 0)
                return;

            foreach (var modifier in modifiers)
            {
                var matchedModifier = modifiersResult.FirstOrDefault(x => x.AcJallaFenModifierItemID == modifier.id);
                if (matchedModifier == null)
                {
                    throw new Exception($"Modifier with ID '{modifier.id}' not found.");
                }

                // Check if the order item modifier already exists
                var existingOrderItemModifier = Db.Single<JallaFenOrderItemModifier>(x => x.OrderId == request.orderID &&
                                                                                           x.AcJallaFenOrderItemId == itemId &&
                                                                                           x.AcJallaFenModifierItemId == modifier.id &&
                                                                                           x.ItemNo == itemNo);
                // Stored rows are matched by order, item row, modifier ID and position, so a
                // modifier under a newly created item row always gets a new ID.
                var itemModifierId = existingOrderItemModifier?.AcJallaFenOrderItemModifierId ?? Guid.NewGuid().ToString();

                var orderItemModifier = new JallaFenOrderItemModifier
                {
                    AcJallaFenOrderItemModifierId = itemModifierId,
                    AcJallaFenOrderMId = orderMId,
                    OrderId = request.orderID,
                    AcJallaFenOrderItemId = itemId,
                    ItemNo = itemNo,
                    AcJallaFenModifierItemId = modifier.id,
                    AcStockID = matchedModifier.AcStockID,
                    AcStockUOMID = matchedModifier.AcStockUOMID,
                    Quantity = modifier.quantity,
                    Price = modifier.price,
                    Tax = modifier.tax
                };

                Db.Save(orderItemModifier, references: false);
            }
        }

        /// <summary>
        /// Upserts one row per campaign, matched by header ID and campaign ID, so a repeat delivery
        /// updates rows instead of duplicating them; a null or empty list writes nothing.
        /// </summary>
        private void SaveCampaigns(SubmitOrderRequest request, string orderMId)
        {
            if (request.campaigns == null || request.campaigns.Count == 0)
                return;

            foreach (var campaign in request.campaigns)
            {
                // Check if the campaign already exists
                var existingCampaign = Db.Single<JallaFenOrderCampaign>(x => x.AcJallaFenOrderMId == orderMId && x.CampaignId == campaign.id);
                var campaignId = existingCampaign?.AcJallaFenOrderCampaignId ?? Guid.NewGuid().ToString();

                // For example, applied item IDs ["a","b"] become "a,b", and a null list stays
                // null.
                var appliedItemIDs = campaign.appliedItemIDs != null ? string.Join(",", campaign.appliedItemIDs) : null;

                var jallaFenOrderCampaign = new JallaFenOrderCampaign
                {
                    AcJallaFenOrderCampaignId = campaignId,
                    AcJallaFenOrderMId = orderMId,
                    OrderId = request.orderID,
                    CampaignId = campaign.id,
                    CampaignName = campaign.name,
                    CampaignNameForMex = campaign.CampaignNameForMex,
                    CampaignLevel = campaign.level,
                    CampaignType = campaign.type,
                    UsageCount = campaign.usageCount,
                    MexFundedRatio = campaign.mexFundedRatio,
                    DeductedAmount = campaign.deductedAmount,
                    DeductedPart = campaign.deductedPart,
                    AppliedItemIDsArray = appliedItemIDs, // Join the list into a comma-separated string
                    FreeItemid = campaign.freeItem?.id,
                    FreeItemname = campaign.freeItem?.name,
                    FreeItemquantity = campaign.freeItem?.quantity,
                    FreeItemprice = campaign.freeItem?.price
                };

                Db.Save(jallaFenOrderCampaign, references: false);
            }
        }

        /// <summary>
        /// Uses the same three-key lookup as SaveOrUpdateOrderM, so the ID returned here is the one
        /// the header save keeps.
        /// </summary>
        private string GetExistingOrderMId(SubmitOrderRequest request)
        {
            // Check if an order with the given OrderId already exists
            var existingOrder = Db.Single<AcJallaFenOrderM>(x => x.OrderId == request.orderID && x.MerchantID == request.merchantID && x.PartnerMerchantID == request.partnerMerchantID);
            return existingOrder?.AcJallaFenOrderMId;
        }

        /// <summary>
        /// Loads a stored header by its ID, together with its items, modifiers and campaigns, into
        /// one request object, and throws when no such header exists.
        /// </summary>
        private POSGrabSubmitOrderPOSReceiveRequest GeneratePOSRequest(string orderMId)
        {
            var order = Db.Single<AcJallaFenOrderM>(x => x.AcJallaFenOrderMId == orderMId);
            if (order == null)
            {
                throw new Exception($"Order with ID '{orderMId}' not found.");
            }

            var items = Db.Select<JallaFenOrderItem>(x => x.AcJallaFenOrderMId == orderMId);
            var modifiers = Db.Select<JallaFenOrderItemModifier>(x => x.AcJallaFenOrderMId == orderMId);
            var campaigns = Db.Select<JallaFenOrderCampaign>(x => x.AcJallaFenOrderMId == orderMId);

            var request = new POSGrabSubmitOrderPOSReceiveRequest
            {
                Order = order,
                Items = items,
                Modifiers = modifiers,
                Campaigns = campaigns
            };

            return request;
        }

        /// <summary>
        /// DateTime.TryParse uses the current culture and returns false for null or empty input, so
        /// missing and malformed strings both come back as null.
        /// </summary>
        private DateTime? ParseDateTime(string dateTimeString)
        {
            if (DateTime.TryParse(dateTimeString, out var parsedDateTime))
            {
                return parsedDateTime;
            }

            return null;
        }
    }
}
