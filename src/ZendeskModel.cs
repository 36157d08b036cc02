/*
 * Plain property classes that Newtonsoft.Json maps to and from the ticket service's JSON, with
 * lowercase names that match the JSON keys directly. NewTicket wraps a Ticket as the request body
 * the controller posts. ResponseRoot, with its nested detail and error classes, describes an error
 * response body.
 */
using System.Collections.Generic;

public class NewTicket
{
    public Ticket ticket { get; set; }
}

public class Ticket
{
    public Requester requester { get; set; }
    public string subject { get; set; }
    public Comment comment { get; set; }
    public int requester_id { get; set; }
    public string type { get; set; }

    public List<string> tags { get; set; }
}

public class Comment
{
    public string body { get; set; }
    /// <summary>
    /// Holds the upload tokens to attach; it is left null when there are none.
    /// </summary>
    public string[] uploads { get; set; }
}

public class Requester
{
    public string name { get; set; }
    public string email { get; set; }
}

public class ResponseRequester
{
    public string description { get; set; }
}

public class ResponseDetails
{
    public List<ResponseRequester> requester { get; set; }
    public List<FileNameElement> filename { get; set; }
    public List<SizeElement> size { get; set; }
}

public class FileNameElement
{
    public string description { get; set; }
    public string error;
}

public class SizeElement
{
    public string description { get; set; }
}

public class ErrorElement
{
    public string title { get; set; }
    public string message { get; set; }
}

public class ResponseRoot
{
    public string description { get; set; }
    public ResponseDetails details { get; set; }
    public ErrorElement error { get; set; }
}
