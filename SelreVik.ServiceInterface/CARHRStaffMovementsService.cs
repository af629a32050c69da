/*
 * Serves staff movement records through two authenticated operations, each requiring a permission.
 * Get reads the whole AcCARHRStaffMovement table ordered by its ID, cuts one page out of it in
 * memory, and returns that page with the full row count. Post checks each submitted movement with
 * CARHRStaffMovement_Add_Validator and passes it to an add-or-update stored procedure. All of
 * those calls run inside one transaction, which commits only after every record has gone through.
 * A separate posting procedure then runs outside that transaction, and database failures reach the
 * caller as FluentValidation exceptions coded RecordSaving or RecordPosting.
 */
using System;
using System.Collections.Generic;
using ServiceStack;
using SelreVik.ServiceModel;
using System.Linq;
using System.Data;
using ServiceStack.OrmLite;
using System.Text;
using ServiceStack.Text;
using SelreVik;
using SelreVik.ServiceModel.Types;
using ServiceStack.FluentValidation;
using ServiceStack.FluentValidation.Results;

namespace SelreVik.ServiceInterface
{
    [Authenticate]
    public class CARHRStaffMovementsService : Service
    {
        [RequiredPermission("CARHREmployeeMovement.GET")]
        public CARHRStaffMovementsResponse Get(CARHRStaffMovements request)
        {
            // A supplied RecordsPerPage overwrites the PageCount field, which is what the Skip and
            // Take below use; with no value the field keeps what it held, 20 by default.
            PageCount = (request.RecordsPerPage != null) ? (int)request.RecordsPerPage : PageCount;

            int TotalRecords = 0;
            int RecordsOfCurPage = 0;

            // Allows up to 600 seconds because the query below reads every row of the table, not
            // just one page.
            Db.SetCommandTimeout(600);
            var staffMovements = new List<AcCARHRStaffMovement>();
            var lstStaffMovements = new List<AcCARHRStaffMovement>();

            StringBuilder sbSqlSelect = new StringBuilder();

            sbSqlSelect.AppendLine("SELECT a.* ");
            sbSqlSelect.AppendLine(" FROM AcCARHRStaffMovement a");
            sbSqlSelect.AppendLine(" ORDER BY a.AcCARHRStaffMovementID");

            // get total record number
            lstStaffMovements = Db.SqlList<AcCARHRStaffMovement>(sbSqlSelect.ToString()).ToList();
            // On an empty table both counts stay 0 and the response carries an empty list.
            if (lstStaffMovements.Count > 0)
            {
                // Page defaults to 1. With 45 rows, Page 3 and 20 per page, Skip(40) leaves 5
                // rows, so TotalRecords is 45 and TotalRecordsInPage is 5; a page past the end
                // gives an empty list while TotalRecords still counts every row.
                staffMovements.AddRange(lstStaffMovements.Skip((request.Page.GetValueOrDefault(1) - 1) * PageCount).Take(PageCount).ToList());
                TotalRecords = lstStaffMovements.Count;
                RecordsOfCurPage = staffMovements.Count;
            }

            if (staffMovements == null)
            {
                return new CARHRStaffMovementsResponse();
            }
            else
            {
                // Each table row is wrapped in a CARHRStaffMovement under its StaffMovement
                // property, the shape the response carries.
                List<CARHRStaffMovement> staffMovementQuery = staffMovements.ConvertAll(o => new CARHRStaffMovement
                {
                    StaffMovement = o,
                }
                           );

                var response = new CARHRStaffMovementsResponse
                {
                    StaffMovements = staffMovementQuery,
                    TotalRecords = TotalRecords,
                    TotalRecordsInPage = RecordsOfCurPage,
                };
                return response;
            }
        }

        [RequiredPermission("CARHREmployeeMovement.ADD")]
        public object Post(CreateCARHRStaffMovements request)
        {
            // ex holds the latest caught database exception, and the failure-message lambdas below
            // read it when their validator runs.
            Exception ex = null;
            var staffMovementParams = request.StaffMovements;
            var lstStaffMovements_Insert = new List<AcCARHRStaffMovement>();
            var new_StaffMovements = new List<SelreVik.ServiceModel.Types.CARHRStaffMovement>();

