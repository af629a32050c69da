/*
 * Shows one user's IsAllow flags for web API object securities, grouped under a module tree, and
 * saves edits to them. The constructor calls AccessRightHelper first, stores the user id, then
 * fills the two tables of the shared DS_Master data set: modules, and object securities
 * left-joined with the user's IsAllow values. The designer binds the tree to the module table and
 * the grid to the relation on AcWebApiObjectID, so the focused module decides which security rows
 * the grid lists. Saving writes modified rows to AcWebApiUserSecurityAs, then asks
 * AccessRightHelper to copy them into the user's auth permissions.
 */
using DevExpress.XtraGrid.Repository;
using DevExpress.XtraTreeList.Nodes;
using ServiceStack;
using ServiceStack.Admin;
using ServiceStack.Auth;
using ServiceStack.Data;
using ServiceStack.OrmLite;
using SelreVik.lib;
using SelreVik.ServiceModel.Types.UserDB;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace SelreVik
{
    public partial class dwa00040AccessRightMaintenance : Form
    {
        /// <summary>
        /// Name of the object-security table in DS_Master; LoadAccessRight maps its query to it,
        /// and the designer's table, relation and foreign key use the same string, so all of them
        /// must change together.
        /// </summary>
        private const string TABLENAME_WEBAPI_OBJECTSECURITY_AS = "AcWebApiObjectSecurityAs";

        /// <summary>
        /// Module table name, shared the same way by LoadDSModule, the bsModule binding and the
        /// parent side of the relation.
        /// </summary>
        private const string TABLENAME_WEBAPI_MODULE_D = "AcWebApiModuleD";

        /// <summary>
        /// Set once in the constructor; used as the SQL parameter and the helper argument, and
        /// ClearPermissionForUser needs it to parse as an integer.
        /// </summary>
        string _userId = string.Empty;

        public dwa00040AccessRightMaintenance(string userId)
        {
            // InitializeComponent must come first because it creates DS_Master and the tables the
            // loads fill; the helper call runs before LoadAccessRight, so the loaded IsAllow
            // values include whatever it wrote.
            InitializeComponent();

            // 先插入 AccessRight 的初始值
            new AccessRightHelper().SetDefaultValues_ForAccessRight(userId, insertOnly: false);

            // Set private fields
            SetPrivateFields(userId);

            // Load Module tree
            LoadDSModule();

            // Load access rights of the user
            LoadAccessRight();

            // Expand Module tree
            ExpandTreeListModule();
        }

        private void SetPrivateFields(string userId)
        {
            _userId = userId;
        }

        private void LoadDSModule()
        {
            // get models data
            string strsql =
                @"SELECT AcWebApiModuleDID, AcWebApiModuleDDesc, ParentID, AcWebApiObjectID From AcWebApiModuleD";

            // Only the connection string is taken from this connection; SqlDataAdapter opens and
            // closes its own connection during FillSchema and Fill.
            IDbConnection conn = HostContext.AppHost.Container.Resolve<IDbConnectionFactory>().CreateDbConnection();

            SqlDataAdapter da = new SqlDataAdapter(strsql, conn.ConnectionString);

            // Mapping the default result name "Table" to the designer's table makes FillSchema and
            // Fill target the bound table instead of adding a new one.
            da.TableMappings.Add("Table", TABLENAME_WEBAPI_MODULE_D);
            da.FillSchema(DS_Master, SchemaType.Source);
            // Clearing before Fill stops a reload from merging with rows already held.
            DS_Master.Tables[TABLENAME_WEBAPI_MODULE_D].Clear();
            da.Fill(DS_Master);
        }

        /// <summary>
        /// Returns every object-security row; where the user has no AcWebApiUserSecurityAs row the
        /// left join leaves IsAllow as DBNull.
        /// </summary>
        private void LoadAccessRight()
        {
            string userid = _userId;

            // get models data
            var sql = @"
SELECT objsec.*,usrsec.IsAllow FROM [AcWebApiObjectSecurityAs] objsec
 LEFT JOIN AcWebApiUserSecurityAs usrsec ON objsec.AcWebApiObjectSecurityID = usrsec.AcWebApiObjectSecurityID AND
 usrsec.AcWebApiUserID = @userId";

            IDbConnection conn = HostContext.AppHost.Container.Resolve<IDbConnectionFactory>().CreateDbConnection();
            SqlDataAdapter da = new SqlDataAdapter(sql, conn.ConnectionString);
            // A null user id is sent as DBNull, which equals no row, so every IsAllow then comes
            // back DBNull.
            da.SelectCommand.Parameters.AddWithValue("@userId", (object)userid ?? DBNull.Value);

            da.TableMappings.Add("Table", TABLENAME_WEBAPI_OBJECTSECURITY_AS);
            da.FillSchema(DS_Master, SchemaType.Source);
            DS_Master.Tables[TABLENAME_WEBAPI_OBJECTSECURITY_AS].Clear();
            da.Fill(DS_Master);
        }

        private void btn_SaveUserAccessRight_Click(object sender, EventArgs e)
        {
            SaveAccessRightToDB();
        }

        /// <summary>
        /// Walks the loaded rows and, for each one whose RowState is Modified, updates IsAllow on
        /// the user's row matched by user id and object-security id.
        /// </summary>
        private void SaveAccessRightToDB()
        {
            string userid = _userId;

            IDbConnection conn = HostContext.AppHost.Container.Resolve<IDbConnectionFactory>().CreateDbConnection();

            try
            {
                conn.Open();

                foreach (DataRow dr in DS_Master.Tables[TABLENAME_WEBAPI_OBJECTSECURITY_AS].Rows)
                {
                    string objectSecurityID = dr["AcWebApiObjectSecurityID"].ToString();
                    // IsAllow is written as its string form; the grid check box stores Y or N, and
                    // SetAllPermission writes the same values.
                    string isallow = dr["IsAllow"].ToString();

                    if (dr.RowState == DataRowState.Modified)
                    {
                        conn.UpdateOnly<AcWebApiUserSecurityAs>(new Dictionary<string, object> { { "IsAllow", isallow } },
                usrSec => usrSec.AcWebApiUserID == userid && usrSec.AcWebApiObjectSecurityID == objectSecurityID);
                    }
                }

                conn.Close();

                // AcceptChanges returns rows to Unchanged so a later save does not rewrite them;
                // when an update throws it is skipped and the edits stay pending.
                DS_Master.Tables[TABLENAME_WEBAPI_OBJECTSECURITY_AS].AcceptChanges();

                MessageBox.Show("User access right save!", "User Access Right", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // Failures are shown and not rethrown, so the permission copy below runs whether
                // or not the loop completed.
                MessageBox.Show(ex.ToString(), "User Access Right", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            // save permission into UserAuth
            new AccessRightHelper().SavePermissionFromAcWebApiUserSecurityAs_IntoUserAuth(_userId);
        }

        /// <summary>
        /// Rebuilds the user's auth permissions in three steps: clear the stored permissions,
        /// reload the allowed object-security ids, then assign them with no roles.
        /// </summary>
        private void SavePermissionIntoUserAuth()
        {
            // 先 清除 UserAuth 的 permission
            ClearPermissionForUser();

            // 抓出 AcWebApiUserSecurityAs 的所有 用户权限
            var permissions = getPermissionListFromDB();

            // 将 用户权限插入 UserAuth 的 permission 里
            IAuthRepository authRepo = HostContext.AppHost.Resolve<IAuthRepository>();
            IUserAuth user = authRepo.GetUserAuth(_userId);
            authRepo.AssignRoles(user, null, permissions);
        }

        private void ClearPermissionForUser()
        {
            // Stops with a message when _userId is not an integer, because the UserAuth Id it is
            // matched against is an int.
            int userId = -1;
            if (!int.TryParse(_userId, out userId))
            {
                MessageBox.Show("UserId can not be parse into integer. Unable to select user in UserAuth.", "User Access Right", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            using (var db = HostContext.AppHost.GetContainer().Resolve<IDbConnectionFactory>().Open())
            {
                db.UpdateOnly<UserAuth>(
                    new Dictionary<string, object>
                    {
                                { "Id", userId },
                                { "Permissions", string.Empty },
                    },
                    commandFilter: null
                    );
            }
        }

        /// <summary>
        /// Reloads first so the list reflects the saved state, then keeps ids whose IsAllow is
        /// exactly "Y"; for rows (S1, Y), (S2, N), (S3, DBNull) the result is [S1], because DBNull
        /// becomes an empty string.
        /// </summary>
        private List<string> getPermissionListFromDB()
        {
            // 因为 AccessRight有更新，所以需要 refresh AccessRight
            LoadAccessRight();

            // 需要在 AcWebApiUserSecurityAs project 中，抓出 所有被赋与权限的 "AcWebApiObjectSecurityID"，并存入 UserAuth Permission field。
            List<String> permissions = new List<string>();
            foreach (DataRow dr in DS_Master.Tables[TABLENAME_WEBAPI_OBJECTSECURITY_AS].Rows)
            {
                string objectID = dr["AcWebApiObjectID"].ToString();
                string isallow = dr["IsAllow"].ToString();
                string objectSecurityId = dr["AcWebApiObjectSecurityID"].ToString();

                if (isallow == "Y")
                {
                    permissions.Add(objectSecurityId);
                }
            }

            return permissions;
        }

        private void btn_CollapseAll_Click(object sender, EventArgs e)
        {
            tl_ModuleAccessRight.CollapseAll();
        }

        private void btn_ExpandAll_Click(object sender, EventArgs e)
        {
            ExpandTreeListModule();
        }

        private void ExpandTreeListModule()
        {
            tl_ModuleAccessRight.ExpandAll();
        }

        private void btn_AllowAll_Click(object sender, EventArgs e)
        {
            SetAllPermission(true);
        }

        private void btn_DisallowAll_Click(object sender, EventArgs e)
        {
            SetAllPermission(false);
        }

        /// <summary>
        /// Touches every loaded row, not only those under the focused module; each changed row
        /// becomes Modified, so the next save writes it.
        /// </summary>
        private void SetAllPermission(bool IsAllow)
        {
            // 将 AcWebApiObjectSecurityAs 里所有的行 的 IsAllow 栏位 设成 Y 或 N
            DataTable dtObjectSecurity = DS_Master.Tables[TABLENAME_WEBAPI_OBJECTSECURITY_AS];
            string columnName = "IsAllow";
            string isAllowValue = IsAllow ? "Y" : "N";
            foreach (DataRow dr in dtObjectSecurity.Rows)
            {
                // 将 Allow 更新为 Y 或 N
                dr[columnName] = isAllowValue;
            }
        }

        /// <summary>
        /// Handles the tree's Left and Right keys on the focused node, marking them Handled so the
        /// tree does not also act on them.
        /// </summary>
        private void tlModule_Keydown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Right || e.KeyData == Keys.Left)
            {
                var module = sender as DevExpress.XtraTreeList.TreeList;
                // With no focused node there is nothing to expand or collapse.
                if (module.FocusedNode == null) return;
                if (e.Control)
                {
                    if (module.FocusedColumn == null)
                        return;
                    var currentColumn = module.FocusedColumn.VisibleIndex;
                    if (e.KeyCode == Keys.Left)
                    {
                        if (currentColumn > 0)
                            module.FocusedColumn = module.GetColumnByVisibleIndex(currentColumn - 1);
                        e.Handled = true;
                    }
                    else if (e.KeyCode == Keys.Right)
                    {
                        var column = module.GetColumnByVisibleIndex(currentColumn + 1);
                        if (column != null)
                            module.FocusedColumn = column;
                        e.Handled = true;
                    }
                }
                else
                {
                    // A plain Left collapses the focused node and a plain Right expands it,
                    // whatever column has focus.
                    if (e.KeyCode == Keys.Left)
                    {
                        module.FocusedNode.Expanded = false;
                        e.Handled = true;
                    }
                    else if (e.KeyCode == Keys.Right)
                    {
                        module.FocusedNode.Expanded = true;
                        e.Handled = true;
                    }
                }
            }
        }
    }
}
