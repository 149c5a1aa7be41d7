using System;
using MyNamespace;

namespace MyNamespace 
{
	/// <summary>
	/// The MultiM aggregate  type is mostly arrays of MultiF(int)'s
	/// </summary>
	public class MultiM:MultiF
	{
		/// <summary> 
		/// Matrix data
		/// </summary>
		public int Rs,Cs;
		public MultiF [,]E;

		/// <summary> 
		/// Constructor
		/// </summary>
		public MultiM()
		{
			Rs  = 0;
			Cs  = 0;
			E   = new MultiF[0,0];
		}

		/// <summary> 
		/// Constructor
		/// </summary>
		/// <param name="nMaxI">arrays of int's with size nMaxI + 1</param>
		public MultiM(int nMaxI):base (nMaxI)
		{
			Rs = 0 ;
			Cs = 0 ;
			E   = new MultiF[0,0];
		}

		/// <summary> 
		/// Constructor
		/// </summary>
		/// <param name="nMaxI">MultiF's of size nMaxI + 1</param>
		/// <param name="rs">rows of E[,]</param>
		/// <param name="cs">columns of E[,]</param>
		public MultiM(int nMaxI,int rs,int cs):base (0)
		{
			// A size below 1 in either dimension gives a scalar with Rs = Cs = 0, whose value
			// lives in the inherited V, M and N. For example, (10, 0, 3) gives a scalar with V of
			// length 11.
			if (rs < 1 || cs < 1)
			{
				rs = 0;
				cs = 0;
				V = new int[nMaxI + 1];
				M = nMaxI ;
				N = 1;
			}

			Rs  = rs;
			Cs  = cs;
			E   = new MultiF[rs,cs];

			// Each element gets its own MultiF so that elements never share storage.
			for (int r=0;r<rs;r++)
				for (int c=0;c<cs;c++)
					E[r,c]=new MultiF(nMaxI);
		}

		/// <summary> 
		/// M = M
		/// </summary>
		public static MultiM operator & (MultiM left, MultiM right)
		{
			// C# cannot overload =, so & copies right into left (source first, destination
			// second). It returns left so the result can be used in an expression.
			MultiMD.SetToM (right, left);
	
			return left;
		}

		/// <summary> 
		/// M = F
		/// </summary>
		public static MultiM operator & (MultiM left, MultiF right)
		{
			MultiMD.SetToFM (right, left);
	
			return left;
		}

		/// <summary> 
		/// M = MultiSI
		/// </summary>
		public static MultiM operator & (MultiM left, MultiSI right)
		{
			MultiMD.SetToSIM (right, left);
	
			return left;
		}

		/// <summary> 
		/// M = int
		/// </summary>
		public static MultiM operator & (MultiM left, int right)
		{
			MultiMD.SetTo1M (right, left);
	
			return left;
		}

		/// <summary> 
		/// M = long
		/// </summary>
		public static MultiM operator & (MultiM left, long right)
		{
			MultiMD.SetToExM (right, left);
	
			return left;
		}

		/// <summary> 
		/// M = double
		/// </summary>
		public static MultiM operator & (MultiM left, double right)
		{
			MultiMD.SetToDbM (right, left);
	
			return left;
		}

		/// <summary> 
		/// M = decimal
		/// </summary>
		public static MultiM operator & (MultiM left, decimal right)
		{
			MultiMD.SetToDeM (right, left);
	
			return left;
		}

		/// <summary> 
		/// M = M + M
		/// </summary>
		public static MultiM operator + (MultiM left, MultiM right)
		{
			
			MultiM end = new MultiM(Calc.fMC,left.Rs,left.Cs);
			MultiMD.AddM (left, right, end);
			return end;
		}
 
		/// <summary> 
		/// M = M + int
		/// </summary>
		public static MultiM operator + (MultiM left, int right)
		{
			
			// The result starts as 0x0, and Add1M decides its final shape.
			MultiM end = new MultiM(Calc.fMC);
			MultiMD.Add1M (left, right, end);
			return end;
		}
 
		/// <summary> 
		/// M = int + M
		/// </summary>
		public static MultiM operator + (int left, MultiM right)
		{
			
			MultiM end = new MultiM(Calc.fMC);
			// Reuses Add1M with the operands swapped, since addition commutes.
			MultiMD.Add1M (right, left, end);
			return end;
		}
 
		/// <summary> 
		/// M = M - M
		/// </summary>
		public static MultiM operator - (MultiM left, MultiM right)
		{
			MultiM end = new MultiM(Calc.fMC,left.Rs,left.Cs);
			MultiMD.SubM (left, right, end);

			return end;
		}
 
