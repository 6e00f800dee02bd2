/*
 * Shares constants: format strings for times, dates and date-times, a batch size of 500, and the
 * REST API path.
 */
namespace Devart.Data.Sugar
{
  internal static class SugarFormats
  {
    public const string TimeFormat = "HH:mm:ssZ";
    public const string DateFormat = "yyyy-MM-dd";
    public const string DateTimeFormat = "yyyy-MM-ddTHH:mm:ssZ";
    internal const int BatchSize = 500;
    public const string ApiPath = "rest/v10";
  }
}
