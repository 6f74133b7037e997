/*
 * Due date and total balance returned by the BillDetail endpoint.
 */
using System;

namespace NordeBex.Mobile.Core.Models
{
    public class BillDetail
    {
        public DateTime DueDate { get; set; }
        public decimal TotalBalance { get; set; }
    }
}
