using MyNamespace;

namespace MyNamespace 
{
	/// <summary>
	/// Named MultiM
	/// </summary>
	public class MultiN : MultiM
	{
		/// <summary> 
		/// MultiN is a named MultiM
		/// </summary>
		public string Nm;

		/// <summary> 
		/// Constructor
		///</summary>
		public MultiN ()
		{
			Nm = "";
		}

		/// <summary> 
		/// Constructor
		///</summary>
		/// <param name="nMaxI">MultiF's of size nMaxI + 1</param>
		/// <param name="nm">Name of MultiN for assignments</param>
		public MultiN(int nMaxI, string nm): base (nMaxI)
		{
			Nm = nm;
		}

		/// <summary> 
		/// N = F
		/// </summary>
		public static MultiN operator & (MultiN left, MultiF right)
		{
			// Assignment is routed through Calc.SetToNM on the MultiM view, and left is returned
			// so the result keeps its name.
			Calc.SetToNM (right, left);
			
			return left;
		}
		
	}
}
