using System;
using System.Collections.Generic;
using System.Drawing;
using FastColoredTextBoxNS;

namespace ProtocolBuilderIDE
{
    /// <summary>
    /// Style that draws an image in place of each of its text keys (":ST", ":CT", ...). Animated
    /// images are stepped by a timer that repaints the owning editor.
    /// </summary>
    public class GifImageStyle : Style
    {
        FastColoredTextBox parent;
        System.Windows.Forms.Timer timer;

        public Dictionary<string, Image> ImagesByText { get; private set; }

        public GifImageStyle(FastColoredTextBox parent)
        {
            this.parent = parent;
            ImagesByText = new Dictionary<string, Image>();
            timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                ImageAnimator.UpdateFrames();
                this.parent.Invalidate();
            };
        }

        /// <summary>
        /// Starts animating the registered images that have several frames.
        /// </summary>
        public void StartAnimation()
        {
            foreach (var image in ImagesByText.Values)
            {
                if (ImageAnimator.CanAnimate(image))
                {
                    ImageAnimator.Animate(image, OnFrameChanged);
                    timer.Start();
                }
            }
        }

        void OnFrameChanged(object sender, EventArgs args)
        {
        }

        public override void Draw(Graphics gr, Point position, Range range)
        {
            string text = range.Text;
            int w = range.tb.CharWidth, h = range.tb.CharHeight;
            using (Brush back = new SolidBrush(range.tb.BackColor))
            {
                for (int i = 0; i < text.Length; i++)
                {
                    foreach (var pair in ImagesByText)
                    {
                        if (string.CompareOrdinal(text, i, pair.Key, 0, pair.Key.Length) != 0)
                            continue;
                        // The key's cells are blanked and the image is fitted into them.
                        var cell = new Rectangle(position.X + i * w, position.Y, pair.Key.Length * w, h);
                        gr.FillRectangle(back, cell);
                        float k = Math.Min(1f, Math.Min((float)cell.Width / pair.Value.Width, (float)h / pair.Value.Height));
                        float iw = pair.Value.Width * k, ih = pair.Value.Height * k;
                        gr.DrawImage(pair.Value, cell.X + (cell.Width - iw) / 2, cell.Y + (h - ih) / 2, iw, ih);
                        i += pair.Key.Length - 1;
                        break;
                    }
                }
            }
        }

        public override void Dispose()
        {
            timer.Dispose();
            base.Dispose();
        }
    }
}
