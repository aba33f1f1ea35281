/*
 * Drives a running web mail site, reached through SiteFixture's Root and NewClient with its fixed
 * Email and Password, over HTTP. Login posts the PDA login form. Sync calls calendar/sync.aspx
 * with the credentials in X-WMP headers, using GET when the body is null and POST otherwise.
 * Calendar and Event build iCalendar text with CRLF line ends. One SiteFixture instance is shared
 * by all tests in the class, so events posted by one test can be present for another. The tests
 * cover login and cookies, a WCF user update that moves the IMAP server, invalid calendar dates,
 * and the round trip of events, rules, alarms and attendees through sync.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.ServiceModel;
using AllaVoAdminLibrary.Interfaces;
using AllaVoAdminLibrary.Types;
using AllaVoAdminLibrary.Utils;
using Xunit;

namespace WebMail.Tests
{
    public class SiteTests : IClassFixture<SiteFixture>
    {
        private readonly SiteFixture _site;

        public SiteTests(SiteFixture site)
        {
            _site = site;
        }

        /// <summary>
        /// Tests reuse the same client after calling this, so the session from a successful login
        /// carries over to their later requests.
        /// </summary>
        private HttpResponseMessage Login(HttpClient client, string password, string signMe = "")
        {
            return client.PostAsync(_site.Root + "PDA/default.aspx", new FormUrlEncodedContent(new Dictionary<string, string> {
                { "mode", "submit" }, { "email", SiteFixture.Email }, { "password", password }, { "sign_me", signMe }
            })).Result;
        }

        private HttpResponseMessage Sync(string action, string body, string password = SiteFixture.Password)
        {
            // The action goes in the query string, and body == null alone decides the method.
            // Callers pass "POST" or "GET" as the action to match.
            HttpRequestMessage request = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, _site.Root + "calendar/sync.aspx?data=1&action=" + action);
            request.Headers.Add("X-WMP-Email", SiteFixture.Email);
            request.Headers.Add("X-WMP-Password", password);
            if (body != null)
            {
                request.Content = new StringContent(body);
            }
            // Each sync call uses a fresh client and authenticates only through the two headers.
            return _site.NewClient().SendAsync(request).Result;
        }

        private static string Calendar(params string[] events)
        {
            // X-WR-RELCALID names the calendar. Replacing CAL-1 with CAL-2 makes a second,
            // separate calendar.
            return "BEGIN:VCALENDAR\r\nVERSION:2.0\r\nX-WR-CALNAME:Ship\r\nX-WR-RELCALID:CAL-1\r\n" + string.Concat(events) + "END:VCALENDAR\r\n";
        }

        private static string Event(string uid, string rule, params string[] attendees)
        {
            // Every event starts at 10 Jun 2024 10:00 UTC and lasts an hour, with LAST-MODIFIED
            // set to the current UTC time. The rule text is appended as given, so it must end with
            // CRLF; it may also be a VALARM block.
            string text = "BEGIN:VEVENT\r\nDTSTART:20240610T100000Z\r\nDTEND:20240610T110000Z\r\nSUMMARY:Drill " + uid + "\r\nUID:" + uid + "\r\nLAST-MODIFIED:" + DateTime.UtcNow.ToString("yyyyMMddTHHmmssZ") + "\r\n" + rule;
            foreach (string attendee in attendees)
            {
                text += "ATTENDEE:MAILTO:" + attendee + "\r\n";
            }
            return text + "END:VEVENT\r\n";
        }

        [Fact]
        public void LoginRefusesWrongPasswordAndSignsInWithTheRightOne()
        {
            HttpClient client = _site.NewClient();

            HttpResponseMessage refused = Login(client, "wrong");
            Assert.Equal(HttpStatusCode.OK, refused.StatusCode);
            // A wrong password still returns 200, with the error shown on the form.
            Assert.Contains("class=\"wm_login_error\">Wrong e-mail address or password.", refused.Content.ReadAsStringAsync().Result);

            HttpResponseMessage accepted = Login(client, SiteFixture.Password);
            // A successful login answers 302 and redirects to the check-mail screen.
            Assert.Equal(HttpStatusCode.Found, accepted.StatusCode);
            Assert.Equal("/PDA/webmail.aspx?screen=check_mail&type=1", accepted.Headers.Location.OriginalString);

            string calendar = client.GetAsync(_site.Root + "PDA/webmail.aspx?screen=calendar&from=20240610").Result.Content.ReadAsStringAsync().Result;
            Assert.Contains("10 Jun 2024", calendar);
        }

        [Fact]
        public void UpdateUserMovesTheAccountToItsNewMailServer()
        {
            TcpListener imap = new TcpListener(IPAddress.Parse("127.0.0.2"), 0);
            imap.Start();
            IAllaVoControlWCF admin = new ChannelFactory<IAllaVoControlWCF>(new BasicHttpBinding(), _site.Root + "AllaVoAdmin.svc").CreateChannel();
            // The update points the user's IMAP at the listener and SMTP at port 1 on the same
            // address.
            admin.UpdateUser(new AuthorisationToken().Guid, new AllaVoUser {
                UserName = "ann", Password = SiteFixture.Password, DisplayName = "Ann", PrimaryEmailAddress = SiteFixture.Email,
                ImapServerAddress = "127.0.0.2", ImapPort = ((IPEndPoint)imap.LocalEndpoint).Port, SmtpServerAddress = "127.0.0.2", SmtpPort = 1
            });

            // Checking the mail connects to the new IMAP server.
            HttpClient client = _site.NewClient();
            Login(client, SiteFixture.Password);
            // The check-mail request is started without waiting for it. The test then allows up to
            // 10 s for the site to connect to the new IMAP listener, and closes that connection so
            // the request can finish.
            var check = client.GetAsync(_site.Root + "PDA/check-mail.aspx?type=0");
            var accepted = imap.AcceptTcpClientAsync();
            Assert.True(accepted.Wait(10000));
            accepted.Result.Close();
            check.Wait();
            imap.Stop();
        }

        [Fact]
        public void SignMeKeepsTheAutoLoginCookiesAfterTheBrowserCloses()
        {
            HttpResponseMessage accepted = Login(_site.NewClient(), SiteFixture.Password, "1");
            // "Sign me" must set exactly two autologin cookies. Each needs an expires attribute,
            // which makes it persistent rather than per-session.
            List<string> cookies = accepted.Headers.GetValues("Set-Cookie").Where(c => c.StartsWith("belrevio_autologin_")).ToList();
            Assert.Equal(2, cookies.Count);
            Assert.All(cookies, c => Assert.Contains("expires=", c, StringComparison.OrdinalIgnoreCase));
        }

        [Fact]
        public void CalendarScreensTakeADayTheMonthLacksAsToday()
        {
            HttpClient client = _site.NewClient();
            Login(client, SiteFixture.Password);
            // 20240230 is 30 February, a day that does not exist; the screen must still answer
            // 200.
            Assert.Equal(HttpStatusCode.OK, client.GetAsync(_site.Root + "PDA/webmail.aspx?screen=calendar&from=20240230").Result.StatusCode);

            // No such event on that day: the event screen sends the user back to the calendar.
            HttpResponseMessage view = client.GetAsync(_site.Root + "PDA/webmail.aspx?screen=event&event_id=1&occurence=0&from=20240230").Result;
            Assert.Equal(HttpStatusCode.Found, view.StatusCode);
            Assert.Equal("/PDA/webmail.aspx?screen=calendar", view.Headers.Location.OriginalString);
        }

        [Fact]
        public void RepeatingEventsKeepTheirEndDateAndDayOfTheMonth()
        {
            // EV-6 has a moved occurrence whose RECURRENCE-ID is in local time; the series keeps repeating.
            Sync("POST", Calendar(Event("EV-4", "RRULE:FREQ=DAILY;UNTIL=20240612\r\n"), Event("EV-5", "RRULE:FREQ=YEARLY\r\n"), Event("EV-6", "RRULE:FREQ=DAILY;UNTIL=20240620\r\n"), Event("EV-7", string.Empty),
                "BEGIN:VEVENT\r\nRECURRENCE-ID;TZID=Europe/London:20240612T110000\r\nDTSTART:20240612T120000Z\r\nDTEND:20240612T130000Z\r\nSUMMARY:Drill moved\r\nUID:EV-6\r\nLAST-MODIFIED:20990101T000000Z\r\nEND:VEVENT\r\n"));
            // A date-only UNTIL comes back as a UTC date-time at midnight, e.g. 20240612 becomes
            // 20240612T000000Z. EV-6 keeps its full UNTIL despite the moved occurrence.
            string synced = Sync("GET", null).Content.ReadAsStringAsync().Result;
            Assert.Contains("RRULE:FREQ=DAILY;UNTIL=20240612T000000Z\r\n", synced);
            Assert.Contains("RRULE:FREQ=DAILY;UNTIL=20240620T000000Z\r\n", synced);

            HttpClient client = _site.NewClient();
            Login(client, SiteFixture.Password);
            // A calendar for 10 Jun 2025 must show the yearly EV-5 one year after its first date.
            string calendar = client.GetAsync(_site.Root + "PDA/webmail.aspx?screen=calendar&from=20250610").Result.Content.ReadAsStringAsync().Result;
            Assert.Contains("Drill EV-5", calendar);

            // A newer copy of EV-4 with its rule changed, and of EV-7 with a rule added.
            string newer = "BEGIN:VEVENT\r\nDTSTART:20240610T100000Z\r\nDTEND:20240610T110000Z\r\nUID:{0}\r\nLAST-MODIFIED:20990101T000000Z\r\nRRULE:FREQ=WEEKLY;COUNT={1}\r\nEND:VEVENT\r\n";
            // LAST-MODIFIED in 2099 makes these copies newer than the stored ones, so they replace
            // EV-4's rule and give EV-7 its first rule.
            Sync("POST", Calendar(string.Format(newer, "EV-4", 3), string.Format(newer, "EV-7", 4)));
            synced = Sync("GET", null).Content.ReadAsStringAsync().Result;
            Assert.Contains("RRULE:FREQ=WEEKLY;COUNT=3\r\n", synced);
            Assert.Contains("RRULE:FREQ=WEEKLY;COUNT=4\r\n", synced);
        }

        [Fact]
        public void SyncStoresPostedEventsAndGivesThemBackAsICalendar()
        {
            HttpResponseMessage posted = Sync("POST", Calendar(Event("EV-1", "RRULE:FREQ=WEEKLY;BYDAY=MO,WE\r\n"), Event("EV-2", "RRULE:FREQ=YEARLY\r\n"),
                Event("EV-8", "BEGIN:VALARM\r\nTRIGGER:-PT1H\r\nEND:VALARM\r\n"), Event("EV-9", "BEGIN:VALARM\r\nTRIGGER:-P1D\r\nEND:VALARM\r\n"), Event("EV-10", "BEGIN:VALARM\r\nTRIGGER:-P1W\r\nEND:VALARM\r\n"),
                Event("EV-11", string.Empty).Replace("20240610T100000Z", "20240610T120000")));
            // A successful post reports sync version 3 in this header.
            Assert.Equal("3", posted.Headers.GetValues("X-WMP-SYNC-VERSION").Single());

            HttpResponseMessage answer = Sync("GET", null);
            string body = answer.Content.ReadAsStringAsync().Result;
            // The error header is "0" for a good sync and "1" for a wrong password, as the last
            // assertion checks.
            Assert.Equal("0", answer.Headers.GetValues("X-WMP-CALENDAR-ERROR").Single());
            Assert.Contains("X-WR-RELCALID:CAL-1\r\n", body);
            Assert.Contains("DTSTART:20240610T100000Z\r\n", body);
            Assert.Contains("SUMMARY:Drill EV-1\r\n", body);
            Assert.Contains("RRULE:FREQ=WEEKLY;BYDAY=MO,WE\r\n", body);
            // The yearly rule comes back with the month day and month taken from its 10 June
            // start.
            Assert.Contains("RRULE:FREQ=YEARLY;BYMONTHDAY=10;BYMONTH=06\r\n", body);
            // Alarm triggers come back in minutes: 1 hour is 60, 1 day is 1440 and 1 week is
            // 10080.
            Assert.Contains("TRIGGER:-PT60M\r\n", body);
            Assert.Contains("TRIGGER:-PT1440M\r\n", body);
            Assert.Contains("TRIGGER:-PT10080M\r\n", body);
            // EV-11 starts at a floating local time (the site's zone), which is given back in UTC.
            Assert.Contains("DTSTART:" + new DateTime(2024, 6, 10, 12, 0, 0, DateTimeKind.Local).ToUniversalTime().ToString("yyyyMMddTHHmmss") + "Z\r\n", body);

            Assert.Equal("1", Sync("GET", null, "wrong").Headers.GetValues("X-WMP-CALENDAR-ERROR").Single());
        }

        [Fact]
        public void SyncRemovesOnlyTheAttendeesTheClientDropped()
        {
            // A second calendar holds the same event: each calendar keeps one copy.
            string other = Calendar(Event("EV-3", string.Empty)).Replace("CAL-1", "CAL-2");
            // The first post gives EV-3 two attendees and the second drops cid, while CAL-2 holds
            // its own copy of EV-3 with no attendees.
            Sync("POST", Calendar(Event("EV-3", string.Empty, "bob@shore.example", "cid@shore.example")) + other);
            Sync("POST", Calendar(Event("EV-3", string.Empty, "bob@shore.example")) + other);

            string body = Sync("GET", null).Content.ReadAsStringAsync().Result;
            Assert.Contains("ATTENDEE:MAILTO:bob@shore.example\r\n", body);
            Assert.DoesNotContain("cid@shore.example", body);
            // Splitting on the UID line gives one more piece than there are matches, so 2 means
            // exactly two copies of EV-3, one per calendar.
            Assert.Equal(2, body.Split(new[] { "UID:EV-3\r\n" }, StringSplitOptions.None).Length - 1);
        }
    }
}
