namespace SelreVik.ServiceModel.Types.UserDB
{
    /// <summary>
    /// One Web API permission of one user (table AcWebApiUserSecurityAs): IsAllow 'Y' grants the
    /// permission named by AcWebApiObjectSecurityID.
    /// </summary>
    public class AcWebApiUserSecurityAs
    {
        public string AcWebApiUserID { get; set; }
        public string AcWebApiObjectSecurityID { get; set; }
        public string IsAllow { get; set; }
    }
}
