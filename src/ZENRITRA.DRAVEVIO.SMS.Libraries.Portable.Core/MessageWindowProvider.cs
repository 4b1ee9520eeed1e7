/*
 * Static registry for one IMessageWindowProvider, in the same shape as CommentsWindowProvider.
 * SetMessageWindowProvider stores it for the whole process, and a later call replaces the earlier
 * one. Provider returns null until the first call.
 */
using ZENRITRA.DRAVEVIO.SMS.Libraries.DataContract.Common;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Portable.Core
{
    public class MessageWindowProvider
    {
        #region Fields
        private static IMessageWindowProvider m_Provider = null;
        #endregion
        public static void SetMessageWindowProvider(IMessageWindowProvider provider)
        {
            MessageWindowProvider.m_Provider = provider;
        }

        public static IMessageWindowProvider Provider
        {
            get 
            {
                return MessageWindowProvider.m_Provider; 
            }
        }

    }
}
