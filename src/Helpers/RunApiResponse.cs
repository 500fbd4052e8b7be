namespace OnlineClinic.Helpers
{
    /// <summary>
    /// JSON body of an API answer that carries a message.
    /// </summary>
    public class RunApiResponse<T>
    {
        public string Message { get; set; }

        public RunApiResponse(string message)
        {
            Message = message;
        }
    }
}
