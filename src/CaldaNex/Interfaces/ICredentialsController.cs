
/*
 * Stores username and password pairs: add, remove, clear, list, and look one up.
 */
namespace CaldaNex.Interfaces
{
  public interface ICredentialsController
  {
    bool HasSavedCredentials { get; }

    string [] SavedCredentials { get; }

    void Add(string username, string password);

    void Remove(string username);

    /// <summary>
    /// The password comes back through the out parameter, and the caller passes itself as the
    /// IAuthenticationController.
    /// </summary>
    void GetCredentials(string username, out string password, IAuthenticationController caller);

    void Clear();
  }
}
