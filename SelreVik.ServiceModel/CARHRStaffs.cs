/*
 * Defines the request and response contracts for reading staff records page by page and for
 * creating them in bulk, with AcCARHRStaff as the OrmLite-mapped row and CARHRStaff as the wrapper
 * carried in lists. The GET request takes optional paging values, and its response returns Staffs
 * together with total and per-page counts. The POST request sends a list of wrappers, and its
 * response returns the same shape. The row type also exposes three read-only formatted date
 * strings; OrmLite skips them, and each is computed from its stored date every time it is read.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region Query(Get) Classes
    /// <summary>
    /// Page comes from the {Page} segment on the paged route; both paging values are nullable, so
    /// an omitted one stays null and is left to the service to default.
    /// </summary>
    [Api("Caring HR Staff API")]
    [Tag("Caring HR Module")]
    [Route("/CARHRStaffs", "GET")]
    [Route("/CARHRStaffs/page/{Page}", "GET",
        Summary = "Get records by given a page number",
        Notes = "Each page consists of 20 records")]
    public class CARHRStaffs : IReturn<CARHRStaffsResponse>
    {
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }
        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }
    }

    public class CARHRStaffsResponse : IHasResponseStatus
    {
        /// <summary>
        /// A fresh response carries an empty Staffs list, zeroed counts and a status object, so an
        /// empty result still serializes all of them.
        /// </summary>
        public CARHRStaffsResponse()
        {
            this.ResponseStatus = new ResponseStatus {};
            this.Staffs = new List<CARHRStaff>();
            this.TotalRecords = 0;
            this.TotalRecordsInPage = 0;
        }

        // Data Members [DataMember] to share golbal items among is all responses
        [DataMember]
        public List<CARHRStaff> Staffs { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }

        /// <summary>
        /// Counts rows across all pages, whereas TotalRecordsInPage counts only the rows returned
        /// in Staffs.
        /// </summary>
        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }
        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }
    #endregion

    #region Create, Update, Delete Classes
    /// <summary>
    /// The route note names UserID, Grade, JoinDate and mDate as the identifying fields, but the
    /// OrmLite key is the auto-increment AcCARHRStaffID, so the same UserID can appear on several
    /// rows.
    /// </summary>
    [Api("Caring HR Staff API")]
    [Tag("Caring HR Module")]
    [Route("/CARHRStaffs/create/list", "POST", Summary = "Caring HR Staff  List", Notes = "UserID;Grade;JoinDate;mDate is a primary key")]
    public class CreateCARHRStaffs
    {
        // Data Members
        public List<CARHRStaff> Staffs { get; set; }
    }

    public class CreateCARHRStaffsResponse
    {
        public CreateCARHRStaffsResponse()
        {
            this.Staffs = new List<CARHRStaff>();
            this.ResponseStatus = new ResponseStatus {};
        }

        // Data Members
        [DataMember]
        public List<CARHRStaff> Staffs { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }
    #endregion

    #region Types
    // Data types
    namespace Types
    {
        // Data Entry Class
        public class AcCARHRStaff
        {
            /// <summary>
            /// Assigned by the database on insert, hence not required from the client; it can be
            /// left at 0.
            /// </summary>
            [ApiMember(Description = "Record ID (Auto Increment)", DataType = "BIGINT", IsRequired = false)]
            [AutoIncrement]
            [PrimaryKey]
            public long AcCARHRStaffID { get; set; }
            [ApiMember(Description = "User ID (Emp No)", DataType = "NVARCHAR(20)", IsRequired = true)]
            public string UserID { get; set; }
            [ApiMember(Description = "User Name (Employee Name)", DataType = "NVARCHAR(100)", IsRequired = true)]
            public string UserName { get; set; }
            [ApiMember(Description = "Grade (Job Grade)", DataType = "NVARCHAR(100)", IsRequired = true)]
            public string Grade { get; set; }
            [ApiMember(Description = "Grade Title (Job Title)", DataType = "NVARCHAR(100)", IsRequired = true)]
            public string GradeTitle { get; set; }
            [ApiMember(Description = "Join Date (Date Joined)", DataType = "DATETIME", IsRequired = true)]
            public DateTime JoinDate { get; set; }
            [ApiMember(Description = "Contact No", DataType = "NVARCHAR(100)", IsRequired = true)]
            public string ContactNo { get; set; }
            [ApiMember(Description = "DOB (Date of Birth)", DataType = "DATETIME", IsRequired = true)]
            public DateTime DOB { get; set; }
            [ApiMember(Description = "Race", DataType = "NVARCHAR(100)", IsRequired = true)]
            public string Race { get; set; }
            [ApiMember(Description = "Gender", DataType = "NVARCHAR(100)", IsRequired = true)]
            public string Gender { get; set; }
            [ApiMember(Description = "Modified DateTime", DataType = "DATETIME", IsRequired = true)]
            public DateTime mDate { get; set; }
            /// <summary>
            /// One-character flag, sized NVARCHAR(1), that is read alongside ResignDate below.
            /// </summary>
            [ApiMember(Description = "Is Resign (Y/N)", DataType = "NVARCHAR(1)", IsRequired = true)]
            public string IsResign { get; set; }
            /// <summary>
            /// Non-nullable even though it is optional, so a record with no resign date holds
            /// DateTime.MinValue, and ResignDateFormatted then reads 0001-01-01 00:00:00.
            /// </summary>
            [ApiMember(Description = "Resign Date", DataType = "DATETIME", IsRequired = false)]
            public DateTime ResignDate { get; set; }

            /// <summary>
            /// [Ignore] keeps OrmLite from mapping this computed string to a column. The custom
            /// format gives a 24-hour timestamp such as 1990-07-04 15:30:00; the colons come from
            /// the current culture's time separator, because ':' is a placeholder in .NET custom
            /// formats.
            /// </summary>
            [Ignore]
            [ApiMember(Description = "DOB (Date of Birth) Formatted string", IsRequired = false)]
            public string DOBFormatted
            {
                get
                {
                    return DOB.ToString("yyyy-MM-dd HH:mm:ss");
                }
            }

            /// <summary>
            /// Uses the same format as DOBFormatted and is derived from JoinDate on every read, so
            /// it always tracks the stored value.
            /// </summary>
            [Ignore]
            [ApiMember(Description = "Join Date (Date Joined) Formatted string", IsRequired = false)]
            public string JoinDateFormatted
            {
                get
                {
                    return JoinDate.ToString("yyyy-MM-dd HH:mm:ss");
                }
            }

            /// <summary>
            /// Formats ResignDate on every read, so it yields a string even when no resign date was
            /// set; see ResignDate for that default value.
            /// </summary>
            [Ignore]
            [ApiMember(Description = "Resign Date (Date Resigned) Formatted string", IsRequired = false)]
            public string ResignDateFormatted
            {
                get
                {
                    return ResignDate.ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
        }

        public class CARHRStaff
        {
            /// <summary>
            /// Creates the inner row so Staff is never null on a default-built wrapper.
            /// </summary>
            public CARHRStaff()
            {
                this.Staff = new AcCARHRStaff();
            }

            [DataMember]
            public AcCARHRStaff Staff { get; set; }
        }
    }
    #endregion
}