            // Proejct RECORD level validation
            using (var trans = Db.OpenTransaction())
            {
            // Records are handled strictly in request order, with one validation and one procedure
            // call each, so an earlier record's procedure call has already run by the time a later
            // one fails.
            foreach (var employeeMovement in staffMovementParams)
            {
                // validate the input record(s), apply each record validator
                CARHRStaffMovement_Add_Validator v_stfMove_rule = new CARHRStaffMovement_Add_Validator();
                ValidationResult v_stfMove_result = new ValidationResult();
                v_stfMove_result = v_stfMove_rule.Validate(employeeMovement);
                // The first invalid record stops the upload, and the records before it are
                // rolled back with the transaction.
                if (!v_stfMove_result.IsValid)
                    throw v_stfMove_result.ToException();

                // appending new records
                new_StaffMovements.Add(employeeMovement);

                AcCARHRStaffMovement stfMove = new AcCARHRStaffMovement();
                stfMove = employeeMovement.StaffMovement;
                lstStaffMovements_Insert.Add(stfMove);

                // Project COMPLIANCE level validation
                SelreVik.ServiceModel.Types.CARHRStaffMovementValidator vStfMove = new SelreVik.ServiceModel.Types.CARHRStaffMovementValidator();

                // set command timeout to 10 minutes
                Db.SetCommandTimeout(600);
                // Call computing SP
                try
                {
                    IDbCommand cmd = Db.CreateCommand();
                    // Enlisting the command in the open transaction ties each procedure call to
                    // the single Commit below, so the call is undone if the transaction is not
                    // committed.
                    cmd.Transaction = trans.ToDbTransaction();

                    // The seven named parameters below are matched to the procedure's arguments by
                    // name; the two dates are typed DateTime and the rest String.
                    cmd.CommandText = "EXEC dbo.pfAcCARHRStaffMovementAddNewUpdateExists @UserID, @UserName, @AcLocationID, @LocationName, @EffectiveDate, @Status, @mDate";
                    cmd.CommandType = System.Data.CommandType.Text;

                    // parameters                    
                    IDbDataParameter prm_UserID = Db.CreateParam("UserID", employeeMovement.StaffMovement.UserID, typeof(System.String));
                    IDbDataParameter prm_UserName = Db.CreateParam("UserName", employeeMovement.StaffMovement.UserName, typeof(System.String));
                    IDbDataParameter prm_AcLocationID = Db.CreateParam("AcLocationID", employeeMovement.StaffMovement.AcLocationID, typeof(System.String));
                    IDbDataParameter prm_LocationName = Db.CreateParam("LocationName", employeeMovement.StaffMovement.LocationName, typeof(System.String));
                    IDbDataParameter prm_EffectiveDate = Db.CreateParam("EffectiveDate", employeeMovement.StaffMovement.EffectiveDate, typeof(System.DateTime));
                    IDbDataParameter prm_Status = Db.CreateParam("Status", employeeMovement.StaffMovement.Status, typeof(System.String));
                    IDbDataParameter prm_mDate = Db.CreateParam("mDate", employeeMovement.StaffMovement.mDate, typeof(System.DateTime));

                    cmd.Parameters.Add(prm_UserID);
                    cmd.Parameters.Add(prm_UserName);
                    cmd.Parameters.Add(prm_AcLocationID);
                    cmd.Parameters.Add(prm_LocationName);
                    cmd.Parameters.Add(prm_EffectiveDate);
                    cmd.Parameters.Add(prm_Status);
                    cmd.Parameters.Add(prm_mDate);

                    cmd.ExecNonQuery();
                }
                catch (Exception exUpd)
                {
                    ex = exUpd;
                    // The custom rule adds a failure unconditionally, so Validate below always
                    // returns invalid and throws. The message gives UserID and UserName, then two
                    // line breaks, then the database error text, and UserID is also the failure's
                    // attempted value.
                    vStfMove.RuleFor(r => r).Custom((r, context) =>
                    {
                        var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("RecordSaving");
                        var errorMessage = string.Format("Record failed to save. User ID: {0}; User Name: {1} {2}{2}{3}",
                        employeeMovement.StaffMovement.UserID, employeeMovement.StaffMovement.UserName, Environment.NewLine, ex.Message);
                        var failure = new ValidationFailure(propertyName, errorMessage, employeeMovement.StaffMovement.UserID);
                        failure.ErrorCode = "RecordSaving";
                        context.AddFailure(failure);
                    });

                    // raise error if any compliance issue occur
                    var v = vStfMove.Validate(employeeMovement.StaffMovement);
                    if (!v.IsValid)
                        throw v.ToException();
                }
            }
            // Reached only when every record passed validation and its procedure call.
            trans.Commit();
            }

