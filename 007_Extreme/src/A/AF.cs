namespace A
{
	// LP.cs declares this class too, beside generic LAPACK routines that do not compile yet; the generic BLAS reads
	// routine names through it now. The same reader of the library's hidden string table (which ZE decodes to
	// nothing here); when LP.cs comes in, its class replaces this one.
	internal class AF {
		internal static readonly byte[] stringTable;
		/// <summary>
		/// The table is loaded once from an embedded resource of the executing assembly. Every
		/// later O(offset) call indexes into it, so a bad offset throws IndexOutOfRangeException.
		/// </summary>
		static AF() {
			if (AF.stringTable == null) {
				string text = "RXh0cmVtZS5OdW1lcmljcy5HZW5lcmljLk5ldDQwJA==";
				byte[] array = System.Convert.FromBase64String(text);
				text = System.Text.Encoding.UTF8.GetString(array, 0, array.Length);
				System.IO.Stream manifestResourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(text);
				AF.stringTable = ZE.O(97L, manifestResourceStream);
			}
		}
		/// <summary>
		/// Each entry starts with a byte-length prefix whose width is set by its top bits. A clear
		/// high bit means a 1-byte length (0 to 127). Bits 10 mean a 2-byte length with 14 usable
		/// bits. Bits 11 mean a 4-byte length with 30 usable bits. For example, 0x81 0x02 gives
		/// 0x102 = 258 bytes. After the prefix, offset points at the text.
		/// </summary>
		internal static string O(int offset) {
			int length = 0;
			if ((AF.stringTable[offset] & 128) == 0) {
				length = AF.stringTable[offset];
				offset++;
			} else if ((AF.stringTable[offset] & 64) == 0) {
				length = ((int)AF.stringTable[offset] & -129) << 8;
				length |= (int)AF.stringTable[offset + 1];
				offset += 2;
			} else {
				length = ((int)AF.stringTable[offset] & -193) << 24;
				length |= (int)AF.stringTable[offset + 1] << 16;
				length |= (int)AF.stringTable[offset + 2] << 8;
				length |= (int)AF.stringTable[offset + 3];
				offset += 4;
			}
			// A zero length yields an empty string without touching the bytes that follow the
			// prefix.
			if (length < 1) {
				return string.Empty;
			}
			// The length counts bytes of UTF-16 text, so 258 bytes decode to 129 characters.
			// Interning makes repeated lookups of the same offset share one string instance.
			string result = System.Text.Encoding.Unicode.GetString(AF.stringTable, offset, length);
			return string.Intern(result);
		}
	}
}
