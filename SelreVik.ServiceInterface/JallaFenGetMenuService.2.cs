/*
 * Builds a merchant's menu response from three stored procedures and one location query. The
 * request is validated first. A missing merchant ID returns early with only a response status, and
 * so does an empty selling-time result. Selling-time rows are grouped into per-schedule entries
 * with per-day periods, and all-day schedules take their location's business hours instead.
 * Category rows are grouped into categories, and each item gets the modifier groups keyed by its
 * category-item assignment ID. A modifier group's maximum selection is capped at its row count, so
 * a maximum of 5 over 3 modifiers gives 3.
 */
using ServiceStack;
using ServiceStack.OrmLite;
using ServiceStack.FluentValidation;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System;

namespace SelreVik.ServiceInterface;
/// <summary>
/// Keeps no state of its own and reads everything through the Db connection inherited from Service.
/// </summary>
public class JallaFenGetMenuService : Service
{
    /// <summary>
    /// Failures return a bare GrabGetMenuResponse, while success wraps it in an HttpResult with a
    /// JSON content type, so callers receive two different return shapes.
    /// </summary>
    [RequiredPermission("JallaFenGetMenu.GET")]
    public object Get(JallaFenGetMenu request)
    {
        // A fresh validator is built on every call, so the rule lives only for this request.
        var validator = new InlineValidator<JallaFenGetMenu>();
        // The custom rule is attached to the whole request object, and it adds a single failure
        // carrying the "RecordNotExists" error code rather than using a per-property rule.
        validator.RuleFor(r => r).Custom((r, context) =>
        {
            if (string.IsNullOrEmpty(request.merchantID))
            {
                var errorMessage = "merchantID cannot be null or empty";
                // Builds the path through the parent context's property chain, so the failure is
                // reported against the merchantID property.
                var propertyPath = context.ParentContext.PropertyChain.BuildPropertyName(nameof(request.merchantID));
                context.AddFailure(new ServiceStack.FluentValidation.Results.ValidationFailure(propertyPath, errorMessage,
                    request.merchantID, "RecordNotExists"));
            }
        });

        // IsValid is false exactly when the custom rule added a failure.
        ServiceStack.FluentValidation.Results.ValidationResult validationResult = validator.Validate(request);
        if (!validationResult.IsValid)
        {
            // Each failure is copied into a ResponseError with its field name and message, and the
            // "400" status travels as a string in the body of a normally returned object.
            var responseStatus = new ResponseStatus
            {
                ErrorCode = "400",
                Message = "Validation failed",
                Errors = validationResult.Errors.Select(e => new ResponseError
                {
                    ErrorCode = "ValidationError",
                    FieldName = e.PropertyName,
                    Message = e.ErrorMessage
                }).ToList()
            };
            return new GrabGetMenuResponse { responseStatus = responseStatus };
        }

        // Step 2: Fetch Selling Time from the stored procedure
        var sellingTimeResults = Db.SqlList<SellingTimeResult>("EXEC dbo.pfGetJallaFenMenuSellingTime @MerchantID", new { MerchantID = request.merchantID });

        // If no data is found, return an error response
        if (sellingTimeResults == null || !sellingTimeResults.Any())
        {
            // A null or empty selling-time list ends the request here, so categories and modifiers
            // are never queried for that merchant.
            var responseStatus = new ResponseStatus
            {
                ErrorCode = "404",
                Message = "No menu data found for the provided merchantID"
            };
            return new GrabGetMenuResponse { responseStatus = responseStatus };
        }

        // Step 3: Gather the Location IDs to fetch Business Hours
        var locationIds = sellingTimeResults.Select(st => st.AcLocationID).Distinct().ToList();

        // Fetch business hours from the AcLocation table
        var businessHoursLocations = Db.SqlList<AcLocation>("SELECT * FROM AcLocation WHERE AcLocationID IN (@LocationIDs)",
            new { LocationIDs = locationIds });

