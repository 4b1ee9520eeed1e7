/*
 * Holds one process-wide ICommentsWindowProvider in a static field. Callers register it with
 * SetProvider and read it back through Provider, which returns null until something has been
 * registered.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Portable.Core
{
    public class CommentsWindowProvider
    {
        private static ICommentsWindowProvider m_Provider = null;
        
        public static void SetProvider(ICommentsWindowProvider provider)
        {
            CommentsWindowProvider.m_Provider = provider;
        }

        public static ICommentsWindowProvider Provider
        {
            get
            {
                return CommentsWindowProvider.m_Provider;
            }
        }

    }
}
