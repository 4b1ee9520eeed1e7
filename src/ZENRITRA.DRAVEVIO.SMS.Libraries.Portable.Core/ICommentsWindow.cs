/*
 * Describes a comments dialog with text, a read-only switch, Show, a nullable DialogResult, and a
 * Closed event typed by the nested delegate.
 */
using System;

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Portable.Core
{
    public interface ICommentsWindow
    {
        string Text { get; set; }
        bool IsReadOnly { get; set; }
        void Show();
        event ClosedEventHandler Closed;
        bool? DialogResult { get; set; }

        public delegate void ClosedEventHandler(object sender, EventArgs e);
    }
}
