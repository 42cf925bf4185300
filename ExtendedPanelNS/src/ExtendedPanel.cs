using System;
using System.Drawing;
using System.Windows.Forms;

namespace ExtendedPanelNS
{
    /// <summary>
    /// A panel with a caption band at its top. The caption (Text) appears at once, fades in or is
    /// typed character by character, as TextAnimationMode says; when it is fully shown the
    /// panel calls AnimationFinishedCallback and raises AnimationFinished.
    /// </summary>
    public class ExtendedPanel : Panel
    {
        private TextAnimationMode m_animationMode = TextAnimationMode.None;
        private readonly Timer m_timer = new Timer();
        private int m_step;
        /// <summary>
        /// Height of the caption band; docked children are laid out below it.
        /// </summary>
        private const int CaptionHeight = 20;

        internal NotifyAnimationFinishedCallback AnimationFinishedCallback;
        internal event NotifyAnimationFinishedEvent AnimationFinished;

        public ExtendedPanel()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
            Padding = new Padding(0, CaptionHeight, 0, 0);
            m_timer.Interval = 40;
            m_timer.Tick += new EventHandler(OnAnimationTick);
        }

        /// <summary>
        /// How the caption is shown the next time it is set.
        /// </summary>
        public TextAnimationMode TextAnimationMode
        {
            get { return m_animationMode; }
            set { m_animationMode = value; }
        }

        /// <summary>
        /// The caption; setting it starts its animation.
        /// </summary>
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; StartAnimation(); }
        }

        /// <summary>
        /// Last step of the animation: full opacity when fading, the whole text when typing.
        /// </summary>
        private int FinalStep
        {
            get { return m_animationMode == TextAnimationMode.Fading ? 255 : (Text ?? string.Empty).Length; }
        }

        public void StartAnimation()
        {
            m_timer.Stop();
            m_step = 0;
            if (m_animationMode == TextAnimationMode.None || FinalStep == 0)
                EndAnimation();
            else
                m_timer.Start();
            Invalidate();
        }

        private void OnAnimationTick(object sender, EventArgs e)
        {
            m_step += m_animationMode == TextAnimationMode.Fading ? 15 : 1;
            if (m_step >= FinalStep)
                EndAnimation();
            Invalidate();
        }

        private void EndAnimation()
        {
            m_timer.Stop();
            m_step = FinalStep;
            if (AnimationFinishedCallback != null)
                AnimationFinishedCallback();
            if (AnimationFinished != null)
                AnimationFinished(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle band = new Rectangle(0, 0, Width, CaptionHeight);
            e.Graphics.FillRectangle(SystemBrushes.InactiveCaption, band);
            string text = Text ?? string.Empty;
            int alpha = 255;
            if (m_animationMode == TextAnimationMode.Typing)
                text = text.Substring(0, Math.Min(m_step, text.Length));
            else if (m_animationMode == TextAnimationMode.Fading)
                alpha = Math.Min(m_step, 255);
            using (Brush brush = new SolidBrush(Color.FromArgb(alpha, SystemColors.InactiveCaptionText)))
            using (StringFormat format = new StringFormat { LineAlignment = StringAlignment.Center })
                e.Graphics.DrawString(text, Font, brush, new RectangleF(4, 0, Width - 4, CaptionHeight), format);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
