/*
 * Shows a licence window with a painted header, a status box, a key text box and an activate
 * button. Clicking the button hands the typed key to Lisensi.Aktifkan, and then either shows its
 * error or rereads the remaining time through Segarkan. A one-minute timer repeats Segarkan, and
 * OnPaint draws only from the shared Status and Aktif fields.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BralaNix {
    // Jendela program: status key gratis, kotak key dan tombol Aktifkan.
    internal class FormLisensi : Form {
        /// <summary>
        /// Internal so tests can type a key and press the button directly.
        /// </summary>
        internal readonly TextBox KotakKey = new TextBox { Location = new Point(20, 148), Width = 290, BackColor = UiPainter.SurfaceHigh, ForeColor = UiPainter.TextPrimary };
        internal readonly Button TombolAktifkan = new Button { Text = "Aktifkan", Location = new Point(320, 146), Size = new Size(100, 28), FlatStyle = FlatStyle.Flat, BackColor = UiPainter.Primary, ForeColor = UiPainter.TextPrimary };
        /// <summary>
        /// A Windows Forms timer, so its ticks run on the UI thread, the same thread as the click
        /// handler.
        /// </summary>
        private readonly Timer waktu = new Timer { Interval = 60000 };
        internal string Status = "";
        internal bool Aktif;

        public FormLisensi() {
            Text = "BralaNix"; ClientSize = new Size(440, 200); BackColor = UiPainter.BackgroundBase; DoubleBuffered = true;
            Controls.Add(KotakKey); Controls.Add(TombolAktifkan);
            TombolAktifkan.Click += delegate {
                string hasil = Lisensi.Aktifkan(KotakKey.Text);
                // An empty result means success. On failure Aktif is cleared even if an earlier
                // key is still running, and the error stays visible until the next timer tick
                // overwrites it.
                if (hasil != "") { Status = hasil; Aktif = false; Invalidate(); } else Segarkan();
            };
            // Dibaca ulang tiap menit: habisnya 10 jam atau jam yang dimundurkan tampil selagi jendela terbuka.
            waktu.Tick += delegate { Segarkan(); };
            waktu.Start();
            // The timer is not among Controls, so it is disposed here together with the form.
            Disposed += delegate { waktu.Dispose(); };
            Segarkan();
        }

        internal void Segarkan() {
            string alasan;
            TimeSpan sisa = Lisensi.Sisa(out alasan);
            Aktif = sisa > TimeSpan.Zero;
            // TotalHours is truncated and Minutes is the minute component, so 9:59:30 left reads
            // "9 jam 59 menit" and 26:05 reads "26 jam 5 menit".
            Status = Aktif ? "Key aktif, sisa " + (int)sisa.TotalHours + " jam " + sisa.Minutes + " menit." : alasan;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e) {
            Graphics g = e.Graphics;
            UiPainter.FillRect(g, UiPainter.BackgroundDeep, new Rectangle(0, 0, ClientSize.Width, 64));
            UiPainter.Logo(g, 20, 12, 40);
            using (Font f = UiPainter.SegoeFont(16, true)) UiPainter.DrawText(g, "BralaNix", f, UiPainter.TextPrimary, new RectangleF(70, 12, 350, 40));
            Rectangle kotak = new Rectangle(20, 80, 400, 50);
            UiPainter.FillRect(g, UiPainter.SurfaceLow, kotak);
            UiPainter.Garis(g, UiPainter.Line, kotak);
            // When a check mark is drawn, the text below starts at x = 52 instead of 32 to leave
            // room for it.
            if (Aktif) UiPainter.Centang(g, 32, 100, UiPainter.Success);
            using (Font f = UiPainter.SegoeFont(9)) UiPainter.DrawText(g, Status, f, Aktif ? UiPainter.Success : UiPainter.Merah, new RectangleF(Aktif ? 52 : 32, 82, 380, 46));
            base.OnPaint(e);
        }
    }
}
