using System;
using System.Linq;

namespace VALDETEC.Toolkit.Decoder
{
    static class DecoderUtil
    {
        public static bool ContainsChineseLetter(string value)
        {
            return value.Any(c => (int)c > (int)Byte.MaxValue);
        }

        private static bool IsLetter(char c)
        {
            int aValue = (int)c;
            return (aValue >= 65 && aValue <= 90)
                || (aValue >= 97 && aValue <= 122);
        }

        public static bool IsAllLetter(string value)
        {
            return value.All(c => IsLetter(c));
        }
        
    }
}
