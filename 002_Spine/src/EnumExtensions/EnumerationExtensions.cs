/*
 * Bit-flag helpers for enums that work on the values unboxed as int, so they apply only to enums
 * whose underlying type is int.
 */
using System;

namespace EnumExtensions
{
    public static class EnumerationExtensions
    {
        public static Boolean Has<T>(this Enum type, T value)
        {
            // True when every bit of value is set in type: 0b0110 has 0b0100 but not 0b1100.
            return (((int)(object)type & (int)(object)value) == (int)(object)value);
        }
 
        public static Boolean Is<T>(this Enum type, T value)
        {
            return (int)(object)type == (int)(object)value;
        }
 
 
        public static T Add<T>(this Enum type, T value)
        {
            return (T)(object)((int)(object)type | (int)(object)value);
        }
 
 
        public static T Remove<T>(this Enum type, T value)
        {
            return (T)(object)((int)(object)type & ~(int)(object)value);
        }
    }
}
