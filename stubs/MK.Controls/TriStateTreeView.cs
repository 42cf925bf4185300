// Stand-in for the MK.Controls tri-state tree view and node: a small replacement written from its callers.
using System.Windows.Forms;

namespace MK.Controls
{
    /// <summary>
    /// A tree view whose TriStateTreeNodes carry a three-way CheckState. With UseCustomImages the check boxes
    /// are drawn from ImageList (as state images) at the Unchecked/Checked/IndeterminateImageIndex.
    /// </summary>
    public class TriStateTreeView : TreeView
    {
        private bool m_checkBoxes, m_useCustomImages;
        private ImageList m_images;

        /// <summary>The check box images; they are not shown as node icons.</summary>
        public new ImageList ImageList
        {
            get { return m_images; }
            set { m_images = value; ApplyCheckBoxes(); }
        }

        public int UncheckedImageIndex { get; set; }
        public int CheckedImageIndex { get; set; } = 1;
        public int IndeterminateImageIndex { get; set; } = 2;

        /// <summary>Shows the check boxes: the built-in ones, or the images when UseCustomImages.</summary>
        public new bool CheckBoxes
        {
            get { return m_checkBoxes; }
            set { m_checkBoxes = value; ApplyCheckBoxes(); }
        }

        public bool UseCustomImages
        {
            get { return m_useCustomImages; }
            set { m_useCustomImages = value; ApplyCheckBoxes(); }
        }

        private void ApplyCheckBoxes()
        {
            base.CheckBoxes = m_checkBoxes && !m_useCustomImages;
            StateImageList = m_useCustomImages ? m_images : null;
            RefreshStateImages(Nodes);
        }

        /// <summary>Sets the state image of every node below; call it after adding nodes while the boxes show.</summary>
        public void RefreshStateImages(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                TriStateTreeNode t = node as TriStateTreeNode;
                if (t != null)
                    t.UpdateStateImage();
                RefreshStateImages(node.Nodes);
            }
        }

        internal int StateImageFor(TriStateTreeNode node)
        {
            if (!m_checkBoxes || !m_useCustomImages || !node.CheckboxVisible)
                return -1;
            return node.CheckState == CheckState.Checked ? CheckedImageIndex
                : node.CheckState == CheckState.Indeterminate ? IndeterminateImageIndex : UncheckedImageIndex;
        }

        /// <summary>Keeps CheckState in step when the base Checked is set directly or by a built-in box.</summary>
        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            TriStateTreeNode t = e.Node as TriStateTreeNode;
            if (t != null && !t.Syncing)
                t.CheckState = t.Checked ? CheckState.Checked : CheckState.Unchecked;
            base.OnAfterCheck(e);
        }

        /// <summary>A click on a custom check box image toggles the node.</summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            TreeViewHitTestInfo hit = HitTest(e.Location);
            TriStateTreeNode t = hit.Node as TriStateTreeNode;
            if (t != null && hit.Location == TreeViewHitTestLocations.StateImage && StateImageFor(t) >= 0)
                t.CheckState = t.CheckState == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
        }
    }

    /// <summary>
    /// A node with a three-way check state. Checking or unchecking passes the state down to the children;
    /// a container takes Checked, Unchecked or Indeterminate from its children with a visible check box.
    /// </summary>
    public class TriStateTreeNode : TreeNode
    {
        private CheckState m_state;
        private bool m_checkboxVisible = true;
        internal bool Syncing;

        public bool IsContainer { get; set; } = true;

        public bool CheckboxVisible
        {
            get { return m_checkboxVisible; }
            set { m_checkboxVisible = value; UpdateStateImage(); }
        }

        public CheckState CheckState
        {
            get { return m_state; }
            set
            {
                SetState(value);
                if (value != CheckState.Indeterminate)
                    foreach (TreeNode child in Nodes)
                        if (child is TriStateTreeNode)
                            ((TriStateTreeNode)child).CheckState = value;
                for (TriStateTreeNode p = Parent as TriStateTreeNode; p != null && p.IsContainer; p = p.Parent as TriStateTreeNode)
                    p.DeriveFromChildren();
            }
        }

        private void SetState(CheckState value)
        {
            m_state = value;
            if (Checked != (value == CheckState.Checked))
            {
                Syncing = true;
                Checked = value == CheckState.Checked;
                Syncing = false;
            }
            UpdateStateImage();
        }

        /// <summary>All counted children checked gives Checked, all unchecked Unchecked, else Indeterminate.</summary>
        private void DeriveFromChildren()
        {
            bool any = false, allChecked = true, allUnchecked = true;
            foreach (TreeNode child in Nodes)
            {
                TriStateTreeNode t = child as TriStateTreeNode;
                if (t == null || !t.CheckboxVisible)
                    continue;
                any = true;
                allChecked &= t.m_state == CheckState.Checked;
                allUnchecked &= t.m_state == CheckState.Unchecked;
            }
            if (any)
                SetState(allChecked ? CheckState.Checked : allUnchecked ? CheckState.Unchecked : CheckState.Indeterminate);
        }

        internal void UpdateStateImage()
        {
            TriStateTreeView view = TreeView as TriStateTreeView;
            if (view != null)
                StateImageIndex = view.StateImageFor(this);
        }
    }
}
