// Part of the phone stand-in: what the phone's screen would show, as text, and the user's
// touches on it (tap a button, toolbar item, tab, list row, alert button or a label or image with
// a tap gesture; type into an entry).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;

namespace Phone
{
    public class Screen
    {
        private readonly Device device;

        public Screen(Device device)
        {
            this.device = device;
        }

        /// <summary>
        /// The main page's tabs, when no modal page covers them.
        /// </summary>
        public TabbedPage Tabs => device.App.MainPage.Navigation.ModalStack.Count == 0 ? device.App.MainPage as TabbedPage : null;

        /// <summary>
        /// The page the user sees: the top modal, or the main page, through tabs and navigation pages.
        /// </summary>
        public Page TopPage
        {
            get
            {
                var page = device.App.MainPage.Navigation.ModalStack.LastOrDefault() ?? device.App.MainPage;
                while (page is IPageContainer<Page> container && container.CurrentPage != null)
                {
                    page = container.CurrentPage;
                }
                return page;
            }
        }

        public string Render()
        {
            return device.Run(() =>
            {
                var text = new StringBuilder();
                var page = TopPage;
                text.AppendLine("== " + page.Title);
                if (Tabs != null)
                {
                    text.AppendLine("tabs: " + string.Join("  ", Tabs.Children.Select(x => x == Tabs.CurrentPage ? "[" + x.Title + "]" : x.Title)));
                }
                if (page.ToolbarItems.Count > 0)
                {
                    text.AppendLine("toolbar: " + string.Join("  ", page.ToolbarItems.Select(x => x.IsEnabled ? "(" + x.Text + ")" : "(" + x.Text + ", disabled)")));
                }
                foreach (var element in Visible(page))
                {
                    var line = Describe(element);
                    if (line != null) text.AppendLine("  " + line);
                }
                if (device.Alert is AlertArguments alert)
                {
                    text.AppendLine($"ALERT: {alert.Title} | {alert.Message} | " + string.Join("  ", new[] { alert.Accept, alert.Cancel }.Where(x => x != null).Select(x => "(" + x + ")")));
                }
                if (device.ActionSheet is ActionSheetArguments sheet)
                {
                    text.AppendLine($"ACTION SHEET: {sheet.Title} | " + string.Join("  ", sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(x => x != null).Select(x => "(" + x + ")")));
                }
                return text.ToString();
            });
        }

        /// <summary>
        /// Taps what shows the text (or image file name); false when nothing on screen does.
        /// </summary>
        public bool Tap(string text)
        {
            // While an alert or action sheet is up, only its buttons answer a tap and nothing
            // beneath it can be reached, as with a modal dialog.
            if (device.Alert is AlertArguments alert)
            {
                if (text != alert.Accept && text != alert.Cancel) return false;
                device.AnswerAlert(text == alert.Accept);
                return true;
            }
            if (device.ActionSheet is ActionSheetArguments sheet)
            {
                if (!sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel }).Contains(text)) return false;
                device.AnswerActionSheet(text);
                return true;
            }
            Action touch = device.Run(() => FindTouch(text));
            if (touch == null) return false;
            device.Run(touch);
            return true;
        }

        /// <summary>
        /// Types into the visible entry with that placeholder; false when there is none.
        /// </summary>
        public bool Type(string placeholder, string text)
        {
            var entry = device.Run(() => Visible(TopPage).OfType<Entry>().FirstOrDefault(x => x.Placeholder == placeholder));
            if (entry == null) return false;
            device.Run(() => entry.Text = text);
            return true;
        }

        /// <summary>
        /// Presses the back button as Android does: the top modal (or the main page) gets it, which
        /// pops a navigation page or, left unhandled on a modal, closes it (Xamarin.Forms' Page does
        /// that); false when there is nothing to go back to.
        /// </summary>
        public bool Back()
        {
            return device.Run(() => (device.App.MainPage.Navigation.ModalStack.LastOrDefault() ?? device.App.MainPage).SendBackButtonPressed());
        }

        private Action FindTouch(string text)
        {
            var page = TopPage;
            var tab = Tabs?.Children.FirstOrDefault(x => x.Title == text);
            if (tab != null) return () => Tabs.CurrentPage = tab;
            var toolbarItem = page.ToolbarItems.FirstOrDefault(x => x.Text == text);
            if (toolbarItem != null) return () => ((IMenuItemController)toolbarItem).Activate();
            foreach (var element in Visible(page))
            {
                if (element is Button button && (button.Text == text || FileName(button.ImageSource) == text))
                {
                    return () => ((IButtonController)button).SendClicked();
                }
                if (element is ListView list)
                {
                    var row = Rows(list).FirstOrDefault(x => x.Value.Contains(text));
                    // A row tap here only sets SelectedItem, which raises ItemSelected; unlike a
                    // touch on a real list, ItemTapped is never raised.
                    if (row.Key != null) return () => list.SelectedItem = row.Key;
                }
                if ((element is Label label && label.Text == text) || (element is Image image && FileName(image.Source) == text))
                {
                    // The nearest view from the label or image upward that has a tap gesture gets
                    // the tap, so tapping text inside a tappable layout reaches the layout.
                    for (Element parent = element; parent is View view; parent = parent.Parent)
                    {
                        var gesture = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                        if (gesture != null)
                        {
                            return () => gesture.SendTapped(view);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Only labels with text, buttons, entries, list views, URL or HTML web views and maps give
        /// a line; other elements show nothing, though their children still can.
        /// </summary>
        private static string Describe(Element element)
        {
            switch (element)
            {
                case Label label when !string.IsNullOrEmpty(label.Text):
                    return label.Text;
                case Button button:
                    return "[" + (button.Text ?? FileName(button.ImageSource)) + "]" + (button.IsEnabled ? "" : " (disabled)");
                case Entry entry:
                    return $"{entry.Placeholder}: {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}_";
                case ListView list:
                    return string.Join("", Rows(list).Select(x => Environment.NewLine + "  - " + x.Value));
                case WebView web when web.Source is UrlWebViewSource url:
                    return "web: " + url.Url;
                case WebView web when web.Source is HtmlWebViewSource html:
                    return "web html: " + html.Html;
                case Map map:
                    var region = map.VisibleRegion;
                    return $"map: {region?.Center.Latitude}, {region?.Center.Longitude} span {region?.LatitudeDegrees} x {region?.LongitudeDegrees}; pins: " +
                        string.Join("; ", map.Pins.Select(x => $"{x.Label} ({x.Address}) at {x.Position.Latitude}, {x.Position.Longitude}"));
            }
            return null;
        }

        private static Dictionary<object, string> Rows(ListView list)
        {
            var rows = new Dictionary<object, string>();
            foreach (var item in list.ItemsSource ?? new object[0])
            {
                var cell = (ViewCell)list.ItemTemplate.CreateContent();
                cell.BindingContext = item;
                rows[item] = string.Join(" ", Visible(cell.View).OfType<Label>().Select(x => x.Text));
            }
            return rows;
        }

        private static IEnumerable<Element> Visible(Element element)
        {
            // Only IsVisible hides an element and its subtree here; opacity, size and being
            // scrolled out of view, which hide it on a real screen, are ignored.
            if (element is VisualElement visual && !visual.IsVisible) yield break;
            yield return element;
            IEnumerable children = element is ContentPage page ? new[] { page.Content } : ((IElementController)element).LogicalChildren;
            foreach (var child in children.OfType<Element>())
            {
                foreach (var descendant in Visible(child)) yield return descendant;
            }
        }

        private static string FileName(ImageSource source) => (source as FileImageSource)?.File;
    }
}
