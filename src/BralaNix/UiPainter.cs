/*
 * Supplies a shared palette, font factories and small GDI+ drawing helpers. Each drawing helper
 * creates its own brush or pen and disposes it after the one draw call, so callers pass only
 * colours and geometry.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace BralaNix {
    static class UiPainter {
        public static readonly Color BackgroundDeep = Color.FromArgb(10, 18, 28);
        public static readonly Color BackgroundBase = Color.FromArgb(15, 26, 39);
        public static readonly Color SurfaceLow = Color.FromArgb(19, 30, 44);
        public static readonly Color SurfaceHigh = Color.FromArgb(26, 39, 56);
        public static readonly Color Line = Color.FromArgb(34, 48, 68);
        public static readonly Color TextPrimary = Color.FromArgb(242, 246, 251);
        public static readonly Color TextSecondary = Color.FromArgb(182, 194, 211);
        public static readonly Color TextMuted = Color.FromArgb(120, 136, 158);
        public static readonly Color Primary = Color.FromArgb(11, 111, 232);
        public static readonly Color PrimaryHi = Color.FromArgb(46, 139, 255);
        public static readonly Color Success = Color.FromArgb(29, 185, 84);
        public static readonly Color Gold = Color.FromArgb(245, 181, 59);
        public static readonly Color Merah = Color.FromArgb(214, 64, 52);
        /// <summary>
        /// Each call returns a new Font, which the caller owns and should dispose; the size is in
        /// points.
        /// </summary>
        public static Font SegoeFont(float s, bool tebal = false) {
            return new Font("Segoe UI", s, tebal ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Point);
        }
        public static Font TahomaFont(float s, bool tebal = false) {
            return new Font("Tahoma", s, tebal ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Point);
        }
        public static void FillRect(Graphics g, Color c, Rectangle r) { using (var b = new SolidBrush(c)) g.FillRectangle(b, r); }
        /// <summary>
        /// Width and height are reduced by one because DrawRectangle covers one pixel more than
        /// FillRectangle, so a 10×10 rectangle is outlined on pixels 0 to 9.
        /// </summary>
        public static void Garis(Graphics g, Color c, Rectangle r) { using (var p = new Pen(c)) g.DrawRectangle(p, r.X, r.Y, r.Width - 1, r.Height - 1); }
        /// <summary>
        /// A rata of 2 aligns right, 1 centres, and any other value aligns left. With tengahV false
        /// the text starts at the top. Text that overflows the rectangle is cut off with an
        /// ellipsis.
        /// </summary>
        public static void DrawText(Graphics g, string s, Font f, Color c, RectangleF r, int rata = 0, bool tengahV = true) {
            using (var b = new SolidBrush(c))
            using (var sf = new StringFormat { Alignment = rata == 2 ? StringAlignment.Far : rata == 1 ? StringAlignment.Center : StringAlignment.Near, LineAlignment = tengahV ? StringAlignment.Center : StringAlignment.Near, Trimming = StringTrimming.EllipsisCharacter })
                g.DrawString(s, f, b, r, sf);
        }
        /// <summary>
        /// Shapes are given on a 48-unit grid scaled to size s and offset by x and y. With s=96,
        /// point (24, 14.2) lands at (x+48, y+28.4). Later polygons paint over earlier ones.
        /// </summary>
        public static void Logo(Graphics g, float x, float y, float s) {
            Func<float[], PointF[]> p = a => { var q = new PointF[a.Length / 2]; for (int i = 0; i < q.Length; i++) q[i] = new PointF(x + a[i * 2] * s / 48f, y + a[i * 2 + 1] * s / 48f); return q; };
            using (var b = new SolidBrush(Primary)) g.FillPolygon(b, p(new float[] { 15.5f, 26.2f, 32.6f, 29.4f, 31.4f, 34.6f, 14.3f, 31.4f }));
            using (var b = new SolidBrush(Color.FromArgb(10, 79, 174))) g.FillPolygon(b, p(new float[] { 19, 3, 28, 3, 13, 45, 4, 45 }));
            using (var b = new SolidBrush(PrimaryHi)) g.FillPolygon(b, p(new float[] { 20, 3, 29, 3, 44, 45, 35, 45 }));
            using (var b = new SolidBrush(Color.FromArgb(140, 196, 255))) g.FillPolygon(b, p(new float[] { 20, 3, 28, 3, 24, 14.2f }));
        }
        /// <summary>
        /// Draws a two-stroke tick with round ends inside an 11×9 pixel area starting at (x, y+1).
        /// </summary>
        public static void Centang(Graphics g, int x, int y, Color c) {
            using (var p = new Pen(c, 2f) { StartCap = LineCap.Round, EndCap = LineCap.Round }) g.DrawLines(p, new[] { new Point(x, y + 5), new Point(x + 4, y + 9), new Point(x + 11, y + 1) });
        }
    }
}
