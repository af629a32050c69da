// Stand-in for DevExpress.XtraTreeList: a TreeView built from a bound list (KeyFieldName/ParentFieldName), one node per row, text from the visible columns, format rules as node colours, and the focused node driving the list's current position.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.StyleFormatConditions;

namespace DevExpress.XtraTreeList
{
    public class TreeListOptionsView
    {
        public bool ShowIndentAsRowStyle { get; set; }
        /// <summary>
        /// These options are only stored and no indicator column is drawn. The library's TreeList
        /// shows an indicator column on the left when ShowIndicator is true.
        /// </summary>
        public bool ShowIndicator { get; set; } = true;
    }

    public class TreeListAppearanceCollection
    {
        public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
        public AppearanceObject Row { get; } = new AppearanceObject();
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        public AppearanceObject Empty { get; } = new AppearanceObject();
    }

    public class TreeListColumnCollection : List<TreeListColumn>
    {
    }

    public class TreeListFormatRuleCollection : List<TreeListFormatRule>
    {
    }

    /// <summary>
    /// A TreeView over DataSource (a BindingSource or any list of rows). Each row becomes a
    /// TreeListNode under the node whose KeyFieldName value equals its ParentFieldName value (a
    /// root when there is none). Selecting a node moves the bound list's current position to its
    /// row, so lists bound through a relation follow the tree.
    /// </summary>
    public class TreeList : TreeView, ISupportInitialize
    {
        private object FDataSource;
        private IBindingList FBoundList;
        private bool FDirty = true, FInitializing, FBuilding;

        /// <summary>
        /// The library's TreeList is its own control that shows one grid row per node, with a cell
        /// for each column. Here each node of a TreeView shows the values of the visible columns
        /// joined into one line of text (see NodeText).
        /// </summary>
        public TreeList()
        {
            HideSelection = false;
            FullRowSelect = true;
            ItemHeight = 22;
            Appearance.Row.Attach(this);
            Appearance.Empty.Attach(this);
            Appearance.Row.Changed += delegate { RecolorNodes(); };
        }

        /// <summary>Applies the format rules again to the existing nodes (their colours may have changed).</summary>
        private void RecolorNodes()
        {
            foreach (TreeListNode node in AllNodes(Nodes))
            {
                node.BackColor = Color.Empty;
                node.ForeColor = Color.Empty;
                ApplyFormatRules(node, node.Row);
            }
        }

        public TreeListColumnCollection Columns { get; } = new TreeListColumnCollection();
        public TreeListFormatRuleCollection FormatRules { get; } = new TreeListFormatRuleCollection();
        public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
        public TreeListAppearanceCollection Appearance { get; } = new TreeListAppearanceCollection();
        public string KeyFieldName { get; set; } = "ID";
        public string ParentFieldName { get; set; } = "ParentID";
        public Rectangle CustomizationFormBounds { get; set; }
        /// <summary>
        /// FixedLineWidth, MinWidth and CustomizationFormBounds are only stored here. The tree
        /// never reads them.
        /// </summary>
        public int FixedLineWidth { get; set; }
        public int MinWidth { get; set; }
        public int TreeLevelWidth { get { return Indent; } set { Indent = value; } }
        public int RowHeight { get { return ItemHeight; } set { ItemHeight = value; } }
        public TreeListColumn FocusedColumn { get; set; }

        public object DataSource
        {
            get { return FDataSource; }
            set
            {
                if (FBoundList != null) FBoundList.ListChanged -= OnListChanged;
                FDataSource = value;
                FBoundList = value as IBindingList;
                if (FBoundList != null) FBoundList.ListChanged += OnListChanged;
                MarkDirty();
            }
        }

        public TreeListNode FocusedNode
        {
            get { EnsureNodes(); return SelectedNode as TreeListNode; }
            set { SelectedNode = value; }
        }

        public void BeginInit() { FInitializing = true; }
        public void EndInit() { FInitializing = false; MarkDirty(); }

        public new void ExpandAll() { EnsureNodes(); base.ExpandAll(); }
        public new void CollapseAll() { EnsureNodes(); base.CollapseAll(); }

