// Stand-in for the NJFLib collapsible splitter: a small replacement written from its callers.
using System;
using System.Windows.Forms;

namespace NJFLib.Controls
{
    public enum SplitterState { Collapsed, Expanding, Expanded, Collapsing }

    /// <summary>
    /// A splitter that hides and shows ControlToHide; a click on it (not a drag) toggles as well.
    /// </summary>
    public class CollapsibleSplitter : Splitter
    {
        /// <summary>Readable state, as the callers compare it.</summary>
        public SplitterState currentState = SplitterState.Expanded;
        private int m_downPosition;

        public Control ControlToHide { get; set; }

        public bool IsCollapsed { get { return currentState == SplitterState.Collapsed; } }

        public void ToggleState()
        {
            currentState = IsCollapsed ? SplitterState.Expanded : SplitterState.Collapsed;
            if (ControlToHide != null)
                ControlToHide.Visible = !IsCollapsed;
        }

        /// <summary>While the control is hidden a press only toggles; dragging would size nothing.</summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            m_downPosition = SplitPosition;
            if (ControlToHide == null || ControlToHide.Visible)
                base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (ControlToHide == null || ControlToHide.Visible)
                base.OnMouseUp(e);
        }

        protected override void OnClick(EventArgs e)
        {
            if (SplitPosition == m_downPosition)
                ToggleState();
            base.OnClick(e);
        }
    }
}
