/*
 * Defines MultiF, a MultiSI with an added long field C, whose operators all forward to static
 * MultiFD routines. The & operators copy a value into their left operand and return that same
 * object, so z &= v overwrites z in place. The arithmetic operators instead allocate a new result,
 * sized by the global Calc.fMC, and pass the operands and that result to MultiFD. Every comparison
 * and Equals reduces to MultiFD.CompFF. Comparisons against an int or long first build a temporary
 * MultiF holding the number.
 */
namespace MyNamespace
{
    public class MultiF : MultiSI
    {
        public long C;

        public MultiF()
        {
            C = 0;
        }

        /// <summary>
        /// nMaxI passes through MultiSI to the MultiUI constructor, which clamps it to between 1
        /// and MultiID.mMax words.
        /// </summary>
        public MultiF(int nMaxI)
            : base(nMaxI)
        {
            C = 0;
        }


        //==============================================
        //=================  MULT ======================F
        //==============================================

        public static MultiF operator &(MultiF left, MultiF right)
        {
            // MultiFD's copy routines take the source first and the destination second; left is
            // changed and returned, so every other reference to left also sees the new value.
            MultiFD.SetToF(right, left);
            return left;
        }

        public static MultiF operator &(MultiF left, MultiSI right)
        {
            MultiFD.SetToSIF(right, left);
            return left;
        }

        public static MultiF operator &(MultiF left, int right)
        {
            MultiFD.SetTo1F(right, left);
            return left;
        }
        public static MultiF operator &(MultiF left, long right)
        {
            MultiFD.SetToExF(right, left);
            return left;
        }

        public static MultiF operator &(MultiF left, double right)
        {
            MultiFD.SetToDbF(right, left);
            return left;
        }

        public static MultiF operator &(MultiF left, decimal right)
        {
            MultiFD.SetToDeF(right, left);
            return left;
        }

        public static MultiF operator +(MultiF left, MultiF right)
        {
            // The result size comes from Calc.fMC at call time, not from the operands, so a caller
            // that temporarily changes Calc.fMC, as DivFast does, changes the size of every result
            // made meanwhile.
            MultiF z = new MultiF(Calc.fMC);
            MultiFD.AddF(left, right, z);
            return z;
        }

        public static MultiF operator +(MultiF left, int right)
        {
            MultiF z = new MultiF(Calc.fMC);
            MultiFD.Add1F(left, right, z);
            return z;
        }

        public static MultiF operator +(int left, MultiF right)
        {
            MultiF z = new MultiF(Calc.fMC);
            MultiFD.Add1F(right, left, z);
            return z;
        }

        public static MultiF operator -(MultiF left, MultiF right)
        {
            MultiF z = new MultiF(Calc.fMC);
            MultiFD.SubF(left, right, z);
            return z;
        }

        public static MultiF operator -(MultiF left, int right)
        {
            MultiF z = new MultiF(Calc.fMC);
            // Subtracting an int reuses Add1F with the int negated.
            MultiFD.Add1F(left, -right, z);
            return z;
        }

        public static MultiF operator -(int left, MultiF right)
        {
            MultiF z = new MultiF(Calc.fMC);
            // Computes right - left with Add1F and then flips the sign: for 5 - x with x = 2,
            // Add1F gives 2 + (-5) = -3 and ChSF turns it into 3.
            MultiFD.Add1F(right, -left, z);
            MultiFD.ChSF(z);
            return z;
        }

        public static MultiF operator -(MultiF x)
        {
            // Negation keeps the operand's own size x.N rather than Calc.fMC, and it copies before
            // flipping so x is left unchanged.
            MultiF z = new MultiF(x.N);

            MultiFD.SetToF(x, z);
            MultiFD.ChSF(z);
            return z;
        }

        public static MultiF operator *(MultiF left, MultiF right)
        {
            MultiF z = new MultiF(Calc.fMC);
            MultiFD.MulF(left, right, z);
            return z;
        }

        public static MultiF operator *(MultiF left, int right)
        {
            MultiF z = new MultiF(Calc.fMC);
            MultiFD.Mul1F(left, right, z);
            return z;
        }

