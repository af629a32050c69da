/*
 * Defines the request and response contracts for reading staff-movement records page by page and
 * for creating them in bulk, with the OrmLite-mapped row AcCARHRStaffMovement wrapped in
 * CARHRStaffMovement for transport. The GET request takes optional paging values, and its response
 * returns a StaffMovements list together with total and per-page counts. The POST request sends a
 * list of wrappers, and its response returns a list of the same shape. Constructors fill lists,
 * status and nested rows ahead of time, so none of them is null on a fresh object.
 */
using ServiceStack;
using ServiceStack.DataAnnotations;
using ServiceStack.FluentValidation;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceModel
{
    #region Query(Get) Classes
    /// <summary>
    /// The paged route fills Page from its {Page} segment; RecordsPerPage stays null unless the
    /// caller sends it.
    /// </summary>
    [Api("Caring HR Staff Movements API")]
    [Tag("Caring HR Module")]
    [Route("/CARHRStaffMovements", "GET")]
    [Route("/CARHRStaffMovements/page/{Page}", "GET",
        Summary = "Get records by given a page number",
        Notes = "Each page consists of 20 records")]
    public class CARHRStaffMovements : IReturn<CARHRStaffMovementsResponse>
    {
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }
        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }
    }

    public class CARHRStaffMovementsResponse : IHasResponseStatus
    {
        /// <summary>
        /// Starts empty with both counts at zero, so an empty result still serializes a list and a
        /// status object.
        /// </summary>
        public CARHRStaffMovementsResponse()
        {
            this.ResponseStatus = new ResponseStatus { };
            this.StaffMovements = new List<CARHRStaffMovement>();
            this.TotalRecords = 0;
            this.TotalRecordsInPage = 0;
        }

        // Data Members [DataMember] to share golbal items among is all responses
        [DataMember]
        public List<CARHRStaffMovement> StaffMovements { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }

        /// <summary>
        /// Counts rows across all pages, whereas TotalRecordsInPage counts only the rows returned
        /// in StaffMovements.
        /// </summary>
        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }
        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }
    #endregion

    #region Create, Update, Delete Classes
    /// <summary>
    /// The route note lists the fields that together identify a movement, but the OrmLite key is
    /// the auto-increment AcCARHRStaffMovementID, so one user can have many movement rows.
    /// </summary>
    [Api("Caring HR New Employee API")]
    [Tag("Caring HR Module")]
    [Route("/CARHRStaffMovements/create/list", "POST", Summary = "Caring HR Staff Movement List", Notes = "UserID;AcLocationID;EffectiveDate;Status;mDate is a primary key")]
    public class CreateCARHRStaffMovements
    {
        // Data Members
        public List<CARHRStaffMovement> StaffMovements { get; set; }
    }

    public class CreateCARHRStaffMovementsResponse
    {
        public CreateCARHRStaffMovementsResponse()
        {
            this.StaffMovements = new List<CARHRStaffMovement>();
            this.ResponseStatus = new ResponseStatus { };
        }

        // Data Members
        [DataMember]
        public List<CARHRStaffMovement> StaffMovements { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    #endregion

    #region Types
    // Data types
    namespace Types
    {
        // Data Entry Class
        public class AcCARHRStaffMovement
        {
            /// <summary>
            /// Assigned by the database on insert, which is why it is not required; a client can
            /// leave it at 0.
            /// </summary>
            [PrimaryKey]
            [AutoIncrement]
            [ApiMember(Description = "Record ID (Auto Increment)", DataType = "BIGINT", IsRequired = false)]
            public long AcCARHRStaffMovementID { get; set; }
            [ApiMember(Description = "User ID (username)", DataType = "NVARCHAR(20)", IsRequired = true)]
            public string UserID { get; set; }
            [ApiMember(Description = "User Name (name)", DataType = "NVARCHAR(100)", IsRequired = true)]
            public string UserName { get; set; }
            [ApiMember(Description = "Location ID (site)", DataType = "NVARCHAR(20)", IsRequired = true)]
            public string AcLocationID { get; set; }
            [ApiMember(Description = "Location Description (loc)", DataType = "NVARCHAR(100)", IsRequired = true)]
            public string LocationName { get; set; }
            [ApiMember(Description = "Effective Date (effdate)", DataType = "DATETIME", IsRequired = true)]
            public DateTime EffectiveDate { get; set; }
            /// <summary>
            /// Single-character status code, sized to match NVARCHAR(1).
            /// </summary>
            [ApiMember(Description = "Status (STATUS)", DataType = "NVARCHAR(1)", IsRequired = true)]
            public string Status { get; set; }
            /// <summary>
            /// Non-nullable like EffectiveDate, so an omitted value arrives as DateTime.MinValue
            /// rather than null.
            /// </summary>
            [ApiMember(Description = "Modified DateTime", DataType = "DATETIME", IsRequired = true)]
            public DateTime mDate { get; set; }
        }

        // Validation for AcCARHRStaffMovement
        public class CARHRStaffMovementValidator : AbstractValidator<AcCARHRStaffMovement>
        {
            public CARHRStaffMovementValidator()
            {
                
            }
        }

        // A Wrapper Class for AcCARHRStaffMovement
        public class CARHRStaffMovement
        {                       
            /// <summary>
            /// Creates the inner row so StaffMovement is never null on a default-built wrapper.
            /// </summary>
            public CARHRStaffMovement()
            {
                this.StaffMovement = new AcCARHRStaffMovement();
            }

            [DataMember]
            public AcCARHRStaffMovement StaffMovement { get; set; }
        }
    }
    #endregion
}
