namespace NordeBex.Mobile.UI.Models
{
    /// <summary>
    /// One row of the account picker.
    /// </summary>
    public class SimpleServiceLocation
    {
        public string AccountNumber { get; set; }
        public string Address { get; set; }
        public bool IsActive { get; set; }
    }
}
