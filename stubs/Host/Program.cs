// Stand-in for the phone's app shell: starts the real App on the phone stand-in, prints the screen
// as text after each command and reads commands: tap TEXT, type PLACEHOLDER=TEXT, push HANDLE,
// back, quit.
using System;
using NordeBex.Mobile.UI;

var platform = args.Length == 2 && args[0] == "--platform" ? args[1] : "Android";
using var device = new Phone.Device(platform);
var screen = new Phone.Screen(device);
device.Start(() => new App());
Console.Write(screen.Render());
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    var command = line.Trim();
    var argument = command.Contains(' ') ? command.Substring(command.IndexOf(' ') + 1) : "";
    Console.WriteLine("> " + command);
    bool done;
    if (command.StartsWith("tap ")) done = screen.Tap(argument);
    else if (command.StartsWith("type ") && argument.Contains('=')) done = screen.Type(argument.Substring(0, argument.IndexOf('=')), argument.Substring(argument.IndexOf('=') + 1));
    else if (command.StartsWith("push ")) done = device.Run(() => { ((App)device.App).RegisterPushNotifications(argument); return true; });
    else if (command == "back") done = screen.Back();
    else done = false;
    if (!done) Console.WriteLine("(nothing to do: tap TEXT, type PLACEHOLDER=TEXT, push HANDLE, back, quit)");
    Console.Write(screen.Render());
}
