/*
 * Stores an int only as an encoded value and a hash made by the native "welvabex" library, using a
 * per-instance random key from 1 to 999. v decodes on read and re-encodes on write. Arithmetic
 * decodes, computes on plain ints and builds a new instance with a new key. ++ and -- instead
 * re-encode their copy in place. Equality, hashing and ToString all use the decoded value.
 */
using System;
using System.Runtime.InteropServices;

namespace welvabex {
    public struct EntryptInt {

        private int mRandom;
        private int mEncryptInt;
        private int mHash;

        [DllImport("welvabex")]
        internal static extern void Welvabex_EntryptInt_encryptValue(int value, int random, ref int encryptInt, ref int hash);

        [DllImport("welvabex")]
        internal static extern void Welvabex_EntryptInt_decryptValue(int encryptInt, int random, int hash, ref int value);


        [DllImport("welvabex")]
        internal static extern int Welvabex_EntryptInt_computeHash(int encryptInt, int random);

        [DllImport("welvabex")]
        internal static extern bool Welvabex_EntryptInt_verify(int encryptInt, int random, int hash);

        public EntryptInt(int value = 0) {
            // Next(1, 1000) returns 1 to 999. default(EntryptInt) skips this constructor and
            // leaves all three fields at 0.
            mRandom = (new System.Random()).Next(1, 1000);
            mEncryptInt = 0;
            mHash = 0;
            setValue(value);
        }

        public int v {
            get {
                return getValue();
            }
            set {
                setValue(value);
            }
        }

        public bool verify() {
            // The three stored fields go to native code as they are.
            return Welvabex_EntryptInt_verify(mEncryptInt, mRandom, mHash);
        }

        private int getValue() {
            int v = 0;
            Welvabex_EntryptInt_decryptValue(mEncryptInt, mRandom, mHash, ref v);
            return v;
        }


        private void setValue(int value) {
            Welvabex_EntryptInt_encryptValue(value, mRandom, ref mEncryptInt, ref mHash);
        }


        /// <summary>
        /// Each conversion from int makes a new key, so x = 5 replaces x's key and encoding.
        /// </summary>
        public static implicit operator EntryptInt(int value) {
            return new EntryptInt(value);
        }

        public static implicit operator int(EntryptInt value) {
            return value.v;
        }

        /// <summary>
        /// A struct is passed by value, so input is a copy; C# writes the result of x++ back into
        /// x.
        /// </summary>
        public static EntryptInt operator ++(EntryptInt input) {
            input.setValue(input.v + 1);
            return input;
        }

        public static EntryptInt operator --(EntryptInt input) {
            input.setValue(input.v - 1);
            return input;
        }

        public static EntryptInt operator +(EntryptInt a, EntryptInt b) {
            return new EntryptInt(a.v + b.v);
        }

        public static EntryptInt operator -(EntryptInt a, EntryptInt b) {
            return new EntryptInt(a.v - b.v);
        }

        public static EntryptInt operator *(EntryptInt a, EntryptInt b) {
            return new EntryptInt(a.v * b.v);
        }

        /// <summary>
        /// This is int division and throws DivideByZeroException when b decodes to 0; the mixed int
        /// overloads below do the same.
        /// </summary>
        public static EntryptInt operator /(EntryptInt a, EntryptInt b) {
            return new EntryptInt(a.v / b.v);
        }

        public static EntryptInt operator +(EntryptInt a, int b) {
            return new EntryptInt(a.v + b);
        }

        public static EntryptInt operator -(EntryptInt a, int b) {
            return new EntryptInt(a.v - b);
        }

        public static EntryptInt operator *(EntryptInt a, int b) {
            return new EntryptInt(a.v * b);
        }

        public static EntryptInt operator /(EntryptInt a, int b) {
            return new EntryptInt(a.v / b);
        }

        public static EntryptInt operator +(int a, EntryptInt b) {
            return new EntryptInt(a + b.v);
        }

        public static EntryptInt operator -(int a, EntryptInt b) {
            return new EntryptInt(a - b.v);
        }

        public static EntryptInt operator *(int a, EntryptInt b) {
            return new EntryptInt(a * b.v);
        }

        public static EntryptInt operator /(int a, EntryptInt b) {
            return new EntryptInt(a / b.v);
        }

        /// <summary>
        /// Returns a plain int, cut toward zero: 10 * 0.25f = 2.5 gives 2.
        /// </summary>
        public static int operator *(EntryptInt a, float b) {
            return (int)(a.v * b);
        }

        public static bool operator <(EntryptInt a, EntryptInt b) {
            return a.v < b.v;
        }

        public static bool operator <=(EntryptInt a, EntryptInt b) {
            return a.v <= b.v;
        }

        public static bool operator >(EntryptInt a, EntryptInt b) {
            return a.v > b.v;
        }

        public static bool operator >=(EntryptInt a, EntryptInt b) {
            return a.v >= b.v;
        }

        public static bool operator <(EntryptInt a, int b) {
            return a.v < b;
        }

        public static bool operator <=(EntryptInt a, int b) {
            return a.v <= b;
        }

        public static bool operator >(EntryptInt a, int b) {
            return a.v > b;
        }

        public static bool operator >=(EntryptInt a, int b) {
            return a.v >= b;
        }


        /// <summary>
        /// Two instances with different keys and encodings but the same value are equal, and
        /// GetHashCode agrees.
        /// </summary>
        public override bool Equals(object o) {
            if (o is EntryptInt) {
                EntryptInt p = (EntryptInt)o;
                return v == p.v;
            }
            return false;
        }

        public bool Equals(EntryptInt b) {
            // Casting a struct to object boxes it, so the null test is always true and only the
            // values are compared.
            return ((object)b != null) && v == b.v;
        }

        public override int GetHashCode() {
            return v.GetHashCode();
        }

        public override string ToString() {
            return v.ToString();
        }

        public string ToString(string format) {
            return v.ToString(format);
        }
    }
}
