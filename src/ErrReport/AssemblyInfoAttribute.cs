using System;

namespace A
{
	/// <summary>
	/// AssemblyInfoAttribute の概要の説明です。
	/// </summary>
	class AssemblyInfoAttribute : Attribute
	{
		public AssemblyInfoAttribute( String str )
		{
		}
	}
}