		/// <summary> 
		/// M = M - int
		/// </summary>
		public static MultiM operator - (MultiM left, int right)
		{
			MultiM end = new MultiM(Calc.fMC);
			// Subtracting an int is done as adding its negation.
			MultiMD.Add1M (left, -right, end);

			return end;
		}
 
		/// <summary> 
		/// M = int - M
		/// </summary>
		public static MultiM operator - (int left, MultiM right)
		{
			   
			MultiM end = new MultiM(Calc.fMC);
			// Computes M - left, and ChSM then flips the sign to give left - M. With left 5 and M
			// 2: 2 - 5 = -3, negated to 3.
			MultiMD.Add1M (right, -left, end);
			MultiMD.ChSM (end);
			
			return end;
		}
 
		
		/// <summary> 
		/// M = - M
		/// </summary>
		public static MultiM operator - (MultiM x)
		{
			
			// Copy first and negate the copy, so x itself is left unchanged.
			MultiM end = new MultiM(x.N,x.Rs,x.Cs);
			MultiMD.SetToMS (x, end);
			MultiMD.ChSM (end);
			
			return end;
		}
 
		/// <summary> 
		/// M = M * M
		/// </summary>
		public static MultiM operator * (MultiM left, MultiM right)
		{
			// The product takes left's rows and right's columns, so 2x3 * 3x4 gives 2x4.
			MultiM end = new MultiM(Calc.fMC,left.Rs,right.Cs);
			MultiMD.MulM (left, right, end);
			
			return end;
		}
 
		/// <summary> 
		/// M = M * int
		/// </summary>
		public static MultiM operator * (MultiM left, int right)
		{
			MultiM end = new MultiM(Calc.fMC,left.Rs,left.Cs);
			MultiMD.Mul1M (left, right, end);
			
			return end;
		}
 
		/// <summary> 
		/// M = int * M
		/// </summary>
		public static MultiM operator * (int left, MultiM right)
		{
			MultiM end = new MultiM(Calc.fMC,right.Rs,right.Cs);
			MultiMD.Mul1M (right, left, end);
			
			return end;
		}
 
		/// <summary> 
		/// M = M / M
		/// </summary>
		public static MultiM operator / (MultiM left, MultiM right)
		{
			int maxRs = Math.Max(left.Rs,right.Rs);
			int maxCs = Math.Max(left.Cs,right.Cs);

			// The result takes the larger of each dimension, so 2x3 / 3x1 is sized 3x3.
			MultiM end = new MultiM(Calc.fMC,maxRs,maxCs);
			MultiMD.DivM (left, right, end);

			return end;
		}
 
		/// <summary> 
		/// M = M / int
		/// </summary>
		public static MultiM operator / (MultiM left, int right)
		{	
			
			MultiM end = new MultiM(Calc.fMC,left.Rs,left.Cs);
			MultiMD.Div1M (left, right, end);
			return end;
		}
 
		// ==
		/// <summary> 
		/// int == M
		/// </summary>
		public static bool operator == (int d1, MultiM z)
		{
			// Only scalars (Rs == 0) compare with a number. A matrix reports incompatibility, and
			// == then gives false while != gives true, so the pair stays complementary.
			if(z.Rs != 0)
			{
				MultiMD.ErrIncompatible();
				return false;
			}
			MultiM end = new MultiM(MultiID.sdInInt);
			MultiMD.SetTo1M(d1,end);
			// A CompFF result of 0 means equal.
			return MultiFD.CompFF(end,z)==0;
		}

		/// <summary> 
		/// int != M
		/// </summary>
		public static bool operator != (int d1, MultiM z)
		{
			if(z.Rs != 0)
			{
				MultiMD.ErrIncompatible();
				return true;
			}
			MultiM end = new MultiM(MultiID.sdInInt);
			MultiMD.SetTo1M(d1,end);
			return MultiFD.CompFF(end,z)!=0;
		}
		/// <summary> 
		/// M == int
		/// </summary>
		public static bool operator == (MultiM z, int d1)
		{
			if(z.Rs != 0)
			{
				MultiMD.ErrIncompatible();
				return false;
			}
			MultiM end = new MultiM(MultiID.sdInInt);
			MultiMD.SetTo1M(d1,end);
			return MultiFD.CompFF(end,z)==0;
		}
		/// <summary> 
		/// M != int
		/// </summary>
		public static bool operator != (MultiM z, int d1)
		{
			if(z.Rs != 0)
			{
				MultiMD.ErrIncompatible();
				return true;
			}
			MultiM end = new MultiM(MultiID.sdInInt);
			MultiMD.SetTo1M(d1,end);
			return MultiFD.CompFF(end,z)!=0;
		}