        // Step 4: Build the business hours data into a dictionary for easy lookup
        var businessHoursByLocation = businessHoursLocations.ToDictionary(
            loc => loc.AcLocationId,
            loc => new Dictionary<string, TimeRange>()
            {
                { "mon", new TimeRange{ Start = ParseTime(loc.BusinessHourMonFrom), End = ParseTime(loc.BusinessHourMonTo) } },
                { "tue", new TimeRange{ Start = ParseTime(loc.BusinessHourTueFrom), End = ParseTime(loc.BusinessHourTueTo) } },
                { "wed", new TimeRange{ Start = ParseTime(loc.BusinessHourWedFrom), End = ParseTime(loc.BusinessHourWedTo) } },
                { "thu", new TimeRange{ Start = ParseTime(loc.BusinessHourThuFrom), End = ParseTime(loc.BusinessHourThuTo) } },
                { "fri", new TimeRange{ Start = ParseTime(loc.BusinessHourFriFrom), End = ParseTime(loc.BusinessHourFriTo) } },
                { "sat", new TimeRange{ Start = ParseTime(loc.BusinessHourSatFrom), End = ParseTime(loc.BusinessHourSatTo) } },
                { "sun", new TimeRange{ Start = ParseTime(loc.BusinessHourSunFrom), End = ParseTime(loc.BusinessHourSunTo) } },
            }
        );

        // Step 5: Process the Selling Time data
        var daysOfWeek = new[] { "mon", "tue", "wed", "thu", "fri", "sat", "sun" };

        // Rows are grouped by schedule ID, and each group becomes one selling time. Its name,
        // overall start and end, open-period type and all-day flag come from the group's first
        // row. The business-hours lookup used below was built with ToDictionary, which throws on a
        // repeated AcLocationId. Each day's TimeRange holds null wherever ParseTime could not read
        // the stored text.
        var sellingTimes = sellingTimeResults
            .GroupBy(st => st.AcJallaFenSellingTimePlanSchMID)
            .Select(group =>
            {
                // Create serviceHours dictionary
                var serviceHours = new Dictionary<string, ServiceHours>();

                // Days are visited in a fixed Monday-to-Sunday order and matched
                // case-insensitively against ScheduleDayCode, so "MON" and "mon" both fill the
                // "mon" slot.
                foreach (var day in daysOfWeek)
                {
                    // Each matching row adds one period in 24-hour form, so a StartTime of 14:05
                    // becomes "14:05".
                    var periods = group
                        .Where(g => g.ScheduleDayCode.Equals(day, StringComparison.OrdinalIgnoreCase))
                        .Select(g => new Period
                        {
                            startTime = g.StartTime.ToString("HH:mm"),
                            endTime = g.EndTime.ToString("HH:mm")
                        })
                        .ToList();

                    // Step 6: Check if AcJallaFenSellingTimePlanSchM.IsAllDayEvent = 'Y'
                    if (group.First().IsAllDayEvent == "Y")
                    {
                        // If all day, clear the periods and use the business hours from AcLocation
                        periods.Clear();

                        // Lookup business hours based on the location ID
                        var location = group.First().AcLocationID;
                        // The location also comes from the first row. The branch needs the
                        // location to exist, the day to exist and both times to have parsed,
                        // otherwise the fallback runs. For example, Mon From "09:00" and To
                        // "22:00" gives one period 09:00–22:00, while an unparsable To gives
                        // 00:00–23:59.
                        if (businessHoursByLocation.TryGetValue(location, out var businessHours)
                            && businessHours.TryGetValue(day, out var businessHour)
                            && businessHour.Start != null
                            && businessHour.End != null)
                        {
                            periods.Clear();
                            // TimeSpan custom formats need the colon escaped, so 09:30:00 becomes
                            // "09:30".
                            periods.Add(new Period
                            {
                                startTime = businessHour.Start.Value.ToString(@"hh\:mm"),
                                endTime = businessHour.End.Value.ToString(@"hh\:mm")
                            });
                        }
                        else
                        {
                            // Fallback to default operating hours if no business hours found
                            periods.Clear();
                            // Covers the whole day when the location row, the day key or either
                            // parsed time is missing.
                            periods.Add(new Period
                            {
                                startTime = "00:00",
                                endTime = "23:59"
                            });
                        }
                    }

                    // Add the result to serviceHours if there are periods
                    if (periods.Any())
                    {
                        // Only days with at least one period appear. An all-day schedule therefore
                        // fills all seven days, while other schedules list only the days present
                        // in their rows.
                        serviceHours[day] = new ServiceHours
                        {
                            openPeriodType = group.First().OpenPeriodType,
                            periods = periods
                        };
                    }
                }

                // The overall start and end are the first row's StartTime and EndTime, formatted
                // with both date and 24-hour time.
                return new JallaFenSellingTimeResponse
                {
                    id = group.Key,
                    name = group.First().AcJallaFenSellingTimePlanSchMDesc,
                    startTime = group.First().StartTime.ToString("yyyy-MM-dd HH:mm:ss"),
                    endTime = group.First().EndTime.ToString("yyyy-MM-dd HH:mm:ss"),
                    serviceHours = serviceHours
                };
            }).ToList();


