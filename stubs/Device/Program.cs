// The start: a console stand-in for the Android phone. It boots the phone with the app, starts the
// launcher activity and reads one command a line (see README), printing the screen after each.
using System;
using Stubs;

string data = "./device-data";
for (int i = 0; i < args.Length - 1; i++)
    if (args[i] == "--data") data = args[i + 1];

var phone = Phone.Boot(typeof(TelbeRel.LoginActivity).Assembly, data);
phone.WaitQuiet();
Console.Write(phone.Screen());
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
    Console.Write(phone.Execute(line));
phone.Shutdown();
