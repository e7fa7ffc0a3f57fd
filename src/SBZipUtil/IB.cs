using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using System.Threading;

using System.Collections;

using ICSharpCode.SharpZipLib.Zip;

namespace A
{
    /// <summary>
    /// ファイルを圧縮する Zip 作成クラス
    /// Zip Creation Class
    /// </summary>
    public sealed class IB
    {
        #region Instance Attribute

        private String m_ZipFileName;

        private BB m_rglstFileEntry;
        private FB m_cUnzipper;

        private Hashtable m_arstrReadEntries;

        #endregion // Instance Attribute

        #region Instance Constructor

        /// <summary>
        /// Zip ファイルを作成するためのインスタンスを初期化します
        /// Zip File Creator InstaceInitilize
        /// </summary>
        /// <param name="strZipFile">ファイル名を格納している変数</param>
        public IB( String strZipFile )
        {
            m_arstrReadEntries = new Hashtable();

            this.m_ZipFileName = strZipFile;

            this.m_rglstFileEntry = new BB();

            this.ChangeFileSystemMode();
        }

        //----------------------------------------------------------
        /// <summary>
        /// ファイル名を指定しないで作る場合
        /// </summary>
        public IB()
        {
            m_arstrReadEntries = new Hashtable();

            this.m_rglstFileEntry = new BB();

            ChangeFileSystemMode();
        }
        #endregion Instance Constructor

        #region Instance Property Method

        public FB UnzipHandler
        {
            get
            {
                return this.m_cUnzipper;
            }
            set
            {
                this.m_cUnzipper = value;
            }
        }

        public String ZipFile
        {
            get
            {
                return this.m_ZipFileName;
            }
            set
            {
                this.m_ZipFileName = value;
            }
        }

        #endregion

