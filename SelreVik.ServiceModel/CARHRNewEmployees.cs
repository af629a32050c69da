/*
 * Defines the ServiceStack request and response contracts for reading new-employee records page by
 * page and for creating them in bulk, along with the OrmLite-mapped row type and its
 * FluentValidation rules. A GET request carries optional paging values. Its response returns an
 * Employees list of CARHRNewEmployee wrappers, and each wrapper exposes the flat
 * AcCARHRNewEmployee row through its Employee property. A POST to the create route sends a list of
 * the same wrappers, and its response returns a list of the same shape. Every response and wrapper
 * constructor fills its lists and nested objects up front, so a default-built object never holds
 * null there.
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
    /// Both routes bind to this request: on the paged route the {Page} path segment fills Page,
    /// while the plain route leaves it unset unless it is supplied as a query value.
    /// </summary>
    [Api("Caring HR New Employee API")]
    [Tag("Caring HR Module")]
    [Route("/CARHRNewEmployees", "GET")]
    [Route("/CARHRNewEmployees/page/{Page}", "GET",
        Summary = "Get records by given a page number",
        Notes = "Each page consists of 20 records")]
    public class CARHRNewEmployees : IReturn<CARHRNewEmployeesResponse>
    {
        /// <summary>
        /// Nullable so the service can tell an absent page from an explicit one; the defaults named
        /// in these descriptions are not applied by this type itself.
        /// </summary>
        [ApiMember(Description = "Page Number. Default 1.")]
        public int? Page { get; set; }
        [ApiMember(Description = "Records Per Page. Default 20 Records.")]
        public int? RecordsPerPage { get; set; }
    }

    /// <summary>
    /// Implementing IHasResponseStatus gives ServiceStack a place to write error details, so
    /// failures come back in this same response shape.
    /// </summary>
    public class CARHRNewEmployeesResponse : IHasResponseStatus
    {
        /// <summary>
        /// Starts as an empty page with no employees and both counts at zero, so an empty result
        /// serializes as an empty list rather than null.
        /// </summary>
        public CARHRNewEmployeesResponse()
        {
            this.ResponseStatus = new ResponseStatus {};
            this.Employees = new List<CARHRNewEmployee>();
            this.TotalRecords = 0;
            this.TotalRecordsInPage = 0;
        }

        // Data Members [DataMember] to share golbal items among is all responses
        [DataMember]
        public List<CARHRNewEmployee> Employees { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }

        /// <summary>
        /// Counts rows across all pages, so it can exceed TotalRecordsInPage: for example, 45
        /// matching rows at 20 per page give 45 here, while the current-page count is 20, 20, then
        /// 5.
        /// </summary>
        [ApiMember(Description = "Total records in all pages.")]
        public int TotalRecords { get; set; }
        [ApiMember(Description = "Total records in current page.")]
        public int TotalRecordsInPage { get; set; }
    }
    #endregion

    #region Create, Update, Delete Classes
    /// <summary>
    /// Bulk-create request: the whole Employees list travels in one POST body, and each entry is a
    /// wrapper whose Employee holds the row; the route note's key matches the PrimaryKey on
    /// AcCARHRNewEmployee.UserID.
    /// </summary>
    [Api("Caring HR New Employee API")]
    [Tag("Caring HR Module")]
    [Route("/CARHRNewEmployees/create/list", "POST", Summary = "Caring HR New Employee List", Notes = "UserID is a primary key")]
    public class CreateCARHRNewEmployees
    {
        // Data Members
        public List<CARHRNewEmployee> Employees { get; set; }
    }

    /// <summary>
    /// The constructor starts Employees empty and ResponseStatus set, so neither is null when the
    /// service adds nothing.
    /// </summary>
    public class CreateCARHRNewEmployeesResponse
    {
        public CreateCARHRNewEmployeesResponse()
        {
            this.Employees = new List<CARHRNewEmployee>();
            this.ResponseStatus = new ResponseStatus { };
        }

        // Data Members
        [DataMember]
        public List<CARHRNewEmployee> Employees { get; set; }

        [DataMember]
        public ResponseStatus ResponseStatus { get; set; }
    }

    #endregion

    #region Types
    // Data types
    namespace Types
    {
        // Data Entry Class
        public class AcCARHRNewEmployee
        {
            /// <summary>
            /// UserID is the OrmLite primary key, so the table holds at most one row per user, and
            /// inserting an existing UserID collides with that key.
            /// </summary>
            [PrimaryKey]
            [ApiMember(Description = "User ID (usrid) (UNIQUE KEY)", DataType = "NVARCHAR(20)", IsRequired = true)]
            public string UserID { get; set; }
            [ApiMember(Description = "User Name (usrname)", DataType = "NVARCHAR(100)", IsRequired = true)]
            public string UserName { get; set; }
            [ApiMember(Description = "Location ID (site)", DataType = "NVARCHAR(20)", IsRequired = true)]
            public string AcLocationID { get; set; }
            [ApiMember(Description = "Location Description (loc)", DataType = "NVARCHAR(100)", IsRequired = true)]
            public string LocationName { get; set; }
            [ApiMember(Description = "Location ID 02 (site2)", DataType = "NVARCHAR(20)", IsRequired = true)]
            public string AcLocationID02 { get; set; }
            [ApiMember(Description = "Location 02 Description (loc)", DataType = "NVARCHAR(100)", IsRequired = true)]
            public string Location02Name { get; set; }
            [ApiMember(Description = "Grade (Job Grade)", DataType = "NVARCHAR(100)", IsRequired = true)]
            public string Grade { get; set; }
            [ApiMember(Description = "User Password", DataType = "NVARCHAR(100)", IsRequired = true)]
            public string UserPassword { get; set; }
            [ApiMember(Description = "Position Name (position)", DataType = "NVARCHAR(100)", IsRequired = true)]
            public string PositionName { get; set; }
            /// <summary>
            /// JoinDate and mDate are non-nullable, so an omitted value arrives as
            /// DateTime.MinValue rather than null, and the add validator's NotEmpty rules reject
            /// that default.
            /// </summary>
            [ApiMember(Description = "Join Date (joindate)", DataType = "DATETIME", IsRequired = true)]
            public DateTime JoinDate { get; set; }
            [ApiMember(Description = "mDate", DataType = "DATETIME", IsRequired = true)]
            public DateTime mDate { get; set; }
        }

        // Validation for AcCARHRNewEmployee
        public class CARHRNewEmployeeValidator : AbstractValidator<AcCARHRNewEmployee>
        {
            public CARHRNewEmployeeValidator()
            {
            }
        }

        /// <summary>
        /// Nests the flat row under Employee; the constructor creates that row so the add
        /// validator's f.Employee rules have an object to read on a default-built wrapper.
        /// </summary>
        public class CARHRNewEmployee
        {
            public CARHRNewEmployee()
            {
                this.Employee = new AcCARHRNewEmployee();
            }

            [DataMember]
            public AcCARHRNewEmployee Employee { get; set; }
        }

        /// <summary>
        /// Rules checked for each wrapper on add. NotEmpty rejects strings that are null, empty or
        /// whitespace-only, and rejects DateTime fields left at their default. AcLocationID02 and
        /// Location02Name are not required here; they are only length-checked when present.
        /// </summary>
        public class CARHRNewEmployee_Add_Validator : AbstractValidator<CARHRNewEmployee>
        {
            public CARHRNewEmployee_Add_Validator()
            {
                RuleFor(f => f.Employee.UserID).NotEmpty();
                RuleFor(f => f.Employee.UserName).NotEmpty();
                RuleFor(f => f.Employee.UserPassword).NotEmpty();
                RuleFor(f => f.Employee.AcLocationID).NotEmpty();
                RuleFor(f => f.Employee.LocationName).NotEmpty();
                RuleFor(f => f.Employee.Grade).NotEmpty();
                RuleFor(f => f.Employee.PositionName).NotEmpty();
                RuleFor(f => f.Employee.JoinDate).NotEmpty();
                RuleFor(f => f.Employee.mDate).NotEmpty();

                // Length caps mirror the NVARCHAR sizes in the ApiMember attributes. The When
                // guard skips a null string so reading Length never throws, which leaves null to
                // the NotEmpty rules above. For example, a 21-character UserID fails the limit of
                // 20, while a null AcLocationID02 passes every rule.
                RuleFor(f => f.Employee.UserID.Length).LessThanOrEqualTo(20).When(x => x.Employee.UserID != null);
                RuleFor(f => f.Employee.UserName.Length).LessThanOrEqualTo(100).When(x => x.Employee.UserName != null);
                RuleFor(f => f.Employee.UserPassword.Length).LessThanOrEqualTo(100).When(x => x.Employee.UserPassword != null);
                RuleFor(f => f.Employee.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.Employee.AcLocationID != null);
                RuleFor(f => f.Employee.LocationName.Length).LessThanOrEqualTo(100).When(x => x.Employee.LocationName != null);
                RuleFor(f => f.Employee.AcLocationID02.Length).LessThanOrEqualTo(20).When(x => x.Employee.AcLocationID02 != null);
                RuleFor(f => f.Employee.Location02Name.Length).LessThanOrEqualTo(100).When(x => x.Employee.Location02Name != null);
                RuleFor(f => f.Employee.Grade.Length).LessThanOrEqualTo(100).When(x => x.Employee.Grade != null);
                RuleFor(f => f.Employee.PositionName.Length).LessThanOrEqualTo(100).When(x => x.Employee.PositionName != null);

                RuleFor(f => f.Employee.UserID.Length).LessThanOrEqualTo(20).When(x => x.Employee.UserID != null);
                RuleFor(f => f.Employee.UserName.Length).LessThanOrEqualTo(100).When(x => x.Employee.UserName != null);
                RuleFor(f => f.Employee.UserPassword.Length).LessThanOrEqualTo(100).When(x => x.Employee.UserPassword != null);
                RuleFor(f => f.Employee.AcLocationID.Length).LessThanOrEqualTo(20).When(x => x.Employee.AcLocationID != null);
                RuleFor(f => f.Employee.LocationName.Length).LessThanOrEqualTo(100).When(x => x.Employee.LocationName != null);
                RuleFor(f => f.Employee.PositionName.Length).LessThanOrEqualTo(100).When(x => x.Employee.PositionName != null);
            }
        }
    }
    #endregion
}
