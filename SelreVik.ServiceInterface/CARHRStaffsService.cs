/*
 * Serves staff records with the same two operations as the movement service but a different save
 * model. Get reads every AcCARHRStaff row ordered by its ID and returns one page cut out in
 * memory, plus the total count. Post replaces the table's contents: inside one transaction it
 * truncates the table, then validates each submitted staff record with CARHRStaff_Add_Validator
 * and saves it with Db.Save. It commits only when all of these succeed, then runs a posting
 * procedure outside the transaction. Failures surface as FluentValidation exceptions coded
 * TableTruncate, RecordSaving or RecordPosting.
 */
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using ServiceStack;
using ServiceStack.OrmLite;
using ServiceStack.Text;
using SelreVik;
using SelreVik.ServiceModel;
using SelreVik.ServiceModel.Types;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class CARHRStaffsService : Service
    {
        [RequiredPermission("CARHREmployeeMovement.GET")]
        public CARHRStaffsResponse Get(CARHRStaffs request)
        {
            // Same paging as the movement service: RecordsPerPage, when present, replaces the
            // PageCount field used by Skip and Take below.
            PageCount = (request.RecordsPerPage != null) ? (int)request.RecordsPerPage : PageCount;

            int TotalRecords = 0;
            int RecordsOfCurPage = 0;

            Db.SetCommandTimeout(600);
            var staffs = new List<AcCARHRStaff>();
            var lststaffs = new List<AcCARHRStaff>();

            StringBuilder sbSqlSelect = new StringBuilder();

            sbSqlSelect.AppendLine("SELECT a.* ");
            sbSqlSelect.AppendLine(" FROM AcCARHRStaff a");
            sbSqlSelect.AppendLine(" ORDER BY a.AcCARHRStaffID");

            // get total record number
            lststaffs = Db.SqlList<AcCARHRStaff>(sbSqlSelect.ToString()).ToList();
            if (lststaffs.Count > 0)
            {
                // Page defaults to 1. With 130 rows, Page 7 and 20 per page skip 120 and take the
                // last 10, so TotalRecords is 130 and TotalRecordsInPage is 10; an empty table
                // leaves both at 0.
                staffs.AddRange(lststaffs.Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount).ToList());
                TotalRecords = lststaffs.Count;
                RecordsOfCurPage = staffs.Count;
            }

            if (staffs == null)
            {
                return new CARHRStaffsResponse();
            }
            else
            {
                // Each row becomes a CARHRStaff with the row in its Staff property.
                List<CARHRStaff> staffQuery = staffs.ConvertAll(o => new CARHRStaff
                {
                    Staff = o,
                }
                           );

                var response = new CARHRStaffsResponse
                {
                    Staffs = staffQuery,
                    TotalRecords = TotalRecords,
                    TotalRecordsInPage = RecordsOfCurPage,
                };
                return response;
            }
        }

        [RequiredPermission("CARHREmployeeMovement.ADD")]
        public object Post(CreateCARHRStaffs request)
        {
            var staffParams = request.Staffs;
            // truncate table 
            string strPostingSteps_Delete = "";
            // One transaction spans the truncate and every save, and everything up to the Commit
            // below depends on it staying open.
            IDbTransaction dbtranAll = Db.OpenTransaction();
            try
            {
                strPostingSteps_Delete = "Truncate Staff (AcCARHRStaff)";

                IDbCommand cmd_1 = Db.CreateCommand();
                // The table is emptied before any incoming record is validated or saved, so if a
                // later record fails, the transaction is rolled back and the table keeps its previous rows.
                cmd_1.CommandText = "TRUNCATE TABLE AcCARHRStaff ";
                cmd_1.CommandType = System.Data.CommandType.Text;
                // The truncate is enlisted in the transaction so that a rollback restores the old
                // rows.
                cmd_1.Transaction = dbtranAll.ToDbTransaction();

                cmd_1.ExecNonQuery();
            }
            catch (Exception ex)
            {
                // After rolling back, a validator with an always-failing custom rule runs against
                // an empty AcCARHRStaff, so the truncate error reaches the caller as a validation
                // exception coded TableTruncate.
                dbtranAll.Rollback();
                // raise error if any compliance issue occur
                SelreVik.ServiceModel.Types.CARHRStaffValidator vStaff = new SelreVik.ServiceModel.Types.CARHRStaffValidator();
                vStaff.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("TableTruncate");
                    var errorMessage = string.Format("Record failed to truncate staff  records at [{0}].{1}{2}{2}{3}",
                    "AcCARHRStaff", strPostingSteps_Delete, Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(propertyName, errorMessage, "Staff s");
                    failure.ErrorCode = "TableTruncate";
                    context.AddFailure(failure);
                });

                var v = vStaff.Validate(new AcCARHRStaff());
                if (!v.IsValid)
                    throw v.ToException();
            }

            var lstStaffs_Insert = new List<AcCARHRStaff>();
            var new_Staffs = new List<SelreVik.ServiceModel.Types.CARHRStaff>();

            // An empty Staffs list skips the loop, so the commit below leaves the table empty.
            foreach (var employee in staffParams)
            {
                // validate the input record(s), apply each record validator
                CARHRStaff_Add_Validator v_stf_rule = new CARHRStaff_Add_Validator();
                ValidationResult v_stf_result = new ValidationResult();
                v_stf_result = v_stf_rule.Validate(employee);
                // The first invalid record stops the upload. The truncate and earlier records are
                // rolled back.
                if (!v_stf_result.IsValid)
                {
                    dbtranAll.Rollback();
                    throw v_stf_result.ToException();
                }

                new_Staffs.Add(employee);

                AcCARHRStaff stf = new AcCARHRStaff();
                stf = employee.Staff;
                lstStaffs_Insert.Add(stf);

                SelreVik.ServiceModel.Types.CARHRStaffValidator vUser = new SelreVik.ServiceModel.Types.CARHRStaffValidator();

                // set command timeout to 10 minutes
                Db.SetCommandTimeout(600);
                // set saving point before record saving
                IDbTransaction dbtran = dbtranAll;

                try
                {
                    // Db.Save inserts or updates by primary key on the connection holding the open
                    // transaction, so each saved row depends on the final Commit.
                    Db.Save(employee.Staff);

                }
                catch (Exception updEx)
                {
                    var ex = updEx;
                    // Rolling back undoes the truncate and every record saved so far.
                    dbtran.Rollback();

                    // The rule always adds a RecordSaving failure naming the record's UserID and
                    // UserName, followed by the database error. Validate therefore throws, and no
                    // later record is processed.
                    vUser.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("RecordSaving");
                        var errorMessage = string.Format("Record failed to save. User ID: {0}; User Name: {1} {2}{2}{3}",
                        employee.Staff.UserID, employee.Staff.UserName, Environment.NewLine, ex.Message);
                        var failure = new ValidationFailure(propertyName, errorMessage, employee.Staff.UserID);
                        failure.ErrorCode = "RecordSaving";
                        context.AddFailure(failure);
                    });

                    // raise error if any compliance issue occur
                    var v = vUser.Validate(employee.Staff);
                    if (!v.IsValid)
                        throw v.ToException();
                }
            }

            // Reached only after the truncate and every save succeeded; disposing here ends the
            // transaction before the posting step, which runs on its own.
            dbtranAll.Commit();
            dbtranAll.Dispose();

            // ============================================================================
            // posting staffs

            ValidationResult vPostStaff = new ValidationResult();
            SelreVik.ServiceModel.Types.CARHRStaffValidator vPostSalesPointRule = new SelreVik.ServiceModel.Types.CARHRStaffValidator();
            // r_post gets fixed field values and is used only as the object validated in the catch
            // below when posting fails.
            CARHRStaff r_post = new CARHRStaff();
            r_post.Staff.UserID = "X";
            r_post.Staff.UserName = "X";
            r_post.Staff.Grade = "X";
            r_post.Staff.GradeTitle = "X";
            r_post.Staff.JoinDate = DateTime.Today;
            r_post.Staff.ContactNo = "X";
            r_post.Staff.DOB = DateTime.Today;
            r_post.Staff.Race = "X";
            r_post.Staff.Gender = "X";
            r_post.Staff.mDate = DateTime.Today;
            r_post.Staff.IsResign = "";
            r_post.Staff.ResignDate = new DateTime(3000, 1, 1);

            string strPostingSteps = "";
            try
            {
                strPostingSteps = "Posting Staffs";

                IDbCommand cmd = Db.CreateCommand();
                // Runs once per request with no parameters, after the new staff rows are
                // committed; a failure here leaves those rows in place.
                cmd.CommandText = "EXEC dbo.pfPostCARHRStaff ";
                cmd.CommandType = System.Data.CommandType.Text;

                cmd.ExecNonQuery();
            }
            catch (Exception exPost)
            {
                System.Exception ex = exPost;
                // The always-failing rule turns the posting exception into a RecordPosting
                // validation failure naming the step and the procedure.
                vPostSalesPointRule.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("RecordPosting");
                    var errorMessage = string.Format("Record failed to post at [{0}]. StoredProc: {1}; {2}{2}{3}",
                    strPostingSteps, "pfPostCARHRStaff", Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(propertyName, errorMessage, "pfPostCARHRStaff");
                    failure.ErrorCode = "RecordPosting";
                    context.AddFailure(failure);
                });

                // raise error if any compliance issue occur
                vPostStaff = vPostSalesPointRule.Validate(r_post.Staff);
                if (!vPostStaff.IsValid)
                    throw vPostStaff.ToException();
            }
            // The response returns the submitted records in request order, every one of which was
            // saved.
            var createStaffs = new CreateCARHRStaffs();
            createStaffs.Staffs = new_Staffs;
            return new CreateCARHRStaffsResponse { Staffs = createStaffs.Staffs };
         }

        /// <summary>
        /// Page size for Get, 20 unless Get has overwritten it from RecordsPerPage.
        /// </summary>
        private int PageCount = 20;
    }
}
