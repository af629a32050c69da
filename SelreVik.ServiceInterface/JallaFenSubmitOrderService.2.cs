/*
 * Stores an incoming order request, with its items, modifiers and campaigns, in one database
 * transaction, then hands the stored order to a POS push helper. Post opens the transaction and
 * resolves one header key, either the key of a row matching the order, merchant and partner
 * merchant IDs or a new GUID. It passes that key to each save step, so header, item, modifier and
 * campaign rows all share it. The item and modifier steps take stock IDs from two stored
 * procedures keyed by merchant. Every write is an OrmLite Save upsert on a key reused from any
 * matching row, so resubmitting the same order updates its rows in place.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using System.Threading.Tasks;
using System.Linq.Expressions;
using SelreVik.Helpers;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// ServiceStack service whose Db connection is shared by every step, so all the lookups and
    /// saves below run on the connection that owns the transaction opened in Post.
    /// </summary>
    public class JallaFenSubmitOrderService : Service
    {
        /// <summary>
        /// ServiceStack rejects the call before Post runs unless the caller holds this permission.
        /// </summary>
        [RequiredPermission("JallaFenSubmitOrder.POST")]
        public async Task<object> Post(JallaFenOrder request)
        {
            // Sets the command timeout on this connection to 600 seconds, which covers the stored
            // procedure calls made later in SaveOrderItems.
            ServiceStack.OrmLite.OrmLiteConfig.SetCommandTimeout(Db, 600);

            // The header, item, modifier and campaign saves all happen inside this transaction, so
            // a failure in any of them leaves none of the rows behind.
            IDbTransaction myTransaction = Db.OpenTransaction();
            try
            {
                // Check if the order already exists; insert new or update existing
                var orderMId = GetExistingOrderMId(request) ?? Guid.NewGuid().ToString();
                // The order of steps matters: the header is written first, and the item, modifier
                // and campaign rows that follow all point at the same orderMId.
                SaveOrUpdateOrderM(request, orderMId);
                SaveOrderItems(request, orderMId);
                SaveCampaigns(request, orderMId);

                // Commit comes before the POS push, so a failed push never undoes the stored
                // order. The helper receives the committed key along with the values 3 and 3000.
                myTransaction.Commit();

                // Attempt to push the order to POS with retries
                var result = await JallaFenHelper.TryPushOrderToPOSWithRetryAsync(Db, orderMId, 3, 3000);

                // Status is "200" whenever the rows were committed. Only the message tells a
                // successful push apart from a failed one, by carrying the helper's message on
                // failure.
                return new SubmitOrderResponse
                {
                    orderID = request.orderID,
                    status = "200",
                    message = result.Success ? "Order saved and pushed to POS successfully" : $"Order saved, but failed to push to POS: {result.Message}"
                };
            }
            catch (Exception ex)
            {
                // Reached on any exception thrown while saving, including a missing menu item or
                // modifier and a null featureFlags, currency or price. The rows written so far are
                // discarded and status "500" is returned with the exception text.
                myTransaction.Rollback();
                return new SubmitOrderResponse
                {
                    orderID = request.orderID,
                    status = "500",
                    message = $"Error saving order: {ex.Message}"
                };
            }
        }

        /// <summary>
        /// Builds the full header row from the request and upserts it. On a repeat submit it keeps
        /// the existing key, creation date and stamp lineage, so the row is updated in place
        /// instead of duplicated.
        /// </summary>
        private void SaveOrUpdateOrderM(JallaFenOrder request, string orderMId)
        {
            // Each time string that cannot be parsed becomes null. Only OrderTime then falls back,
            // to the current local time; the others are stored as null.
            DateTime? orderTimeParsed = ParseDateTime(request.orderTime);
            DateTime? submitTimeParsed = ParseDateTime(request.submitTime);
            DateTime? completeTimeParsed = ParseDateTime(request.completeTime);
            DateTime? scheduledTimeParsed = ParseDateTime(request.scheduledTime);

            // Check if the order already exists based on OrderId, MerchantID, and PartnerMerchantID
            var existingOrder = Db.Single<AcJallaFenOrderM>(x =>
                x.OrderId == request.orderID &&
                x.MerchantID == request.merchantID &&
                x.PartnerMerchantID == request.partnerMerchantID);

            // OrderStatus is "Accepted" only when orderAcceptedType is exactly "AUTO"; any other
            // value, including null, gives "New". Booleans are stored as "Y" or "N".
            var orderM = new AcJallaFenOrderM
            {
                AcJallaFenOrderMId = existingOrder?.AcJallaFenOrderMId ?? orderMId,
                OrderId = request.orderID,
                ShortOrderNumber = request.shortOrderNumber,
                MerchantID = request.merchantID,
                PartnerMerchantID = request.partnerMerchantID,               
                PaymentType = request.paymentType,
                OrderStatus = request.featureFlags.orderAcceptedType == "AUTO" ? "Accepted" : "New",
                Cutlery = request.cutlery ? "Y" : "N",

                OrderTime = orderTimeParsed ?? DateTime.Now,
                SubmitTime = submitTimeParsed,
                CompleteTime = completeTimeParsed,
                ScheduledTime = scheduledTimeParsed,

                // Currency
                CurrencyCode = request.currency.code,
                CurrencySymbol = request.currency.symbol,
                CurrencyExponent = request.currency.exponent,

                // Feature Flags
                FeatureFlagOrderAcceptType = request.featureFlags.orderAcceptedType,
                FeatureFlagOrderType = request.featureFlags.orderType,
                FeatureFlagIsMexEditOrder = request.featureFlags.isMexEditOrder ? "Y" : "N",

                // Pricing
                Subtotal = request.price.subtotal / 100m - request.price.tax / 100m, 
                Tax = request.price.tax / 100m,
                MerchantChargeFee = request.price.merchantChargeFee / 100m,
                GrabFundPromo = request.price.grabFundPromo / 100m,
                MerchantFundPromo = request.price.merchantFundPromo / 100m,
                BasketPromo = request.price.basketPromo / 100m,
                DeliveryFee = request.price.deliveryFee / 100m,
                EaterPayment = request.price.eaterPayment / 100m,

                // DineIn
                DineInTableId = request.dineIn?.tableID,
                DineInEaterCount = request.dineIn?.eaterCount ?? 0,

                // Receiver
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

                // Order Ready Estimation
                AllowChange = request.orderReadyEstimation?.allowChange == true ? "Y" : "N",
                EstimatedOrderReadyTime = ParseDateTime(request.orderReadyEstimation?.estimatedOrderReadyTime),
                MaxOrderReadyTime = ParseDateTime(request.orderReadyEstimation?.maxOrderReadyTime),
                NewOrderReadyTime = ParseDateTime(request.orderReadyEstimation?.newOrderReadyTime),
                MembershipID = request.membershipID,

                // Store the JSON request
                JsonRequest = request.ToJson(),

                Stamp = (existingOrder?.Stamp ?? 0) + 1,
                CreateDate = existingOrder?.CreateDate ?? DateTime.Now,
                CreateBy = "WEB API",
                EditDate = existingOrder != null ? DateTime.Now : (DateTime?)null,
                EditBy = existingOrder != null ? "WEB API" : null
            };

            // UPSERT: Save if not existing, otherwise update
            Db.Save(orderM);
        }

        /// <summary>
        /// Writes one row per request item, numbered from 1 in request order. Each item must match
        /// a menu row returned by the merchant's stored procedure, or the whole save fails.
        /// </summary>
        private void SaveOrderItems(JallaFenOrder request, string orderMId)
        {
            ServiceStack.OrmLite.OrmLiteConfig.SetCommandTimeout(Db, 600);
            // Execute the stored procedure to get item details
            var itemsResult = Db.SqlList<CategoryItemResult>(
                "EXEC dbo.pfGetJallaFenMenuCategoriesAndItems @MerchantID",
                new { MerchantID = request.merchantID }
            );

            // An empty menu result rejects the order even if every item would otherwise match.
            if (itemsResult == null || itemsResult.Count == 0)
            {
                throw new Exception("No items found for the given MerchantID.");
            }

            // Execute the stored procedure to get modifier details
            var modifiersResult = Db.SqlList<ModifierGroupResult>(
                "EXEC dbo.pfGetJallaFenMenuModifiers @MerchantID",
                new { MerchantID = request.merchantID }
            );

            // The modifier menu must be non-empty when an item carries modifiers, otherwise the
            // order is rejected.
            if ((modifiersResult == null || modifiersResult.Count == 0) &&
                request.items.Any(i => i.modifiers != null && i.modifiers.Count > 0))
            {
                throw new Exception("No modifiers found for the given MerchantID.");
            }

            // itemNo is the 1-based position of the item in request.items. It is part of the
            // lookup key, so two lines carrying the same item IDs stay distinct.
            int itemNo = 1;
            foreach (var item in request.items)
            {
                var itemResult = itemsResult.FirstOrDefault(x => x.AcJallaFenItemID == item.id);
                if (itemResult == null)
                {
                    throw new Exception($"Item with ID '{item.id}' not found.");
                }

                // The existing row is matched by order, menu item, platform item ID and ItemNo, so
                // a repeated submit updates that row in place. Two lines with the same pair keep
                // separate records.
                var existingOrderItem = Db.Single<JallaFenOrderItem>(x =>
                    x.OrderId == request.orderID &&
                    x.AcJallaFenItemID == item.id &&
                    x.JallaFenItemID == item.grabItemID &&
                    x.ItemNo == itemNo);

                // Reuses the stored row key when the order is resubmitted. The modifier rows are
                // keyed to this value, so it must stay stable across submits.
                string orderItemId = existingOrderItem?.AcJallaFenOrderItemId ?? Guid.NewGuid().ToString();


                // Calculate the item's Price and Tax
                decimal modifierPrice = 0;

                // The item's price and tax arrive with its modifiers' amounts included, and these
                // totals are used to strip them back out.
                decimal modifierTax = 0;

                if (item.modifiers != null && item.modifiers.Count > 0)
                {
                    foreach (var modifier in item.modifiers)
                    {
                        modifierPrice += modifier.price / 100m;
                        modifierTax += modifier.tax / 100m;
                    }
                }

                // Worked example: an item price of 1200 and tax of 100, with one modifier of price
                // 200 and tax 20, gives tax 1.00 - 0.20 = 0.80 and price 12.00 - 2.00 - 0.80 =
                // 9.20, so the stored price is net of both modifiers and tax.
                decimal tax = item.tax / 100m - modifierTax;
                decimal price = item.price / 100m - modifierPrice - tax;


                // Upsert into JallaFenOrderItem 
                // Save or Update Item Record
                var orderItem = new JallaFenOrderItem
                {
                    AcJallaFenOrderItemId = orderItemId,
                    AcJallaFenOrderMId = orderMId,
                    OrderId = request.orderID,
                    AcJallaFenItemID = item.id,
                    JallaFenItemID = item.grabItemID,
                    AcStockID = itemResult.AcStockID,
                    AcStockUOMID = itemResult.AcStockUOMID,
                    Quantity = item.quantity,
                    OriQuantity = existingOrderItem?.OriQuantity ?? item.quantity,
                    Price = Math.Round(price, 2), // Ensure proper rounding for price after deducting modifier price and tax
                    Tax = Math.Round(tax, 2),
                    Specifications = item.specifications,
                    ItemNo = itemNo
                };

                // UPSERT to ensure the item is inserted only if not already existing
                Db.Save(orderItem);

                // The modifier rows receive the item row key and itemNo, and they copy the item's
                // quantity rather than a modifier quantity.
                SaveOrderItemModifiers(request, orderMId, orderItemId, itemNo, item.quantity, item.modifiers, modifiersResult); // Handle modifiers
                itemNo += 1;

            }
        }

        /// <summary>
        /// Upserts one row per modifier on an item. Each modifier must exist in the merchant's
        /// modifier list, and each row is matched on resubmit by order, item row key, modifier ID
        /// and itemNo.
        /// </summary>
        private void SaveOrderItemModifiers(JallaFenOrder request, string orderMId, string itemId, int itemNo, int itemQuantity, List<JallaFenOrder.Modifier> modifiers, List<ModifierGroupResult> modifiersResult)
        {
            // A null or empty modifier list writes nothing. This is also why an empty
            // modifiersResult is accepted for items without modifiers.
            if (modifiers == null || modifiers.Count == 0)
            {
                return;
            }

            foreach (var modifier in modifiers)
            {
                var modifierResult = modifiersResult.FirstOrDefault(x => x.AcJallaFenModifierItemID == modifier.id);
                if (modifierResult == null)
                {
                    throw new Exception($"Modifier with ID '{modifier.id}' not found.");
                }

                var existingOrderItemModifier = Db.Single<JallaFenOrderItemModifier>(x =>
                        x.OrderId == request.orderID &&
                        x.AcJallaFenOrderItemId == itemId &&
                        x.AcJallaFenModifierItemId == modifier.id &&
                        x.ItemNo == itemNo
                    );

                // Keeps the existing modifier row key on resubmit, so Save updates that row
                // instead of adding a second one.
                string orderItemModifierId = existingOrderItemModifier?.AcJallaFenOrderItemModifierId ?? Guid.NewGuid().ToString();

                decimal price = modifier.price / 100m;
                decimal tax = modifier.tax / 100m;

                // The stored Price has tax removed: a modifier price of 200 with tax of 20 gives
                // Price 1.80 and Tax 0.20.
                decimal finalPrice = Math.Round(price - tax, 2);

                var orderItemModifier = new JallaFenOrderItemModifier
                {
                    AcJallaFenOrderItemModifierId = orderItemModifierId,
                    AcJallaFenOrderMId = orderMId,
                    OrderId = request.orderID,
                    AcJallaFenOrderItemId = itemId,
                    ItemNo = itemNo,
                    AcJallaFenModifierItemId = modifier.id,
                    AcStockID = modifierResult.AcStockID,
                    AcStockUOMID = modifierResult.AcStockUOMID,
                    Quantity = itemQuantity,
                    Price = finalPrice,
                    Tax = tax,
                };

                // UPSERT to ensure the item is inserted only if not already existing
                Db.Save(orderItemModifier);
            }
        }

        /// <summary>
        /// Upserts one row per campaign, matched on resubmit by header key and campaign ID. A null
        /// or empty campaign list writes nothing.
        /// </summary>
        private void SaveCampaigns(JallaFenOrder request, string orderMId)
        {
            // Divisor for the free item price only. The deducted amount and other campaign fields
            // are stored exactly as received.
            var decimalConstant = 100;
            if (request.campaigns == null || request.campaigns.Count == 0)
            {
                return;
            }

            foreach (var campaign in request.campaigns)
            {
                var existingCampaign = Db.Single<JallaFenOrderCampaign>(x =>
                    x.AcJallaFenOrderMId == orderMId && x.CampaignId == campaign.id);

                string orderCampaignId = existingCampaign?.AcJallaFenOrderCampaignId ?? Guid.NewGuid().ToString();

                // Flatten AppliedItemIDs into a comma-separated string
                string appliedItemIdsArray = campaign.appliedItemIDs != null ? string.Join(",", campaign.appliedItemIDs) : null;

                // Flatten FreeItem details
                string freeItemId = campaign.freeItem?.id;
                // Each free item field is null when the campaign has no free item.
                string freeItemName = campaign.freeItem?.name;
                int? freeItemQuantity = campaign.freeItem?.quantity;
                // A null price stays null after division by decimalConstant. A price of 350
                // becomes 3.50.
                decimal? freeItemPrice = campaign.freeItem?.price;

                var orderCampaign = new JallaFenOrderCampaign
                {
                    AcJallaFenOrderCampaignId = orderCampaignId,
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
                    AppliedItemIDsArray = appliedItemIdsArray,
                    FreeItemid = freeItemId,
                    FreeItemname = freeItemName,
                    FreeItemquantity = freeItemQuantity,
                    FreeItemprice = freeItemPrice / decimalConstant,
                };

                // UPSERT to ensure the campaign is inserted only if not already existing
                Db.Save(orderCampaign);
            }
        }

        /// <summary>
        /// Uses the same three-field match as SaveOrUpdateOrderM. It returns null when no row
        /// matches, and Post then creates a new GUID key.
        /// </summary>
        private string GetExistingOrderMId(JallaFenOrder request)
        {
            var existingOrder = Db.Single<AcJallaFenOrderM>(x =>
                x.OrderId == request.orderID &&
                x.MerchantID == request.merchantID &&
                x.PartnerMerchantID == request.partnerMerchantID);

            return existingOrder?.AcJallaFenOrderMId;
        }

        /// <summary>
        /// Reloads the committed header and every item, modifier and campaign row that shares the
        /// given header key, and bundles them into one POS request. It throws if the header row is
        /// absent.
        /// </summary>
        private POSGrabSubmitOrderPOSReceiveRequest GeneratePOSRequest(string orderMId)
        {
            var orderM = Db.Single<AcJallaFenOrderM>(x => x.AcJallaFenOrderMId == orderMId);
            if (orderM == null)
                throw new Exception($"Order with ID '{orderMId}' not found.");

            var orderItems = Db.Select<JallaFenOrderItem>(x => x.AcJallaFenOrderMId == orderMId);
            var orderModifiers = Db.Select<JallaFenOrderItemModifier>(x => x.AcJallaFenOrderMId == orderMId);
            var orderCampaigns = Db.Select<JallaFenOrderCampaign>(x => x.AcJallaFenOrderMId == orderMId);

            // Build the POS request from the stored order records
            return new POSGrabSubmitOrderPOSReceiveRequest
            {
                Order = orderM,
                Items = orderItems,
                Modifiers = orderModifiers,
                Campaigns = orderCampaigns
            };
        }

        /// <summary>
        /// Uses DateTime.TryParse with the current culture. Null, empty or unreadable input returns
        /// null instead of throwing, which lets absent optional times pass through.
        /// </summary>
        private DateTime? ParseDateTime(string dateTimeString)
        {
            if (DateTime.TryParse(dateTimeString, out DateTime parsedDate))
            {
                return parsedDate;
            }
            return null;
        }
    }
}
