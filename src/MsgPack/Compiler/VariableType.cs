using System.Reflection.Emit;

namespace MsgPack.Compiler
{
	/// <summary>
	///		Specifies the type of variable.
	///	</summary>
	public enum VariableType
	{
		/// <summary>
		///		The variable is declared as using <see cref="ILGenerator.DeclareLocal"/> method.
		///	</summary>
		Local,
		/// <summary>
		///		The variable is method argument.
		///	</summary>
		Arg
	}
}
