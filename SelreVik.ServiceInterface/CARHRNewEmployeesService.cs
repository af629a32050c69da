/*
 * Serves new-employee records to authenticated callers. GET loads the whole AcCARHRNewEmployee
 * table ordered by ID, then returns one page of it with the total count. POST checks each
 * submitted employee and saves it through an add-or-update stored procedure, all inside one
 * transaction. After the commit it runs a separate posting procedure. Database errors at either
 * stage are rethrown as FluentValidation failures keyed RecordSaving or RecordPosting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStack;
using System.Data;
using ServiceStack.OrmLite;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;
using System.Text;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;

namespace SelreVik.ServiceInterface
{
    /// <summary>
    /// Every action needs an authenticated session, and each one also needs its own permission.
    /// </summary>
    [Authenticate]
    public class CARHRNewEmployeesService : Service
    {
        /// <summary>
        /// Default page size. Get overwrites it with RecordsPerPage whenever the request supplies
        /// one.
        /// </summary>
        private int PageCount = 20;
        [RequiredPermission("CARHREmployee.GET")]
        public CARHRNewEmployeesResponse Get(CARHRNewEmployees request)
        {
            PageCount = request.RecordsPerPage.GetValueOrDefault(PageCount);
            int TotalRecords = 0;
            int TotalRecordsInPage = 0;

            // The long timeout is set before the query because the full table is read in one
            // statement.
            Db.SetCommandTimeout(600);
            List<AcCARHRNewEmployee> enEmployees = new List<AcCARHRNewEmployee>();
            List<AcCARHRNewEmployee> enResults = new List<AcCARHRNewEmployee>();
            StringBuilder strSQL = new StringBuilder();
            strSQL.AppendLine("SELECT a.* ");
            strSQL.AppendLine(" FROM AcCARHRNewEmployee a");
            strSQL.AppendLine(" ORDER BY a.AcCARHRNewEmployeeID");

            // Every row is fetched and paging happens in memory, so TotalRecords is the size of
            // the whole table and not of the page.
            enResults = Db.SqlList<AcCARHRNewEmployee>(strSQL.ToString());
            if (enResults.Count > 0)
            {
                // Page defaults to 1. For example, Page 3 with 20 per page skips 40 rows and
                // returns rows 41 to 60. A page past the end yields an empty list while
                // TotalRecords still holds the full count.
                enEmployees.AddRange(enResults.Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount).ToList());
                TotalRecords = enResults.Count;
                TotalRecordsInPage = enEmployees.Count;
            }

            if (enEmployees == null)
                return new CARHRNewEmployeesResponse();

            // Each entity is wrapped in the request/response DTO shape that callers exchange.
            var results = enEmployees.ConvertAll(o => new CARHRNewEmployee { Employee = o });

            return new CARHRNewEmployeesResponse { Employees = results, TotalRecords = TotalRecords, TotalRecordsInPage = TotalRecordsInPage };
        }
        [RequiredPermission("CARHREmployee.ADD")]
        public object Post(CreateCARHRNewEmployees request)
        {
            // Each item is checked and saved in request order. The first invalid item or database
            // error throws and ends the whole call.
            List<CARHRNewEmployee> PostEmployee = request.Employees;
            var RecordsToSave = new List<AcCARHRNewEmployee>();
            var enEmployees = new List<CARHRNewEmployee>();
            ValidationResult validationResult;
            // The add procedure for every item runs on this one transaction. A throw before the
            // commit leaves the transaction uncommitted, so no item in the batch is kept.
            using (var trans = Db.OpenTransaction())
            {
            foreach (CARHRNewEmployee enEmployee in PostEmployee)
            {
                CARHRNewEmployee_Add_Validator valRecordPre = new CARHRNewEmployee_Add_Validator();
                validationResult = new ValidationResult();
                validationResult = valRecordPre.Validate(enEmployee);

                // Pre-save rules are checked before any database work for this item, so an invalid
                // item throws without calling the procedure.
                if (!validationResult.IsValid)
                    throw validationResult.ToException();

                enEmployees.Add(enEmployee);

                AcCARHRNewEmployee enRecord = new AcCARHRNewEmployee();
                // The entity from the request is reused as is. RecordsToSave only collects
                // references to it.
                enRecord = enEmployee.Employee;
                RecordsToSave.Add(enRecord);

                CARHRNewEmployeeValidator valRecord = new CARHRNewEmployeeValidator();

                //Make sure that new commandtimeout use
                Db.SetCommandTimeout(600);

                //Add New Employees
                try
                {
                    IDbCommand cmdToPost = Db.CreateCommand();
                    cmdToPost.Transaction = trans.ToDbTransaction();
                    // The procedure receives positional arguments, so the placeholder order here
                    // must match its parameter order. Each @name must also match a CreateParam
                    // name below.
                    cmdToPost.CommandText = "EXEC dbo.pfAcCARHRNewEmployeeAddNewUpdateExists @UserID, @UserName, @AcLocationID, @LocationName, @PositionName, @JoinDate, @AcLocationID02, @Location02Name, @Grade, @UserPassword, @mDate";
                    cmdToPost.CommandType = CommandType.Text;

                    //Add value in posting procedure
                    IDbDataParameter param01 = Db.CreateParam("UserID", enEmployee.Employee.UserID, typeof(string));
                    IDbDataParameter param02 = Db.CreateParam("UserName", enEmployee.Employee.UserName, typeof(string));
                    IDbDataParameter param03 = Db.CreateParam("AcLocationID", enEmployee.Employee.AcLocationID, typeof(string));
                    IDbDataParameter param04 = Db.CreateParam("LocationName", enEmployee.Employee.LocationName, typeof(string));
                    IDbDataParameter param05 = Db.CreateParam("PositionName", enEmployee.Employee.PositionName, typeof(string));
                    IDbDataParameter param06 = Db.CreateParam("JoinDate", enEmployee.Employee.JoinDate, typeof(DateTime));
                    IDbDataParameter param07 = Db.CreateParam("AcLocationID02", enEmployee.Employee.AcLocationID02, typeof(string));
                    IDbDataParameter param08 = Db.CreateParam("Location02Name", enEmployee.Employee.Location02Name, typeof(string));
                    IDbDataParameter param09 = Db.CreateParam("Grade", enEmployee.Employee.Grade, typeof(string));
                    IDbDataParameter param10 = Db.CreateParam("UserPassword", enEmployee.Employee.UserPassword, typeof(string));
                    IDbDataParameter param11 = Db.CreateParam("mDate", enEmployee.Employee.mDate, typeof(DateTime));

                    cmdToPost.Parameters.Add(param01);
                    cmdToPost.Parameters.Add(param02);
                    cmdToPost.Parameters.Add(param03);
                    cmdToPost.Parameters.Add(param04);
                    cmdToPost.Parameters.Add(param05);
                    cmdToPost.Parameters.Add(param06);
                    cmdToPost.Parameters.Add(param07);
                    cmdToPost.Parameters.Add(param08);
                    cmdToPost.Parameters.Add(param09);
                    cmdToPost.Parameters.Add(param10);
                    cmdToPost.Parameters.Add(param11);
                    
                    
                    cmdToPost.ExecNonQuery();

                }
                catch (Exception ex)
                {
                    // A custom rule is attached that always adds a failure carrying the user ID,
                    // the user name and the database message. Validating then turns the exception
                    // into a validation error under the RecordSaving property.
                    valRecord.RuleFor(r => r).Custom((r, context) =>
                    {
                        var parentPath = context.ParentContext.PropertyChain.BuildPropertyName("RecordSaving");
                        var errorMsg = string.Format("Record failed to save. User ID: {0}; User Name: {1} {2}{2}{3}", enEmployee.Employee.UserID, enEmployee.Employee.UserName, Environment.NewLine, ex.Message);
                        var failure = new ValidationFailure(parentPath, errorMsg, enEmployee.Employee.UserID, "RecordSaving");
                        context.AddFailure(failure);
                    });

                    // The rule added above always fails, so this always throws and skips the
                    // commit.
                    validationResult = valRecord.Validate(enEmployee.Employee);
                    if (!validationResult.IsValid)
                        throw validationResult.ToException();
                }
            }//End: foreach header
            // The commit is reached only when every item was checked and saved without error.
            trans.Commit();
            }
            
            //run posting procedure data
            validationResult = new ValidationResult();
            var valRecordPost = new CARHRNewEmployeeValidator();

            //Test!!
            var tmp = new CARHRNewEmployee();
            tmp.Employee.UserID = "X";
            tmp.Employee.UserName = "X";
            tmp.Employee.AcLocationID = "X";
            tmp.Employee.LocationName = "X";
            tmp.Employee.PositionName = "X";
            tmp.Employee.JoinDate = DateTime.Today;
            tmp.Employee.AcLocationID02 = "X";
            tmp.Employee.Location02Name = "X";
            tmp.Employee.Grade = "X";
            tmp.Employee.mDate = DateTime.Today;
            tmp.Employee.UserPassword = "X";

            // The step name is set before the procedure runs, so an error message can say which
            // step failed.
            string strPostingSteps = "";
            try
            {
                strPostingSteps = "Posting New Employees";
                IDbCommand cmdToPost = Db.CreateCommand();
                // This runs with no transaction and only after the commit. If posting fails, the
                // saved rows stay in place and the caller still gets an error.
                cmdToPost.CommandText = "EXEC dbo.pfPostCARHRNewEmployee ";
                cmdToPost.CommandType = CommandType.Text;
                cmdToPost.ExecNonQuery();

            }
            catch (Exception ex)
            {
                // Works like the save-failure rule: the procedure name and the database message
                // become a RecordPosting validation failure.
                valRecordPost.RuleFor(r => r).Custom((r, context) =>
                {
                    var parentPath = context.ParentContext.PropertyChain.BuildPropertyName("RecordPosting");
                    var errorMsg = string.Format("Record failed to post at [{0}]. StoredProc: {1}; {2}{2}{3}", strPostingSteps, "pfPostCARHRNewEmployee", Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(parentPath, errorMsg, "pfPostCARHRNewEmployee", "RecordPosting");
                    context.AddFailure(failure);
                });

                validationResult = valRecordPost.Validate(tmp.Employee);
                if (!validationResult.IsValid)
                    throw validationResult.ToException();
            }

            // The response echoes the items that passed validation, as they were submitted. No
            // values are read back from the database.
            var CreateCARHRNewEmployeeResponse = new CreateCARHRNewEmployees();
            CreateCARHRNewEmployeeResponse.Employees = enEmployees;
            return new CreateCARHRNewEmployeesResponse { Employees = CreateCARHRNewEmployeeResponse.Employees };
        }
    }
}
