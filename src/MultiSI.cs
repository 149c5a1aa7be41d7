/*
 * Gives MultiUI a sign and a full set of signed arithmetic, comparison and power operators, each
 * forwarding to a static MultiID routine. The & operators write a value into their left operand
 * and return it, so z &= v updates z in place. Arithmetic operators allocate a new result whose
 * capacity is estimated from the operand sizes N, and MultiID then fills it. Division and power
 * also read or write static state on MultiID: the last remainders remSI and rem1, plus useFMB, fMB
 * and mMax, which choose how powers are computed and sized.
 */
using System;

namespace MyNamespace
{
    public class MultiSI : MultiUI
    {
        public bool S;      //true then sign is minus


        public MultiSI()
        {
            S = false;
        }

        public MultiSI(int nMaxI)
            : base(nMaxI)
        {
            S = false;
        }

        /// <summary>
        /// The source comes first in MultiID's copy calls; left is overwritten and returned rather
        /// than a new object being made.
        /// </summary>
        public static MultiSI operator &(MultiSI left, MultiSI right)
        {
            MultiID.SetToSI(right, left);
            return left;
        }

        public static MultiSI operator &(MultiSI left, int right)
        {
            MultiID.SetTo1SI(right, left);
            return left;
        }
        public static MultiSI operator &(MultiSI left, long right)
        {
            MultiID.SetToExSI(right, left);
            return left;
        }

        public static MultiSI operator &(MultiSI left, double right)
        {
            MultiID.SetToDbSI(right, left);
            return left;
        }


        public static MultiSI operator &(MultiSI left, decimal right)
        {
            MultiID.SetToDeSI(right, left);
            return left;
        }


        //---- Add or Substract are diferent methods when
        //   signes are the same or dofferent and when internment value
        //----
        public static MultiSI operator +(MultiSI left, MultiSI right)
        {
            // One word more than the longer operand leaves room for a carry out of the top word.
            // Subtraction uses the same size, since subtracting numbers of opposite sign adds
            // their magnitudes.
            int mAdd = Math.Max(left.N, right.N) + 1;
            MultiSI z;

            z = new MultiSI(mAdd);

            MultiID.AddSI(left, right, z);
            return z;
        }

        public static MultiSI operator +(MultiSI left, int right)
        {
            // Only one extra word is allowed for adding an int.
            MultiSI z = new MultiSI(left.N + 1);

            MultiID.Add1SI(left, right, z);
            return z;

        }

        public static MultiSI operator +(int left, MultiSI right)
        {
            MultiSI z = new MultiSI(right.N + 1);

            MultiID.Add1SI(right, left, z);
            return z;
        }



      


        //---- Add or Substract are diferent methods when
        //   signes are the same or dofferent and when internment value
        //----
        public static MultiSI operator -(MultiSI left, MultiSI right)
        {
            int mAdd = Math.Max(left.N, right.N) + 1;
            MultiSI z = new MultiSI(mAdd);

            MultiID.SubSI(left, right, z);
            return z;
        }

        public static MultiSI operator -(MultiSI left, int right)
        {
            MultiSI z = new MultiSI(left.N + 1);

            MultiID.Add1SI(left, -right, z);
            return z;
        }

        public static MultiSI operator -(int left, MultiSI right)
        {
            MultiSI z = new MultiSI(right.N + 1);

            // Computes right - left and then flips the sign, so for 10 - x with x = 4 it forms 4 +
            // (-10) = -6 and returns 6.
            MultiID.Add1SI(right, -left, z);
            MultiID.ChSSI(z);
            return z;
        }

        public static MultiSI operator -(MultiSI x)
        {
            MultiSI z = new MultiSI(x.N);

            MultiID.SetToSI(x, z);
            MultiID.ChSSI(z);
            return z;
        }

        public static MultiSI operator *(MultiSI left, MultiSI right)
        {
            // A product of numbers with n and m words never needs more than n + m words, which
            // sets the result size.
            MultiSI z = new MultiSI(left.N + right.N);

            MultiID.MulSI(left, right, z);
            return z;
        }

        public static MultiSI operator *(MultiSI left, int right)
        {
            // Multiplying by an int adds MultiID.sdInInt words, the same size MultiF uses to hold
            // an int.
            MultiSI z = new MultiSI(left.N + MultiID.sdInInt);

            MultiID.Mul1SI(left, right, z);
            return z;
        }

        public static MultiSI operator *(int left, MultiSI right)
        {
            MultiSI z = new MultiSI(right.N + MultiID.sdInInt);

            MultiID.Mul1SI(right, left, z);
            return z;
        }


        public static MultiSI operator /(MultiSI left, MultiSI right)
        {
            // The quotient can be no longer than the dividend.
            MultiSI z = new MultiSI(left.N);
            // The remainder goes into a new object stored in the static MultiID.remSI, so each
            // division replaces the one kept from the previous division; read it before dividing
            // again.
            MultiID.remSI = new MultiSI(right.N);

            MultiID.DivQRSI(left, right, MultiID.remSI, z);
            return z;
        }

        public static MultiSI operator /(MultiSI left, int right)
        {
            MultiSI z = new MultiSI(left.N);

            // The int remainder is written to the static MultiID.rem1, and only the quotient is
            // returned.
            MultiID.Div1QRSI(left, right, out MultiID.rem1, z);
            return z;
        }

