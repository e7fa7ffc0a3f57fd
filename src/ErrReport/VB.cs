using System;
using System.Text;

namespace A
{
	/// <summary>
	/// VB クラスの概要の説明です。 b 
	/// </summary>
	internal sealed class VB
	{
		internal static readonly Byte[] m_stSystemVersion;
		static VB()
		{
            if (VB.m_stSystemVersion == null)
			{
				String fmt = "U0JaaXBVdGlsJA==";
				Byte[] enc = System.Convert.FromBase64String(fmt);
				String res = Encoding.UTF8.GetString(enc, 0, enc.Length);

				System.IO.Stream stVersion = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(res);

				// construct read 
				VB.m_stSystemVersion = AB.ReadAll(97, stVersion);
			}

		}

		public VB()
		{
		}

		internal static String ReadPooledString(int offset)
		{
			int length = 0;
			if (((VB.m_stSystemVersion[offset]) & 0x80) == 0x00)
			{
				length = VB.m_stSystemVersion[offset];
				offset += 1;
			}
			else if (((VB.m_stSystemVersion[offset]) & 0x40) == 0x00)
			{
				length = ((VB.m_stSystemVersion[offset]) & (~0x80)) << 8;
				length |= VB.m_stSystemVersion[offset + 1];
				offset += 2;
			}
			else
			{
				length = ((VB.m_stSystemVersion[offset]) & (~0xC0)) << 24;
				length |= VB.m_stSystemVersion[offset + 1] << 16;
				length |= VB.m_stSystemVersion[offset + 2] << 8;
				length |= VB.m_stSystemVersion[offset + 3];
				offset += 4;
			}

			if (length < 1) return string.Empty;

			String s = Encoding.Unicode.GetString( VB.m_stSystemVersion, offset, length);
			return String.Intern(s);
		}
	}
}
