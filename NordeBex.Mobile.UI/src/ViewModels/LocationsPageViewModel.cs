/*
 * Builds the data for a locations page with a map. It fetches the payment locations from the
 * mediator once, in the constructor. It wraps the records with CardID 1 and 2 in partial view
 * models and turns the same two records into map pins. The region and pins are set only here, so
 * later changes to the mediator's list do not reach this page.
 */
using System.Collections.Generic;
using System.Linq;
using NordeBex.Mobile.Core.Mediators.Interfaces;
using NordeBex.Mobile.Core.Models;
using NordeBex.Mobile.UI.ViewModels.Partials;
using Prism.Mvvm;
using Prism.Services;
using Xamarin.Forms.Maps;

namespace NordeBex.Mobile.UI.ViewModels
{
    public class LocationsPageViewModel : BindableBase
	{
	    private PaymentLocationPartialViewModel ccDowntown;
	    private PaymentLocationPartialViewModel ccNorth;
	    private List<Pin> pins;
	    private MapSpan mapRegion;

	    public PaymentLocationPartialViewModel CcDowntown
	    {
	        get { return ccDowntown; }
	        set { SetProperty(ref ccDowntown, value); }
	    }
        
        public PaymentLocationPartialViewModel CcNorth
        {
            get { return ccNorth; }
            set { SetProperty(ref ccNorth, value); }
        }

        public List<Pin> Pins
        {
            get { return pins; }
            set { SetProperty(ref pins, value); }
        }

        public MapSpan MapRegion
        {
            get { return mapRegion; }
            set { SetProperty(ref mapRegion, value); }
        }

	    public LocationsPageViewModel(IPageDialogService dialogService,
	        IPaymentLocationMediator locationCardMediator, IDeviceMediator deviceMediator)
	    {
	        List<PaymentLocation> locations = locationCardMediator.RetrieveCardList();

	        PaymentLocation ccDowntownLocation = locations.FirstOrDefault(x => x.CardID == 1);
	        PaymentLocation ccNorthLocation = locations.FirstOrDefault(x => x.CardID == 2);

	        CcDowntown = new PaymentLocationPartialViewModel(ccDowntownLocation, dialogService, deviceMediator);
	        CcNorth = new PaymentLocationPartialViewModel(ccNorthLocation, dialogService, deviceMediator);

	        // MapSpan takes a centre position and spans in degrees of latitude and longitude, so
	        // 0.2 by 0.2 is the visible box around this fixed centre.
	        MapRegion = new MapSpan(new Position(35.609293, -88.835512), .2, .2);

            // Only this assignment raises PropertyChanged. The two Add calls that follow raise
            // nothing, because List<T> has no change notification. The pins go in downtown first,
            // then north.
            Pins = new List<Pin>();
	        Pins.Add(new Pin()
	        {
	            Label = ccDowntownLocation.LocationName,
	            Address = ccDowntownLocation.StreetName,
	            Position = new Position(ccDowntownLocation.PositionLatitude, ccDowntownLocation.PositionLongitude)
	        });

            Pins.Add(new Pin()
            {
                Label = ccNorthLocation.LocationName,
                Address = ccNorthLocation.StreetName,
                Position = new Position(ccNorthLocation.PositionLatitude, ccNorthLocation.PositionLongitude)
            });
	    }
	}
}
