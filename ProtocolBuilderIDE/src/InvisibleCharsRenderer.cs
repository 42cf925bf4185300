using System.Drawing;
using FastColoredTextBoxNS;

namespace ProtocolBuilderIDE
{
    /// <summary>
    /// Style that shows invisible characters: a dot in the middle of each space and a pilcrow
    /// after the last character of a line. Applied with the pattern @".$|.\r\n|\s".
    /// </summary>
    public class InvisibleCharsRenderer : Style
    {
        Pen pen;

        public InvisibleCharsRenderer(Pen pen)
        {
            this.pen = pen;
        }

        public override void Draw(Graphics gr, Point position, Range range)
        {
            var tb = range.tb;
            using (Brush brush = new SolidBrush(pen.Color))
            {
                foreach (var place in range)
                {
                    Point point = tb.PlaceToPoint(place);
                    if (tb[place].c == ' ')
                        gr.DrawLine(pen, point.X + tb.CharWidth / 2, point.Y + tb.CharHeight / 2, point.X + tb.CharWidth / 2 + 1, point.Y + tb.CharHeight / 2);
                    if (tb[place.iLine].Count - 1 == place.iChar)
                        gr.DrawString("\u00b6", tb.Font, brush, point.X + tb.CharWidth, point.Y);
                }
            }
        }
    }
}
