namespace SST.Exceptions
{
    /// <summary>
    /// A rule of the module was broken; the message is meant for the user.
    /// </summary>
    public class CustomException : Exception
    {
        public CustomException(string message) : base(message) { }
    }
}
