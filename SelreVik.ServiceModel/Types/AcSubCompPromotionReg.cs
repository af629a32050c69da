/*
 * Registers a sub-company for promotions by tying a registration ID to a database name and to the
 * company's ID and name. Alias pins the OrmLite table name, so renaming the class does not change
 * the table it maps to. The active flag, audit fields and stamp are plain properties with no logic
 * behind them.
 */
using System;
using ServiceStack;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using ServiceStack.DataAnnotations;

namespace SelreVik.ServiceModel.Types
{
    [Alias("AcSubCompPromotionReg")]
    public class AcSubCompPromotionReg
    {
        [ApiMember(Description = "Sub Company Promotion Registration Number", DataType = "NVARCHAR(20)", IsRequired = true), PrimaryKey]
        [DataMember]
        public string AcSubCompPromotionRegID { get; set; }

        [ApiMember(Description = "Sub Company Promotion Registration Description", DataType = "NVARCHAR(100)", IsRequired = true)]
        [DataMember]
        public string AcSubCompPromotionRegDesc { get; set; }

        /// <summary>
        /// DatabaseName is stored as given; this class neither checks it nor opens anything with
        /// it.
        /// </summary>
        [ApiMember(Description = "Database Name", DataType = "NVARCHAR(200)", IsRequired = true)]
        [DataMember]
        public string DatabaseName { get; set; }

        [ApiMember(Description = "Company ID", DataType = "NVARCHAR(20)", IsRequired = true)]
        [DataMember]
        public string AcCompanyID { get; set; }

        [ApiMember(Description = "Company Name", DataType = "NVARCHAR(100)", IsRequired = true)]
        [DataMember]
        public string AcCompanyName { get; set; }

        [ApiMember(Description = "Is Active (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
        [DataMember]
        public string IsActive { get; set; }

        [ApiMember(Description = "Create By", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string CreateBy { get; set; }

        /// <summary>
        /// CreateDate and EditDate are marked not required but are non-nullable DateTime, so a
        /// record that omits them carries DateTime.MinValue rather than null.
        /// </summary>
        [ApiMember(Description = "Create Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime CreateDate { get; set; }

        [ApiMember(Description = "Edit By", DataType = "NVARCHAR(20)", IsRequired = false)]
        [DataMember]
        public string EditBy { get; set; }

        [ApiMember(Description = "Edit Date", DataType = "DATETIME", IsRequired = false)]
        [DataMember]
        public DateTime EditDate { get; set; }

        /// <summary>
        /// No constructor sets Stamp, so it starts at the int default of 0 and keeps whatever value
        /// a caller assigns.
        /// </summary>
        [ApiMember(Description = "Record Stamp. Always 0", DataType = "INT", IsRequired = true)]
        [DataMember]
        public int Stamp { get; set; }
    }
}
