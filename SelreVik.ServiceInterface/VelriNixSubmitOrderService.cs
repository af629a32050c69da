/*
 * Handles an authenticated order submission in three phases. First, it saves the order header, its
 * items with their modifiers, and its campaigns in one database transaction. Next, it pushes the
 * saved order to POS through a retrying helper outside that transaction. Last, it records the POS
 * outcome on the header in a second transaction. Rows are matched on natural keys, so resubmitting
 * the same order updates the existing rows instead of adding new ones. On any exception it marks
 * the order Failed in a separate transaction and returns a response object carrying status "500"
 * rather than letting the exception escape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ServiceStack;
using SelreVik.Helpers;
using SelreVik.ServiceModel;
using ServiceStack.OrmLite;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every call must come from an authenticated session, and Post also demands its own
    /// permission.
    /// </summary>
    [Authenticate]
    public class VelriNixSubmitOrderService : Service
    {
        /// <summary>
        /// Values written to AcVelriNixOrderItem.ItemStatus.
        /// </summary>
        private const string ITEMSTATUSUPDATED = "UPDATED";
        /// <summary>
        /// UPDATED is written when a resubmitted item's quantity differs from the quantity first
        /// recorded. DELETED overrides that whenever the quantity is below 1.
        /// </summary>
        private const string ITEMSTATUSDELETED = "DELETED";

        /// <summary>
        /// The response status is "200" whenever the order itself is saved, even if the POS push
        /// fails. Only save or status-update errors produce "500".
        /// </summary>
        [RequiredPermission("VelriNixSubmitOrder.POST")]
        public async Task<object> Post(VelriNixSubmitOrderRequest request)
        {
            // Fase 9: Timeout untuk avoid deadlock (max 30 detik per operation)
            OrmLiteConfig.SetCommandTimeout(Db, 30);

            // The same correlation id is passed into the POS retry helper, so every log line for
            // this request can be grouped together.
            var correlationId = VelriNixLogger.NewCorrelationId();
            var requestStopwatch = System.Diagnostics.Stopwatch.StartNew();
            VelriNixLogger.Log(correlationId, $"SubmitOrder REQUEST RECEIVED | orderID={request?.orderID} merchantID={request?.merchantID}");

            try
            {
                // Fasa 1: Buat atau update order M (core transaction, block on error)
                var orderMId = GetExistingOrderMId(request) ?? System.Guid.NewGuid().ToString();
                // If any save below throws, the using disposes the transaction without Commit,
                // which rolls back the header, items and campaigns together before control reaches
                // the catch.
                using (var tx = Db.OpenTransaction())
                {
                    await SaveOrderM(request, orderMId);
                    await SaveOrderItems(request, orderMId);
                    await SaveCampaigns(request, orderMId);
                    tx.Commit();
                }

                // Fasa 2: POS push (OUTSIDE transaction, retry logic)
                // Fase 8: Retry POS integration + structured diagnostic logging.
                VelriNixLogger.Log(correlationId, $"POS push START | orderMId={orderMId}");
                var posStopwatch = System.Diagnostics.Stopwatch.StartNew();
                // The push runs only after the first commit, so a POS failure never undoes the
                // saved order. Its result only decides the status written next and the response
                // message.
                var posResult = await VelriNixHelper.TryPushOrderToPOSWithRetryAsync(Db, orderMId, 3, 3000, correlationId);
                posStopwatch.Stop();
                VelriNixLogger.Log(correlationId, $"POS push RESULT | success={posResult.Success} elapsedMs={posStopwatch.ElapsedMilliseconds} msg={posResult.Message}");

                // Fasa 3: Update status in separate transaction (mandatory, must succeed)
                using (var tx = Db.OpenTransaction())
                {
                    // The header was saved with SubmitToPosStatus "Failed", so this step is what
                    // turns it into "Success". The row is found by orderID and merchantID only.
                    await UpdatePosSubmitStatusOrderM(request.orderID, request.merchantID, posResult.Success ? "Success" : "Failed", VelriNixHelper.BuildPOSResponseMessage(posResult));
                    tx.Commit();
                }

                requestStopwatch.Stop();
                VelriNixLogger.Log(correlationId, $"SubmitOrder RESULT 200 | posSuccess={posResult.Success} totalElapsedMs={requestStopwatch.ElapsedMilliseconds}");

                return new VelriNixSubmitOrderResponse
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
                requestStopwatch.Stop();
                VelriNixLogger.LogException(correlationId, $"SubmitOrder RESULT 500 (totalElapsedMs={requestStopwatch.ElapsedMilliseconds})", ex);
                // Enforce semantic: kalau Save/Items/Modifiers gagal, explicitly mark PosResponse='Failed'
                // atas timeout/rollback uncertainty. Pastikan betul-betul try UpdatePosSubmitStatus lagi
                // dengan Failed (idempotent). Kalau status update sendiri gagal, just log—jangan crash.
                try
                {
                    // A null request throws on its first dereference in the try block, and this
                    // guard then skips the status update because there is no order key to update.
                    if (request != null)
                    {
                        using (var tx = Db.OpenTransaction())
                        {
                            // The status text is built from the local timestamp, the API source,
                            // the word FAILED and the exception message. Writing Failed again is
                            // harmless if phase 1 rolled back and the row never existed.
                            await UpdatePosSubmitStatusOrderM(request.orderID, request.merchantID, "Failed", $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} | API | FAILED | EXCEPTION | {ex.Message}");
                            tx.Commit();
                        }
                    }
                }
                catch (Exception updateEx)
                {
                    // This is swallowed on purpose so the caller still receives the 500 response
                    // instead of an unhandled error.
                    VelriNixLogger.LogException(correlationId, "Failed to mark order SubmitToPosStatus='Failed' after error", updateEx);
                }

                return new VelriNixSubmitOrderResponse
                {
                    orderID = request?.orderID,
                    status = "500",
                    message = $"Error saving order: {ex.Message}"
                };
            }
        }

        /// <summary>
        /// Builds the complete header row from the request. When a header already exists for the
        /// same order, merchant and partner merchant, it keeps that row's id, CreateDate and
        /// POSResponseMessage and bumps Stamp. OrmLite's Save then updates the existing key rather
        /// than inserting.
        /// </summary>
        private async Task SaveOrderM(VelriNixSubmitOrderRequest request, string orderMId)
        {
            // Unparsable or missing times become null. Only OrderTime falls back to the current
            // local time.
            var orderTime = ParseDateTime(request.orderTime);
            var submitTime = ParseDateTime(request.submitTime);
            var completeTime = ParseDateTime(request.completeTime);
            var scheduledTime = ParseDateTime(request.scheduledTime);

            var existingOrderM = Db.Single<AcVelriNixOrderM>(x => x.OrderId == request.orderID && x.MerchantID == request.merchantID && x.PartnerMerchantID == request.partnerMerchantID);

            // Money arrives in minor units and is divided by 100, and Subtotal is stored net of
            // tax. For example, subtotal 2500 with tax 150 gives Subtotal 23.50 and Tax 1.50.
            // OrderStatus is "Accepted" only for orderAcceptedType "AUTO", otherwise "New". Stamp
            // goes 0+1=1 on first insert and 3+1=4 on a later resubmission.
            var merchantOrderM = new AcVelriNixOrderM
            {
                AcVelriNixOrderMId = existingOrderM?.AcVelriNixOrderMId ?? orderMId,
                OrderId = request.orderID,
                ShortOrderNumber = request.shortOrderNumber,
                MerchantID = request.merchantID,
                PartnerMerchantID = request.partnerMerchantID,
                PaymentType = request.paymentType,
                OrderStatus = request.featureFlags.orderAcceptedType == "AUTO" ? "Accepted" : "New",
                OrderTime = orderTime ?? DateTime.Now,
                SubmitTime = submitTime,
                CompleteTime = completeTime,
                ScheduledTime = scheduledTime,
                CurrencyCode = request.currency.code,
                CurrencySymbol = request.currency.symbol,
                CurrencyExponent = request.currency.exponent,
                FeatureFlagOrderAcceptType = request.featureFlags.orderAcceptedType,
                FeatureFlagOrderType = request.featureFlags.orderType,
                FeatureFlagIsMexEditOrder = request.featureFlags.isMexEditOrder ? "Y" : "N",
                Subtotal = ((decimal)request.price.subtotal / 100) - ((decimal)(request.price?.tax ?? 0) / 100),
                Tax = (decimal)(request.price?.tax ?? 0) / 100,
                MerchantChargeFee = (decimal)(request.price?.merchantChargeFee ?? 0) / 100,
                GrabFundPromo = (decimal)(request.price?.grabFundPromo ?? 0) / 100,
                MerchantFundPromo = (decimal)(request.price?.merchantFundPromo ?? 0) / 100,
                BasketPromo = (decimal)(request.price?.basketPromo ?? 0) / 100,
                DeliveryFee = (decimal)(request.price?.deliveryFee ?? 0) / 100,
                EaterPayment = (decimal)(request.price?.eaterPayment ?? 0) / 100,
                ReceiverName = request.receiver?.name ?? null,
                ReceiverPhones = request.receiver?.phones ?? null,
                ReceiverUnitNumber = request.receiver?.address?.unitNumber ?? null,
                ReceiverDeliveryInstruction = request.receiver?.address?.deliveryInstruction ?? null,
                ReceiverPoiSource = request.receiver?.address?.poiSource ?? null,
                ReceiverPoiID = request.receiver?.address?.poiID ?? null,
                ReceiverAddress = request.receiver?.address?.address ?? null,
                ReceiverPostcode = request.receiver?.address?.postcode ?? null,
                ReceiverLatitude = request.receiver?.address?.coordinates.latitude.ToString() ?? null,
                ReceiverLongitude = request.receiver?.address?.coordinates.longitude.ToString() ?? null,
                AllowChange = request.orderReadyEstimation?.allowChange == true ? "Y" : "N",
                EstimatedOrderReadyTime = ParseDateTime(request.orderReadyEstimation?.estimatedOrderReadyTime),
                MaxOrderReadyTime = ParseDateTime(request.orderReadyEstimation?.maxOrderReadyTime),
                NewOrderReadyTime = ParseDateTime(request.orderReadyEstimation?.newOrderReadyTime),
                MembershipID = request?.membershipID,
                Message = null,
                GrabOrderState = request?.orderState,
                PrintCount = 0,
                CreateDate = existingOrderM?.CreateDate ?? DateTime.Now,
                CreateBy = "WEB API",
                EditDate = existingOrderM != null ? DateTime.Now : (DateTime?)null,
                EditBy = existingOrderM != null ? "WEB API" : null,
                Stamp = (existingOrderM?.Stamp ?? 0) + 1,
                JsonRequest = request.ToJson(),

                SubmitToPosStatus = "Failed",  // Fasa 2: Akan update lepas POS attempt
                POSResponseMessage = existingOrderM?.POSResponseMessage  // Fasa 2: Preserve existing value
            };

            // This is an insert for a new id and an update when the id came from the existing row.
            await Db.SaveAsync(merchantOrderM);
        }

        private async Task SaveOrderItems(VelriNixSubmitOrderRequest request, string orderMId)
        {
            OrmLiteConfig.SetCommandTimeout(Db, 30);
            // Every request item must appear in this merchant's menu list. A missing menu, or any
            // unmatched item, throws and rolls back the whole phase-1 transaction.
            var categoryData = Db.SqlList<VelriNixCategoryItemResult>("EXEC dbo.pfGetVelriNixMenuCategoriesAndItems @MerchantID", new { MerchantID = request.merchantID });

            if (categoryData == null || categoryData.Count == 0)
                throw new Exception("No items found for the given MerchantID.");

            // ItemNo is the 1-based position of the item in the request list and is part of the
            // match key. The same item sent at a different position is therefore treated as a
            // different row.
            var itemNo = 1;
            foreach (var item in request.items)
            {
                var menuItem = categoryData.FirstOrDefault(x => x.AcVelriNixSellingTimePlanCategoryItemAsID == item.id);
                if (menuItem == null)
                    throw new Exception($"Item with ID '{item.id}' not found.");

                // An existing row is matched only when order id, both item ids and position all
                // agree. Otherwise a fresh GUID is used below and a new row is written.
                var existing = Db.Single<AcVelriNixOrderItem>(x =>
                    x.OrderId == request.orderID &&
                    x.AcVelriNixItemID == item.id &&
                    x.VelriNixItemID == item.grabItemID &&
                    x.ItemNo == itemNo
                );

                var itemId = existing?.AcVelriNixOrderItemId ?? System.Guid.NewGuid().ToString();

                decimal itemTotalModPriceRM = 0;
                decimal itemTotalModTaxRM = 0;

                // Modifier price and tax are summed so that they can be removed from the item
                // line, which carries them included.
                if (item.modifiers != null && item.modifiers.Count > 0)
                {
                    foreach (var modifier in item.modifiers)
                    {
                        itemTotalModPriceRM += ((decimal)modifier.price / 100);
                        itemTotalModTaxRM += ((decimal)modifier.tax / 100);
                    }
                }

                decimal itemTaxRM = ((decimal)item.tax / 100) - itemTotalModTaxRM;
                // Example: item price 1200 and tax 100 with one modifier of price 300 and tax 20.
                // The modifier tax is 0.20, so itemTax = 1.00 - 0.20 = 0.80. The item price is
                // then 12.00 - 3.00 - 0.80 = 8.20.
                decimal itemPriceRM = ((decimal)item.price / 100) - itemTotalModPriceRM - itemTaxRM;

                string itemStatus = null;
                // New items and unchanged resubmissions keep a null status. The comparison is
                // against the first recorded quantity, not the previous submission.
                if (existing != null)
                {
                    if (existing.OriQuantity != item.quantity)
                    {
                        itemStatus = ITEMSTATUSUPDATED;
                    }
                }

                // A zero or negative quantity still saves the row, with that quantity, marked
                // DELETED.
                if (item.quantity < 1)
                {
                    itemStatus = ITEMSTATUSDELETED;
                }

                // OriQuantity is fixed at the first save and then carried forward, which is what
                // the UPDATED check compares against.
                var orderItem = new AcVelriNixOrderItem
                {
                    AcVelriNixOrderItemId = itemId,
                    AcVelriNixOrderMId = orderMId,
                    OrderId = request.orderID,
                    AcVelriNixItemID = item.id,
                    VelriNixItemID = item.grabItemID,
                    AcStockID = menuItem.AcStockID,
                    AcStockUOMID = menuItem.AcStockUOMID,
                    ItemNo = itemNo,
                    ItemStatus = itemStatus,
                    OriQuantity = existing?.OriQuantity ?? item.quantity,
                    Quantity = item.quantity,
                    Price = itemPriceRM,
                    Tax = itemTaxRM,
                    Specifications = item.specifications,
                };

                await Db.SaveAsync(orderItem);

                // Modifiers are written after their parent item, using the parent's row id,
                // position and quantity.
                await SaveOrderItemModifiers(request, orderMId, itemId, itemNo, item.quantity, item.modifiers);
                itemNo++;
            }
        }

        private async Task SaveOrderItemModifiers(VelriNixSubmitOrderRequest request, string orderMId, string itemId, int itemNo, int itemQuantity, List<VelriNixOrderModifier> modifiers)
        {
            if (modifiers == null || modifiers.Count == 0)
                return;

            foreach (var modifier in modifiers)
            {
                // The merchant's modifier list is fetched again for each modifier. An empty list
                // or an unknown modifier id throws and rolls back phase 1.
                var ModifierData = Db.SqlList<VelriNixModifierGroupResult>("EXEC dbo.pfGetVelriNixMenuModifiers @MerchantID", new { MerchantID = request.merchantID });

                if (ModifierData == null || ModifierData.Count == 0)
                    throw new Exception("No modifiers found for the given MerchantID.");

                var modifierItem = ModifierData.FirstOrDefault(x => x.AcVelriNixModifierItemID == modifier.id);
                if (modifierItem == null)
                    throw new Exception($"Modifier with ID '{modifier.id}' not found.");

                // A modifier row is matched by order, parent item row, modifier id and position,
                // so a resubmission updates rather than duplicates it.
                var existing = Db.Single<AcVelriNixOrderItemModifier>(x =>
                    x.OrderId == request.orderID &&
                    x.AcVelriNixOrderItemId == itemId &&
                    x.AcVelriNixModifierItemId == modifier.id &&
                    x.ItemNo == itemNo
                );

                var itemId2 = existing?.AcVelriNixOrderItemModifierId ?? System.Guid.NewGuid().ToString();

                decimal itemPriceRM = ((decimal)modifier.price / 100);
                decimal itemTaxRM = ((decimal)modifier.tax / 100);
                // Example: a modifier price of 300 with tax 20 stores Tax 0.20 and Price 2.80,
                // which is net of tax.
                decimal itemSubPriceRM = itemPriceRM - itemTaxRM;

                var orderItem = new AcVelriNixOrderItemModifier
                {
                    AcVelriNixOrderItemModifierId = itemId2,
                    AcVelriNixOrderMId = orderMId,
                    OrderId = request.orderID,
                    AcVelriNixOrderItemId = itemId,
                    ItemNo = itemNo,
                    AcVelriNixModifierItemId = modifier.id,
                    AcStockID = modifierItem.AcStockID,
                    AcStockUOMID = modifierItem.AcStockUOMID,
                    Quantity = itemQuantity,
                    Price = itemSubPriceRM,
                    Tax = itemTaxRM,
                };

                await Db.SaveAsync(orderItem);
            }
        }

        /// <summary>
        /// Campaigns are optional. Each one is upserted by header id plus campaign id, so repeated
        /// submissions update the same row.
        /// </summary>
        private async Task SaveCampaigns(VelriNixSubmitOrderRequest request, string orderMId)
        {
            if (request.campaigns == null || request.campaigns.Count == 0) return;

            foreach (var campaign in request.campaigns)
            {
                var existing = Db.Single<AcVelriNixOrderCampaign>(x =>
                    x.AcVelriNixOrderMId == orderMId &&
                    x.CampaignId == campaign.id
                );

                var id = existing?.AcVelriNixOrderCampaignId ?? System.Guid.NewGuid().ToString();

                // The applied item ids are stored as one comma-separated string. A null list stays
                // null.
                var appliedItemIDsArray = campaign.appliedItemIDs != null
                    ? string.Join(",", campaign.appliedItemIDs)
                    : null;

                var freeItemId = campaign.freeItem?.id;
                var freeItemName = campaign.freeItem?.name;
                var freeItemQuantity = campaign.freeItem?.quantity;
                // The free-item price stays null when there is no free item or no price. Otherwise
                // it is divided by 100 below, so 500 becomes 5.00. MexFundedRatio and
                // DeductedAmount are stored without that scaling.
                decimal? freeItemPrice = campaign.freeItem?.price != null ? (decimal?)(campaign.freeItem?.price) : null;

                var orderCampaign = new AcVelriNixOrderCampaign
                {
                    AcVelriNixOrderCampaignId = id,
                    AcVelriNixOrderMId = orderMId,
                    OrderId = request.orderID,
                    CampaignId = campaign.id,
                    CampaignName = campaign.name,
                    CampaignNameForMex = campaign.campaignNameForMex,
                    CampaignLevel = campaign.level,
                    CampaignType = campaign.type,
                    UsageCount = campaign.usageCount,
                    MexFundedRatio = (decimal)campaign.mexFundedRatio,
                    DeductedAmount = (decimal)campaign.deductedAmount,
                    DeductedPart = campaign.deductedPart,
                    AppliedItemIDsArray = appliedItemIDsArray,
                    FreeItemid = freeItemId,
                    FreeItemname = freeItemName,
                    FreeItemquantity = freeItemQuantity,
                    FreeItemprice = freeItemPrice is null
                        ? null
                        : (decimal?)(freeItemPrice ?? 0) / 100,
                };

                await Db.SaveAsync(orderCampaign);
            }
        }

        private async Task UpdatePosSubmitStatusOrderM(string orderId,
                                                string merchantID,
                                                string status,
                                                string posResponseLine)
        {
            // The caller supplies the open transaction, and this only forwards the key, the status
            // and the message line to the shared helper.
            await VelriNixHelper.UpdatePosSubmitStatusAsync(Db,
                                                            orderId,
                                                            merchantID,
                                                            status,
                                                            posResponseLine);
        }

        private string GetExistingOrderMId(VelriNixSubmitOrderRequest request)
        {
            // This uses the same three-field key as SaveOrderM. It returns null when no header
            // exists yet, which makes Post generate a new GUID.
            var existingOrderM = Db.Single<AcVelriNixOrderM>(x =>
                x.OrderId == request.orderID &&
                x.MerchantID == request.merchantID &&
                x.PartnerMerchantID == request.partnerMerchantID
            );

            return existingOrderM?.AcVelriNixOrderMId;
        }

        private DateTime? ParseDateTime(string dateTimeString)
        {
            // This uses the current culture's formats and returns null for null, empty or
            // unparsable input instead of throwing.
            return DateTime.TryParse(dateTimeString, out var dateTime) ? (DateTime?)dateTime : null;
        }
    }
}
