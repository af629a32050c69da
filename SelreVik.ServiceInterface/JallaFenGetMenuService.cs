/*
 * Builds the full menu for one merchant on a permission-checked GET, and records the stock
 * quantities it reported. Get validates merchantID, then calls three stored procedures (selling
 * times, categories with items, and modifiers) and reads location business hours. It folds those
 * flat rows into nested selling-time, category, item and modifier objects by grouping on their
 * ids. After the menu is built, each item's balance-location row is stamped with the quantity just
 * sent and passed to SaveQuantitiesToSync, which writes under a SQL Server application lock so
 * concurrent pulls do not write at once. Failures in that save are logged and swallowed, so the
 * menu is still returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ServiceStack;
using SelreVik.Helpers;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using ServiceStack.OrmLite;
using ServiceStack.Messaging;
using ServiceStack.FluentValidation;
using System.Runtime.CompilerServices;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Db is the one connection behind every query, the lock, the save and the release. The
    /// session-owned app lock is tied to that connection, so it must be taken and released through
    /// the same Db.
    /// </summary>
    public class JallaFenGetMenuService : Service
    {
        /// <summary>
        /// Resource name passed to sp_getapplock. Any session asking for the same name in the same
        /// database waits on this lock, so changing the name stops that serialization.
        /// </summary>
        private const string DistributedLockKey = "JallaFenBalanceSync";

        // One id stamped on every log line of this pull, so a burst of calls can be followed end to end.
        private string _cid = JallaFenLogger.NewCorrelationId();

        /// <summary>
        /// ServiceStack checks that the caller holds this permission before Get runs.
        /// </summary>
        [RequiredPermission("JallaFenGetMenu.GET")]
        public object Get(JallaFenGetMenu request)
        {
            // Validation for merchantID
            var validator = new InlineValidator<JallaFenGetMenu>();

            // The rule targets the whole request and reads request from the closure, which is the
            // same object passed to Validate, so one failure can be recorded under the merchantID
            // name.
            validator.RuleFor(r => r)
               .Custom((r, context) => {
                   // Null and empty both fail. A whitespace-only id passes and reaches the stored
                   // procedures.
                   if (string.IsNullOrEmpty(request.merchantID))
                   {
                       string message = $"merchantID cannot be null or empty";
                       // At the top level there is no parent chain, so this yields plain
                       // "merchantID", which becomes FieldName in the error list.
                       string propertyName = context.ParentContext.PropertyChain.BuildPropertyName("merchantID");
                       context.AddFailure(new ServiceStack.FluentValidation.Results.ValidationFailure(propertyName, message,request.merchantID,"RecordNotExists") );
                   };
               });

            var validationResult = validator.Validate(request);

            // Any failure ends the request before the database is touched. The 400 travels in
            // responseStatus.ErrorCode in the body, and the object is returned as is rather than
            // wrapped in the HttpResult used on success.
            if (!validationResult.IsValid)
            {
                return new GrabGetMenuResponse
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

            // 1. Fetch Selling Time Raw Data (AC_JALLAFEN_SELLING_TIME_PLAN_SCH + Child)
            var sellingTimeRawResults = Db.SqlList<SellingTimeResult>(
               "EXEC dbo.pfGetJallaFenMenuSellingTime @MerchantID",
               new { MerchantID = request.merchantID }
            );

            // An empty selling-time set returns 404 before categories and modifiers are queried,
            // so a merchant with items but no selling times gets no menu.
            if (sellingTimeRawResults == null || !sellingTimeRawResults.Any())
            {
                // If no selling times, it's likely the merchant ID is invalid or has no menu.
                return new GrabGetMenuResponse { responseStatus = new ResponseStatus { ErrorCode = "404", Message = "No menu data found for the provided merchantID" } };
            }

            // 2. Fetch AcLocation Business Hours
            var locationIds = sellingTimeRawResults.Select(st => st.AcLocationID).Distinct().ToList();
            // Only locations referenced by the selling-time rows are loaded. A location absent
            // here makes its all-day plans fall back to 00:00-23:59.
            var locations = Db.SqlList<AcLocation>("SELECT * FROM AcLocation WHERE AcLocationID IN (@LocationIDs)",
                                                    new { LocationIDs = locationIds });

            // Create a dictionary to store business hours for easy lookup by LocationID
            var businessHoursByLocation = locations.ToDictionary(
                loc => loc.AcLocationId,
                loc => new Dictionary<string, TimeRange> // Key: day_prefix (e.g., "mon", "tue")
                {
                    { "mon", new TimeRange { Start = GetTimeSpanFromString(loc.BusinessHourMonFrom), End = GetTimeSpanFromString(loc.BusinessHourMonTo) } },
                    { "tue", new TimeRange { Start = GetTimeSpanFromString(loc.BusinessHourTueFrom), End = GetTimeSpanFromString(loc.BusinessHourTueTo) } },
                    { "wed", new TimeRange { Start = GetTimeSpanFromString(loc.BusinessHourWedFrom), End = GetTimeSpanFromString(loc.BusinessHourWedTo) } },
                    { "thu", new TimeRange { Start = GetTimeSpanFromString(loc.BusinessHourThuFrom), End = GetTimeSpanFromString(loc.BusinessHourThuTo) } },
                    { "fri", new TimeRange { Start = GetTimeSpanFromString(loc.BusinessHourFriFrom), End = GetTimeSpanFromString(loc.BusinessHourFriTo) } },
                    { "sat", new TimeRange { Start = GetTimeSpanFromString(loc.BusinessHourSatFrom), End = GetTimeSpanFromString(loc.BusinessHourSatTo) } },
                    { "sun", new TimeRange { Start = GetTimeSpanFromString(loc.BusinessHourSunFrom), End = GetTimeSpanFromString(loc.BusinessHourSunTo) } }
                }
            );

            // Define a consistent order for days of the week for serviceHours dictionary
            var daysOfWeek = new[] { "mon", "tue", "wed", "thu", "fri", "sat", "sun" };

            // 3. Map results to GrabGetMenuResponse

            // Process sellingTimes
            var sellingTimes = sellingTimeRawResults
                .GroupBy(st => st.AcJallaFenSellingTimePlanSchMID)
                .Select(group => {
                    // Keyed by the short day names in daysOfWeek, and built fresh for each
                    // selling-time plan.
                    var serviceHours = new Dictionary<string, ServiceHours>();

                    foreach (var day in daysOfWeek)
                    {
                        // Each schedule row whose day code matches, ignoring case, becomes one
                        // period, so a day can have several. DateTime's HH:mm gives 24-hour time,
                        // e.g. 14:05.
                        var periodsForDay = group
                            .Where(g => g.ScheduleDayCode.Equals(day, StringComparison.OrdinalIgnoreCase))
                            .Select(g => new Period { startTime = g.StartTime.ToString("HH:mm"), endTime = g.EndTime.ToString("HH:mm") })
                            .ToList();
                        // The all-day flag is read from the plan's first row only. When it is
                        // exactly "Y" it applies to all seven days, including days that had no
                        // schedule rows.
                        if (group.First().IsAllDayEvent == "Y")
                        {
                            // Drops that day's schedule periods, since an all-day plan gets a
                            // single period instead.
                            periodsForDay.Clear();
                            var acLocationId = group.First().AcLocationID;
                            // Business hours are used only if the location was loaded, has an
                            // entry for the day, and both its From and To parsed. One unparsable
                            // bound sends the whole day to the fallback.
                            if (businessHoursByLocation.TryGetValue(acLocationId, out var locationHoursForDay) &&
                                locationHoursForDay.TryGetValue(day, out var timeRange) &&
                                timeRange.Start.HasValue && timeRange.End.HasValue)
                            {
                                // Business hours found: override with those hours
                                periodsForDay.Clear();
                                // TimeSpan formatting needs the escaped colon, and hh is the hours
                                // part of the time of day, so 21:30 stays 21:30 rather than
                                // becoming a 12-hour value.
                                periodsForDay.Add(new Period
                                {
                                    startTime = timeRange.Start.Value.ToString(@"hh\:mm"),
                                    endTime = timeRange.End.Value.ToString(@"hh\:mm")
                                });
                            }
                            else
                            {
                                // Business hours missing: fall back to 00:00 - 23:59
                                periodsForDay.Clear();
                                // Covers the whole day up to its last minute when the location
                                // gives no usable hours.
                                periodsForDay.Add(new Period
                                {
                                    startTime = "00:00",
                                    endTime = "23:59"
                                });
                            }
                        }
                        

                        // Days with no periods are left out of serviceHours rather than sent
                        // empty, so only days that appear are served.
                        if (periodsForDay.Any())
                        {
                            serviceHours[day] = new ServiceHours
                            {
                                openPeriodType = group.First().OpenPeriodType,
                                periods = periodsForDay
                            };
                        }
                    }

                    // The plan id comes from the group key. Name, start and end come from the
                    // first row with full date and time, so differing values on later rows of the
                    // same plan are ignored.
                    return new JallaFenSellingTimeResponse
                    {
                        id = group.Key,
                        name = group.First().AcJallaFenSellingTimePlanSchMDesc,
                        startTime = group.First().StartTime.ToString("yyyy-MM-dd HH:mm:ss"),
                        endTime = group.First().EndTime.ToString("yyyy-MM-dd HH:mm:ss"),
                        serviceHours = serviceHours
                    };
                })
                .ToList();

            // 4. Fetch Categories, Items Raw Data (Optimized)
            var categoryItemRawResults = Db.SqlList<CategoryItemResult>(
                "EXEC dbo.pfGetJallaFenMenuCategoriesAndItems @MerchantID",
                new { MerchantID = request.merchantID }
            );

            // 5. Fetch Modifier Groups and Modifier Items Raw Data (Optimized)
            var modifierRawResults = Db.SqlList<ModifierGroupResult>(
                "EXEC dbo.pfGetJallaFenMenuModifiers @MerchantID",
                new { MerchantID = request.merchantID }
            );

            // Convert raw modifier results into a lookup for easier mapping to items
            var modifierGroupsByItem = modifierRawResults
                .GroupBy(mg => new { mg.AcJallaFenSellingTimePlanCategoryItemAsID, mg.AcJallaFenModifierGroupID })
                .GroupBy(g => g.Key.AcJallaFenSellingTimePlanCategoryItemAsID) // Group by item
                .ToDictionary(g => g.Key, g => g.Select(mgGroup => new ModifierGroup
                {
                    id = mgGroup.Key.AcJallaFenModifierGroupID,
                    name = mgGroup.First().AcJallaFenModifierGroupName,
                    availableStatus = "AVAILABLE",
                    selectionRangeMin = mgGroup.First().MinSelection,
                    selectionRangeMax = Math.Min(mgGroup.First().MaxSelection, mgGroup.Count()),
                    modifiers = mgGroup.Select(m => new Modifier
                    {
                        id = m.AcJallaFenModifierItemID,
                        name = m.AcJallaFenModifierItemName,
                        availableStatus = "AVAILABLE",
                        price = (int)(m.ModifierItemPrice * 100),
                        barcode = m.AcStockBarcode
                    }).ToList()
                }).ToList());

            // Process categories and their items
            var categories = categoryItemRawResults
                .GroupBy(c => c.AcJallaFenCategoryID)
                .Select(group => new Category
                {
                    id = group.Key,
                    name = group.First().AcJallaFenCategoryName,
                    availableStatus = "AVAILABLE", // Hardcoded in C#
                    sellingTimeID = group.First().AcJallaFenSellingTimePlanSchMID,
                    items = group.Select(i => new Item
                    {
                        id = i.AcJallaFenSellingTimePlanCategoryItemAsID, // The unique item ID
                        name = i.MenuItemName,
                        description = i.MenuItemDescription,
                        price = (int)(i.JallaFenItemPrice * 100),
                        photos = new List<string> { i.MenuItemImageUrl },
                        sellingTimeID = i.AcJallaFenSellingTimePlanSchMID,
                        availableStatus = "AVAILABLE", // Hardcoded in C#
                        taxable = false, // Hardcoded in C#
                        barcode = i.StockBarcode,
                        maxStock = i.QuantityToJallaFen,
                        // Assign modifier groups if any for this item
                        modifierGroups = modifierGroupsByItem.ContainsKey(i.AcJallaFenSellingTimePlanCategoryItemAsID)
                                         ? modifierGroupsByItem[i.AcJallaFenSellingTimePlanCategoryItemAsID]
                                         : new List<ModifierGroup>() // Empty list if no modifiers
                    }).ToList()
                })
                .ToList();

            // Keyed by balance-location id, so duplicate rows for one id collapse into a single
            // write, and the last row seen for that id wins.
            var syncRows = new Dictionary<string, AcJallaFenItemBalanceLocation>();

            foreach (var i in categoryItemRawResults)
            {
                // skip only if this balance-location PK itself is missing
                if (string.IsNullOrEmpty(i.AcJallaFenItemBalanceLocationID)) continue;

                // LastSyncQuantityJallaFen records the same QuantityToJallaFen that goes out as
                // maxStock in this response.
                syncRows[i.AcJallaFenItemBalanceLocationID] = new AcJallaFenItemBalanceLocation
                {
                    AcJallaFenItemBalanceLocationID = i.AcJallaFenItemBalanceLocationID,
                    AcStockID = i.AcStockID,
                    AcStockUOMID = i.AcStockUOMID,
                    LastSyncQuantityJallaFen = (decimal)i.QuantityToJallaFen
                };
            }
            // No lock is requested when no row carries a balance-location id.
            if (syncRows.Count > 0)
            {
	            // Runs before the response is built. Any failure inside is logged and swallowed,
	            // so the menu is returned even when the quantities were not stored.
	            SaveQuantitiesToSync(syncRows.Values.ToList());
            }
            // Currency
            var currency = new Currency
            {
                code = "MYR",
                symbol = "RM",
                exponent = 2
            };

            // Item and modifier prices were multiplied by 100 and cast to int, which drops any
            // fraction, to match the currency's exponent 2 (e.g. 12.50 becomes 1250). Each
            // modifier group's max selection was clamped to its modifier count, so a max of 5 over
            // 3 modifiers is sent as 3.
            var response = new GrabGetMenuResponse
            {
                merchantID = request.merchantID,
                partnerMerchantID = request.partnerMerchantID, // Pass through from request
                currency = currency,
                sellingTimes = sellingTimes,
                categories = categories,
                responseStatus = new ResponseStatus { ErrorCode = "200", Message = "Success" }
            };

            // HttpResult sets the JSON content type explicitly on the success path.
            return new HttpResult(response, "application/json");
        }

	     /// <summary>
	     /// Takes an exclusive, session-owned SQL Server app lock, saves the rows, then releases
	     /// the lock in finally. It returns nothing and does not rethrow, so outcomes are reported
	     /// only through the log under this instance's correlation id.
	     /// </summary>
	     private void SaveQuantitiesToSync(List<AcJallaFenItemBalanceLocation> rows)
	     {
	         var locked = false;               // did WE win the lock? release only if we did
	
	         try
	         {
	             // The batch stores sp_getapplock's return code in a variable and SELECTs it, so
	             // ExecuteScalar can read the code as a single value.
	             using (var command = (Db as IDbConnection).CreateCommand())
	             {
	                 // DECLARE + EXEC + final SELECT in one batch.
	                 command.CommandText = @"
		             DECLARE @lockResult INT;
		             EXEC @lockResult = sp_getapplock
		                 @Resource    = @LockResource,
		                 @LockMode    = 'Exclusive',
		                 @LockOwner   = 'Session',
		                 @LockTimeout = 5000;
		             SELECT @lockResult;";
	                 command.CommandType = CommandType.Text;
	                 // The 30-second command timeout exceeds the 5000 ms lock wait, so a contended
	                 // lock comes back as a negative code rather than a command timeout.
	                 command.CommandTimeout = 30;
	                 // The resource name goes in as a parameter rather than as text inside the
	                 // batch.
	                 command.Parameters.Add(Db.CreateParam("LockResource", DistributedLockKey));
	
	                 // From here sp_releaseapplock is owed - keep every exit path inside the outer try.
	                 locked = true;
	
	                 // 0 = acquired on the first try, 1 = acquired after waiting.
	                 // Negative = timed out / deadlocked / cancelled / parameter error - skip the write.
	                 var acquired = Convert.ToInt32(command.ExecuteScalar()) >= 0;
	                 
	                 if (!acquired)
	                 {
		                 JallaFenLogger.Log(_cid,$"SaveQuantitiesToSync SKIPPED | could not acquire app lock '{DistributedLockKey}' within 5s | {rows.Count} row(s) not written | " + $"LastSyncQuantityJallaFen will not advance this pull");
		                 // Returning here still runs the finally block below.
		                 return;
	                 }
	             }
	             
	             // Rows without a primary key are dropped before saving. Rows coming from Get were
	             // already filtered the same way in its loop, so none of those are removed here.
	             var saveable = rows.Where( r => !string.IsNullOrEmpty(r.AcJallaFenItemBalanceLocationID)).ToList();
	             if (saveable.Count > 0)
	             {
		             // OrmLite's SaveAll inserts or updates by primary key, so each
		             // balance-location row ends up holding this pull's quantity.
		             Db.SaveAll(saveable);
	             }
		              
	             // Logs only when some rows lacked a key, giving written and skipped counts.
	             if (saveable.Count != rows.Count)
	             {
	                 JallaFenLogger.Log(_cid,
	                     $"SaveQuantitiesToSync | wrote {saveable.Count} of {rows.Count} row(s); " +
	                     $"{rows.Count - saveable.Count} had no AcJallaFenItemBalanceLocationID and were skipped");
	             }
	         }
	         catch (Exception ex)
	         {
	             // Logged, never rethrown.
	             JallaFenLogger.LogException(_cid, $"SaveQuantitiesToSync FAILED | {rows.Count} row(s) not written", ex);
	         }
	         finally
	         {
	             // A session-owned lock is not freed when a transaction ends, so it is released
	             // explicitly here on the same connection.
	             if (locked)
	             {
	                 // Release errors are caught separately so they cannot escape finally and
	                 // replace the outcome already logged.
	                 try
	                 {
	                     using (var command = (Db as IDbConnection).CreateCommand())
	                     {
	                         // LockOwner must be Session, matching the owner used when the lock
	                         // was taken.
	                         command.CommandText = "EXEC sp_releaseapplock @Resource = @LockResource, @LockOwner = 'Session';";
	                         command.CommandType = CommandType.Text;
	                         command.CommandTimeout = 30;
	                         command.Parameters.Add(Db.CreateParam("LockResource", DistributedLockKey));
	                         command.ExecuteNonQuery();
	                     }
	                 }
	                 catch (Exception releaseEx)
	                 {
	                     JallaFenLogger.LogException(_cid, $"SaveQuantitiesToSync | failed to release app lock '{DistributedLockKey}'", releaseEx);
	                 }
	             }
	         }
	     }

        /// <summary>
        /// Parses with DateTime.TryParse under the current culture and keeps only the time of day,
        /// e.g. "09:30" gives 09:30:00 and "9:30 PM" gives 21:30:00.
        /// </summary>
        internal static TimeSpan? GetTimeSpanFromString(string time)
        {
            if (DateTime.TryParse(time, out var dateTimeValue))
            {
                return dateTimeValue.TimeOfDay;
            }
            // Null, empty or unparsable input gives null, which the all-day logic treats as
            // missing business hours.
            return null;
        }
    }
}
