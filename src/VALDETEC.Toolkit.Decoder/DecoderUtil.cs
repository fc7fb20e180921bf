/*
 * Helpers that classify input text; any character above 255 counts as "Chinese", and IsAllLetter
 * accepts only ASCII letters.
 */
using System;
using System.Linq;

namespace VALDETEC.Toolkit.Decoder
{
    static class DecoderUtil
    {
        public static bool ContainsChineseLetter(string value)
        {
            return value.Any(c => c > Byte.MaxValue);
        }

        private static bool IsLetter(char c)
        {
            return (c >= 'A' && c <= 'Z')
                || (c >= 'a' && c <= 'z');
        }

        public static bool IsAllLetter(string value)
        {
            // All is true for an empty sequence, so an empty string counts as all letters.
            return value.All(c => IsLetter(c));
        }
        
    }
}