        public static MultiF operator *(int left, MultiF right)
        {
            MultiF z = new MultiF(Calc.fMC);
            MultiFD.Mul1F(right, left, z);
            return z;
        }

        public static MultiF operator /(MultiF left, MultiF right)
        {
            MultiF z = new MultiF(Calc.fMC);
            MultiFD.DivF(left, right, z);
            return z;
        }

        public static MultiF operator /(MultiF left, int right)
        {
            MultiF z = new MultiF(Calc.fMC);
            MultiFD.Div1F(left, right, z);
            return z;
        }


        public static bool operator ==(int d1, MultiF z)
        {
            // The temporary is sized MultiID.sdInInt to hold an int; the long overloads use
            // sdInLong the same way.
            MultiF x = new MultiF(MultiID.sdInInt);
            MultiFD.SetTo1F(d1, x);
            return (MultiFD.CompFF(x, z) == 0);
        }

        public static bool operator !=(int d1, MultiF z)
        {
            MultiF x = new MultiF(MultiID.sdInInt);
            MultiFD.SetTo1F(d1, x);
            return !(MultiFD.CompFF(x, z) == 0);
        }

        public static bool operator ==(MultiF z, int d1)
        {
            MultiF x = new MultiF(MultiID.sdInInt);
            MultiFD.SetTo1F(d1, x);
            return (MultiFD.CompFF(x, z) == 0);
        }

        public static bool operator !=(MultiF z, int d1)
        {
            MultiF x = new MultiF(MultiID.sdInInt);
            MultiFD.SetTo1F(d1, x);
            return !(MultiFD.CompFF(x, z) == 0);
        }

        public static bool operator ==(long ex, MultiF z)
        {
            MultiF x = new MultiF(MultiID.sdInLong);
            MultiFD.SetToExF(ex, x);
            return (MultiFD.CompFF(x, z) == 0);
        }

        public static bool operator !=(long ex, MultiF z)
        {
            MultiF x = new MultiF(MultiID.sdInLong);
            MultiFD.SetToExF(ex, x);
            return !(MultiFD.CompFF(x, z) == 0);
        }

        public static bool operator ==(MultiF z, long ex)
        {
            MultiF x = new MultiF(MultiID.sdInLong);
            MultiFD.SetToExF(ex, x);
            return (MultiFD.CompFF(x, z) == 0);
        }

        public static bool operator !=(MultiF z, long ex)
        {
            MultiF x = new MultiF(MultiID.sdInLong);
            MultiFD.SetToExF(ex, x);
            return !(MultiFD.CompFF(x, z) == 0);
        }

        public static bool operator ==(MultiF x, MultiF y)
        {
            // Every relational operator passes y first and x second to CompFF; changing the order
            // in one operator alone would make it disagree with the others.
            return (MultiFD.CompFF(y, x) == 0);
        }

        public static bool operator !=(MultiF x, MultiF y)
        {
            return !(MultiFD.CompFF(y, x) == 0);
        }

        public static bool operator <(MultiF x, MultiF y)
        {

            return (MultiFD.CompFF(y, x) < 0);
        }

        public static bool operator >(MultiF x, MultiF y)
        {
            return (MultiFD.CompFF(y, x) > 0);
        }

        public static bool operator <=(MultiF x, MultiF y)
        {
            return (MultiFD.CompFF(y, x) <= 0);
        }

        public static bool operator >=(MultiF x, MultiF y)
        {
            return (MultiFD.CompFF(y, x) >= 0);
        }

        public static MultiF operator ++(MultiF x)
        {
            // Returns a new object from the + operator and leaves x unchanged, so x++ rebinds the
            // variable and other references keep the old value.
            return x + MultiFD.fOne;
        }

        public static MultiF operator --(MultiF x)
        {
            return x + MultiFD.fMOne;
        }

        public override bool Equals(object o)
        {
            // Equality is by value through CompFF, and it is false for null or for any object that
            // is not a MultiF.
            return o is MultiF y && MultiFD.CompFF(y, this) == 0;
        }
        public override int GetHashCode()
        {
            // A constant hash keeps equal values hashing alike, since Equals compares values, but
            // it puts every MultiF in the same hash bucket.
            return 0;
        }
    }

}
