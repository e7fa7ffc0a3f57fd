using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Threading;

using System.Reflection;
using System.Collections;

using ICSharpCode.SharpZipLib.Zip;

namespace A
{
    /// <summary>
    /// Unzip処理用 class
    /// </summary>
    public sealed class FB
    {
        #region Instance Attribute

        private String m_ZipFullPathName;
        private MemoryStream m_ZipStream;
        private Assembly m_Assembly;
        #endregion Instance Attribute

        #region Constructor

        /// <summary>
        /// パス付 Zip ファイル名を指定して ZipStream オブジェクトを作成します
        /// </summary>
        /// <param name="strFullPathName">Zip Full Path File Name</param>
        public FB( String strFullPathName )
        {
            this.m_ZipFullPathName = strFullPathName;
            this.m_ZipStream = null;

            ChangeFileSystemMode();
        }

        /// <summary>
        /// Unzip用のストリームオブジェクトを作成
        /// Ustrm Stream for Unzip
        /// </summary>
        /// <param name="ustrm">MemoryStream</param>
        public FB( MemoryStream ustrm )
        {
            this.m_ZipStream = ustrm;
            this.m_ZipFullPathName = "";

            ChangeFileSystemMode();
        }

        #endregion Constructor

        /// <summary>
        /// パス付き Zip 名取得
        /// Restore Zip FullPath Name
        /// </summary>
        public String ZipFile { get { return this.m_ZipFullPathName; } }

        /// <summary>
        /// Classが有効かどうか
        /// Is Zip instance valid or not
        /// </summary>
        public Boolean IsEmpty
        {
            get
            {
                return this.m_ZipFullPathName.Length == 0;
            }
        }

        //----------------------------------------------------------
        /// <summary>
        /// ファイルシステムのModeに依存したコードページを選択
        /// CodePage selector dependent on FileSystem Mode
        /// </summary>
        void ChangeFileSystemMode()
        {
            int iCodePage = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.OEMCodePage;
            //Because Win.9x system css retrun 1 in fault of WJIS/EUC
            if (1 == iCodePage)
            {
                iCodePage = System.Text.Encoding.Default.CodePage;
            }

            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            System.Text.EncodingInfo[] ei = System.Text.Encoding.GetEncodings();
            bool bCulture = false;
            foreach (System.Text.EncodingInfo e in ei)
            {
                bCulture |= (e.CodePage == iCodePage);
            }
            //dos or windows-1252 only when the culture's code page is missing
            foreach (System.Text.EncodingInfo e in ei)
            {
                if (e.CodePage == 437 && !bCulture) //dos
                {
                    iCodePage = 437;
                    break;
                }
                else if (e.CodePage == 1252 && !bCulture) //windows-1252 for Win.9x
                {
                    iCodePage = 1252;
                    break;
                }
            }
            ICSharpCode.SharpZipLib.Zip.ZipConstants.DefaultCodePage = iCodePage;
        }

        /// <summary>
        /// 明示的なアセンブリの設定(Specify Assembly)
        /// </summary>
        /// <param name="assem"></param>
        public void ToAssembly(Assembly assem)
        {
            m_Assembly = assem;
        }

        private Stream OpenStream()
        {
            Stream InStream = null;

            if( null != this.m_ZipStream )
            {
                InStream = new MemoryStream();
                this.m_ZipStream.WriteTo( InStream );
                InStream.Seek(0, SeekOrigin.Begin);
            }
            else if (File.Exists(m_ZipFullPathName) == true)
            {
                InStream = File.OpenRead(m_ZipFullPathName);
            }
            else
            {
                if (null == m_Assembly)
                {
                    m_Assembly = Assembly.GetEntryAssembly();
                }
                InStream = m_Assembly.GetManifestResourceStream(m_ZipFullPathName);
            }
            return InStream;
        }

