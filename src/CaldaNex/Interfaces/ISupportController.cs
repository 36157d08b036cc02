/*
 * Declares ticket submission in three overloads, the later ones adding a name and then an email,
 * each reporting through a bool callback.
 */
using System;

namespace CaldaNex.Interfaces
{
    public interface ISupportController
    {
        void SubmitTicket(string aSubject, string aComment, int aType, Action<bool> onComplete);
        void SubmitTicket(string aSubject, string aComment, int aType, string aName, Action<bool> onComplete);
        void SubmitTicket(string aSubject, string aComment, int aType, string aName, string aEmail, Action<bool> onComplete);
    }
}
