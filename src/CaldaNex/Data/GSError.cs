namespace CaldaNex.Data
{
    /// <summary>
    /// One error of a request: Code names it (the error texts are looked up as "Errors/" + Code),
    /// Message says more.
    /// </summary>
    public class GSError
    {
        public string Code { get; set; }
        public string Message { get; set; }
    }
}
