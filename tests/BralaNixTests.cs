/*
 * Tests the licence logic and window against a random temporary root and a test registry key, both
 * cleared around each test.
 */
using System;
using System.Drawing;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace BralaNix.Tests {
    // Lisensi menyimpan keadaannya statis, jadi semua uji ada di satu kelas dan jalan berurutan,
    // masing-masing dengan simpanan uji yang baru (bukan milik pengguna).
    public class BralaNixTests : IDisposable {
        private readonly string akar = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        /// <summary>
        /// Passing false makes the delete skip silently when the key does not exist.
        /// </summary>
        public BralaNixTests() { Lisensi.UjiAkar = akar; Registry.CurrentUser.DeleteSubKeyTree(@"Software\RenroVio\GratisUji", false); }
        public void Dispose() { Registry.CurrentUser.DeleteSubKeyTree(@"Software\RenroVio\GratisUji", false); if (Directory.Exists(akar)) Directory.Delete(akar, true); }

        [Fact]
        public void UjiLisensiTanpaGagal() { Assert.DoesNotContain("GAGAL", Lisensi.Uji(akar)); }

        [Fact]
        public void JendelaMengaktifkanKey() {
            using (FormLisensi f = new FormLisensi()) {
                f.Show();
                Assert.StartsWith("Belum ada key", f.Status);
                f.KotakKey.Text = ""; f.TombolAktifkan.PerformClick();
                Assert.StartsWith("Key tidak sah", f.Status);
                string key = Lisensi.Buat(Lisensi.JamSekarang());
                f.KotakKey.Text = key; f.TombolAktifkan.PerformClick();
                Assert.True(f.Aktif);
                // A freshly made key shows a remaining time just under the full period, truncated
                // to 9 hours 59 minutes.
                Assert.Equal("Key aktif, sisa 9 jam 59 menit.", f.Status);
                using (Bitmap b = new Bitmap(f.Width, f.Height)) {
                    // Centang di samping status aktif: sudutnya di (36, 109) pada area klien.
                    f.DrawToBitmap(b, new Rectangle(0, 0, f.Width, f.Height));
                    // The window's screen location expressed in client coordinates is negative by
                    // the border and title sizes, so subtracting it maps client points onto the
                    // whole-window bitmap.
                    Point o = f.PointToClient(f.Location);
                    Assert.Equal(UiPainter.Success.ToArgb(), b.GetPixel(36 - o.X, 109 - o.Y).ToArgb());
                }
                // Submitting the same key a second time is rejected as already used, and Aktif
                // drops to false.
                f.TombolAktifkan.PerformClick();
                Assert.False(f.Aktif);
                Assert.StartsWith("Key ini sudah pernah dipakai", f.Status);
            }
        }

        [Fact]
        public void KeyMasaDepanDitolakLewatEmpatBelasJam() {
            long sekarang = Lisensi.JamSekarang();
            // A key stamped 20 hours ahead is refused while one 13 hours ahead activates, which
            // brackets a limit between 14 and 20 hours.
            Assert.StartsWith("Key sudah kedaluwarsa", Lisensi.Aktifkan(Lisensi.Buat(sekarang + 20)));
            Assert.Equal("", Lisensi.Aktifkan(Lisensi.Buat(sekarang + 13)));
        }

        [Fact]
        public void GarisTetapDiDalamKotak() {
            using (Bitmap b = new Bitmap(102, 42)) using (Graphics g = Graphics.FromImage(b)) {
                UiPainter.Garis(g, Color.Red, new Rectangle(1, 1, 100, 40));
                // The outline must end on the rectangle's last pixel (100, 40), and the pixel just
                // beyond it must stay transparent.
                Assert.Equal(Color.Red.ToArgb(), b.GetPixel(100, 40).ToArgb());
                Assert.Equal(0, b.GetPixel(101, 41).A);
            }
        }
    }
}
