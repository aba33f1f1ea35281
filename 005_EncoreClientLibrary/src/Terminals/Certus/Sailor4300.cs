/*
 * Switches data on a Sailor 4300 terminal through its HTTPS REST interface. Start adds a gateway
 * route to the terminal address and reads the data state with a GET. It sends a PUT enabling data
 * only when data was off, and records in _alreadyActive whether data was already on. Stop disables
 * data only when Start had to enable it, then removes the route. Public Start and Stop block on
 * their async versions, and every request uses a new HttpClient carrying the Basic token from the
 * settings. Without a token, neither method contacts the terminal and both return false.
 */
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Settings;
using EncoreUtils;
using Ixmeren.TraceLib;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace EncoreClientLibrary.Terminals.Certus
{
    public class Sailor4300 : ITerminalControl
    {
        Sailor4300Settings _sailor4300Settings;
        ISessionLogging _sessionLogging;
        bool _alreadyActive;

        public Sailor4300(Sailor4300Settings sailor4300Settings, ISessionLogging sessionLogging)
        {
            _sailor4300Settings = sailor4300Settings;
            _sessionLogging = sessionLogging;
        }

        public bool Start()
        {
            var task = StartAsync();
            // Blocks the calling thread until StartAsync finishes; StartAsync catches its own
            // exceptions.
            task.Wait();
            return task.Result;
        }

        async Task<bool> StartAsync()
        {
            bool success = false;
            Logger.LogEssential("Sailor4300.Start");

            if (!string.IsNullOrEmpty(_sailor4300Settings.AuthenticationToken))
            {
                try
                {
                    // The route is added before any request to the terminal address.
                    _sailor4300Settings.AddGatewayRoute(_sessionLogging, _sailor4300Settings.TerminalAddress);

                    // A non-success status makes this return false, so Start goes on to send the
                    // enable request.
                    _alreadyActive = await GetDataActivityAsync();
                    success = true;
                    if (_alreadyActive == false)
                    {
                        _sessionLogging.FireOnSessionLogging("Activating Data");
                        success = await SetDataActivityAsync(true);
                    }
                    // When data had to be switched on, success follows the result reported by
                    // SetDataActivityAsync.
                }
                catch (Exception e)
                {
                    // Any exception, such as a failed connection, is reported to both the session
                    // log and the trace log.
                    _sessionLogging.FireOnSessionLogging("An unexpected error has occurred");
                    Logger.LogException("Sailor4300.Start", e);
                }
            }
            else
            {
                _sessionLogging.FireOnSessionLogging("No authentication token specified");
            }

            return success;
        }

        public bool Stop()
        {
            var task = StopAsync();
            task.Wait();
            return task.Result;
        }

        async Task<bool> StopAsync()
        {
            bool success = false;
            Logger.LogEssential("Sailor4300.Stop");
            if (!string.IsNullOrEmpty(_sailor4300Settings.AuthenticationToken))
            {
                try
                {
                    // _alreadyActive defaults to false, so a Stop without a prior successful GET
                    // still sends a disable request.
                    if (_alreadyActive == false)
                    {
                        // The PUT result is not checked; Stop's result depends only on no
                        // exception being thrown.
                        await SetDataActivityAsync(false);
                    }
                    _sailor4300Settings.RemoveGatewayRoute(_sessionLogging, _sailor4300Settings.TerminalAddress);
                    success = true;
                }
                catch (Exception e)
                {
                    Logger.LogException("Sailor4300.Stop", e);
                }
            }
            return success;
        }

        void AddHeaders(HttpClient httpClient)
        {
            // Asks for JSON replies; the Authorization header carries the stored token as given,
            // with no encoding applied here.
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // using Basic authentication
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", _sailor4300Settings.AuthenticationToken);
        }

        async Task<bool> GetDataActivityAsync()
        {
            bool active = false;
            using (HttpClient httpClient = new HttpClient())
            {
                AddHeaders(httpClient);
                var response = await httpClient.GetAsync($"https://{_sailor4300Settings.TerminalAddress}:{_sailor4300Settings.TerminalPort}/v1/data");
                if (response.IsSuccessStatusCode)
                {
                    var responseJobj = JObject.Parse(await response.Content.ReadAsStringAsync());
                    // The data state is the boolean enable field of the JSON reply.
                    active = responseJobj.SelectToken("enable").Value<bool>();
                }
                else
                {
                    _sessionLogging.FireOnSessionLogging($"Error querying terminal {response.StatusCode}");
                }
            }
            return active;
        }

        async Task<bool> SetDataActivityAsync(bool enableData)
        {
            bool active = false;
            using (HttpClient httpClient = new HttpClient())
            {
                AddHeaders(httpClient);
                var response = await httpClient.PutAsync($"https://{_sailor4300Settings.TerminalAddress}:{_sailor4300Settings.TerminalPort}/v1/data",
                                                            new StringContent("{\"enable\": " + enableData.ToString().ToLower() + "}", Encoding.UTF8, "application/json")
                                                            );
                if (response.IsSuccessStatusCode)
                {
                    // Any success status counts; the reply body is not read.
                    active = true;
                }
                else
                {
                    _sessionLogging.FireOnSessionLogging($"Error enabling data on terminal {response.StatusCode}");
                }
            }
            return active;
        }
    }
}
