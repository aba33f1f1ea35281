/*
 * Switches data on a Thales VesselLink 700 terminal over plain HTTP. StartAsync adds a gateway
 * route and posts the stored password to obtain a bearer access token. It then reads the network
 * config to learn whether data is active; if not, it sends a config with data_active true and
 * reads the config again to confirm. Fields carry state between the steps: _accessToken and
 * _authorised come from AuthoriseAsync, dataTurnedOn from GetConfigAsync, and _alreadyActive is
 * read later by StopAsync. Public Start and Stop block on their async versions, and each request
 * uses a new HttpClient.
 */
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Settings;
using Ixmeren.TraceLib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace EncoreClientLibrary.Terminals.Certus
{
    public class ThalesVesselLink700 : ITerminalControl
    {
        ThalesVesselLink700Settings _thalesVesselLink700Settings;
        ISessionLogging _sessionLogging;
        /// <summary>
        /// Filled by AuthoriseAsync and sent as the Bearer token by AddHeaders; requests made
        /// before authorising carry an empty token.
        /// </summary>
        string _accessToken = string.Empty;
        bool _alreadyActive;
        /// <summary>
        /// Becomes true after a successful authorise reply; nothing in the class sets it back to
        /// false.
        /// </summary>
        bool _authorised;
        /// <summary>
        /// Last data_active value read by GetConfigAsync; StartAsync checks it right after each
        /// GetConfigAsync call.
        /// </summary>
        bool dataTurnedOn;
        bool dataWorking;

        public ThalesVesselLink700(ThalesVesselLink700Settings thalesVesselLink700Settings, ISessionLogging sessionLogging)
        {
            _thalesVesselLink700Settings = thalesVesselLink700Settings;
            _sessionLogging = sessionLogging;
        }

        public bool Start()
        {
            var task = StartAsync();
            task.Wait();
            return task.Result;
        }

        async Task<bool> StartAsync()
        {
            bool success = false;

            Logger.LogEssential("ThalesVesselLink700.Start");
            
            // A null, empty or whitespace password stops before any route or request, and the log
            // message calls it a missing token.
            if (!string.IsNullOrWhiteSpace(_thalesVesselLink700Settings.TerminalPassword))
            {
                try
                { 
                    _thalesVesselLink700Settings.AddGatewayRoute(_sessionLogging, _thalesVesselLink700Settings.TerminalAddress);
                    // AuthoriseAsync signals failure only through _authorised, so a rejected
                    // password ends Start with false and no further requests.
                    await AuthoriseAsync();
                    if (_authorised)
                    {
                        _sessionLogging.FireOnSessionLogging("Thales Login Authorised");
                        await GetConfigAsync();
                        // Recorded before any change, so StopAsync leaves data on when it was
                        // already on.
                        _alreadyActive = dataTurnedOn;
                        if (!dataTurnedOn)
                        {
                            _sessionLogging.FireOnSessionLogging("Thales Turning On...");
                            // The PUT's own result is not used; success is decided by reading the
                            // config back, e.g. a reply of data_active false leaves success false.
                            await PutConfigAsync(true);
                            await GetConfigAsync();
                            if (dataTurnedOn)
                            {
                                _sessionLogging.FireOnSessionLogging("Thales Turned On");
                                success = true;
                            }
                        }
                        else
                        {
                            success = true;
                        }
                    }
                }
                catch (Exception e)
                {
                    // An unreachable terminal is told apart only by the exact text of the inner
                    // exception's message; any other failure gets the generic message.
                    if (e.InnerException != null && e.InnerException.Message == "Unable to connect to the remote server")
                    {
                        _sessionLogging.FireOnSessionLogging("Could not connect to Thales 700 Terminal");
                    }
                    else
                    {
                        _sessionLogging.FireOnSessionLogging("An unexpected error has occurred");
                    }
                    Logger.LogException("ThalesVesselLink700.Start", e);
                }
            }
            else
            {
                _sessionLogging.FireOnSessionLogging("No authentication token specified");
            }

            return success;
        }

        async Task AuthoriseAsync()
        {
            using (HttpClient httpClient = new HttpClient())
            {
                // The password is inserted into the JSON text directly, with an empty imei field.
                string jsonBody = "{\"password\":\"" + _thalesVesselLink700Settings.TerminalPassword + "\",\"imei\":\"\"}";
                // Sent without an Authorization header, since no token exists yet.
                var response = await httpClient.PostAsync($"http://{_thalesVesselLink700Settings.TerminalAddress}:{_thalesVesselLink700Settings.TerminalPort}/api/v2/security/authorize/admin",
                                                            new StringContent(jsonBody, Encoding.UTF8, "application/json")
                                                            );
                if (response.IsSuccessStatusCode)
                {
                    var responseJobj = JObject.Parse(await response.Content.ReadAsStringAsync());
                    // The access_token field of the reply becomes the bearer token for later PUTs.
                    _accessToken = responseJobj.SelectToken("access_token").Value<string>();
                    _authorised = true;
                }
                else
                {
                    _sessionLogging.FireOnSessionLogging($"Error querying terminal {response.StatusCode}");
                }
            }
        }

        async Task<bool> GetConfigAsync()
        {
            bool success = false;
            using (HttpClient httpClient = new HttpClient())
            {
                // Sent without headers, so it does not use the access token.
                var response = await httpClient.GetAsync($"http://{_thalesVesselLink700Settings.TerminalAddress}:{_thalesVesselLink700Settings.TerminalPort}/api/v2/settings/network/config");
                if (response.IsSuccessStatusCode)
                {
                    var responseJobj = JObject.Parse(await response.Content.ReadAsStringAsync());
                    dataTurnedOn = responseJobj.SelectToken("data_active").Value<bool>();
                }
                else
                {
                    _sessionLogging.FireOnSessionLogging($"Error querying terminal {response.StatusCode}");
                }
            }
            return success;
        }

        async Task<bool> PutConfigAsync(bool setDataActive)
        {
            bool success = false;
            using (HttpClient httpClient = new HttpClient())
            {
                // Builds {"data_active": setDataActive, "data_routes": ["WAN_PORT", "SATELLITE"],
                // "disable_data_on_boot": false}; e.g. passing false gives a body that turns data
                // off and keeps the same routes.
                JArray dataRouteArray = new JArray();
                dataRouteArray.Add("WAN_PORT");
                dataRouteArray.Add("SATELLITE");
                JObject jsonObject = new JObject();
                jsonObject["data_active"] = setDataActive;
                jsonObject["data_routes"] = dataRouteArray;
                jsonObject["disable_data_on_boot"] = false;        
                string content = JsonConvert.SerializeObject(jsonObject);
                // Carries the bearer token from AuthoriseAsync, which must therefore run first.
                AddHeaders(httpClient);
                var response = await httpClient.PutAsync($"http://{_thalesVesselLink700Settings.TerminalAddress}:{_thalesVesselLink700Settings.TerminalPort}/api/v2/settings/network/config",
                                                            new StringContent(content, Encoding.UTF8, "application/json")
                                                            );                
                if (response.IsSuccessStatusCode)
                {
                    var responseJobj = JObject.Parse(await response.Content.ReadAsStringAsync());
                    // The reply's data_active goes into dataWorking, not dataTurnedOn; StartAsync
                    // confirms the change through a separate GetConfigAsync.
                    dataWorking = responseJobj.SelectToken("data_active").Value<bool>();
                }
                else
                {
                    _sessionLogging.FireOnSessionLogging($"Error querying terminal {response.StatusCode}");
                }
            }
            return success;
        }

        void AddHeaders(HttpClient httpClient)
        {
            // Asks for JSON replies.
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // using Bearer authentication
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);
        }

        /// <summary>
        /// Queries satellite service status: data_session goes into dataWorking, and a true
        /// network_present is reported to the session log.
        /// </summary>
        async Task<bool> GetStatusAsync()
        {
            bool success = false;
            using (HttpClient httpClient = new HttpClient())
            {
                var response = await httpClient.GetAsync($"http://{_thalesVesselLink700Settings.TerminalAddress}:{_thalesVesselLink700Settings.TerminalPort}/api/v2/status/service/sat");
                if (response.IsSuccessStatusCode)
                {
                    var responseJobj = JObject.Parse(await response.Content.ReadAsStringAsync());
                    dataWorking = responseJobj.SelectToken("data_session").Value<bool>();
                    if (responseJobj.SelectToken("network_present").Value<bool>() == true)
                    {
                        _sessionLogging.FireOnSessionLogging("Network Connection is active.");
                    }
                }
                else
                {
                    _sessionLogging.FireOnSessionLogging($"Error querying terminal {response.StatusCode}");
                }
            }
            return success;
        }

        public bool Stop()
        {
            var task = StopAsync();
            // StopAsync has no try/catch, so an exception from the PUT reaches the caller wrapped
            // in an AggregateException by Task.Wait.
            task.Wait();
            return task.Result;
        }

        /// <summary>
        /// Turns data off only when Start found it off, so a link that was already up stays up,
        /// and removes the gateway route Start added.
        /// </summary>
        async Task<bool> StopAsync()
        {
            bool success = false;
            if (_alreadyActive == false)
            {
                // If Start never authorised, this PUT carries an empty bearer token.
                await PutConfigAsync(false);
                _sessionLogging.FireOnSessionLogging("Thales Turned Off");
            }
            // The route is removed whether or not data was turned off.
            _thalesVesselLink700Settings.RemoveGatewayRoute(_sessionLogging, _thalesVesselLink700Settings.TerminalAddress);
            // True whenever no exception escapes.
            success = true;

            Logger.LogEssential("ThalesVesselLink700.Stop");
            return success;
        }

        /// <summary>
        /// Sends the same config body as PutConfigAsync, built here as a string, to the
        /// /api/v2/data path, and returns true for any success status.
        /// </summary>
        async Task<bool> SetDataActivityAsync(bool enableData)
        {
            bool active = false;
            using (HttpClient httpClient = new HttpClient())
            {
                AddHeaders(httpClient);
                var response = await httpClient.PutAsync($"http://{_thalesVesselLink700Settings.TerminalAddress}:{_thalesVesselLink700Settings.TerminalPort}/api/v2/data",
                                                            new StringContent("{\"data_active\": " + enableData.ToString().ToLower() + ",\"data_routes\":[\"WAN_PORT\",\"SATELLITE\"],\"disable_data_on_boot\":false}",
                                                                                Encoding.UTF8, 
                                                                                "application/json")
                                                            );
                if (response.IsSuccessStatusCode)
                {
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
