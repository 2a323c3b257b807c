/*
 * Issues and checks time-limited activation keys, and keeps the activation state that results from
 * them. Buat turns an hour number counted from a fixed UTC epoch into twelve base-32 characters
 * that carry the hour and a 40-bit HMAC tag. Baca reverses that encoding and accepts a key only
 * when re-encoding gives the same characters. Aktifkan and Sisa then read and write a sealed state
 * record through Muat and Simpan, which keep one copy in a file and another in the registry. Uji
 * points both stores at a test location and runs a self-check whose steps depend on each other's
 * state.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

namespace BralaNix {
    // Paket gratisan: ambil key di situs, dapat 10 jam. Offline, transparan, tanpa auto-update.
    internal static class Lisensi {
        /// <summary>
        /// Length of the window in hours, counted by Sisa from the activation time and not from the
        /// key's hour.
        /// </summary>
        public const int JamBerlaku = 10;
        private static readonly DateTime Awal = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// Allowed distance in hours, either way, between a key's hour and the current hour; with
        /// current hour 100, a key for hour 85 differs by 15 and is refused.
        /// </summary>
        private const int SelisihJam = 14; // maks. umur key saat dipakai
        /// <summary>
        /// One symbol per 5-bit group, so exactly 32 symbols are needed because Buat masks each
        /// group with 31.
        /// </summary>
        private const string Huruf = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
        public const string Situs = "renrovio.example/script-gratis";

        // Placeholder: isi dengan kunci sebenarnya (32 byte, kunci = A xor B)
        private static readonly byte[] A = new byte[32];
        private static readonly byte[] B = new byte[32];
        private static byte[] kunci;
        /// <summary>
        /// Combines A and B byte by byte on first use and caches the result as the HMAC key.
        /// </summary>
        private static byte[] Kunci { get { if (kunci == null) { kunci = new byte[A.Length]; for (int k = 0; k < A.Length; k++) kunci[k] = (byte)(A[k] ^ B[k]); } return kunci; } }

        /// <summary>
        /// Whole UTC hours since the epoch, floored, so the number changes at each full hour.
        /// </summary>
        public static long JamSekarang() { return (long)Math.Floor((DateTime.UtcNow - Awal).TotalHours); }

        // ----- key: AGF-XXXX-XXXX-XXXX = jam (20 bit) + HMAC(jam) 40 bit, basis 32 -----
        private static byte[] Hmac(string s) { using (HMACSHA256 h = new HMACSHA256(Kunci)) return h.ComputeHash(Encoding.ASCII.GetBytes(s)); }
        /// <summary>
        /// Puts the low 20 bits of the hour in bits 40-59 and the first five HMAC bytes in bits
        /// 0-39, which makes 60 bits or twelve symbols. For hour 3, the top four symbols are 0, 0,
        /// 0 and 3, so the first group reads AAAD.
        /// </summary>
        public static string Buat(long jam) {
            byte[] d = Hmac("AGF1:" + jam);
            ulong v = ((ulong)(jam & 0xFFFFF) << 40) | ((ulong)d[0] << 32) | ((ulong)d[1] << 24) | ((ulong)d[2] << 16) | ((ulong)d[3] << 8) | d[4];
            StringBuilder sb = new StringBuilder();
            for (int i = 11; i >= 0; i--) sb.Append(Huruf[(int)((v >> (i * 5)) & 31)]);
            string t = sb.ToString();
            return "AGF-" + t.Substring(0, 4) + "-" + t.Substring(4, 4) + "-" + t.Substring(8, 4);
        }
        public static long Baca(string teks) {
            StringBuilder sb = new StringBuilder();
            // Uppercases the input and keeps only letters and digits, so lowercase input, dashes
            // and spaces still parse.
            foreach (char c in (teks ?? "").ToUpperInvariant()) if ((c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9')) sb.Append(c);
            string t = sb.ToString();
            if (t.StartsWith("AGF")) t = t.Substring(3);
            if (t.Length != 12) return -1;
            ulong v = 0;
            // Characters outside the alphabet, such as I, O, 0 and 1, make the key invalid.
            foreach (char c in t) { int i = Huruf.IndexOf(c); if (i < 0) return -1; v = (v << 5) | (uint)i; }
            // Only 20 bits remain above bit 40, so the decoded hour is always below 2^20.
            long jam = (long)(v >> 40);
            // Re-encodes the decoded hour and compares all twelve characters, so the 40 tag bits
            // must match exactly; otherwise the result is -1.
            return Buat(jam).Replace("-", "").Substring(3) == t ? jam : -1;
        }

        // ----- simpan duplikat: berkas + registry, HMAC-terikat. -----
        private static string Berkas { get { return UjiAkar == null
            ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RenroVio", "gratis.dat")
            : Path.Combine(UjiAkar, "gratis.dat"); } }
        private static string Reg { get { return UjiAkar == null ? @"Software\RenroVio\Gratis" : @"Software\RenroVio\GratisUji"; } }
        /// <summary>
        /// When set, both the file path and the registry subkey switch to test locations, so real
        /// state is untouched.
        /// </summary>
        public static string UjiAkar = null;

        /// <summary>
        /// Jam is the hour of the last accepted key, where 0 means none; Aktif is the activation
        /// time; Terakhir is the latest clock time seen.
        /// </summary>
        public struct Keadaan { public long Jam; public DateTime Aktif; public DateTime Terakhir; }

        /// <summary>
        /// The checks run in order on shared state: the key from 3 hours ago sets Jam, so reusing
        /// it or using the older 5-hour key afterwards must fail.
        /// </summary>
        public static string Uji(string akar) {
            UjiAkar = akar; Directory.CreateDirectory(akar);
            try { Registry.CurrentUser.DeleteSubKeyTree(Reg); } catch { }
            StringBuilder sb = new StringBuilder();
            Action<string, bool> cek = delegate(string nama, bool ok) { sb.AppendLine((ok ? "OK    " : "GAGAL ") + nama); };
            string alasan;
            long sekarang = JamSekarang();
            sb.AppendLine("key jam ini: " + Buat(sekarang));
            cek("belum ada key -> tidak aktif", Sisa(out alasan) == TimeSpan.Zero);
            cek("key acak ditolak", Aktifkan("AGF-ABCD-EFGH-JKLM") != "");
            cek("key 20 jam lalu ditolak", Aktifkan(Buat(sekarang - 20)) != "");
            cek("key 3 jam lalu diterima", Aktifkan(Buat(sekarang - 3)) == "");
            TimeSpan sisa = Sisa(out alasan);
            cek("aktif ~10 jam", sisa > TimeSpan.FromHours(9.9) && sisa <= TimeSpan.FromHours(10.0));
            cek("key sama dipakai ulang ditolak", Aktifkan(Buat(sekarang - 3)) != "");
            cek("key lebih lama ditolak", Aktifkan(Buat(sekarang - 5)) != "");
            cek("key huruf kecil + tanpa strip diterima", Aktifkan(Buat(sekarang).Replace("-", "").ToLower()) == "");
            // The seal no longer matches, so Muat ignores the file and uses the registry copy,
            // whose Jam is still the current hour; the key from one hour earlier is therefore
            // refused.
            File.WriteAllText(Berkas, "999999|0|0|00");
            cek("berkas diedit tidak membuka key lama", Aktifkan(Buat(sekarang - 1)) != "");
            // waktu habis: 10 jam setelah aktif -> tidak aktif, key baru jalan lagi
            Keadaan k = Muat(); k.Aktif = DateTime.UtcNow.AddHours(-11); k.Terakhir = DateTime.UtcNow.AddMinutes(-1);
            Simpan(k);
            cek("setelah 10 jam -> habis", Sisa(out alasan) == TimeSpan.Zero && alasan.Contains("habis"));
            // Hour sekarang+1 lies within the allowed distance and is above the stored Jam, so it
            // is accepted.
            cek("key baru setelah habis diterima", Aktifkan(Buat(sekarang + 1)) == "");
            // jam dimundurkan -> tidak aktif
            k = Muat(); k.Terakhir = DateTime.UtcNow.AddHours(2); Simpan(k);
            // Terakhir two hours ahead puts the current time more than 10 minutes before it.
            cek("jam komputer mundur -> berhenti", Sisa(out alasan) == TimeSpan.Zero && alasan.Contains("mundur"));
            try { Registry.CurrentUser.DeleteSubKeyTree(Reg); } catch { }
            try { Directory.Delete(akar, true); } catch { }
            return sb.ToString();
        }

        /// <summary>
        /// Seals hour, activation ticks and last-seen ticks with an HMAC over those fields, so
        /// editing any field breaks the match in Urai.
        /// </summary>
        private static string Tulis(Keadaan k) { string inti = k.Jam + "|" + k.Aktif.Ticks + "|" + k.Terakhir.Ticks; return inti + "|" + BitConverter.ToString(Hmac("S1:" + inti)).Replace("-", ""); }
        /// <summary>
        /// Returns false, leaving k at its defaults, when the field count is wrong, the uppercase
        /// hex seal differs or a number fails to parse.
        /// </summary>
        private static bool Urai(string s, out Keadaan k) {
            k = new Keadaan();
            try {
                string[] p = (s ?? "").Trim().Split('|');
                if (p.Length != 4) return false;
                string inti = p[0] + "|" + p[1] + "|" + p[2];
                if (BitConverter.ToString(Hmac("S1:" + inti)).Replace("-", "") != p[3]) return false;
                k.Jam = long.Parse(p[0]); k.Aktif = new DateTime(long.Parse(p[1]), DateTimeKind.Utc); k.Terakhir = new DateTime(long.Parse(p[2]), DateTimeKind.Utc);
                return true;
            } catch { return false; }
        }
        /// <summary>
        /// A valid registry copy wins over the file copy when it has a higher Jam, or the same Jam
        /// and a later Terakhir. If neither copy is valid, Jam stays 0, which means no key.
        /// </summary>
        public static Keadaan Muat() {
            Keadaan k = new Keadaan(), t;
            try { if (File.Exists(Berkas) && Urai(File.ReadAllText(Berkas), out t)) k = t; } catch { }
            try {
                using (RegistryKey r = Registry.CurrentUser.OpenSubKey(Reg))
                    if (r != null && Urai(r.GetValue("d") as string, out t) && (t.Jam > k.Jam || (t.Jam == k.Jam && t.Terakhir > k.Terakhir))) k = t;
            } catch { }
            return k;
        }
        /// <summary>
        /// Writes the same text to both stores and ignores a failure in either.
        /// </summary>
        private static void Simpan(Keadaan k) {
            string teks = Tulis(k);
            try { Directory.CreateDirectory(Path.GetDirectoryName(Berkas)); File.WriteAllText(Berkas, teks); } catch { }
            try { using (RegistryKey r = Registry.CurrentUser.CreateSubKey(Reg)) r.SetValue("d", teks); } catch { }
        }

        // Sisa waktu + alasan bila tidak aktif. Sekali jalan jam komputer tak boleh mundur.
        public static TimeSpan Sisa(out string alasan) {
            alasan = "";
            Keadaan k = Muat();
            DateTime kini = DateTime.UtcNow;
            if (k.Jam <= 0) { alasan = "Belum ada key. Ambil key gratis di " + Situs + "."; return TimeSpan.Zero; }
            // Tolerates 10 minutes of backward drift: with Terakhir at 12:00, a clock reading of
            // 11:55 passes, but 11:49 stops the session.
            if (kini < k.Terakhir.AddMinutes(-10)) { alasan = "Jam komputer mundur. Ambil key baru di " + Situs + "."; return TimeSpan.Zero; }
            TimeSpan sisa = k.Aktif.AddHours(JamBerlaku) - kini;
            if (sisa <= TimeSpan.Zero) { alasan = "Waktu gratis " + JamBerlaku + " jam sudah habis. Ambil key baru di " + Situs + "."; return TimeSpan.Zero; }
            // Moves Terakhir only forward and saves it, so a later rollback of the clock can be
            // detected.
            if (kini > k.Terakhir) { k.Terakhir = kini; Simpan(k); }
            return sisa;
        }

        /// <summary>
        /// Returns an empty string on success; otherwise it checks format, then age, then reuse,
        /// and returns a message for the first check that fails.
        /// </summary>
        public static string Aktifkan(string teks) {
            long jam = Baca(teks);
            if (jam < 0) return "Key tidak sah. Salin key dari " + Situs + ".";
            long sekarang = JamSekarang();
            if (Math.Abs(jam - sekarang) > SelisihJam) return "Key sudah kedaluwarsa. Ambil key terbaru di " + Situs + ".";
            Keadaan k = Muat();
            // Hours must strictly increase, so the same or an older key is refused even when it is
            // inside the allowed distance.
            if (jam <= k.Jam) return "Key ini sudah pernah dipakai. Tunggu key berganti di " + Situs + ", lalu salin yang baru.";
            DateTime kini = DateTime.UtcNow;
            Simpan(new Keadaan { Jam = jam, Aktif = kini, Terakhir = kini }); // key baru: reset 10 jam dari sini
            return "";
        }
    }
}
