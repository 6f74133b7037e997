/*
 * Extends the map with two bindable properties whose change callbacks drive it: a new region
 * recenters the map, and a new pin list replaces all of its pins.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace NordeBex.Mobile.UI.Controls
{
    /// <summary>
    /// A Map whose region and pins can be bound: MapRegion moves the map, PinList fills its pins.
    /// </summary>
    public class BindableMap : Map
    {
        public static readonly BindableProperty MapRegionProperty =
            BindableProperty.Create(nameof(MapRegion), typeof(MapSpan), typeof(BindableMap), null,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    // A null region is ignored, so the map keeps its current view.
                    if (newValue != null)
                    {
                        ((BindableMap)bindable).MoveToRegion((MapSpan)newValue);
                    }
                });

        public static readonly BindableProperty PinListProperty =
            BindableProperty.Create(nameof(PinList), typeof(List<Pin>), typeof(BindableMap), null,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    var map = (BindableMap)bindable;
                    // Pins are cleared first, so a null list leaves the map with none. Later edits
                    // inside the same list object are not seen, since only a new list value
                    // triggers this callback.
                    map.Pins.Clear();
                    foreach (var pin in (List<Pin>)newValue ?? new List<Pin>())
                    {
                        map.Pins.Add(pin);
                    }
                });

        public MapSpan MapRegion
        {
            get { return (MapSpan)GetValue(MapRegionProperty); }
            set { SetValue(MapRegionProperty, value); }
        }

        public List<Pin> PinList
        {
            get { return (List<Pin>)GetValue(PinListProperty); }
            set { SetValue(PinListProperty, value); }
        }
    }
}
