/*
 * Returns payment locations as a list, synchronously and without extending the base mediator.
 */
using NordeBex.Mobile.Core.Models;
using System.Collections.Generic;

namespace NordeBex.Mobile.Core.Mediators.Interfaces
{
    public interface IPaymentLocationMediator
    {
        List<PaymentLocation> RetrieveCardList();
    }
}
