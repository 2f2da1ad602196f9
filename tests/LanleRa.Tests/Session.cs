using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using HrServer;
using LanleRa.Phone;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LanleRa.Tests
{
    /// <summary>
    /// One run of the app on the phone stand-in against its own HR server on a free loopback port,
    /// driven by the phone's commands.
    /// </summary>
    public sealed class Session : IDisposable
    {
        public const string Sent = "alert \"Message\": \"The request has been sent successfully\"";

        public WebApplication Server { get; }
        public PhoneHost Phone { get; private set; }
        public string DataFolder { get; }
        public string Screen { get; private set; }

        /// <summary>What the HR server has stored.</summary>
        public Store Store => Server.Services.GetRequiredService<Store>();

        public Session(string photosFolder = null)
        {
            Server = HrServer.HrServerApp.Build(new[] { "--urls", "http://127.0.0.1:0" }, Path.Combine(AppContext.BaseDirectory, "seed.json"));
            Server.StartAsync().GetAwaiter().GetResult();
            DataFolder = Directory.CreateTempSubdirectory("lanlera-phone").FullName;
            PhotosFolder = photosFolder;
            StartPhone();
        }

        public string PhotosFolder { get; }

        /// <summary>Starts the phone (again) on the same data folder, as a second start of the app.</summary>
        public string StartPhone()
        {
            Phone = new PhoneHost();
            Phone.Start(new PhoneOptions
            {
                CompanyCheckUrl = Server.Urls.First() + "/api/Company/validatecompany",
                DataFolder = DataFolder,
                PhotosFolder = PhotosFolder,
            });
            return Screen = Phone.Screen();
        }

        public void StopPhone() => Phone.Stop();

        public string Do(string command) => Screen = Phone.Execute(command);

        /// <summary>The number of the first item on the screen whose line holds the text.</summary>
        public int Find(string text)
        {
            var match = Regex.Matches(Screen, @"\[(\d+)\] ([^\[\r\n]*)").FirstOrDefault(m => m.Groups[2].Value.Contains(text));
            Assert.True(match != null, $"no item with \"{text}\" on the screen:\n{Screen}");
            return int.Parse(match.Groups[1].Value);
        }

        public string Tap(string text) => Do($"tap {Find(text)}");

        public string Type(string text, string value) => Do($"type {Find(text)} {value}");

        public string SignInCompany(string code = "LANLERA")
        {
            Type("entry", code);
            return Tap("button \"Login\"");
        }

        public string SignIn(string user = "1001", string password = "omar123")
        {
            SignInCompany();
            Do($"type {Find("placeholder \"User name\"")} {user}");
            Do($"type {Find("(password)")} {password}");
            return Tap("button \"Login\"");
        }

        public void Pick(string picker, string item) => Do($"pick {Find($"picker \"{picker}\"")} {item}");

        /// <summary>Sets the date or time picker that follows a label.</summary>
        public void Set(string command, string label, string value) => Do($"{command} {Find($"label \"{label}\"") + 1} {value}");

        /// <summary>Sends the form, reads the answer, lands on the dashboard and answers the stored request.</summary>
        public StoredRequest Send(string button = "Send request")
        {
            Tap($"button \"{button}\"");
            Assert.Contains(Sent, Screen);
            Do("answer 1");
            Assert.Contains("== DashboardPage", Screen);
            return Store.Requests.Last();
        }

        /// <summary>Opens My requests and checks that the request is listed with its type.</summary>
        public void AssertListed(StoredRequest request, string type)
        {
            Do("menu");
            Tap("My requests");
            int number = Find($"label \"{request.ApplicationNo}\"");
            Assert.Contains($"[{number + 4}] label \"{type}\"", Screen);
        }

        /// <summary>My requests opens a request a moment after the tap; waits for its page.</summary>
        public void OpenFromMyRequests(int applicationNo, string page)
        {
            Do($"tap {Find($"label \"{applicationNo}\"") + 9}");
            for (int i = 0; i < 20 && !Screen.Contains($"== {page}"); i++)
            {
                Thread.Sleep(250);
                Do("show");
            }
            Assert.Contains($"== {page}", Screen);
        }

        public void Dispose()
        {
            // The culture lives in the process, not in the app: the next session starts in English.
            if (Settings.CultureService.CurrentCulture.Name != "en")
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => Settings.SetCulture("en"));
                Phone.RunUntilIdle();
            }
            Phone?.Stop();
            Server.StopAsync().GetAwaiter().GetResult();
            Directory.Delete(DataFolder, true);
        }
    }
}
