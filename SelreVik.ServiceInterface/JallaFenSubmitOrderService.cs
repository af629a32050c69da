using ServiceStack;
using System;
using System.Linq;
using System.Threading.Tasks;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using System.Collections.Generic;
using System.Data;
using SelreVik.Helpers;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Stores a delivery order, its items, modifiers and campaigns in one transaction. It then
    /// pushes the order to the POS and records the outcome on the order row.
    /// </summary>
    public class JallaFenSubmitOrderService : Service
    {
        #region Constants
        /// <summary>
        /// ItemStatus values; null means the item is new or its quantity still matches the
        /// original.
        /// </summary>
        private const string ITEMSTATUSUPDATED = "UPDATED";
        private const string ITEMSTATUSDELETED = "DELETED";
        #endregion
        #region API Endpoint
        [RequiredPermission("JallaFenSubmitOrder.POST")]
        public async Task<object> Post(JallaFenOrder request)
        {
            try
            {
                // Set command timeout to 10 minutes (600 seconds)
                Db.SetCommandTimeout(600);

                try
                {
                    // Step 1: Check if order already exists and reuse the same Guid
                    string orderMId = GetExistingOrderMId(request) ?? Guid.NewGuid().ToString();

                    // Use database transaction for ACC database to ensure data consistency
                    using (var transaction = Db.OpenTransaction())
                    {
                        // Step 2: Save or Update OrderM (acJallaFenOrderM)
                        SaveOrUpdateOrderM(request, orderMId);

                        // Step 3: Loop and save OrderItems (acJallaFenOrderItem)
                        SaveOrderItems(request, orderMId);

                        // Step 5: Save Campaign (acJallaFenOrderCampaign)
                        SaveCampaigns(request, orderMId);

                        // Commit the transaction
                        transaction.Commit();
                    }

                    // Step 6: Push to POS with retry mechanism
                    var posPushResult = await JallaFenHelper.TryPushOrderToPOSWithRetryAsync(Db, orderMId, 3, 3000);

                    // Step 7: Update PosSubmitStatus based on push result
                    UpdatePosSubmitStatusOrderM(request.orderID, request.merchantID, request.partnerMerchantID, 
                        posPushResult.Success ? "Success" : "Failed");

                    // Return response with POS push status
                    return new SubmitOrderResponse
                    {
                        orderID = request.orderID,
                        status = "200",
                        message = posPushResult.Success 
                            ? "Order saved and pushed to POS successfully" 
                            : $"Order saved, but failed to push to POS: {posPushResult.Message}"
                    };
                }
                catch (Exception ex)
                {
                    // Update status to Failed on error
                    try
                    {
                        // If the save failed for a new order, no row exists and the update returns
                        // without effect. For an earlier order, its existing row is marked Failed.
                        if (request != null)
                            UpdatePosSubmitStatusOrderM(request.orderID, request.merchantID, request.partnerMerchantID, "Failed");
                    }
                    catch { } // Suppress errors in cleanup
                    
                    // Errors are reported through the status field of the body. The method returns
                    // normally instead of throwing.
                    return new SubmitOrderResponse
                    {
                        orderID = request?.orderID,
                        status = "500",
                        message = $"Error saving order: {ex.Message}"
                    };
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Upserts the order header. Amounts arrive in cents and are stored divided by 100.
        /// Example: subtotal 2500 and tax 150 give Subtotal 23.50 and Tax 1.50.
        /// </summary>
        private void SaveOrUpdateOrderM(JallaFenOrder request, string orderMId)
        {
            // A single timestamp is used, so a new record gets identical CreateDate and EditDate.
            var now = DateTime.Now;
            
            // Parse DateTime values (they may come as strings)
            DateTime? orderTime = ParseDateTime(request.orderTime);
            // A missing or unparsable string becomes null rather than failing the order.
            DateTime? submitTime = ParseDateTime(request.submitTime);
            DateTime? completeTime = ParseDateTime(request.completeTime);
            DateTime? scheduledTime = ParseDateTime(request.scheduledTime);
            
            // Get existing record if it exists
            var existing = Db.Single<AcJallaFenOrderM>(x => 
                x.OrderId == request.orderID && 
                x.MerchantID == request.merchantID && 
                x.PartnerMerchantID == request.partnerMerchantID);

            // AcJallaFenOrderMId, CreateDate and Stamp are carried over from the existing row, so
            // Save updates that row instead of inserting a second one. Stamp runs 1, 2, 3 across
            // resubmissions.
            var orderM = new AcJallaFenOrderM
            {
                // Use existing ID if record exists, otherwise use the new ID
                AcJallaFenOrderMId = existing?.AcJallaFenOrderMId ?? orderMId,
                OrderId = request.orderID,
                ShortOrderNumber = request.shortOrderNumber,
                MerchantID = request.merchantID,
                PartnerMerchantID = request.partnerMerchantID,

                OrderTime = orderTime ?? DateTime.Now,
                SubmitTime = submitTime,
                CompleteTime = completeTime,
                ScheduledTime = scheduledTime,
                PaymentType = request.paymentType,
                OrderStatus = request.featureFlags.orderAcceptedType == "AUTO" ? "Accepted" : "New",
                CurrencyCode = request.currency.code,
                CurrencySymbol = request.currency.symbol,
                CurrencyExponent = request.currency.exponent,
                FeatureFlagOrderAcceptType = request.featureFlags.orderAcceptedType,
                FeatureFlagOrderType = request.featureFlags.orderType,
                FeatureFlagIsMexEditOrder = request.featureFlags.isMexEditOrder ? "Y" : "N",
                // Price data - stored in RM (not cents)
                // Subtotal excludes tax: subtotal_in_cents - tax_in_cents, then convert to RM
                Subtotal = (request.price.subtotal / 100m) - (request.price.tax / 100m), // Convert from cents to RM, excluding tax
                Tax = request.price.tax / 100m, // Convert from cents to RM
                MerchantChargeFee = request.price.merchantChargeFee / 100m, // Convert from cents to RM
                GrabFundPromo = request.price.grabFundPromo / 100m, // Convert from cents to RM
                MerchantFundPromo = request.price.merchantFundPromo / 100m, // Convert from cents to RM
                BasketPromo = request.price.basketPromo / 100m, // Convert from cents to RM
                DeliveryFee = request.price.deliveryFee / 100m, // Convert from cents to RM
                EaterPayment = request.price.eaterPayment / 100m, // Convert from cents to RM
                Cutlery = request.cutlery ? "Y" : "N",
                
                // DineIn data
                DineInTableId = request.dineIn?.tableID,
                DineInEaterCount = request.dineIn?.eaterCount ?? 0,
                
                // Receiver data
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

                // Order ready estimation
                AllowChange = request.orderReadyEstimation?.allowChange == true ? "Y" : "N",
                EstimatedOrderReadyTime = ParseDateTime(request.orderReadyEstimation?.estimatedOrderReadyTime),
                MaxOrderReadyTime = ParseDateTime(request.orderReadyEstimation?.maxOrderReadyTime),
                NewOrderReadyTime = ParseDateTime(request.orderReadyEstimation?.newOrderReadyTime),

                MembershipID = request.membershipID,
                GrabOrderState = request?.orderState,

                JsonRequest = request.ToJson(),
                SubmitToPosStatus = "Failed", // Default to Failed, will be updated after POS push attempt

                Stamp = (existing?.Stamp ?? 0) + 1, // Increment stamp on update, start at 1 for new records
                CreateDate = existing?.CreateDate ?? now,
                CreateBy = "WEB API",
                EditDate = now,
                EditBy = "WEB API"
            };

            // Use Save (upsert) instead of Update
            // This handles both insert and update cases
            Db.Save(orderM);
        }

        /// <summary>
        /// This runs after the transaction has committed, so the POS result is written separately
        /// from the order data. It does nothing when no matching order row exists.
        /// </summary>
        private void UpdatePosSubmitStatusOrderM(string orderId, string merchantID, string partnerMerchantID, string status)
        {
            var orderM = Db.Single<AcJallaFenOrderM>(x => 
                x.OrderId == orderId && 
                x.MerchantID == merchantID && 
                x.PartnerMerchantID == partnerMerchantID);

            if (orderM == null)
                return;

            orderM.SubmitToPosStatus = status;
            Db.Update(orderM);
        }

        private void SaveOrderItems(JallaFenOrder request, string orderMId)
        {
            // The two stored procedure calls below also run under the 600-second timeout.
            Db.SetCommandTimeout(600);

            // Query AcJallaFenSellingTimePlanCategoryItemAS to get item data
            var itemsResult = Db.SqlList<CategoryItemResult>(
                "EXEC dbo.pfGetJallaFenMenuCategoriesAndItems @MerchantID", 
                new { MerchantID = request.merchantID });

            // An empty menu throws, as does an empty modifier list when an item carries modifiers. This aborts the whole order, and the
            // transaction rolls back because it is disposed without Commit.
            if (itemsResult == null || itemsResult.Count == 0)
                throw new Exception("No items found for the given MerchantID.");

            var modifiersResult = Db.SqlList<ModifierGroupResult>(
                "EXEC dbo.pfGetJallaFenMenuModifiers @MerchantID", 
                new { MerchantID = request.merchantID });

            if ((modifiersResult == null || modifiersResult.Count == 0) &&
                request.items.Any(i => i.modifiers != null && i.modifiers.Count > 0))
                throw new Exception("No modifiers found for the given MerchantID.");

            // Get existing items to track ItemStatus (DELETED, UPDATED, etc.)

            var itemNo = 1;
            // itemNo is the 1-based position in request.items and counts deleted items too.
            // Modifier rows are matched on ItemNo, so reordered items on a resubmission do not
            // find their earlier modifier rows.
            foreach (var item in request.items)
            {
                // Find matching itemResult from POS table
                var itemResult = itemsResult.FirstOrDefault(x => 
                    x.AcJallaFenSellingTimePlanCategoryItemAsID == item.id);
                
                if (itemResult == null)
                    throw new Exception($"Item with ID '{item.id}' not found.");

                // Existing items are matched on OrderId, both item IDs and ItemNo, so two lines of
                // the same item keep separate rows. Items left out of a resubmission are never
                // removed and keep their old rows.
                var existingItem = Db.Single<JallaFenOrderItem>(x => 
                    x.OrderId == request.orderID && 
                    x.AcJallaFenItemID == item.id && 
                    x.JallaFenItemID == item.grabItemID &&
                    x.ItemNo == itemNo);

                // Use existing ID if available, otherwise generate a new one
                string itemId = existingItem?.AcJallaFenOrderItemId ?? Guid.NewGuid().ToString();

                // Calculate item price and tax
                // Price from API is in cents, convert to RM first
                // Note: Modifiers cost are NOT included in item Price, they are stored separately in modifier table
                // Item Price = total item price (including tax) minus modifiers cost minus tax
                // So: item price excluding tax = total price - modifiers cost - item tax
                
                // Calculate item tax from API (convert from cents to RM)
                var itemTaxFromApi = item.tax / 100m;
                
                // Calculate modifiers cost (to be excluded from item price) - in RM
                decimal modifiersCost = 0;
                // Item price example: item.price 1500, tax 120, one modifier price 300 and tax 24
                // give modifiersCost 3.00 and modifiersTax 0.24. That makes itemTax 0.96 and
                // itemPrice 15.00 - 3.00 - 0.96 = 11.04. Adding the stored parts back (11.04 +
                // 0.96 + 2.76 + 0.24) returns the 15.00 total.
                decimal modifiersTax = 0;
                if (item.modifiers != null && item.modifiers.Count > 0)
                {
                    foreach (var modifier in item.modifiers)
                    {
                        var modifierPrice = modifier.price / 100m; // Convert from cents to RM
                        var modifierTax = modifier.tax / 100m; // Convert from cents to RM
                        modifiersCost += modifierPrice;
                        modifiersTax += modifierTax;
                    }
                }
                
                // Item tax = item tax from API minus modifiers tax
                var itemTax = itemTaxFromApi -  modifiersTax;
                
                // Item price = (total price - modifiers cost) - item tax (price excluding item tax and modifiers)
                var itemPrice = (item.price / 100m) - modifiersCost - itemTax;

                // Check if item is deleted or updated
                string itemStatus = null;
                // OriQuantity keeps the first quantity ever saved, so the status is UPDATED while
                // the quantity differs from that first one. It goes back to null if the quantity
                // returns to the original.
                if (existingItem != null)
                {
                    if (existingItem.OriQuantity != item.quantity)
                    {
                        itemStatus = ITEMSTATUSUPDATED;
                    }
                }

                // This is checked after the UPDATED test, so a quantity below 1 always ends as
                // DELETED. This includes a new item that arrives with quantity 0.
                if (item.quantity < 1)
                {
                    itemStatus = ITEMSTATUSDELETED;
                }

                // Price and Tax are rounded to 2 decimals; OriQuantity is never overwritten once
                // set.
                var orderItem = new JallaFenOrderItem
                {
                    AcJallaFenOrderItemId = itemId,
                    AcJallaFenOrderMId = orderMId,
                    OrderId = request.orderID,
                    AcJallaFenItemID = item.id,
                    JallaFenItemID = item.grabItemID,
                    AcStockID = itemResult.AcStockID,
                    AcStockUOMID = itemResult.AcStockUOMID,
                    Quantity = item.quantity,
                    OriQuantity = existingItem?.OriQuantity ?? item.quantity,
                    Price = Math.Round(itemPrice, 2),
                    Tax = Math.Round(itemTax, 2),
                    Specifications = item.specifications,
                    ItemNo = itemNo,
                    ItemStatus = itemStatus
                };

                // Use Save (upsert) instead of Insert
                Db.Save(orderItem);

                // Save modifiers if any
                SaveOrderItemModifiers(request, orderMId, itemId, itemNo, item.quantity, item.modifiers, modifiersResult);

                itemNo++;
            }
        }

        /// <summary>
        /// The modifier key includes ItemNo and the item ID. Quantity is copied from the parent
        /// item, so a deleted item leaves its modifiers with quantity 0 or less.
        /// </summary>
        private void SaveOrderItemModifiers(JallaFenOrder request, string orderMId, string itemId, int itemNo, int itemQuantity, List<JallaFenOrder.Modifier> modifiers,
            List<ModifierGroupResult> modifiersResult)
        {  
            if (modifiers == null || modifiers.Count == 0)
                return;  

            foreach (var modifier in modifiers)
            {
                // already get from the function param
                var modifierResult = modifiersResult.FirstOrDefault(x => 
                    x.AcJallaFenModifierItemID == modifier.id);

                if (modifierResult == null)
                    throw new Exception($"Modifier with ID '{modifier.id}' not found.");

                // Check if modifier already exists (by all key columns including ItemNo)
                var existingModifier = Db.Single<JallaFenOrderItemModifier>(x => 
                    x.OrderId == request.orderID && 
                    x.AcJallaFenOrderItemId == itemId && 
                    x.AcJallaFenModifierItemId == modifier.id && 
                    x.ItemNo == itemNo);

                // Use existing ID if available, otherwise generate a new one
                string modifierId = existingModifier?.AcJallaFenOrderItemModifierId ?? Guid.NewGuid().ToString();

                // Price and tax are stored in RM (not cents)
                var modifierPrice = modifier.price / 100m; // Convert from cents to RM
                // Modifier example: price 300 and tax 24 are stored as Price 2.76 and Tax 0.24.
                var modifierTax = modifier.tax / 100m; // Convert from cents to RM
                
                // Price should exclude tax, so subtract tax from price
                var modifierPriceExcludingTax = modifierPrice - modifierTax;
                
                // Round to 2 decimal places
                modifierPriceExcludingTax = Math.Round(modifierPriceExcludingTax, 2);

                var orderItemModifier = new JallaFenOrderItemModifier
                {
                    AcJallaFenOrderItemModifierId = modifierId,
                    AcJallaFenOrderMId = orderMId,
                    OrderId = request.orderID,
                    AcJallaFenOrderItemId = itemId,
                    ItemNo = itemNo,
                    AcJallaFenModifierItemId = modifier.id,
                    AcStockID = modifierResult.AcStockID,
                    AcStockUOMID = modifierResult.AcStockUOMID,
                    Quantity = itemQuantity, // Quantity follows the parent item
                    Price = modifierPriceExcludingTax,
                    Tax = modifierTax
                };

                // Use Save (upsert) instead of Insert
                Db.Save(orderItemModifier);
            }
        }

        /// <summary>
        /// Campaign rows link to the order through orderMId, which is reused on resubmission.
        /// </summary>
        private void SaveCampaigns(JallaFenOrder request, string orderMId)
        {
            // Free item price arrives in cents and is divided by 100, so 500 becomes 5. A null
            // price stays null.
            int centsPerUnit = 100;

            if (request.campaigns == null || request.campaigns.Count == 0)
                return;

            // Campaigns are matched on orderMId and campaign ID. Campaigns left out of a
            // resubmission keep their existing rows.
            foreach (var campaign in request.campaigns)
            {
                // Check if campaign already exists (by all key columns)
                var existingCampaign = Db.Single<JallaFenOrderCampaign>(x => 
                    x.AcJallaFenOrderMId == orderMId && 
                    x.CampaignId == campaign.id);

                // Use existing ID if available, otherwise generate a new one
                string campaignId = existingCampaign?.AcJallaFenOrderCampaignId ?? Guid.NewGuid().ToString();

                // Convert appliedItemIDs list to comma-separated string
                string appliedItemIdsArray = campaign.appliedItemIDs != null 
                    ? string.Join(",", campaign.appliedItemIDs) 
                    : null;

                // Extract freeItem fields
                string freeItemid = campaign.freeItem?.id;
                // When freeItem is null, all four free item fields are saved as null.
                string freeItemname = campaign.freeItem?.name;
                int? freeItemquantity = campaign.freeItem?.quantity;
                decimal? freeItemprice = campaign.freeItem?.price;

                var orderCampaign = new JallaFenOrderCampaign
                {
                    AcJallaFenOrderCampaignId = campaignId,
                    AcJallaFenOrderMId = orderMId,
                    OrderId = request.orderID,
                    CampaignId = campaign.id,
                    CampaignName = campaign.name,
                    CampaignNameForMex = campaign.CampaignNameForMex,
                    CampaignLevel = campaign.level,
                    CampaignType = campaign.type, // Optional column (nullable)
                    UsageCount = campaign.usageCount, // Optional column (nullable)
                    MexFundedRatio = campaign.mexFundedRatio, // Optional column (nullable)
                    DeductedAmount = campaign.deductedAmount, // Optional column (nullable)
                    DeductedPart = campaign.deductedPart,
                    AppliedItemIDsArray = appliedItemIdsArray,
                    FreeItemid = freeItemid,
                    FreeItemname = freeItemname,
                    FreeItemquantity = freeItemquantity,
                    FreeItemprice = freeItemprice/centsPerUnit
                };

                // Use Save (upsert) instead of Insert
                Db.Save(orderCampaign);
            }
        }

        /// <summary>
        /// Uses the same three-column key as SaveOrUpdateOrderM. A returned ID therefore equals the
        /// one that method reuses. A null result means a new Guid is used.
        /// </summary>
        private string GetExistingOrderMId(JallaFenOrder request)
        {
            var existing = Db.Single<AcJallaFenOrderM>(x => 
                x.OrderId == request.orderID && 
                x.MerchantID == request.merchantID && 
                x.PartnerMerchantID == request.partnerMerchantID);

            return existing?.AcJallaFenOrderMId;
        }

        /// <summary>
        /// Generate POS Request based on AcJallaFenOrderMId
        /// </summary>
        private POSGrabSubmitOrderPOSReceiveRequest GeneratePOSRequest(string orderMId)
        {
            // A missing order throws. All items are loaded, including those marked DELETED.
            var orderM = Db.Single<AcJallaFenOrderM>(x => x.AcJallaFenOrderMId == orderMId);
            if (orderM == null)
                throw new Exception($"Order with ID '{orderMId}' not found.");

            var items = Db.Select<JallaFenOrderItem>(x => x.AcJallaFenOrderMId == orderMId);
            var modifiers = Db.Select<JallaFenOrderItemModifier>(x => x.AcJallaFenOrderMId == orderMId);
            var campaigns = Db.Select<JallaFenOrderCampaign>(x => x.AcJallaFenOrderMId == orderMId);

            return new POSGrabSubmitOrderPOSReceiveRequest
            {
                Order = orderM,
                Items = items,
                Modifiers = modifiers,
                Campaigns = campaigns
            };
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Parses a date time string and returns nullable DateTime
        /// </summary>
        private DateTime? ParseDateTime(string dateTimeString)
        {
            // TryParse uses the server culture. A value ending in "Z" is converted to server local
            // time.
            if (DateTime.TryParse(dateTimeString, out var result))
                return result;

            // Grab API usually sends ISO 8601 format (e.g. "2019-01-01T11:11:11Z")
            // DateTime.TryParse already handles this correctly.
            return null;
        }
        #endregion
    }
}
