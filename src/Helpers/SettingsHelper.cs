/*
 * Settings holder exposing a single Secret string.
 */
namespace OnlineClinic.Helpers
{
    public class SettingsHelper
    {
        public String Secret { get; set; }
    }
}
