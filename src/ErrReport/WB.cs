using System;
using System.Reflection;

using System.IO;

namespace A
{
	/// <summary>
	/// WB の概要の説明です。
	/// </summary>
	internal sealed class WB
	{
		private static readonly Assembly assemblyCurrent;
		static WB()
		{
			AppDomain.CurrentDomain.ResourceResolve += new ResolveEventHandler(ResolveResource);
			AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(ResolveAssembly);

			Assembly assem = Assembly.GetExecutingAssembly();
			String strName = GetAssemblyName( assem );

			assemblyCurrent = Assembly.Load( strName );
		}

		public WB()
		{
		}

		/// <summary>
		/// アセンブリ構築時のエントリポイント
		/// assemble BuildUp Entry Point
		/// </summary>
		internal static void AttachDomain()
		{
		}


		/// <summary>
		/// アセンブリ解決ハンドラ
		/// assemble resolve handler
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		static private Assembly ResolveAssembly(Object sender, ResolveEventArgs args)
		{
			Assembly assem = Assembly.GetExecutingAssembly();
			String strName = GetAssemblyName( assem );

			// 同一の DLL の別バージョンが要求された場合
			// if required from different version of same name's assemble 
			if (args.Name.StartsWith(strName))
			{
				Stream cStream = assem.GetManifestResourceStream( strName );

				// データを読み込む
                Byte[] data = AB.ReadAll(97, cStream);

				return Assembly.Load( data );
			}

			// 埋め込みアセンブリではなく、ディスク上のアセンブリを呼び出そうとしていると思われますが、
			// 万一失敗する場合は、null 参照を返してエラーを発生させてください。

			return null;
		}

		//----------------------------------------------------------
		/// <summary>
		/// アセンブリ名を返します
		/// assemble's base name just return
		/// </summary>
		/// <param name="assem"></param>
		/// <returns></returns>
		static private String GetAssemblyName( Assembly assem )
		{
			String strName = assem.FullName;

			Int32 iIndex = strName.IndexOf(',');
			//if name have split string then remove after that
			if (iIndex >= 0)
			{
				strName = strName.Substring(0, iIndex);
			}
            return strName + '&';
		}

				//----------------------------------------------------------
		/// <summary>
		/// 埋め込みリソースの名前の解決
		/// Resolve embed resource's name
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		static private Assembly ResolveResource(Object sender, ResolveEventArgs args)
		{
			if( null != assemblyCurrent )
			{
				// List registered resource
				foreach (String strName in assemblyCurrent.GetManifestResourceNames())
				{
					if (strName == args.Name)
					{
						return assemblyCurrent;
					}
				}

				return null;
			}

			return assemblyCurrent;
		}

	}
}
