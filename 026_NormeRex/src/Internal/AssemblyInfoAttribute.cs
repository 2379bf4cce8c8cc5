using System;

namespace NormeRex.Internal
{
	// ReSharper disable once UnusedMember.Global
	internal class AssemblyInfoAttribute : Attribute
	{
		public AssemblyInfoAttribute(string str)
		{
		}
	}
}
