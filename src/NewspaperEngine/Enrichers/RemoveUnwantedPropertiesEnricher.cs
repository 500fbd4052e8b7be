/*
 * Serilog enricher that strips four fixed property names from every log event it enriches; any
 * name that is absent is simply skipped.
 */
using Serilog.Core;
using Serilog.Events;

namespace NewspaperEngine.Enrichers;
public class RemoveUnwantedPropertiesEnricher : ILogEventEnricher
{
    private readonly HashSet<string> _unwantedProperties = new()
    {
        "SourceContext","ActionId", "RequestId", "ConnectionId"
    };

    public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
    {
        foreach (var unwantedProperty in _unwantedProperties)
        {
            logEvent.RemovePropertyIfPresent(unwantedProperty);
        }
    }
}
