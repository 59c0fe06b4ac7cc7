/*
 * The phone host: starts one of the five apps (its name, then its start page) and reads the
 * phone's commands from standard input until quit, or until the app closes.
 */
using System;

namespace PhoneHost
{
    static class Program
    {
        static void Main(string[] args)
        {
            var phone = new Phone(args[0], args.Length > 1 ? args[1] : "/MainPage.xaml");
            string command;
            while (!phone.Closed && (command = Console.ReadLine()) != null && command != "quit")
                phone.Do(command);
        }
    }
}
