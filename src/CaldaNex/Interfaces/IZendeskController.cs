namespace CaldaNex.Interfaces
{
    /// <summary>
    /// Sends support tickets. ticketSubmitted is null while a ticket is on its way, then tells
    /// whether it was taken.
    /// </summary>
    public interface IZendeskController
    {
        bool? ticketSubmitted { get; set; }
        void CreateTicket(string aSubject, string aComment, string aType);
        void CreateTicket(string aEmail, string aSubject, string aComment, string aType);
        void CreateTicket(string aName, string aEmail, string aSubject, string aComment, string aType);
    }
}
