using System;
using System.IO;
using PhoneHost;
using Xunit;

// The phone is one per process: one app, one UI thread, one console.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts an app in the phone host with the given phone settings (NAME=VALUE, the rest unset)
    /// and keeps what the phone prints.
    /// </summary>
    public abstract class PhoneTest
    {
        protected readonly StringWriter Output = new StringWriter();

        protected Phone Start(string app, string startPage = "/MainPage.xaml", params string[] settings)
        {
            foreach (var name in new[] { "PHONE_DEVICE", "PHONE_SIM_MCC", "PHONE_OPERATOR", "PHONE_NETWORK", "PHONE_CELLULAR_DATA", "PHONE_ROAMING", "PHONE_WIFI" })
                Environment.SetEnvironmentVariable(name, null);
            foreach (var setting in settings)
                Environment.SetEnvironmentVariable(setting.Split('=')[0], setting.Split('=')[1]);
            Console.SetOut(Output);
            return new Phone(app, startPage);
        }

        /// <summary>
        /// What the phone printed since the last call.
        /// </summary>
        protected string Printed()
        {
            var printed = Output.ToString();
            Output.GetStringBuilder().Clear();
            return printed;
        }
    }
}
