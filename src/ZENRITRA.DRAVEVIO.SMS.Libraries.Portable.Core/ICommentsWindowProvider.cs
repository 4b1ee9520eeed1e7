/*
 * Factory contract that hands out an ICommentsWindow and is registered through
 * CommentsWindowProvider.
 */
namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Portable.Core
{
    public interface ICommentsWindowProvider
    {
        ICommentsWindow GetCommentsWindow();
    }
}
