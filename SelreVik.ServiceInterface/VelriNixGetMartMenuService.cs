using ServiceStack;
using SelreVik.ServiceModel;
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;
using ServiceStack.Auth;
using System.Net;
using ServiceStack.FluentValidation;
using SelreVik.Helpers;


namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Callers must be authenticated, and Get also requires the "VelriNixGetMartMenu.GET"
    /// permission.
    /// </summary>
    [Authenticate]
    public class VelriNixGetMartMenuService : Service
    {
        /// <summary>
        /// These bounds clamp each item's weight value and count in BuildCategoriesAndItems.
        /// </summary>
        private int minWeightCount = 0;
        private int maxWeightCount = 10000;

        private float minWeightValue = 0;
        private float maxWeightValue = 10000;
        /// <summary>
        /// These bounds clamp selling-unit length, width and height. A value at or below the
        /// minimum becomes 0.1, and a value above the maximum is capped.
        /// </summary>
        private const float minSellingUOM = 0;
        private const float maxSellingUOM = 10000;
        private const float maxSellingUOMWeight = 20000;

        // Per-request correlation ID — set at the start of Get() and included
        // in every log line so all log entries for one HTTP request can be
        // grouped together, even with multiple concurrent requests.
        private string _cid;

        [RequiredPermission("VelriNixGetMartMenu.GET")]
        [AddHeader(ContentType = MimeTypes.Json)]
        public object Get(VelriNixGetMartMenu request)
        {
            // Assign this request a unique ID that will appear on every log
            // line for the duration of this call. Run first so any early
            // failure (validation, Db timeout, etc.) is still traceable.
            _cid = VelriNixLogger.NewCorrelationId();
            // Any exception that escapes menu building comes back as a 500 HttpResult whose
            // message carries ex.Message. SaveQuantitiesToSync catches its own failures, so they
            // never reach this catch.
            try
            {
                return BuildMenuResponse(request);
            }
            catch (Exception ex)
            {
                // Catch any unhandled exception (e.g. Db query timeout) and return
                // a clean 500 response instead of propagating it.
                return new HttpResult(new VelriNixGetMartMenuResponse
                {
                    responseStatus = new ResponseStatus
                    {
                        ErrorCode = "500",
                        Message = "Error building mart menu: " + ex.Message
                    }
                })
                {
                    StatusCode = HttpStatusCode.InternalServerError
                };
            }
        }


        // ───────────────────────────────────────────────────────────────
        // Build Menu Response
        // ───────────────────────────────────────────────────────────────        
        private object BuildMenuResponse(VelriNixGetMartMenu request)
        {
            // Set Command Timeout to 60 seconds for this request
            ServiceStack.OrmLite.OrmLiteConfig.SetCommandTimeout(Db, 60);

            // Every response uses this code. BuildCurrency maps it to symbol "RM" with exponent 2,
            // which is why prices are multiplied by 100.
            var currencyCode = "MYR";

            // ── VALIDATION ──────────────────────────────
            // FluentValidation: invalid request → errorCode 400 + message + errors[]
            var validate = new InlineValidator<VelriNixGetMartMenu>();
            // The rule reads the captured request rather than r; both are the same object because
            // Validate is called with request. Of each failure, only PropertyName and ErrorMessage
            // reach the response.
            validate.RuleFor(r => r).Custom((r, context) =>
            {
                if (string.IsNullOrEmpty(request.merchantID))
                {
                    string errMessage = "merchantID cannot be null or empty";
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("merchantID");
                    context.AddFailure(new ServiceStack.FluentValidation.Results.ValidationFailure
                        (propertyName, errMessage, request.merchantID, "RecordNotExists"));
                }
            });

            var validationResult = validate.Validate(request);
            if (!validationResult.IsValid)
            {
                return new VelriNixGetMartMenuResponse
                {
                    responseStatus = new ResponseStatus
                    {
                        ErrorCode = "400",
                        Message = "Validation failed",
                        Errors = validationResult.Errors.Select(e => new ResponseError
                        {
                            ErrorCode = "ValidationError",
                            FieldName = e.PropertyName,
                            Message = e.ErrorMessage
                        }).ToList()
                    }
                };
            }
            // ── STEP 1: Fetch Selling Time with Service Hours ──────────────────────
            /*
            * Retrieves the merchant's selling periods together with their
            * service hour schedule rows (one row per selling period and day).
            * 
            * Location details are fetched by a secondary query within the
            * BuildSellingTime function.
            */
            List<VelriNixSellingTimeResult> allSellingTimeResults;
            // The query runs under the 60 s timeout set above. An empty result ends the request
            // with 404 before categories or modifiers are read.
            allSellingTimeResults = Db.SqlList<VelriNixSellingTimeResult>(
                @"EXEC dbo.pfGetVelriNixMenuSellingTime @MerchantID",
                new { MerchantID = request.merchantID });

            // If no data found, return HTTP 404
            if (allSellingTimeResults == null || !allSellingTimeResults.Any())
            {
                return new HttpResult(new VelriNixGetMartMenuResponse
                {
                    responseStatus = new ResponseStatus
                    {
                        ErrorCode = "404",
                        Message = "No menu data found for the provided merchantID"
                    }
                })
                {
                    StatusCode = HttpStatusCode.NotFound
                };
            }

            // The 404 above depends only on selling times. A merchant with selling times but no
            // category rows still gets a 200 with an empty category list.
            var sellingTimes = BuildSellingTime(allSellingTimeResults);
            // --- STEP 2: Fetch Categories and Items (Raw Flat Data) ---
            List<VelriNixCategoryItemResult> allCategoriesItemsResult;
            allCategoriesItemsResult = Db.SqlList<VelriNixCategoryItemResult>(
                @"EXEC dbo.pfGetVelriNixMenuCategoriesAndItems @MerchantID",
                new { MerchantID = request.merchantID });

            // --- STEP 3: Fetch Modifier Groups with Modifier Items (Raw Flat Data) ---
            List<VelriNixModifierGroupResult> allModifierGroupResult;
            allModifierGroupResult = Db.SqlList<VelriNixModifierGroupResult>(
                    @"EXEC dbo.pfGetVelriNixMenuModifiers @MerchantID",
                    new { MerchantID = request.merchantID });

            // Modifiers are built before categories because each item looks up its modifier groups
            // by its AcVelriNixSellingTimePlanCategoryItemAsID while it is being built.
            Dictionary<string, List<VelriNixModifierGroup>> modifierGroupDict =
                BuildModifierGroupItems(allModifierGroupResult);

            // This call also writes the synced quantities to the database before returning.
            List<VelriNixCategory> categories = BuildCategoriesAndItems(allCategoriesItemsResult, modifierGroupDict);

            VelriNixCurrency currency = BuildCurrency(currencyCode);


            // --- Finalize Response ---
            VelriNixGetMartMenuResponse mMenuResponse = new VelriNixGetMartMenuResponse
            {
                merchantID = request.merchantID,
                partnerMerchantID = request.partnerMerchantID,
                currency = currency,
                sellingTimes = sellingTimes,
                categories = categories,
                responseStatus = new ResponseStatus
                {
                    ErrorCode = "200",
                    Message = "Success"
                }
            };

            // The summary runs after the quantities are saved and the response is fully built, so
            // the log shows exactly what is returned. Its own failures are caught inside.
            LogMenuQuantitySummary(request.merchantID, categories);

            return new HttpResult(mMenuResponse, MimeTypes.Json);
        }


        // ───────────────────────────────────────────────────────────────
        // Log Menu Quantity Summary
        //
        // One-line-per-menu-built summary so you can quickly see what
        // JallaFen would receive on the next poll.
        // ───────────────────────────────────────────────────────────────
        private void LogMenuQuantitySummary(string merchantId, List<VelriNixCategory> categories)
        {
            // Any exception while building the summary is caught, so a logging problem never turns
            // a built menu into a 500.
            try
            {
                var sb = new System.Text.StringBuilder();
                int totalItems = 0;
                int unavailable = 0;
                if (categories != null)
                {
                    foreach (var cat in categories)
                    {
                        if (cat.subCategories == null) continue;
                        foreach (var sub in cat.subCategories)
                        {
                            if (sub.items == null) continue;
                            foreach (var item in sub.items)
                            {
                                totalItems++;
                                // Any status other than exactly "AVAILABLE" counts as unavailable.
                                // Only items under sub-categories are counted, because that is the
                                // only place items are put.
                                if (item.availableStatus != "AVAILABLE") unavailable++;
                                sb.AppendFormat("    {0} | maxStock={1} | {2}{3}",
                                    item.id, item.maxStock, item.availableStatus, Environment.NewLine);
                            }
                        }
                    }
                }
                VelriNixLogger.Log(_cid, string.Format(
                    "MENU SERVED | merchant={0} | categories={1} | items={2} | unavailable={3}{4}{5}",
                    merchantId,
                    categories == null ? 0 : categories.Count,
                    totalItems,
                    unavailable,
                    Environment.NewLine,
                    sb.ToString()));
            }
            catch (Exception ex)
            {
                VelriNixLogger.LogException(_cid, "Failed to log menu quantity summary", ex);
            }
        }
        // ───────────────────────────────────────────────────────────────
        // Helper: Build Selling Time
        // ───────────────────────────────────────────────────────────────
        private List<VelriNixSellingTime> BuildSellingTime(List<VelriNixSellingTimeResult> allSellingTimeResults)
        {
            var uniqueVelriNixSellingTime = new List<VelriNixSellingTime>();

            // Collect unique AcLocationIDs
            HashSet<string> uniqueLocationIds = new HashSet<string>();
            // Distinct location IDs are collected so the location details are read in one query
            // instead of once per row.
            foreach (VelriNixSellingTimeResult r in allSellingTimeResults)
            {
                if (!uniqueLocationIds.Contains(r.AcLocationID))
                {
                    uniqueLocationIds.Add(r.AcLocationID);
                }
            }

            // Fetch ALL location details ONCE
            List<AcLocation> allLocationResults = Db.SqlList<AcLocation>(
                @"SELECT * FROM AcLocation WHERE AcLocationID IN (@LocationIDs)",
                new { LocationIDs = uniqueLocationIds.ToList() });

            // Create dictionary of ALL locations with hardcoded day mapping
            List<string> dayCodes = new List<string> { "mon", "tue", "wed", "thu", "fri", "sat", "sun" };
            Dictionary<string, Dictionary<string, VelriNixTimeRange>> locationServiceHoursDict =
                new Dictionary<string, Dictionary<string, VelriNixTimeRange>>();

            foreach (AcLocation location in allLocationResults)
            {
                // Create dictionary for this location with ALL days hardcoded
                Dictionary<string, VelriNixTimeRange> dayDict = new Dictionary<string, VelriNixTimeRange>
                {
                    { "mon", new VelriNixTimeRange { Start = ParseTimeSpan(location.BusinessHourTueFrom), End = ParseTimeSpan(location.BusinessHourTueTo) } },
                    { "tue", new VelriNixTimeRange { Start = ParseTimeSpan(location.BusinessHourTueFrom), End = ParseTimeSpan(location.BusinessHourTueTo) } },
                    { "wed", new VelriNixTimeRange { Start = ParseTimeSpan(location.BusinessHourWedFrom), End = ParseTimeSpan(location.BusinessHourWedTo) } },
                    { "thu", new VelriNixTimeRange { Start = ParseTimeSpan(location.BusinessHourThuFrom), End = ParseTimeSpan(location.BusinessHourThuTo) } },
                    { "fri", new VelriNixTimeRange { Start = ParseTimeSpan(location.BusinessHourFriFrom), End = ParseTimeSpan(location.BusinessHourFriTo) } },
                    { "sat", new VelriNixTimeRange { Start = ParseTimeSpan(location.BusinessHourSatFrom), End = ParseTimeSpan(location.BusinessHourSatTo) } },
                    { "sun", new VelriNixTimeRange { Start = ParseTimeSpan(location.BusinessHourSunFrom), End = ParseTimeSpan(location.BusinessHourSunTo) } }
                };

                // Add this location's service hours to the dictionary
                locationServiceHoursDict[location.AcLocationId] = new Dictionary<string, VelriNixTimeRange>(dayDict);
            }

            // Group selling time results by unique AcVelriNixSellingTimePlanSchMID
            // This creates a dictionary where each key (TimePlanID) maps to a list of service hour schedules
            Dictionary<string, List<VelriNixSellingTimeResult>> sellingTimeGroups = new Dictionary<string, List<VelriNixSellingTimeResult>>();
            // Rows are grouped by plan ID in a dictionary, so rows of one plan need not be
            // adjacent in the result.
            foreach (VelriNixSellingTimeResult allTimesWithServiceHours in allSellingTimeResults)
            {
                if (!sellingTimeGroups.ContainsKey(allTimesWithServiceHours.AcVelriNixSellingTimePlanSchMID))
                {
                    sellingTimeGroups[allTimesWithServiceHours.AcVelriNixSellingTimePlanSchMID] = new List<VelriNixSellingTimeResult>();
                }
                sellingTimeGroups[allTimesWithServiceHours.AcVelriNixSellingTimePlanSchMID].Add(allTimesWithServiceHours);
            }
            // Process each unique selling time group
            String periodType = string.Empty;
            // Each plan ID yields one VelriNixSellingTime. Its name, dates and all-day flag come
            // from the group's first row, so all rows of one plan are expected to agree on them.
            foreach (KeyValuePair<string, List<VelriNixSellingTimeResult>> allTimes in sellingTimeGroups)
            {
                Dictionary<string, VelriNixServiceHours> servicehourResult = new Dictionary<string, VelriNixServiceHours>();

                var groupedResult = allTimes.Value;
                bool isAllDayEvent = true;
                if (groupedResult.Count > 0)
                {
                    // The flag is compared exactly against "Y". Any other value, including "y",
                    // means the plan uses per-day schedule rows.
                    isAllDayEvent = groupedResult[0].IsAllDayEvent.Equals("Y");
                }



                // Every day code gets an entry, so serviceHours always holds seven keys.
                foreach (string dayCode in dayCodes)
                {
                    List<VelriNixPeriod> periods = new List<VelriNixPeriod>();
                    periodType = "CloseAllDay";
                    if (!isAllDayEvent)
                    {
                        foreach (var v in groupedResult)
                        {
                            // Database day codes are matched case-insensitively, so "MON" maps to
                            // "mon". Several matching rows give several periods for that day, for
                            // example 09:00-12:00 and 14:00-18:00.
                            if (v.ScheduleDayCode.Equals(dayCode, StringComparison.OrdinalIgnoreCase))
                            {
                                if (v.IsActive.Equals("Y"))
                                {
                                    periodType = "OpenPeriod";
                                }
                                else
                                {
                                    periodType = "CloseAllDay";
                                }

                                // "HH" is the 24-hour clock, so 2:30 pm becomes "14:30".
                                periods.Add(new VelriNixPeriod
                                {
                                    startTime = v.StartTime.ToString("HH:mm"),
                                    endTime = v.EndTime.ToString("HH:mm")
                                });
                            }
                        }
                    }
                    else
                    {
                        periodType = "OpenAllDay";
                        periods.Add(new VelriNixPeriod
                        {
                            startTime = "00:00",
                            endTime = "23:59"
                        });
                    }

                    // Periods are sent only for "OpenPeriod"; "OpenAllDay" and "CloseAllDay" go
                    // out with null periods.
                    servicehourResult.Add(dayCode, new VelriNixServiceHours
                    {
                        openPeriodType = periodType,
                        periods = (periodType == "OpenPeriod") ? periods : null
                    });
                }


                // Add the unique selling time with its service hours to the response
                uniqueVelriNixSellingTime.Add(new VelriNixSellingTime
                {
                    id = allTimes.Key,
                    name = groupedResult[0].AcVelriNixSellingTimePlanSchMDesc,
                    startTime = groupedResult[0].EffectiveFrom.ToString("yyyy-MM-dd HH:mm:ss"),
                    endTime = groupedResult[0].InvalidFrom.ToString("yyyy-MM-dd HH:mm:ss"),
                    serviceHours = servicehourResult
                });
            }
            return uniqueVelriNixSellingTime;
        }


        public VelriNixGetMartMenuService()
        {
        }

        // ───────────────────────────────────────────────────────────────
        // Helper: Build Modifier Group Items
        // Returns the modifierGroupItems: Dictionary<CategoryItemID, List<VelriNixModifierGroup>>
        // ───────────────────────────────────────────────────────────────
        private Dictionary<string, List<VelriNixModifierGroup>> BuildModifierGroupItems(List<VelriNixModifierGroupResult> allModifierGroupItems)
        {
            // lookup: SellingTimePlanCategoryItemAsID to a List of VelriNixModifierGroups
            var itemModifierGroups = new Dictionary<string, List<VelriNixModifierGroup>>();

            // lookup: (SellingTimePlanCategoryItemAsID, ModifierGroupID) to the Item's VelriNixModifierGroup snapshot
            var allItemModifierGroups = new Dictionary<VelriNixModifierGroupKey, VelriNixModifierGroup>();

            // Variables to track current Category Item and Modifier Group state
            string currentCategoryItemAsID = string.Empty;
            string currentModifierGroupID = string.Empty;

            // Sequence counters
            int groupSequence = 1;

            VelriNixModifierGroupKey Key;

            // Loop through all group and modifier group details from the database
            foreach (VelriNixModifierGroupResult groupAndItemDetail in allModifierGroupItems)
            {
                currentCategoryItemAsID = groupAndItemDetail.AcVelriNixSellingTimePlanCategoryItemAsID;
                currentModifierGroupID = groupAndItemDetail.AcVelriNixModifierGroupID;
                Key = new VelriNixModifierGroupKey(currentCategoryItemAsID, currentModifierGroupID);

                // 1. Check if CategoryItemID is new in the 'itemModifierGroups' storage
                if (!itemModifierGroups.ContainsKey(currentCategoryItemAsID))
                {
                    // If new, add a new entry (list of modifier groups for this item)
                    itemModifierGroups.Add(currentCategoryItemAsID, new List<VelriNixModifierGroup>());
                }

                // 2. Check if Modifier Group is new for tracking(allItemModifierGroups)
                if (!allItemModifierGroups.ContainsKey(Key))
                {
                    // Rows are merged by the (item, group) key rather than by comparing with the
                    // previous row, so rows for one group need not be adjacent. This relies on
                    // VelriNixModifierGroupKey comparing by value. Min selection is clamped to
                    // max, so min 3 with max 2 gives 2..2. A max of 0 or less becomes 1, so min 0
                    // with max 0 gives 0..1. groupSequence is never reset, so group sequences keep
                    // rising across all items instead of restarting at 1 for each item.
                    var defaultModifierGroup = new VelriNixModifierGroup
                    {
                        id = groupAndItemDetail.AcVelriNixModifierGroupID,
                        name = groupAndItemDetail.AcVelriNixModifierGroupName,
                        availableStatus = "AVAILABLE",
                        selectionRangeMin = (groupAndItemDetail.MinSelection > groupAndItemDetail.MaxSelection) ? groupAndItemDetail.MaxSelection : groupAndItemDetail.MinSelection,
                        selectionRangeMax = groupAndItemDetail.MaxSelection > 0 ? groupAndItemDetail.MaxSelection : 1,
                        sequence = groupSequence++,
                        modifiers = new List<VelriNixModifier>()
                    };

                    allItemModifierGroups.Add(Key, defaultModifierGroup);
                }

                // 3. Add Modifier to the current VelriNixModifierGroup
                allItemModifierGroups[Key].modifiers.Add(new VelriNixModifier
                {
                    id = groupAndItemDetail.AcVelriNixModifierItemID,
                    name = groupAndItemDetail.AcVelriNixModifierItemName,
                    availableStatus = "AVAILABLE",
                    price = (int)(groupAndItemDetail.ModifierItemPrice * 100M),
                    barcode = groupAndItemDetail.AcStockBarcode,
                    sequence = 1 + allItemModifierGroups[Key].modifiers.Count // Unique sequence for this modifier within its group
                });
            }

            // The loop above paired every key in allItemModifierGroups with an itemModifierGroups
            // entry, so the indexer below always finds its list.
            foreach (var detailOfMappedModifierGroup in allItemModifierGroups)
            {
                string catItemAsId = detailOfMappedModifierGroup.Key.categoryItemAsID;

                // Final assembly: Link the created modifier groups (value) 
                // to the CategoryItemID key in the final output dictionary
                itemModifierGroups[catItemAsId].Add(detailOfMappedModifierGroup.Value);
            }
            return itemModifierGroups;
        }


        // ───────────────────────────────────────────────────────────────
        // Helper: Build Categories and Items
        // Key assumptions:
        //    - Returns the fully nested list of categories (which contains sub-categories, which contain items).
        // ───────────────────────────────────────────────────────────────
        private List<VelriNixCategory> BuildCategoriesAndItems(
            List<VelriNixCategoryItemResult> allCategoriesItemsResult, 
            Dictionary<string, List<VelriNixModifierGroup>> modifierGroupDict)
        {            

            // This stores the final nested Category (with Subs and Items) for output: Key=CategoryID
            var categoriesDict = new Dictionary<string, VelriNixCategory>();
            // This stores ALL subcategories temporarily, before they are placed in their parent.- Key: SubCategoryID
            var allSubCategories = new Dictionary<string, VelriNixSubCategory>();
            // This stores ALL AcVelriNixItemBalanceLocation, before they are saved to DB.- Key: AcVelriNixItemBalanceLocationID
            var allItemBalances = new Dictionary<string, AcVelriNixItemBalanceLocation>();

            VelriNixSubCategory targetSubCategory;

            string currentParentCategoryId = "";
            string currentCategoryId = "";
            VelriNixCategoryItemResult currentCategoryAndItemSnapshot;
            int categorySequenceCounter = 1; // Sequence for Categories
            string categoryAndItemAvailableStatus = "AVAILABLE";

            var finalizedWeightUnit = string.Empty;
            var finalizedWeightValue = 0.00F;
            var finalizedWeightCount = 0;
            var finalizedSellingUOMLen = 0.00F;
            var finalizedSellingUOMWidth = 0.00F;
            var finalizedSellingUOMHeight = 0.00F;
            var finalizedSellingUOMWeight = 0.00F;


            for (int i = 0, iLen = allCategoriesItemsResult.Count; i < iLen; i++)
            {
                currentCategoryAndItemSnapshot = allCategoriesItemsResult[i];
                currentParentCategoryId = currentCategoryAndItemSnapshot.ParentAcVelriNixCategoryID;
                currentCategoryId = currentCategoryAndItemSnapshot.AcVelriNixCategoryID;

                // -------------------------------------------------------------------
                // PHASE 1: Ensure the current record's Category or SubCategory is registered
                // so items can be attached to it later.
                // -------------------------------------------------------------------
                if (string.IsNullOrEmpty(currentParentCategoryId))
                {   
                    // Only the first row of a top-level category creates it.
                    // categorySequenceCounter advances on creation, and again when a parent
                    // auto-created from a child row is fixed up by its own row below.
                    if(!categoriesDict.ContainsKey(currentCategoryId))
                    {
                        categoriesDict.Add(currentCategoryId, new VelriNixCategory
                        {
                            id = currentCategoryId,
                            name = currentCategoryAndItemSnapshot.AcVelriNixCategoryName,
                            availableStatus = "AVAILABLE",
                            sellingTimeID = currentCategoryAndItemSnapshot.AcVelriNixSellingTimePlanSchMID,
                            sequence = categorySequenceCounter++,

                            // Only init subCategories (because SubCategory will be list of item, 
                            // not init items(directly) under the parent Category
                            subCategories = new List<VelriNixSubCategory>()
                        });
                    }
                    else if(categoriesDict.ContainsKey(currentCategoryId) && string.IsNullOrEmpty(categoriesDict[currentCategoryId].availableStatus))
                    {
                        categoriesDict[currentCategoryId].name = currentCategoryAndItemSnapshot.AcVelriNixCategoryName;
                        categoriesDict[currentCategoryId].availableStatus = "AVAILABLE";
                        categoriesDict[currentCategoryId].sellingTimeID = currentCategoryAndItemSnapshot.AcVelriNixSellingTimePlanSchMID;
                        categoriesDict[currentCategoryId].sequence = categorySequenceCounter++;
                    }
                }
                else
                {
                    // Registering SubCategory for the first time, and adding it to the parent Category
                    if (!allSubCategories.ContainsKey(currentCategoryId))
                    {
                        targetSubCategory = new VelriNixSubCategory
                        {
                            id = currentCategoryId,
                            name = currentCategoryAndItemSnapshot.AcVelriNixCategoryName,
                            availableStatus = "AVAILABLE",
                            sellingTimeID = currentCategoryAndItemSnapshot.AcVelriNixSellingTimePlanSchMID,
                            items = new List<VelriNixItem>()
                        };

                        // Register this new sub-category in the temporary lookup storage
                        allSubCategories[currentCategoryId] = targetSubCategory;
                        // Link the newly created/registered SubCategory to its Parent Category
                        if (categoriesDict.ContainsKey(currentParentCategoryId))
                        {
                            // A sub-category's sequence is its 1-based position under its parent
                            // at the moment it is linked.
                            allSubCategories[currentCategoryId].sequence = 1 + categoriesDict[currentParentCategoryId].subCategories.Count;
                            categoriesDict[currentParentCategoryId].subCategories.Add(allSubCategories[currentCategoryId]);
                        }
                        else
                        {
                            /*
                             * The child category is processed BEFORE its parent category record appears in the result.
                             * Auto-create the parent category.
                             * Display name defaults to the child's name (safest fallback — never blank).
                             * availableStatus stays empty until the parent's own row fixes the placeholder up.
                             */
                            categoriesDict.Add(currentParentCategoryId, new VelriNixCategory
                            {
                                id = currentParentCategoryId,
                                name = currentCategoryAndItemSnapshot.AcVelriNixCategoryName,
                                sellingTimeID = currentCategoryAndItemSnapshot.AcVelriNixSellingTimePlanSchMID,
                                sequence = categorySequenceCounter++,
                                subCategories = new List<VelriNixSubCategory> { allSubCategories[currentCategoryId] } // Add the newly created SubCategory into its own list
                            });
                        }
                    }
                }

                // Pre-calculate the availableStatus
                categoryAndItemAvailableStatus = (currentCategoryAndItemSnapshot.QuantityToVelriNix > 0) ? "AVAILABLE" : "UNAVAILABLE";

                // -------------------------------------------------------------------
                // PHASE 2: Add the item to its sub-category.
                // We know this is an ITEM if it has a parent category.
                // -------------------------------------------------------------------
                if (!string.IsNullOrEmpty(currentParentCategoryId))
                {
                    #region weight
                    // Every branch below assigns each finalized value for every item row. Nothing
                    // carries over from the previous item, even though the variables live outside
                    // the loop. An empty unit becomes "per pack".
                    if (string.IsNullOrEmpty(currentCategoryAndItemSnapshot.WeightUnit))
                        finalizedWeightUnit = "per pack";
                    else
                        finalizedWeightUnit = currentCategoryAndItemSnapshot.WeightUnit;

                    // A weight at or below 0 is raised to a floor that depends on the unit. A unit
                    // such as "kg" with weight 0 gives 0.1, and an empty unit ("per pack") gives
                    // 1. Values above 10000 are capped at 10000.
                    if (currentCategoryAndItemSnapshot.WeightValue <= minWeightValue)
                    {
                        if (finalizedWeightUnit != "per pack")
                            finalizedWeightValue = minWeightValue + (float)0.1;
                        else
                            finalizedWeightValue = minWeightValue + (float)1;
                    }
                    else if (currentCategoryAndItemSnapshot.WeightValue > maxWeightValue)
                    {
                        finalizedWeightValue = maxWeightValue;
                    }
                    else
                    {
                        finalizedWeightValue = currentCategoryAndItemSnapshot.WeightValue;
                    }

                    // The negated ">" maps a count of 0 or less to 1, and a count above 10000 is
                    // capped. Examples: -3 gives 1, 25000 gives 10000, and 12 stays 12.
                    if (!(currentCategoryAndItemSnapshot.WeightCount > minWeightCount))
                    {
                        finalizedWeightCount = minWeightCount + 1;
                    }
                    else if (currentCategoryAndItemSnapshot.WeightCount > maxWeightCount)
                    {
                        finalizedWeightCount = maxWeightCount;
                    }
                    else
                    {
                        finalizedWeightCount = currentCategoryAndItemSnapshot.WeightCount;
                    }
                    #endregion

                    #region sellingUOMLen n others
                    // Length, width and height share one range. A value of 0 or less becomes 0.1,
                    // a value above 10000 becomes 10000, and anything in between passes through as
                    // float. For example, 0 gives 0.1 and 35.5 stays 35.5.
                    if (currentCategoryAndItemSnapshot.SellingUOMLen <= minSellingUOM)
                        finalizedSellingUOMLen = minSellingUOM + (float)0.1;
                    else if (currentCategoryAndItemSnapshot.SellingUOMLen > maxSellingUOM)
                        finalizedSellingUOMLen = maxSellingUOM;
                    else
                        finalizedSellingUOMLen = (float)currentCategoryAndItemSnapshot.SellingUOMLen;

                    if (currentCategoryAndItemSnapshot.SellingUOMWidth <= minSellingUOM)
                        finalizedSellingUOMWidth = minSellingUOM + (float)0.1;
                    else if (currentCategoryAndItemSnapshot.SellingUOMWidth > maxSellingUOM)
                        finalizedSellingUOMWidth = maxSellingUOM;
                    else
                        finalizedSellingUOMWidth = (float)currentCategoryAndItemSnapshot.SellingUOMWidth;

                    if (currentCategoryAndItemSnapshot.SellingUOMHeight <= minSellingUOM)
                        finalizedSellingUOMHeight = minSellingUOM + (float)0.1;
                    else if (currentCategoryAndItemSnapshot.SellingUOMHeight > maxSellingUOM)
                        finalizedSellingUOMHeight = maxSellingUOM;
                    else
                        finalizedSellingUOMHeight = (float)currentCategoryAndItemSnapshot.SellingUOMHeight;

                    if (currentCategoryAndItemSnapshot.SellingUOMWeight <= minSellingUOM)
                        finalizedSellingUOMWeight = minSellingUOM + (float)0.1;
                    else if (currentCategoryAndItemSnapshot.SellingUOMWeight > maxSellingUOM)
                        finalizedSellingUOMWeight = maxSellingUOMWeight;
                    else
                        finalizedSellingUOMWeight = (float)currentCategoryAndItemSnapshot.SellingUOMWeight;
                    #endregion

                    // One item is added per row that has a parent. A row without a parent only
                    // registers a top-level category, so items are never placed directly under a
                    // top-level category. availableStatus is "AVAILABLE" only when
                    // QuantityToVelriNix > 0; a quantity of 0 or less gives "UNAVAILABLE", while
                    // maxStock still carries the raw figure. The price is in minor units and
                    // truncated toward zero, so 12.50 becomes 1250, matching the currency exponent
                    // of 2. Items without modifier rows get an empty list rather than null.
                    allSubCategories[currentCategoryId].items.Add(new VelriNixItem
                    {
                        id = currentCategoryAndItemSnapshot.AcVelriNixSellingTimePlanCategoryItemAsID,
                        name = currentCategoryAndItemSnapshot.MenuItemName,
                        description = currentCategoryAndItemSnapshot.MenuItemDescription,
                        price = (int)(currentCategoryAndItemSnapshot.ItemPrice * 100F),
                        photos = new List<string> { currentCategoryAndItemSnapshot.MenuItemImageUrl },
                        sellingTimeID = currentCategoryAndItemSnapshot.AcVelriNixSellingTimePlanSchMID,
                        availableStatus = categoryAndItemAvailableStatus,
                        taxable = false,
                        barcode = currentCategoryAndItemSnapshot.StockBarcode,
                        maxStock = currentCategoryAndItemSnapshot.QuantityToVelriNix,
                        specialType = (currentCategoryAndItemSnapshot.IsSpecialTypeItem == "Y")
                                      ? currentCategoryAndItemSnapshot.SpecialType
                                      : "",
                        maxCount = currentCategoryAndItemSnapshot.MaxCount,
                        weight = new VelriNixWeight
                        {
                            unit = finalizedWeightUnit,
                            value = (float)finalizedWeightValue,
                            count = finalizedWeightCount
                        },
                        soldByWeight = currentCategoryAndItemSnapshot.SoldByWeight == "Y" ? true : false,
                        sellingUom = new VelriNixSellingUOM
                        {
                            len = finalizedSellingUOMLen,
                            width = finalizedSellingUOMWidth,
                            height = finalizedSellingUOMHeight,
                            weight = finalizedSellingUOMWeight
                        },
                        sequence = 1 + allSubCategories[currentCategoryId].items.Count, // Sequence for item in current list
                        modifierGroups = modifierGroupDict.ContainsKey(currentCategoryAndItemSnapshot.AcVelriNixSellingTimePlanCategoryItemAsID)
                                         ? modifierGroupDict[currentCategoryAndItemSnapshot.AcVelriNixSellingTimePlanCategoryItemAsID]
                                         : new List<VelriNixModifierGroup>()
                    });
                }

                // A balance row is built for every result row, including top-level category rows
                // that add no item. Its quantity is the same QuantityToVelriNix that becomes the
                // item's maxStock, so the stored value matches what this response reports.
                var currentItemBalance = new AcVelriNixItemBalanceLocation
                {
                    AcVelriNixItemBalanceLocationID = currentCategoryAndItemSnapshot.AcVelriNixItemBalanceLocationID,
                    AcStockID = currentCategoryAndItemSnapshot.AcStockID,
                    AcStockUOMID = currentCategoryAndItemSnapshot.AcStockUOMID,
                    LastSyncQuantityVelriNix = (decimal)currentCategoryAndItemSnapshot.QuantityToVelriNix
                };

                // Key by the balance row ID returned by the SP; fall back to AcStockID|AcStockUOMID when it is missing.
                string balanceKey = currentItemBalance.AcVelriNixItemBalanceLocationID ?? (currentItemBalance.AcStockID + "|" + currentItemBalance.AcStockUOMID);
                // This uses indexer assignment, not Add, so a duplicate key overwrites the earlier
                // row. The last row for a balance ID (or stock|UOM pair) wins, and only one row
                // per key reaches SaveAll. Rows with no balance ID are kept here under the
                // fallback key, but SaveQuantitiesToSync later drops them because it writes only
                // rows that have the ID.
                allItemBalances[balanceKey] = currentItemBalance;
            }

            // SAVE ALL Balance of AcStock & Location, BEFORE return the menu response
            if (allItemBalances.Count > 0)
            {
                // The save runs before the menu is returned, still inside the request.
                // SaveQuantitiesToSync logs and swallows a busy lock or a failed write, so the
                // menu is still served and LastSyncQuantityVelriNix keeps its previous value until
                // a later pull succeeds.
                SaveQuantitiesToSync(allItemBalances.Values.ToList());
            }

            // A parent whose own row never came keeps its placeholder, available.
            foreach (var category in categoriesDict.Values.Where(c => string.IsNullOrEmpty(c.availableStatus)))
                category.availableStatus = "AVAILABLE";

            // Final Output
            return categoriesDict.Values.ToList<VelriNixCategory>();
        }

        // ───────────────────────────────────────────────────────────────
        // Save Quantities To Sync
        // NOTE: SaveAll decides INSERT vs UPDATE per row based on the 
        // primary key, writing: 
        // AcVelriNixItemBalanceLocationID, AcStockID, AcStockUOMID, LastSyncQuantityVelriNix
        // ───────────────────────────────────────────────────────────────
        private void SaveQuantitiesToSync(List<AcVelriNixItemBalanceLocation> rows)
        {
            bool lockHeld = false;
            try
            {
                bool lockAcquired;
                // App lock: keeps concurrent menu pulls from writing the sync quantities at the same time
                using (var cmd = Db.CreateCommand())
                {
                    // The lock is owned by the session, not by a transaction. It therefore
                    // outlives this command and stays held until sp_releaseapplock runs or the
                    // connection closes, which is why the release sits in finally. sp_getapplock
                    // returns 0 or 1 when the lock is granted and a negative code on timeout,
                    // deadlock or error, hence the ">= 0" test. @LockTimeout is in milliseconds,
                    // so a competing pull waits at most 5 s.
                    cmd.CommandText = "DECLARE @lockResult INT; EXEC @lockResult = sp_getapplock @Resource = @LockResource, @LockMode = 'Exclusive', @LockOwner = 'Session', @LockTimeout = 5000; SELECT @lockResult;";
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandTimeout = 30; // seconds; independent of the 60s OrmLite command timeout

                    cmd.Parameters.Add(Db.CreateParam("LockResource", "VelriNixBalanceSync", typeof(string)));
                    // The flag is raised before ExecuteScalar so that the finally block still
                    // attempts sp_releaseapplock if the call throws after SQL Server has already
                    // granted the lock. A release on a lock that is not held raises a SQL error,
                    // and the catch inside finally logs it without rethrowing.
                    lockHeld = true; // Release is attempted in finally from here on.

                    var lockReturnValue = Convert.ToInt32(cmd.ExecuteScalar());
                    lockAcquired = lockReturnValue >= 0;
                }
                if (!lockAcquired)
                {
                    VelriNixLogger.Log(_cid, string.Format(
                        "SaveQuantitiesToSync SKIPPED | could not acquire app lock '{0}' within 5s | {1} row(s) not written | LastSyncQuantityVelriNix will not advance this pull",
                        "VelriNixBalanceSync", rows.Count));
                    // The finally block still runs after this return.
                    return;
                }

                // Skip any row that somehow lacks its primary key
                var validRows = rows.Where(r => !string.IsNullOrEmpty(r.AcVelriNixItemBalanceLocationID)).ToList();

                if (validRows.Count > 0)
                {
                    Db.SaveAll(validRows);
                }                

                if (validRows.Count != rows.Count)
                {
                    VelriNixLogger.Log(_cid, string.Format(
                        "SaveQuantitiesToSync | wrote {0} of {1} row(s); {2} had no AcVelriNixItemBalanceLocationID and were skipped",
                        validRows.Count, rows.Count, rows.Count - validRows.Count));
                }
            }            
            catch (Exception ex)
            {
                // Log and move on; the next menu pull will try the write again
                VelriNixLogger.LogException(_cid, string.Format(
                    "SaveQuantitiesToSync FAILED | {0} row(s) not written",
                    rows.Count), ex);
            }
            finally
            {
                if (lockHeld)
                {
                    try
                    {
                        using (var cmd = Db.CreateCommand())
                        {
                            cmd.CommandText = "EXEC sp_releaseapplock @Resource = @LockResource, @LockOwner = 'Session';";
                            cmd.CommandType = CommandType.Text;
                            cmd.CommandTimeout = 30;
                            cmd.Parameters.Add(Db.CreateParam("LockResource", "VelriNixBalanceSync", typeof(string)));
                            cmd.ExecuteNonQuery();
                        }
                    }
                    catch (Exception exLock)
                    {
                        // Logged, but not re-thrown: a release failure alone doesn't mean data wasn't written.
                        VelriNixLogger.LogException(_cid, string.Format(
                            "SaveQuantitiesToSync | failed to release app lock '{0}'","VelriNixBalanceSync"), exLock);
                    }
                }
            }
        }

        // ───────────────────────────────────────────────────────────────
        // Helper: Build Currency
        // ───────────────────────────────────────────────────────────────
        private VelriNixCurrency BuildCurrency(string code)
        {
            // The default exponent is 2, and VND overrides it to 0. A code not listed keeps a null
            // symbol.
            VelriNixCurrency currency = new VelriNixCurrency();
            currency.code = code;
            currency.exponent = 2;
            switch (code)
            {
                case "IDR":
                    currency.symbol = "Rp";
                    break;
                case "MYR":
                    currency.symbol = "RM";
                    break;
                case "PHO":
                    currency.symbol = "₱";
                    break;
                case "SGD":
                    currency.symbol = "S$";
                    break;
                case "THB":
                    currency.symbol = "฿";
                    break;
                case "VND":
                    currency.symbol = "₫";
                    currency.exponent = 0;
                    break;
            }
            return currency;
        }

        /// <summary>
        /// DateTime.TryParse uses the current culture and also accepts a bare time. "09:30" gives
        /// 09:30:00, and "9:30 PM" gives 21:30:00. Null, empty or unparseable input returns null
        /// instead of throwing.
        /// </summary>
        internal static TimeSpan? ParseTimeSpan(string time)
        {
            if (DateTime.TryParse(time, out var dateTime)) 
                return dateTime.TimeOfDay;
            return null;
        }
    }
}
