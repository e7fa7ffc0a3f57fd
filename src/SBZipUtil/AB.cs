using System;
using System.Text;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;
using System.Security.Cryptography;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace A
{
    /// <summary>
    /// B 埋め込みリソース読み込みユーティリィティクラス このクラスは継承できません。          
    /// B embedded resource reader utilice class 
    /// </summary>
    internal sealed class AB
    {
        private static readonly Object g_syncObject;
        private static readonly Int32 g_memReadBufferMaximumSize;
        private static readonly Int32 g_memReadBufferSizeAssumptie;
        private static readonly MemoryStream g_MemReadBuffer;
        private static readonly MemoryStream g_msDecompressBuffer;
        private static readonly Byte g_bReserved;

        #region Constructor
        static AB()
        {
            g_MemReadBuffer = null;
            g_msDecompressBuffer = null;
            g_memReadBufferMaximumSize = Int32.MaxValue; //read buffer capacity limit
            g_memReadBufferSizeAssumptie = Int32.MinValue; ////// read buffer estmated capacity
            g_MemReadBuffer = new MemoryStream(0);
            g_msDecompressBuffer = new MemoryStream(0);
            g_syncObject = new Object();
        }
		#endregion

        #region Instance Method
        /// <summary>
        /// get Internal Domain Name
        /// </summary>
        /// <param name="Assemble"></param>
        /// <returns></returns>
        private static String GetName(Assembly Assemble)
        {
            String strAssemblyBasename = Assemble.FullName;

            int intPosition = strAssemblyBasename.IndexOf(',');

            if (intPosition >= 0)
			{
				strAssemblyBasename = strAssemblyBasename.Substring(0, intPosition);
			}

            return strAssemblyBasename;
        }

        //----------------------------------------------------------
        /// <summary>
        /// Return Of Public Key Token Byte From String
        /// </summary>
        /// <param name="Assemble"></param>
        /// <returns></returns>
        private static Byte[] GetPublicKeyToken(Assembly Assemble)
        {
            try
            {
                String strAssemblyFullName = Assemble.FullName;

                int intPosition = strAssemblyFullName.IndexOf("PublicKeyToken=");

                if (intPosition < 0)
				{
					intPosition = strAssemblyFullName.IndexOf("publickeytoken=");
				}

                // if we find no token, return
                if (intPosition < 0) return null;

                intPosition += 15;
                // 'null' token returns null, too
                if (strAssemblyFullName[intPosition] == 'n'
                    || strAssemblyFullName[intPosition] == 'N') return null;
                // take the raw token
                String strToken = strAssemblyFullName.Substring(intPosition, 16);
                long llToken = Int64.Parse(strToken, System.Globalization.NumberStyles.HexNumber);
                Byte[] ar = BitConverter.GetBytes(llToken);
                // reverse bytes: Unicode or BigEndian to Intel
                Array.Reverse(ar);
                return ar;
            }
            catch
            {
            }
            return null;
        }
        #endregion

        #region Read All
        /// <summary>
        /// stream ファイル全体をを安全な領域へコピー
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        internal static Byte[] ReadAll(Stream stream)
        {
            Byte[] bytes;
			
            Monitor.Enter(g_syncObject);
            try
            {
                bytes = ReadAllInternal(97,stream);
            }
            finally
            {
                Monitor.Exit(g_syncObject);
            }

            return bytes;
        }

		internal static Byte[] ReadAll(long nPatternKey, Stream InputStream)
		{
			try
			{
				return ReadAll(InputStream);
			}
			catch (HostProtectionException)
			{
				return ReadAllInternal(97, InputStream);
			}
		}

		internal static Byte[] ReadAllInternal(long nPatternKey, Stream InputStream)
		{
			Stream inputStream=InputStream;
			MemoryStream memReadBuffer = null;
		
			for (int index = 1; index < 4; index++)
			{
				int intSkipingSize = InputStream.ReadByte();
			}

			//get 4th
			ushort rawFlagValue = (ushort)InputStream.ReadByte();
			//get inverse value to compare that zero or non-zero
			rawFlagValue = (ushort)~rawFlagValue;

			if ((rawFlagValue & 0x0002) != 0)
			{
				// with encrypt 
				DESCryptoServiceProvider cryptoServiceProvider = new DESCryptoServiceProvider();

				// get IV
				byte[] array = new byte[8];
				int intRecvSize = InputStream.Read(array, 0, 8);
				cryptoServiceProvider.IV = array;

				// explictly specified password or Sub3
				byte[] strDecypterKey = new byte[8];
				int intReadSize = InputStream.Read(strDecypterKey, 0, strDecypterKey.Length);

				// generic default password if is zero
				Boolean bCheck = true;
				foreach (byte item in strDecypterKey)
				{
					if (item != 0)
					{
						bCheck = false;
						break;
					}
				}
				if (bCheck)
				{
					strDecypterKey = AB.GetPublicKeyToken(Assembly.GetExecutingAssembly());
				}

				//DES Key
				cryptoServiceProvider.Key = strDecypterKey;

				// if buffer not yet
				if (g_MemReadBuffer == null)
				{
					// Pre-initial buffer size
					if (g_memReadBufferMaximumSize == Int32.MaxValue)
					{
						g_MemReadBuffer.Capacity = (int)InputStream.Length;
					}
					else
					{
						g_MemReadBuffer.Capacity = g_memReadBufferMaximumSize;
					}
				}
				g_MemReadBuffer.SetLength(0);
				g_MemReadBuffer.Position = 0;

				// decrypt as a memory stream
				ICryptoTransform _transform = cryptoServiceProvider.CreateDecryptor();
				int nInSizePerLumb = _transform.InputBlockSize;
				int nOutSizePerLumb = _transform.OutputBlockSize;
				byte[] rgOutputArray = new byte[_transform.OutputBlockSize];
				byte[] rgInputArray = new byte[_transform.InputBlockSize];

				int i = (int)InputStream.Position;
				int nIndex;
				while (i + nInSizePerLumb < InputStream.Length)
				{
					intReadSize = InputStream.Read(rgInputArray, 0, nInSizePerLumb);

					nIndex = _transform.TransformBlock(rgInputArray, 0, nInSizePerLumb, rgOutputArray, 0);
					g_MemReadBuffer.Write(rgOutputArray, 0, nIndex);
					i += nInSizePerLumb; ;
				}

				intReadSize = InputStream.Read(rgInputArray, 0, (int)(InputStream.Length - i));

				byte[] output = _transform.TransformFinalBlock(rgInputArray, 0, (int)(InputStream.Length - i));
				g_MemReadBuffer.Write(output, 0, output.Length);

				inputStream = g_MemReadBuffer;
				inputStream.Position = 0;
				memReadBuffer = g_MemReadBuffer;

			}

			//is compressed?
			if ((rawFlagValue & 0x0008) != 0)
			{
				if (g_msDecompressBuffer == null)
				{
					if (g_memReadBufferSizeAssumptie == Int32.MinValue)
					{
						// estimated buffer size
						g_msDecompressBuffer.Capacity = (int)inputStream.Length * 2;
					}
					else
					{
						g_msDecompressBuffer.Capacity = g_memReadBufferSizeAssumptie;
					}
				}
				g_msDecompressBuffer.SetLength(0);
				g_msDecompressBuffer.Position = 0;


				DeflateStream def = new DeflateStream(inputStream, CompressionMode.Decompress);
				int defRead = 1000;
				byte[] bufferRead = new byte[defRead];
				int i;
				do
				{
					i = def.Read(bufferRead, 0, defRead);
					if (i > 0)
					{
						g_msDecompressBuffer.Write(bufferRead, 0, i);
					}
				} while (i >= defRead);

				memReadBuffer = g_msDecompressBuffer;
			}

			if (memReadBuffer != null) return memReadBuffer.ToArray();

			//----------------------------------------------------------
			// read output to array
			byte[] arReadBuffer = new byte[InputStream.Length - InputStream.Position];

			int Count = InputStream.Read(arReadBuffer, 0, arReadBuffer.Length);

			return arReadBuffer;
		}
		#endregion
	}
}
