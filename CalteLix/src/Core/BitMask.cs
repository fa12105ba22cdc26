/*
 * Stores a row of flags parsed from a string and compares two such rows flag by flag.
 */
using System;

namespace Core
{
    class BitMask
    {
        #region Private Properties

        bool[] mBits;

        #endregion

        #region Constructors

        public BitMask()
        {
            mBits = new bool[0];
        }

        /// <summary>
        /// Only an uppercase T sets a flag; any other character, including t, clears it. Example:
        /// TFxT gives true, false, false, true. A null string throws NullReferenceException.
        /// </summary>
        public BitMask(string value)
        {
            mBits = new bool[value.Length];
            for (int i = 0; i < value.Length; i++)
            {
                string c = value.Substring(i, 1);
                if (c.Equals("T"))
                {
                    this.mBits[i] = true;
                }
                else
                {
                    this.mBits[i] = false;
                }
            }
        }
 
        #endregion

        #region Public Properites

        /// <summary>
        /// The setter keeps the caller's array itself, so later writes to that array change this
        /// mask.
        /// </summary>
        public bool[] Bits
        {
            get { return mBits; }
            set { mBits = value; }
        }

        #endregion

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>Boolean Value</returns>
        public override bool Equals(object obj)
        {
            // Equal only when the other object is a BitMask whose array has the same length and
            // the same flag at every index. Two empty masks are equal, and a null array on either
            // side gives false.
            if (obj != null)
            {
                if (this.mBits != null)
                {
                    if (obj is BitMask)
                    {
                        BitMask tValue = (BitMask)obj;
                        if (tValue.Bits != null)
                        {
                            if (tValue.Bits.Length == this.mBits.Length)
                            {
                                for (int i = 0; i < tValue.Bits.Length; i++)
                                {
                                    if (!tValue.Bits[i].Equals(this.Bits[i]))
                                    {
                                        return false;
                                    }
                                }
                                return true;
                            }

                            return false;
                        }

                        return false;
                    }
                }

            }

            return false;
        }
    }
}
