/*
 * Defines MultiUI, a multi-word integer without a sign that is kept in an int array V, with
 * capacity M and word count N; MultiSI and MultiF build on it. The sized constructor bounds the
 * capacity and falls back to a one-word object if the array cannot be allocated. The class
 * supplies only addition and comparison with an int, both forwarding to MultiID.
 */
using System;

namespace MyNamespace
{
    //tracks only an integer object

    public class MultiUI
    {
        //incluseive
        public int N;
        public int M;
        public int[] V;

        //==========================================
        //======  Constructors          ============

        public MultiUI()
        {
            N = 1;
            M = 1;
            V = new int[2];      //V[0] used to adjust pointer to V arrsy for subtraction
        }

        public MultiUI(int nMaxI)
        {
            N = 1;
            M = nMaxI;              //used to set size of V array

            // Capacity is clamped to the range 1 to MultiID.mMax: a request of 0 gives M = 1 and a
            // V of length 2, and one above mMax gives mMax.
            if (M < 1)
                M = 1;
            if (M > MultiID.mMax)
                M = MultiID.mMax;

            // If allocation fails, the error is reported with M and GC.GetTotalMemory(false),
            // which reads memory use without forcing a collection. The object then falls back to M
            // = 1 with a fresh zero-filled array, so the caller gets a small object instead of an
            // exception.
            try
            {
                V = new int[M + 1];
            }
            catch (Exception e)
            {
                long mem;
                string s;

                mem = GC.GetTotalMemory(false);
                s = e.Message + ", M = " + M + ", z set to zero, Memory used = " + mem;
                Common.ReportError("MultiUI", s);
                M = 1;
                V = new int[M + 1];
            }
        }

      
        public static MultiUI operator +(MultiUI left, MultiUI right)
        {
            // One extra word holds a carry out of the longer operand.
            int mAdd = Math.Max(left.N, right.N) + 1;
            MultiUI z = new MultiUI(mAdd);

            MultiID.AddUI(left, right, z);
            return z;
        }


        //===============================================
        //============= Logical Opereators   ============
        //===============================================
        public static bool operator ==(int d1, MultiUI z)
        {
            return MultiID.EQ1UI(d1, z);
        }

        public static bool operator ==(MultiUI z, int d1)
        {
            return MultiID.EQ1UI(d1, z);
        }
        public static bool operator !=(int d1, MultiUI z)
        {
            return !MultiID.EQ1UI(d1, z);
        }

        public static bool operator !=(MultiUI z, int d1)
        {
            return !MultiID.EQ1UI(d1, z);
        }

        public override bool Equals(object o)
        {
            // Unlike MultiSI and MultiF, equality here is by reference; == between two MultiUI
            // objects is not overloaded either, so it also compares references.
            return ReferenceEquals(this, o);
        }
        public override int GetHashCode()
        {
            return 0;
        }
    }
}
