// Stand-in for the Android phone itself: reads touches as commands from standard input and prints each screen.
using System;
using LanleRa.Phone;

PhoneOptions options;
try
{
    options = PhoneOptions.Parse(args);
}
catch (ArgumentException e)
{
    Console.Error.WriteLine(e.Message);
    Console.Error.WriteLine("usage: Phone [--company-check URL] [--data DIR] [--photos DIR]");
    return 2;
}
var phone = new PhoneHost();
phone.Start(options);
Console.Write(phone.Screen());
bool piped = Console.IsInputRedirected;
while (!phone.HasQuit)
{
    if (!piped)
    {
        Console.Write("> ");
    }
    var line = Console.ReadLine();
    if (line == null)
    {
        break;
    }
    if (line.Trim().Length == 0)
    {
        continue;
    }
    if (line.Trim() == "quit")
    {
        break;
    }
    if (piped)
    {
        Console.WriteLine("> " + line);
    }
    Console.Write(phone.Execute(line));
}
phone.Stop();
return 0;
