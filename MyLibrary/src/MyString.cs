/*
 * String helpers that strip space characters and find the first index of a string in an array,
 * with optional case-insensitive matching.
 */
using System;
using System.Collections.Generic;

namespace MyLibrary
{
    public class MyString
    {
        /// <summary>
        /// Removes only the ' ' character, not tabs or other whitespace. Each pass removes one
        /// space, so source.Length passes are always enough.
        /// </summary>
        public string RemoveSpace(string source)
        {
            string strtemp = source;

            for (int i = 0; i < source.Length; i++)
            {
                int index = strtemp.IndexOf(' ');
                if (index < 0)
                    break;

                strtemp = strtemp.Remove(index, 1);
            }

            return strtemp;
        }

        public int FindFirstString(string[] array, string source)
        {
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] == source)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Case-insensitive matching upper-cases both sides with the current culture. A null array
        /// element throws in that branch, and -1 means no match.
        /// </summary>
        public int FindFirstString(string[] array, string source, bool ignorecase)
        {
            for (int i = 0; i < array.Length; i++)
            {
                if (ignorecase == true)
                {
                    if (array[i].ToUpper() == source.ToUpper())
                        return i;
                }
                else
                {
                    if (array[i] == source)
                        return i;
                }

            }

            return -1;
        }
    }
}
