/*
 * Joins two path parts with "/". If either part is null or empty, the other is returned unchanged,
 * so ("a", "") gives "a".
 */
namespace UnityExtension
{
    public static class UnityPath
    {
        public static string Combine(string part1, string part2)
        {
            if (string.IsNullOrEmpty(part2))
            {
                return part1;
            }
            
            if (string.IsNullOrEmpty(part1))
            {
                return part2;
            }

            return part1 + "/" + part2;
        }
    }
}
