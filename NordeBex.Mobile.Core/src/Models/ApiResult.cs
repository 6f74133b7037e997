/*
 * Outcome codes for API calls, numbered from one; Gone triggers re-registration in
 * NotificationMediator.
 */
namespace NordeBex.Mobile.Core.Models
{
    public enum ApiResult
    {
        Success = 1,
        Error = 2,
        Unauthorized = 3,
        Gone = 4
    }
}
