using System;
using ServiceStack;
using SelreVik.ServiceModel.Types.MeterReading;

namespace SelreVik.ServiceInterface.Engines
{
    /// <summary>
    /// Reads the structured Remark 1 kept in AcStockCompany.StockExtraRemark1: a JSON object with the
    /// Remark1 field names, or the four parts in order separated by '|'.
    /// </summary>
    public static class Remark1Serializer
    {
        public static Remark1 Deserialize(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return new Remark1();
            var trimmed = text.Trim();
            if (trimmed.StartsWith("{"))
            {
                try { return trimmed.FromJson<Remark1>() ?? new Remark1(); }
                catch (Exception) { }
            }
            var parts = trimmed.Split('|');
            return new Remark1
            {
                machineAndRentalCharge = Part(parts, 0),
                prepaidMonths = Part(parts, 1),
                contractDetails = Part(parts, 2),
                stampingCharge = Part(parts, 3)
            };
        }

        private static string Part(string[] parts, int index)
        {
            return index < parts.Length ? parts[index].Trim() : null;
        }
    }
}