        //----------------------------------------------------------
        /// <summary>
        /// ファイルシステムのModeによって文字コードの決定
        /// </summary>
        private void ChangeFileSystemMode()
        {
            int iCodePage = Thread.CurrentThread.CurrentCulture.TextInfo.OEMCodePage;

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


        #region Instance Method
        /// <summary>
        /// ファイルリストをクリア
        /// Clear File List
        /// </summary>
        public void Clear()
        {
            this.m_rglstFileEntry.Clear();
        }

        /// <summary>
        /// ファイルをリストに追加して置く
        /// Add File to the list
        /// </summary>
        /// <param name="jo"></param>
        public void Add(OB jo)
        {
            this.m_rglstFileEntry.Add(jo);
        }


        /// <summary>
        /// ファイルをリストに追加して置く
        /// Add File to the lisi
        /// </summary>
        /// <param name="strFile"></param>
        public void Add(String strFile)
        {
            this.m_rglstFileEntry.Add(new OB(strFile));
        }

        /// <summary>
        /// ファイル名を指定してリストに追加して置く
        /// Add file with saving name
        /// </summary>
        /// <param name="strFile"></param>
        /// <param name="strName"></param>
        public void Add(String strFile, String strName)
        {
            this.m_rglstFileEntry.Add(new OB(strFile, strName));
        }

        /// <summary>
        /// ファイル名を指定して Add
        /// </summary>
        /// <param name="strSaveName"></param>
        /// <param name="RawArray"></param>
        public void Add(String strSaveName, Byte[] RawArray)
        {
            this.m_rglstFileEntry.Add(new OB(strSaveName, RawArray) );
        }
        
        /// <summary>
        /// 圧縮済みZipファイルを生成します
        /// Generate Zipped File 
        /// </summary>
        public void MakeZipFile()
        {
            //Input(source)file collector
            m_arstrReadEntries = new Hashtable();

            //Output(destination)file creator
            ZipOutputStream ZipStream = new ZipOutputStream(File.Create( this.m_ZipFileName ) );

            //Zip Level's not understood
            ZipStream.SetLevel(5);

            //Buffer
            int iSize = 0x800;//2k Byte;
            Byte[] Data = new Byte[iSize];

            //Local work variables
            OB cUse;
            DateTime dt;
            Int64 stat_st_size;
            String strBaseName;
            Stream InStream;
            FileInfo fileinfo;

            ZipEntry zipEntry;
            foreach (Object jo in m_rglstFileEntry )
            {
                cUse = (OB)jo;

                // Avoid to Double Registration
                if (m_arstrReadEntries.Contains(cUse.FileName) == false)
                {
                    //----------------------------------------------------------
                    // Open new source Stream
                    InStream = null;
                    //----------------------------------------------------------
                    if (cUse.ReadOnly == true && null != m_cUnzipper)
                    {
                        InStream = this.m_cUnzipper.UnzipMemory(cUse.FileName);

                        fileinfo = new FileInfo(cUse.FileName);

                        strBaseName = fileinfo.Name;
                        dt = fileinfo.LastWriteTime;
                        stat_st_size = InStream.Length;
                    }
                    else
                    {
                        if (cUse.HasRawData == true)
                        {
                            InStream = new MemoryStream(cUse.RawData, false);

                            strBaseName = cUse.Name;

                            stat_st_size = InStream.Length;
                            dt = DateTime.UtcNow;
                        }
                        else
                        {
                            strBaseName = cUse.Name;
                            InStream = File.OpenRead( cUse.FileName );

                            dt = DateTime.UtcNow;

                            stat_st_size = InStream.Length;
                        }
                    }

                    //Open new output entry in Zip
                    zipEntry = new ZipEntry(strBaseName);
                    // Additional Information
                    zipEntry.DateTime = dt;
                    zipEntry.Size = stat_st_size;

                    ZipStream.PutNextEntry(zipEntry);

                    //----------------------------------------------------------
                    //Buffer copy
                    int iCopedReadSize;
                    {
                        iCopedReadSize = InStream.Read(Data, 0, Data.Length);
                        while (iCopedReadSize > 0)
                        {
                            ZipStream.Write(Data, 0, iCopedReadSize);
                            iCopedReadSize = InStream.Read(Data, 0, Data.Length);
                        }
                    }

                    //Close & Release
                    InStream.Close();

                    //リスト探索を高速化 for faster search
                    m_arstrReadEntries.Add(cUse.FileName, 0);

                }
            }
            ZipStream.Finish();
            ZipStream.Close();
        }

        /// <summary>
        /// メモリに
        /// </summary>
        /// <returns></returns>
        public MemoryStream CreateMemory()
        {
            m_arstrReadEntries = new Hashtable();

            //出力先
            MemoryStream msOutput = new MemoryStream();
            ZipOutputStream ZipStream = new ZipOutputStream(msOutput);
            ZipStream.IsStreamOwner = false;

            //圧縮率は置いて置く
            ZipStream.SetLevel(5);

            int iSize = 0x800;//2k Byte;
            Byte[] Data = new Byte[iSize];

            //作業変数
            OB cUse;
            DateTime dt;
            String strBaseName;
            Int64 stat_st_size;
            Stream InStream;
            FileInfo fileinfo;
            ZipEntry zipEntry;

            int iReadRets;
            foreach (Object jo in m_rglstFileEntry)
            {
                cUse = (OB)jo;

                if (cUse.FileName.Length > 0)
                {
                    //2重登録を回避
                    if (m_arstrReadEntries.Contains(cUse.FileName) == false)
                    {
                        InStream = null;

                        //ファイルを開く

                        if (cUse.ReadOnly == true && m_cUnzipper != null)
                        {
                            InStream = m_cUnzipper.UnzipMemory(cUse.FileName);

                            fileinfo = new FileInfo(cUse.FileName);
                            strBaseName = fileinfo.Name;

                            dt = fileinfo.LastWriteTime;
                            stat_st_size = InStream.Length;
                        }
                        else
                        {
                            if (cUse.HasRawData == true)
                            {
                                InStream = new MemoryStream(cUse.RawData, false);

                                strBaseName = cUse.FileName;

                                stat_st_size = InStream.Length;
                                dt = DateTime.UtcNow;

                            }
                            else
                            {
                                fileinfo = new FileInfo(cUse.FileName );

                                strBaseName = cUse.Name;

                                InStream = File.OpenRead( cUse.FileName );
                                dt = fileinfo.LastWriteTime;
                                stat_st_size = InStream.Length;
                            }
                        }
                        // 情報の追加
                        zipEntry = new ZipEntry(strBaseName);
                        zipEntry.DateTime = dt;
                        zipEntry.Size = stat_st_size;

                        ZipStream.PutNextEntry(zipEntry);

                        //バッファ経由でコピー
                        iReadRets = InStream.Read(Data, 0, Data.Length);
                        while (iReadRets > 0)
                        {
                            ZipStream.Write(Data, 0, iReadRets);

                            iReadRets = InStream.Read(Data, 0, Data.Length);
                        }

                        //後始末
                        InStream.Close();

                        //リスト探索を高速化
                        m_arstrReadEntries.Add(cUse.FileName, 0);
                    }
                }
            }//end of foreach		

            ZipStream.Finish();
            ZipStream.Close();

            return msOutput;
        }
        #endregion //<Instance Method>
    }
}