            // ============================================================================
            // posting staff movements

            ValidationResult vPostStfMove = new ValidationResult();
            // From here on nothing runs inside the transaction: the movements are already
            // committed when the posting procedure starts, so a posting failure does not undo
            // them.
            SelreVik.ServiceModel.Types.CARHRStaffMovementValidator vPostStfMovementRule = new SelreVik.ServiceModel.Types.CARHRStaffMovementValidator();
            // r_post gets fixed field values and is used only as the object validated in the catch
            // below, so the added failure rule has something to run against.
            CARHRStaffMovement r_post = new CARHRStaffMovement();
            r_post.StaffMovement.UserID = "X";
            r_post.StaffMovement.UserName = "X";
            r_post.StaffMovement.AcLocationID = "X";
            r_post.StaffMovement.LocationName = "X";
            r_post.StaffMovement.EffectiveDate = DateTime.Today;
            r_post.StaffMovement.Status = "X";
            r_post.StaffMovement.mDate = DateTime.Today;

            string strPostingSteps = "";
            try
            {
                strPostingSteps = "Posting Staff Movements";

                IDbCommand cmd = Db.CreateCommand();
                // Takes no parameters and runs once per request after all records are committed.
                cmd.CommandText = "EXEC dbo.pfPostCARHRStaffMovement ";
                cmd.CommandType = System.Data.CommandType.Text;

                cmd.ExecNonQuery();
            }
            catch (Exception exPost)
            {
                ex = exPost;

                // As with saving, the rule always adds a failure, here coded RecordPosting and
                // naming the step from strPostingSteps and the procedure. Any posting exception
                // therefore reaches the caller as a validation exception.
                vPostStfMovementRule.RuleFor(r => r).Custom((r, context) =>
                {
                    var propertyName = context.ParentContext.PropertyChain.BuildPropertyName("RecordPosting");
                    var errorMessage = string.Format("Record failed to post at [{0}]. StoredProc: {1}; {2}{2}{3}",
                    strPostingSteps, "pfPostCARHRStaffMovement", Environment.NewLine, ex.Message);
                    var failure = new ValidationFailure(propertyName, errorMessage, "pfPostCARHRStaffMovement");
                    failure.ErrorCode = "RecordPosting";
                    context.AddFailure(failure);
                });

                // raise error if any compliance issue occur
                vPostStfMove = vPostStfMovementRule.Validate(r_post.StaffMovement);
                if (!vPostStfMove.IsValid)
                    throw vPostStfMove.ToException();
            }

            // The response echoes the submitted records in request order; reaching this line means
            // every one of them was accepted.
            var createStaffMovements = new CreateCARHRStaffMovements();
            createStaffMovements.StaffMovements = new_StaffMovements;
            return new CreateCARHRStaffMovementsResponse { StaffMovements = createStaffMovements.StaffMovements };
        }

        /// <summary>
        /// Page size read by Get, which overwrites it whenever RecordsPerPage is given.
        /// </summary>
        private int PageCount = 20;
    }
}
