using System;
using System.IO;

namespace A
{
    /// <summary>
    /// フォルダ内に保持するファイル情報
    /// Folder内に保持するファイル情報
    /// </summary>
    public sealed class OB
    {
        #region Instance Attribute

        /// <summary>
        /// ファイル名
        /// File Name
        /// </summary>
        private String m_strFileName;

        /// <summary>
        /// 固有名（フルパスのファイル名 or ユニーク文字列）
        /// Unique Name
        /// </summary>
        private String m_strUniqueName;

        /// <summary>
        /// 読み取り専用属性を付属するかどうか
        /// Marked as ReadOnly or Not
        /// </summary>
        private Boolean m_bMarkAsReadOnly;

        /// <summary>
        /// ファイルデータ
        /// </summary>
        private Byte[] m_RawData;

        #endregion // Instance Attribute

        #region Constructor

        /// <summary>
        /// File 名を指定して構築します
        /// </summary>
        /// <param name="strFile">file 名</param>
        public OB( String strFile )
        {
            this.m_bMarkAsReadOnly = false;
            this.m_strFileName = strFile;
            this.m_strUniqueName = Path.GetFileName( strFile );
            this.m_RawData = null;
        }

        /// <summary>
        /// ファイル名と格納パスを指定して構築します
        /// </summary>
        /// <param name="strFile">ファイル名</param>
        /// <param name="strName">格納 Path</param>
        public OB( String strFile, String strName )
        {
            this.m_bMarkAsReadOnly = false;
            this.m_strFileName = strFile;
            this.m_strUniqueName = strName;
            this.m_RawData = null;
        }

        /// <summary>
        /// 保存ファイル名とデータを指定して構築します
        /// </summary>
        /// <param name="strFileName">保存ファイル名</param>
        /// <param name="RawData">バイト列データ</param>
        public OB( String strFileName, Byte[] RawData )
        {
            this.m_bMarkAsReadOnly = false;
            this.m_strFileName = strFileName;
            this.m_strUniqueName = Path.GetFileName( strFileName );
            this.m_RawData = RawData;
        }

        #endregion // Constructor


        #region Instance Property

        /// <summary>
        /// ファイル名の取得または設定を行います
        /// </summary>
        public String Name
        {
            get
            {
                return this.m_strUniqueName;
            }
            set
            {
                this.m_strUniqueName = value;
            }
        }

        /// <summary>
        /// オリジナルファイル名を取得します
        /// </summary>
        public String FileName
        {
            get
            {
                return this.m_strFileName;
            }
        }

        public Byte[] RawData
        {
            get
            {
                return this.m_RawData;
            }
        }
        /// <summary>
        /// 読み取り専用属性のフラグ
        /// </summary>
        public Boolean MarkAsReadOnly
        {
            get
            {
                return this.m_bMarkAsReadOnly;
            }
            set
            {
                this.m_bMarkAsReadOnly = value;
            }
        }

        /// <summary>
        /// 読み取り専用属性のフラグ
        /// </summary>
        public Boolean ReadOnly
        {
            get
            {
                return this.m_bMarkAsReadOnly;
            }
        }

        public bool HasRawData
        {
            get
            {
                return(null == m_RawData) ? false : true;
            }
        }
        #endregion // Instance Property
    }
}
