/*
 * Possible outage states for an account, numbered from one.
 */
namespace NordeBex.Mobile.Core.Models
{
    public enum OutageStatus
    {
        Unknown = 1,
        NotElectric = 2,
        HasOutage = 3,
        NoOutage = 4
    }
}