        public TreeListColumn GetColumnByVisibleIndex(int visibleIndex)
        {
            return Columns.FirstOrDefault(c => c.Visible && c.VisibleIndex == visibleIndex);
        }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType != ListChangedType.ItemChanged || !FBuilding) MarkDirty();
        }

        private void MarkDirty()
        {
            FDirty = true;
            if (!FInitializing && IsHandleCreated && !IsDisposed) BeginInvoke(new Action(EnsureNodes));
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            EnsureNodes();
        }

        private IList GetList()
        {
            if (FDataSource is IListSource source) return source.GetList();
            return FDataSource as IList;
        }

        private static object GetValue(object row, string field)
        {
            if (row == null || string.IsNullOrEmpty(field)) return null;
            PropertyDescriptor property = TypeDescriptor.GetProperties(row).Find(field, true);
            return property == null ? null : property.GetValue(row);
        }

        private static string KeyOf(object value)
        {
            return value == null || value == DBNull.Value ? null : value.ToString().Trim();
        }

        /// <summary>Rebuilds the nodes from the list when it changed, keeping the focused and expanded rows.</summary>
        private void EnsureNodes()
        {
            if (!FDirty || FInitializing || FBuilding) return;
            FDirty = false;
            FBuilding = true;
            try
            {
                IList list = GetList();
                string focusedKey = SelectedNode is TreeListNode focused ? focused.Key : null;
                HashSet<string> expanded = new HashSet<string>(AllNodes(Nodes).Where(n => n.IsExpanded).Select(n => n.Key));
                BeginUpdate();
                Nodes.Clear();
                if (list != null)
                {
                    Dictionary<string, TreeListNode> byKey = new Dictionary<string, TreeListNode>(StringComparer.OrdinalIgnoreCase);
                    List<TreeListNode> created = new List<TreeListNode>();
                    for (int i = 0; i < list.Count; i++)
                    {
                        object row = list[i];
                        TreeListNode node = new TreeListNode(row, i, KeyOf(GetValue(row, KeyFieldName)));
                        node.Text = NodeText(row);
                        ApplyFormatRules(node, row);
                        created.Add(node);
                        if (node.Key != null && !byKey.ContainsKey(node.Key)) byKey[node.Key] = node;
                    }
                    foreach (TreeListNode node in created)
                    {
                        string parentKey = KeyOf(GetValue(node.Row, ParentFieldName));
                        TreeListNode parent;
                        if (parentKey != null && byKey.TryGetValue(parentKey, out parent) && parent != node && !IsDescendant(parent, node))
                            parent.Nodes.Add(node);
                        else
                            Nodes.Add(node);
                    }
                    foreach (TreeListNode node in created)
                        if (node.Key != null && expanded.Contains(node.Key)) node.Expand();
                    TreeListNode select = focusedKey != null && byKey.ContainsKey(focusedKey) ? byKey[focusedKey] : null;
                    if (select == null && Nodes.Count > 0) select = (TreeListNode)Nodes[0];
                    SelectedNode = select;
                }
                EndUpdate();
            }
            finally { FBuilding = false; }
            SyncPosition();
        }

        private static bool IsDescendant(TreeNode node, TreeNode ancestor)
        {
            for (TreeNode p = node.Parent; p != null; p = p.Parent) if (p == ancestor) return true;
            return false;
        }

        private static IEnumerable<TreeListNode> AllNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                if (node is TreeListNode listNode) yield return listNode;
                foreach (TreeListNode child in AllNodes(node.Nodes)) yield return child;
            }
        }

        private string NodeText(object row)
        {
            // In this stub Visible and VisibleIndex are independent, so a column with Visible true
            // and VisibleIndex -1 comes first in the text. In the library, a column is visible
            // exactly when its VisibleIndex is 0 or more.
            IEnumerable<TreeListColumn> visible = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex);
            if (!visible.Any()) visible = Columns.Take(1);
            return string.Join("  -  ", visible.Select(c => Convert.ToString(GetValue(row, c.FieldName))).Where(s => !string.IsNullOrEmpty(s)));
        }

        private void ApplyFormatRules(TreeListNode node, object row)
        {
            foreach (TreeListFormatRule rule in FormatRules)
            {
                // Only FormatConditionRuleValue rules take effect here, and ApplyToRow is ignored,
                // so a matching rule always colours the whole node. The library colours only the
                // rule's column cell unless ApplyToRow is set.
                FormatConditionRuleValue value = rule.Rule as FormatConditionRuleValue;
                if (value == null || rule.Column == null || !value.IsFit(GetValue(row, rule.Column.FieldName))) continue;
                if (value.Appearance.Options.UseBackColor) node.BackColor = value.Appearance.BackColor;
                if (value.Appearance.Options.UseForeColor) node.ForeColor = value.Appearance.ForeColor;
                if (value.Appearance.Options.UseFont && value.Appearance.Font != null) node.NodeFont = value.Appearance.Font;
            }
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            if (!FBuilding) SyncPosition();
        }

        /// <summary>Moves the bound list's current row to the focused node's row.</summary>
        private void SyncPosition()
        {
            TreeListNode node = SelectedNode as TreeListNode;
            if (node == null || FDataSource == null) return;
            if (FDataSource is BindingSource source)
            {
                if (source.Position != node.ListIndex) source.Position = node.ListIndex;
            }
            else if (BindingContext != null)
            {
                BindingManagerBase manager = BindingContext[FDataSource];
                if (manager.Position != node.ListIndex) manager.Position = node.ListIndex;
            }
        }
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNode : TreeNode
    {
        internal TreeListNode(object row, int listIndex, string key)
        {
            Row = row;
            ListIndex = listIndex;
            Key = key;
        }

        internal object Row { get; }
        internal int ListIndex { get; }
        internal string Key { get; }

        public bool Expanded
        {
            get { return IsExpanded; }
            set { if (value) Expand(); else Collapse(); }
        }
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public class OptionsColumn
    {
        /// <summary>
        /// These flags are only stored and the tree never edits values. The library's TreeList
        /// edits cells in place unless these flags forbid it.
        /// </summary>
        public bool AllowEdit { get; set; } = true;
        public bool ReadOnly { get; set; }
    }

    public class TreeListColumn
    {
        public string Caption { get; set; }
        public string FieldName { get; set; }
        public string Name { get; set; }
        public int MinWidth { get; set; }
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; } = -1;
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
    }
}

namespace DevExpress.XtraTreeList.StyleFormatConditions
{
    public class TreeListFormatRule
    {
        public bool ApplyToRow { get; set; }
        public TreeListColumn Column { get; set; }
        public string Name { get; set; }
        public object Rule { get; set; }
    }
}