        // Step 7: Fetch Categories and Items

        var categoriesAndItemsResults = Db.SqlList<CategoryItemResult>("EXEC dbo.pfGetJallaFenMenuCategoriesAndItems @MerchantID",
            new { MerchantID = request.merchantID });

        // Step 7.1: Fetch Modifier Groups and Modifier Items
        var modifierGroupResults = Db.SqlList<ModifierGroupResult>(
            "EXEC dbo.pfGetJallaFenMenuModifiers @MerchantID",
            new { MerchantID = request.merchantID }
        );

        // Step 7.2: Group modifier groups by item
        var modifierGroupsByItem = modifierGroupResults
            .GroupBy(mg => new { mg.AcJallaFenSellingTimePlanCategoryItemAsID, mg.AcJallaFenModifierGroupID })
            .GroupBy(g => g.Key.AcJallaFenSellingTimePlanCategoryItemAsID)
            .ToDictionary(
                g => g.Key,
                g => g.Select(mgGroup => new ModifierGroup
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
                        price = (int)(m.ModifierItemPrice * 100),  // Convert to cents
                        barcode = m.AcStockBarcode,
                    }).ToList()
                }).ToList()
            );

        // Step 8: Build Category and Item response
        var categories = categoriesAndItemsResults
            .GroupBy(c => new { c.AcJallaFenSellingTimePlanCategoryAsID, c.AcJallaFenSellingTimePlanSchMID })
            .Select(group => new Category
            {
                id = group.Key.AcJallaFenSellingTimePlanCategoryAsID,
                name = group.First().AcJallaFenCategoryName,
                availableStatus = "AVAILABLE",
                sellingTimeID = group.First().AcJallaFenSellingTimePlanSchMID,
                items = group.Select(i => new Item
                {
                    id = i.AcJallaFenItemID,
                    name = i.MenuItemName,
                    description = i.MenuItemDescription,
                    price = (int)(i.JallaFenItemPrice * 100),  // Convert to cents
                    photos = new List<string> { i.MenuItemImageUrl },
                    sellingTimeID = i.AcJallaFenSellingTimePlanSchMID,
                    availableStatus = "AVAILABLE",
                    taxable = false,
                    barcode = i.StockBarcode,
                    maxStock = i.StockVolume,
                    modifierGroups = modifierGroupsByItem.ContainsKey(i.AcJallaFenSellingTimePlanCategoryItemAsID)
                        ? modifierGroupsByItem[i.AcJallaFenSellingTimePlanCategoryItemAsID]
                        : new List<ModifierGroup>()
                }).ToList()
            }).ToList();

        // The currency is the same for every merchant, and exponent 2 matches the ×100 conversion
        // applied to item and modifier prices above. The int cast truncates, so 12.50 becomes 1250
        // and 3.999 becomes 399.
        var currency = new Currency
        {
            code = "MYR",
            symbol = "RM",
            exponent = 2
        };

        // Step 9: Return the complete response in JSON format
        return new HttpResult(new GrabGetMenuResponse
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
        }, "application/json");
    }
    /// <summary>
    /// Parses the text as a date/time under the current culture and keeps only the time of day. For
    /// example, "18:30" gives 18:30:00, while null, empty or unparsable text gives null.
    /// </summary>
    internal static TimeSpan? ParseTime(string time)
    {
        return DateTime.TryParse(time, out var parsedTime) ? parsedTime.TimeOfDay : (TimeSpan?)null;
    }
}
