/*
 * Replaces every double and single quote in a string with an underscore so that a client id can be
 * used as a folder name.
 */
namespace Common.SimpleLogger
{
    public static class Extensions
    {
        public static string ClearPath(this string path)
        {
            var toRemove = new[] { "\"", "'" };
            var result = path;
            foreach (var word in toRemove)
            {
                result = result.Replace(word, "_");
            }
            return result;
        }
    }
}
