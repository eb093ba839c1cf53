/*
 * Defines mutable tuples of two, three and four items, each class deriving from the smaller one
 * and adding one item. Equals and GetHashCode compare and hash the items with the default object
 * comparer, so tuples with equal items are equal and hash alike. Because the items are settable,
 * changing one changes the hash, so a tuple in use as a dictionary key or set member must not be
 * changed.
 */
using System;
using System.Collections.Generic;

namespace System.Net20
{
    public class Tuple20<T, O>
    {
        public T Item1 { get; set; }
        public O Item2 { get; set; }
        public Tuple20(T inFirst, O inSecond)
        {
            Item1 = inFirst;
            Item2 = inSecond;
        }



        /// <summary>
        /// The default comparer hashes a null item to zero, so null items are allowed.
        /// </summary>
        public override int GetHashCode()
        {
           return this.GetHashCode(EqualityComparer<Object>.Default);
        }

        private int GetHashCode(IEqualityComparer<Object> comparer)
        {
            return CombineHashCodes(comparer.GetHashCode(Item1), comparer.GetHashCode(Item2));
        }

        public override bool Equals(object obj)
        {
            return Equals(obj, EqualityComparer<Object>.Default);
        }

        private bool Equals(object other, IEqualityComparer<Object> comparer)
        {
            if (other == null)
            {
                return false;
            }

            // An exact type check is made, so a derived tuple never equals a base tuple.
            if (other.GetType() != GetType())
            {
                return false;
            }

            var objTuple = other as Tuple20<T,O>;
            
            // If it's not a tuple, return false
            if (objTuple == null)
            {
                return false;
            }

            return (comparer.Equals(Item1, objTuple.Item1) && comparer.Equals(Item2, objTuple.Item2));
        }

        /// <summary>
        /// Computes h1 * 33 XOR h2; with h1 = 1 and h2 = 2 this gives 33 ^ 2 = 35. Large values
        /// wrap around unless the project compiles in checked mode.
        /// </summary>
        internal static int CombineHashCodes(int h1, int h2)
        {
            return ((h1 << 5) + h1) ^ h2;
        }
    }
    
    public class Tuple20<T, O, P> : Tuple20<T, O>
    {
        public P Item3 { get; set; }
        public Tuple20(T inFirst, O inSecond, P inThird)
            : base(inFirst, inSecond)
        {
            Item3 = inThird;
        }

        public override int GetHashCode()
        {
            return this.GetHashCode(EqualityComparer<Object>.Default);
        }

        private int GetHashCode(IEqualityComparer<Object> comparer)
        {
            // Combines the first two hashes the same way the base class does, then combines that
            // result with Item3's hash.
            return Tuple20<T, O>.CombineHashCodes(Tuple20<T, O>.CombineHashCodes(comparer.GetHashCode(Item1), comparer.GetHashCode(Item2)), comparer.GetHashCode(Item3));
        }

        public override bool Equals(object obj)
        {
            return Equals(obj, EqualityComparer<Object>.Default);
        }

        private bool Equals(object other, IEqualityComparer<Object> comparer)
        {
            if (other == null)
            {
                return false; 
            }

            // As in the base class, only an object of exactly this type can be equal, so a
            // four-item tuple whose first three items match is still not equal to this one.
            if (other.GetType() != GetType())
            {
                return false;
            }

            var objTuple = other as Tuple20<T, O, P>;
            
            // If it's not a tuple, return false
            if (objTuple == null)
            {
                return false;
            }

            return (comparer.Equals(Item1, objTuple.Item1) && comparer.Equals(Item2, objTuple.Item2) && comparer.Equals(Item3, objTuple.Item3));
        }
    }

    public class Tuple20<T, O, P, R> : Tuple20<T, O, P>
    {
        public R Item4 { get; set; }

        public Tuple20(T inFirst, O inSecond, P inThird, R inFourth)
            : base(inFirst, inSecond, inThird)
        {
            Item4 = inFourth;
        }

        public override int GetHashCode()
        {
            return this.GetHashCode(EqualityComparer<Object>.Default);
        }

        private int GetHashCode(IEqualityComparer<Object> comparer)
        {
            // Hashes the first pair and the last pair separately, then combines the two results:
            // ((h1*33)^h2)*33 ^ ((h3*33)^h4).
            return Tuple20<T, O>.CombineHashCodes(Tuple20<T, O>.CombineHashCodes(comparer.GetHashCode(Item1), comparer.GetHashCode(Item2)), Tuple20<T, O>.CombineHashCodes(comparer.GetHashCode(Item3), comparer.GetHashCode(Item4)));
        }

        public override bool Equals(object obj)
        {
            return Equals(obj, EqualityComparer<Object>.Default);
        }

        private bool Equals(object other, IEqualityComparer<Object> comparer)
        {
            if (other == null)
            {
                return false;
            }

            // Unlike the smaller tuples, there is no exact type check here, so an instance of a
            // type derived from this class with equal items also compares equal.
            var objTuple = other as Tuple20<T, O, P, R>;

            // If it's not a tuple, return false
            if (objTuple == null)
            {
                return false;
            }

            return (comparer.Equals(Item1, objTuple.Item1)
                && comparer.Equals(Item2, objTuple.Item2)
                && comparer.Equals(Item3, objTuple.Item3)
                && comparer.Equals(Item4, objTuple.Item4));
        }
    }
}
