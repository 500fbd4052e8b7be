/*
 * Serilog enricher that rewrites the ActionName property in place, keeping only a slice of its
 * text; events without that property, or with empty text, pass through unchanged.
 */
using Microsoft.IdentityModel.Tokens;
using Serilog.Core;
using Serilog.Events;

namespace NewspaperEngine.Enrichers;
public class MaskPropertiesEnricher : ILogEventEnricher
{
    public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
    {
        if (logEvent.Properties.TryGetValue("ActionName", out var actionName))
        {
            var actionNameString = actionName.ToString();
            if (!string.IsNullOrEmpty(actionNameString))
            {
                // Keeps text before '(', then from the first '.', then drops 13 characters:
                // "A.Controllers.Home.Index (X)" becomes "Home.Index ".
                var newActionNameString = actionNameString.Substring(0, actionNameString.IndexOf('(')).Substring(actionNameString.IndexOf('.')).Substring(13);
                logEvent.AddOrUpdateProperty(propertyFactory.CreateProperty("ActionName", newActionNameString));
            }
        }
    }
}
