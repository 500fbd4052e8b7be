/*
 * Middleware that wraps the rest of the pipeline and turns any unhandled exception into a logged
 * JSON 500 response. The response carries a generic message with the request's trace id. The same
 * trace id appears in the log entry, so the two can be matched.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using OnlineClinic.Helpers;

namespace OnlineClinic.Middlewares
{
    public class GlobalExceptionHandelingMeddleware
    {
        private readonly RequestDelegate _next;

        public GlobalExceptionHandelingMeddleware(RequestDelegate next)
        {
            _next = next;
        }

        public async Task InvokeAsync(HttpContext context)
        {
            try
            {
                await _next(context);
            }
            catch (Exception error)
            {

                // The logger is resolved per request and may be missing, in which case logging is
                // skipped instead of throwing inside the handler.
                var logger = context.RequestServices?.GetService<ILogger<GlobalExceptionHandelingMeddleware>>();
                logger?.LogError(error, "Unhandled exception while processing request {TraceId}", context.TraceIdentifier);

                // The client sees only the trace id, not the exception details.
                var response = new RunApiResponse<String>("An unexpected error occurred. Trace id: " + context.TraceIdentifier);

                context.Response.StatusCode = 500;
                context.Response.ContentType = "application/json";
                await context.Response.WriteAsJsonAsync<RunApiResponse<String>>(response);
            }
        }
    }
}