                /// <summary>
        /// ZipFile内の名前リストを取得
        /// List zipped File Name
        /// </summary>
        /// <param name="strPattern"></param>
        /// <returns></returns>
        public String[] GetNameList(String strPattern)
        {
            String[] arStrFileList = null;
            ArrayList fileList = new ArrayList();

            ZipInputStream ZipStream = new ZipInputStream(this.OpenStream());

            ZipEntry zipEntry;
            while( (zipEntry = ZipStream.GetNextEntry())!= null )
            {
                if (zipEntry.Name.IndexOf(strPattern) >= 0)
                {
                    fileList.Add( zipEntry.Name );
                }
            }
            ZipStream.Close();

            arStrFileList = (fileList.ToArray(typeof(String)) as String[]);

            return arStrFileList;
        }

        /// <summary>
        /// Zip ファイル内に一致するエントリが含まれているかチェック
        /// </summary>
        /// <param name="strPattern">エントリ名の一部</param>
        /// <returns></returns>
        public Boolean HasEntry( String strPattern )
        {
            Boolean bFound = false;

            ZipInputStream ZipStream = new ZipInputStream(this.OpenStream());

            ZipEntry zipEntry;
            while( (zipEntry = ZipStream.GetNextEntry())!= null )
            {
                if (zipEntry.Name.IndexOf(strPattern) >= 0)
                {
                    bFound = true;
                    break;
                }
            }
            ZipStream.Close();

            return bFound;
        }

        /// <summary>
        /// ファイルを解凍しメモリストリームへ
        /// Unzip file into MemoryStream
        /// </summary>
        /// <param name="strFileName">file name to Unzip</param>
        /// <returns></returns>
        public MemoryStream UnzipMemory(String strFileName)
        {
            MemoryStream ms = null;
            if (strFileName != String.Empty)
            {
                ZipInputStream ZipStream = new ZipInputStream(this.OpenStream());

                ZipEntry zipEntry;
                int iSize = 0x800; //cache 2k
                byte[] Data = new byte[iSize];

                while ((zipEntry = ZipStream.GetNextEntry()) != null)
                {
                    if (zipEntry.Name.IndexOf(strFileName) >= 0)
                    {
                        ms = new MemoryStream();

                        while ((iSize = ZipStream.Read(Data, 0, Data.Length)) > 0)
                        {
                            ms.Write(Data, 0, iSize);
                        }

                        ms.Flush();
                        ms.Seek(0, SeekOrigin.Begin);
                        break;
                    }
                }
                ZipStream.Close();
            }

            return ms;
        }

        /// <summary>
        /// UnzipStream
        /// </summary>
        /// <param name="strFileName"></param>
        /// <param name="outSize"></param>
        /// <returns></returns>
        public Stream UnzipStream(String strFileName
            ,out Int64 outSize
            )
        {
            Stream ms = null;
            outSize = 0;
            if (strFileName != String.Empty)
            {
                ZipInputStream ZipStream = new ZipInputStream(this.OpenStream());

                ZipEntry zipEntry;
                while ((zipEntry = ZipStream.GetNextEntry()) != null)
                {
                    if (zipEntry.Name.IndexOf(strFileName) >= 0)
                    {
                        outSize = zipEntry.Size;
                        ms = ZipStream;
                        break;
                    }
                }
                if (ms == null)
                {
                    ZipStream.Close();
                }
            }

            return ms;
            
        }


        /// <summary>
        /// Unzipを実施
        /// </summary>
        /// <param name="strFrom"></param>
        /// <param name="strTo"></param>
        public void ExtractFile(String strFrom, String strTo)
        {
            if (strFrom != String.Empty)
            {
                ZipInputStream ZipStream = new ZipInputStream(this.OpenStream());

                ZipEntry zipEntry;

                int iSize = 0x10000;//read per 64k
                byte[] Data = new byte[iSize];

                while ((zipEntry = ZipStream.GetNextEntry()) != null)
                {
                    if (zipEntry.Name == strFrom)
                    {
                        FileStream hWrite = new FileStream(strTo, FileMode.Create, FileAccess.Write);
                        while ((iSize = ZipStream.Read(Data, 0, Data.Length)) > 0)
                        {
                            hWrite.Write(Data, 0, iSize);
                        }
                        hWrite.Flush();
                        hWrite.Close();
                        break;
                    }
                }
                ZipStream.Close();
            }
        }

    }
}
