namespace OnlineClinic.Helpers
{
    /// <summary>
    /// JSON body of an API answer: a message, and data where there is any.
    /// </summary>
    public class RunApiResponse<T>
    {
        public string Message { get; set; }
        public T Data { get; set; }

        public RunApiResponse(string message)
        {
            Message = message;
        }
    }
}
