/*
 * One lazily created shared object carries a placementId string between callers.
 */
namespace Weldano.View.Paywall.Windows
{
    public class PreloadStorage
    {
        public string placementId = string.Empty;
        private static PreloadStorage instance;

        /// <summary>
        /// The first access creates it, and every later access returns that same object.
        /// </summary>
        public static PreloadStorage Instance => instance ?? (instance = new PreloadStorage());
    }
}