		/// <summary> 
		/// long == M
		/// </summary>
		public static bool operator == (long ex, MultiM z)
		{
			
			if(z.Rs != 0)
			{
				MultiMD.ErrIncompatible();
				return false;
			}
			MultiM end = new MultiM(MultiID.sdInLong);
			MultiMD.SetToExM(ex,end);
			return MultiFD.CompFF(end,z)==0;
		}

		/// <summary> 
		/// long != M
		/// </summary>
		public static bool operator != (long ex, MultiM z)
		{
			
			if(z.Rs != 0)
			{
				MultiMD.ErrIncompatible();
				return true;
			}
			MultiM end = new MultiM(MultiID.sdInLong);
			MultiMD.SetToExM(ex,end);
			return MultiFD.CompFF(end,z)!=0;
		}
		/// <summary> 
		/// M == long
		/// </summary>
		public static bool operator == (MultiM z, long ex)
		{
			
			if(z.Rs != 0)
			{
				MultiMD.ErrIncompatible();
				return false;
			}
			MultiM end = new MultiM(MultiID.sdInLong);
			MultiMD.SetToExM(ex,end);
			return MultiFD.CompFF(end,z)==0;
		}
		/// <summary> 
		/// M != long
		/// </summary>
		public static bool operator != (MultiM z, long ex)
		{
			
			if(z.Rs != 0)
			{
				MultiMD.ErrIncompatible();
				return true;
			}
			MultiM end = new MultiM(MultiID.sdInLong);
			MultiMD.SetToExM(ex,end);
			return MultiFD.CompFF(end,z)!=0;
		}

		/// <summary>  
		/// M == M
		/// </summary>
		public static bool operator == (MultiM x, MultiM y)
		{
			return MultiMD.EqualM(x,y);
		}

		/// <summary>  
		/// M != M
		/// </summary>
		public static bool operator != (MultiM x, MultiM y)
		{
			// Always the exact negation of ==.
			return !MultiMD.EqualM(x,y);
		}

		/// <summary>  
		/// M &lt; M
		/// </summary>
		public static bool operator < (MultiM x, MultiM y)
		{
		
			// A matrix operand reports not-scalar and gives false, so <, >, <= and >= can all be
			// false together.
			if(x.Rs != 0 || y.Rs != 0)
			{
				MultiMD.ErrNotScalar();
				return false;
			}
			// CompFF is called as (y, x) in all four comparisons, and each sign test depends on
			// that order.
			return MultiFD.CompFF(y, x)<0;
		}

		/// <summary>  
		/// M &gt; M
		/// </summary>
		public static bool operator > (MultiM x, MultiM y)
		{
		
			if(x.Rs != 0 || y.Rs != 0)
			{
				MultiMD.ErrNotScalar();
				return false;
			}
			return MultiFD.CompFF(y, x)>0;
		}

		/// <summary>  
		/// M &lt;= M
		/// </summary>
		public static bool operator <= (MultiM x, MultiM y)
		{
		
			if(x.Rs != 0 || y.Rs != 0)
			{
				MultiMD.ErrNotScalar();
				return false;
			}
			return MultiFD.CompFF(y, x)<=0;
		}

		/// <summary>  
		/// M &gt;= M
		/// </summary>
		public static bool operator >= (MultiM x, MultiM y)
		{
		
			if(x.Rs != 0 || y.Rs != 0)
			{
				MultiMD.ErrNotScalar();
				return false;
			}
			return MultiFD.CompFF(y, x)>=0;
		}

		/// <summary>  
		/// ++M   Pre-Increment
		/// </summary>
		public static MultiM operator ++(MultiM x) 
		{
			
			// A matrix yields the shared mZero and leaves x unchanged.
			if(x.Rs != 0)
			{
				MultiMD.ErrNotScalar();
				return MultiMD.mZero;
			}
			// A new value is returned, so that postfix x++ leaves the old value in the same object.
			return x + 1;
		}

		/// <summary>  
		/// --M   Pre-Decrement
		/// </summary>
		public static MultiM operator --(MultiM x) 
		{
			
			if(x.Rs != 0)
			{
				MultiMD.ErrNotScalar();
				return MultiMD.mZero;
			}
			return x - 1;
		}
 
		// end of functions
		// ==========================
		public override bool Equals(object o)
		{
			return ReferenceEquals(this, o);
		}

		/// <summary>  
		/// Get a hash code for the MultiM
		/// </summary>
		public override int GetHashCode()
		{
			return 0;
		}

	} // end class 
} // End namespace
