using System.Linq;

namespace LanmeLin
{
    /// <summary>
    /// Bit-wise structure for containing 32 bits, with read/write access.
    /// 
    /// Why a structure? Why not just use a native 32 bit type like 'uint' and perform bitwise operations ourselves?
    /// Well, we can and its easy to, so performance wise there's no issue.
    /// However the issue comes down to the fact that we are then handling these uint as bit fields...yet they are not really type safe
    /// and you have all those bit-wise operations everywhere E.g. in the if statements. 
    /// Encapuslation at its best - put all these bit-wise operations right in the getter/setter of a struct!
    /// </summary>
    public struct Bits32
    {
        private uint bits;          // 32 bit unsigned integer so we can handle all 32 bits.

        /// <summary>
        /// Sets all the bits to zero.
        /// </summary>
        public void Clear()
        {
            bits = 0;
        }

        /// <summary>
        /// Returns the boolean true if the bit at the specified index is 1, otherwise false.
        /// Set index to true to set that bit to 1, and false to set that bit to 0.
        /// When using getter to determine if true or false:
        ///  
        ///  >bits = 0000 0110 0100 0001 
        ///  Each individual position if you're using it as flags corresponds to an event, situation, whatever you want to deem true or false...
        ///  from the right, to the left, starting at index 0.
        /// 
        ///  if (bits[4] == true) 
        ///  { 
        ///    do stuff
        ///  }
        ///  Checks whether the bit at index 4 is 1 or 0. If 1, do stuff.
        ///  In this instance it would return false because it's 0.
        /// 
        ///  if (bits[6] == true) 
        ///  { 
        ///      do stuff  
        ///  }
        ///   Here, the bit at index 6 is 1, so it would return true.
        /// 
        /// Accesses the bits individually, e.g. as flags.
        /// </summary>
        public bool this[int index]
        {
            get
            {
                uint flag = bits & (1u << index);       // Non-zero only if the bit at 'index' is set.
                return (flag != 0);
            }
            set
            {
                if (value)
                {
                    bits |= (uint)(1 << index);     // makes bit 1.
                }
                else
                {
                    bits &= ~(uint)(1 << index);    // makes bit 0.
                }
            }
        }
    }
}
