using System;
using System.Collections.Generic;
using System.Collections;

namespace A
{
    /// <summary>
    /// OB オブジェクトの入った配列
    /// </summary>
    public sealed class BB : CollectionBase
    {
        #region Constructor
        /// <summary>
        /// OB オブジェクトのコレクションを初期化します
        /// </summary>
        public BB()
        {
        }
        #endregion Constructor

        #region Instance Method

        /// <summary>
        /// OB の配列に OB オブジェクトを追加します
        /// </summary>
        /// <param name="jo">object</param>
        /// <returns></returns>
        public int Add( OB jo )
        {
            return this.List.Add( jo );
        }

        /// <summary>
        /// OB を指定したインデックスに挿入します
        /// </summary>
        /// <param name="index"></param>
        /// <param name="jo"></param>
        public void Insert( int index, OB jo )
        {
            this.List.Insert( index, jo );
        }


        /// <summary>
        /// 指定した OB を削除
        /// </summary>
        /// <param name="jo"></param>
        public void Remove( OB jo )
        {
            this.List.Remove( jo );
        }

        public bool Contains( OB jo )
        {
            return this.List.Contains( jo );
        }
        /// <summary>
        /// 一致する OB 要素を返す
        /// </summary>
        /// <param name="jo"></param>
        /// <returns></returns>
        public int IndexOf( OB jo )
        {
            return this.List.IndexOf( jo );
        }
        /// <summary>
        /// 配列に変換
        /// </summary>
        /// <param name="array"></param>
        /// <param name="index"></param>
        public void CopyTo( OB[] array, int index )
        {
            this.List.CopyTo( array, index );
        }

        #endregion

        #region Instance Property
        /// <summary>
        /// OB オブジェクトをインデックスで毛色します
        /// </summary>
        public OB this[int index]
        {
            get
            {
                return((OB)this.List[index]);
            }
            set
            {
                this.List[index] = value;
            }
        }

        #endregion


    }
}
