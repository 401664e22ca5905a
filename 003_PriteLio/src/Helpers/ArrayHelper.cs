/*
 * Extension methods scan an int or short array from the start and return true at the first element
 * equal to the value; an empty array returns false.
 */
namespace Helpers
{
    public static class ArrayHelper
    {
        public static bool ArrayContains(this int[] array, int value)
        {
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] == value)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Each short is widened to int before comparing, so a value outside the short range never
        /// matches.
        /// </summary>
        public static bool ArrayContains(this short[] array, int value)
        {
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] == value)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
