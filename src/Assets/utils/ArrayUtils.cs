/*
 * Rotates arrays in place by one position, wrapping the displaced end element around to the other
 * end.
 */
namespace Assets.utils {
    public static class ArrayUtils {

        /// <summary>
        /// Left rotation: {1,2,3} becomes {2,3,1}; an empty array throws on array[0].
        /// </summary>
        public static void ShiftLeft<T>(this T[] array) {
            var first = array[0];
            for (var i = 1; i < array.Length; i++) {
                array[i - 1] = array[i];
            }
            array[array.Length - 1] = first;
        }

        public static void ShiftRight<T>(this T[] array) {
            var last = array[array.Length - 1];
            for (var i = array.Length - 2; i >= 0; i--) {
                array[i + 1] = array[i];
            }
            array[0] = last;
        }
    }
}