        public static MultiSI operator %(MultiSI left, MultiSI right)
        {
            // ModSI's result is sized by the divisor, since a remainder cannot need more words
            // than the divisor.
            MultiSI z = new MultiSI(right.N);

            MultiID.ModSI(left, right, z);
            return z;
        }

        public static int operator %(MultiSI left, int right)
        {
            // Runs the full int division and discards the quotient; only the remainder m is
            // returned, and rem1 is not touched here.
            MultiSI z = new MultiSI(left.N);
            int m;

            MultiID.Div1QRSI(left, right, out m, z);
            return m;
        }

        public static MultiSI operator ^(MultiSI left, MultiSI right)
        {
            // The size defaults to the largest allowed, MultiID.mMax. When useFMB is set and fMB
            // compares unequal to 0, the result is sized at twice the larger of left.N and fMB.N.
            int mN = MultiID.mMax;

            if (MultiID.useFMB && MultiID.fMB != 0)
                mN = 2 * Math.Max(left.N, MultiID.fMB.N);

            MultiSI z = new MultiSI(mN);

            if (MultiID.useFMB)
            {
                MultiID.PowMBSI(left, right, MultiID.fMB, z);
            }
            else
            {
                // With useFMB false, MultiID.sZero is passed in fMB's place.
                MultiID.PowMBSI(left, right, MultiID.sZero, z);
            }
            return z;
        }

        public static MultiSI operator ^(MultiSI left, int right)
        {
            int mN = MultiID.mMax;

            // Exponents up to 2 get 2 * left.N words, enough for a square; the fMB rule below
            // overrides this, and larger exponents keep mMax.
            if (right <= 2)
                mN = 2 * left.N;
            if (MultiID.useFMB && MultiID.fMB != 0)
                mN = 2 * Math.Max(left.N, MultiID.fMB.N);


            MultiSI z = new MultiSI(mN);

            if (right == 2)
            {
                if (MultiID.useFMB)
                {
                    MultiID.PowMBSI(left, MultiID.sTwo, MultiID.fMB, z);
                }
                else
                {
                    // Without useFMB, a square is formed by one direct multiply instead of
                    // PowMBSI.
                    MultiID.MulSI(left, left, z);
                }
                return z;
            }

            // The int exponent is stored in z, which is then passed to PowMBSI as both the
            // exponent and the destination. Exponents 0, 1 and negatives also take this path.
            MultiID.SetTo1SI(right, z);

            if (MultiID.useFMB)
            {
                MultiID.PowMBSI(left, z, MultiID.fMB, z);
            }
            else
            {
                MultiID.PowMBSI(left, z, MultiID.sZero, z);
            }
            return z;
        }

        //=====================================================
        //============= Relational, Logical     ===============
        //=====================================================


        public static bool operator ==(int d1, MultiSI z)
        {
            // EQ1SI takes the int first in every overload, whichever side of the operator it is
            // on.
            return MultiID.EQ1SI(d1, z);
        }

        public static bool operator !=(int d1, MultiSI z)
        {
            return !MultiID.EQ1SI(d1, z);
        }
        public static bool operator ==(MultiSI z, int d1)
        {
            return MultiID.EQ1SI(d1, z);
        }

        public static bool operator !=(MultiSI z, int d1)
        {
            return !MultiID.EQ1SI(d1, z);
        }

        public static bool operator ==(long ex, MultiSI z)
        {
            return MultiID.EQExSI(ex, z);
        }

        public static bool operator !=(long ex, MultiSI z)
        {
            return !MultiID.EQExSI(ex, z);
        }

        public static bool operator ==(MultiSI z, long ex)
        {
            return MultiID.EQExSI(ex, z);
        }

        public static bool operator !=(MultiSI z, long ex)
        {
            return !MultiID.EQExSI(ex, z);
        }

        /// <summary>
        /// As in MultiF, every comparison passes y first to CompSI, so all six operators share one
        /// argument order.
        /// </summary>
        public static bool operator ==(MultiSI x, MultiSI y)
        {
            //Should be 0 if equal
            return (MultiID.CompSI(y, x) == 0);
        }
        public static bool operator !=(MultiSI x, MultiSI y)
        {
            //Should not be 0 if not equal
            return !(MultiID.CompSI(y, x) == 0);
        }
        public static bool operator <(MultiSI x, MultiSI y)
        {
            return (MultiID.CompSI(y, x) < 0);
        }
        public static bool operator >(MultiSI x, MultiSI y)
        {
            return (MultiID.CompSI(y, x) > 0);
        }
        public static bool operator <=(MultiSI x, MultiSI y)
        {
            return (MultiID.CompSI(y, x) <= 0);
        }
        public static bool operator >=(MultiSI x, MultiSI y)
        {
            return (MultiID.CompSI(y, x) >= 0);
        }

        //----
        //---- Inc, Dec
        //
        public static MultiSI operator ++(MultiSI x)
        {
            // ++ and -- return a new value, so that other references to x keep the old one.
            return x + 1;
        }

        public static MultiSI operator --(MultiSI x)
        {
            // Like ++, returns a new object through the - operator.
            return x - 1;
        }



        public override bool Equals(object o)
        {
            // Value equality through CompSI, false for null or a non-MultiSI; a MultiF argument
            // also passes the type test, since MultiF derives from MultiSI.
            return o is MultiSI y && MultiID.CompSI(y, this) == 0;
        }
        public override int GetHashCode()
        {
            // The constant hash agrees with value-based Equals but puts every instance in one
            // bucket.
            return 0;
        }
    }
}
