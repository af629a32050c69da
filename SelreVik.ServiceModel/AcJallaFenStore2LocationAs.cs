/*
 * Links a JallaFen store to a location and a company, and keeps that store's order settings: tax
 * percent, acceptance type, delivery party and delivery fee. It also holds the POS API address and
 * sign-in values, and it carries no [Alias] attribute, unlike the order row classes.
 */
using System;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel
{
    public class AcJallaFenStore2LocationAs
    {
        public string AcJallaFenStoreLocationAsID { get; set; }
        public string AcJallaFenStoreID {get; set; }
        public string AcLocationID {get; set; }
        public string AcCompanyID {get; set; }
        /// <summary>
        /// Flag held as a string rather than a bool, so checks on it compare text.
        /// </summary>
        public string IsActive {get; set; }
        public string GrabStoreTypeID {get; set; }
        public string JallaFenStoreID {get; set; }
        public string JallaFenStoreName {get; set; }
        /// <summary>
        /// Nullable, so a store may have no tax percent or delivery fee set.
        /// </summary>
        public decimal? JallaFenTaxPercent {get; set; }
        public string JallaFenOrderAcceptanceTypeID {get; set; }
        public string JallaFenOrderDeliveredBy {get; set; }
        public decimal? JallaFenOrderDeliveryFee {get; set; }
        public string POSApiUrl {get; set; }
        public string POSApiUserID {get; set; }
        public string POSApiUserPassword {get; set; }
        public string POSApiKey {get; set; }
        public DateTime? CreateDate {get; set; }
        public string CreateBy {get; set; }
        public DateTime? EditDate {get; set; }
        public string EditBy {get; set; }
        /// <summary>
        /// Unlike AcJallaFenOrderM, Stamp here is not nullable and defaults to 0.
        /// </summary>
        public int Stamp { get; set; }
    }
}
