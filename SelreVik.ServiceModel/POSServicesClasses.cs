/*
 * Plain data holders with no service attributes. One bundles an order header with its item,
 * modifier and campaign lists. The other ties a store to a location and company, together with
 * tax, delivery and POS API connection settings.
 */
using System;
using System.Collections.Generic;

namespace SelreVik.ServiceModel
{
    public class POSGrabSubmitOrderPOSReceiveRequest
    {
        public AcJallaFenOrderM Order { get; set; }
        /// <summary>
        /// None of the four lists is initialised, so any list a sender leaves out is null rather
        /// than empty.
        /// </summary>
        public List<JallaFenOrderItem> Items { get; set; }
        public List<JallaFenOrderItemModifier> Modifiers { get; set; }
        public List<JallaFenOrderCampaign> Campaigns { get; set; }
    }

    public class AcJallaFenStore2LocationAs
    {
        public string AcJallaFenStoreLocationAsID { get; set; }
        public string AcJallaFenStoreID { get; set; }
        public string AcLocationID { get; set; }
        public string AcCompanyID { get; set; }
        public string IsActive { get; set; }
        public string GrabStoreTypeID { get; set; }
        public string JallaFenStoreID { get; set; }
        public string JallaFenStoreName { get; set; }
        /// <summary>
        /// The tax percent and delivery fee are nullable, so an unset value can be told apart from
        /// zero.
        /// </summary>
        public decimal? JallaFenTaxPercent { get; set; }
        public string JallaFenOrderAcceptanceTypeID { get; set; }
        public string JallaFenOrderDeliveredBy { get; set; }
        public decimal? JallaFenOrderDeliveryFee { get; set; }
        public string POSApiUrl { get; set; }
        public string POSApiUserID { get; set; }
        public string POSApiUserPassword { get; set; }
        public string POSApiKey { get; set; }
        public DateTime? CreateDate { get; set; }
        public string CreateBy { get; set; }
        public DateTime? EditDate { get; set; }
        public string EditBy { get; set; }
        public int Stamp { get; set; }
    }
}
