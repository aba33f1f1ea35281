/*
 * Client drives a packet store over HTTP on behalf of one service, whose enum name becomes
 * ServiceID inside request paths built from PacketStoreAddress. Before each authenticated call, a
 * token is fetched from /token and sent with a signature over the request URL keyed by
 * PacketStoreSecret, which only the four-argument constructor or the setter fills. Downloads
 * stream a packet into a file under DownloadPath and can then delete it from the store. List calls
 * deserialize JSON arrays. Hold, queue, delete and reject calls return false on any status other
 * than 200 and wrap transport errors in StoreIOException.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using MicroCHAP;
using System.IO;
using Newtonsoft;
using Newtonsoft.Json;
using System.Collections.Generic;
using Ixmeren.Discovery;

namespace Ixmeren.PacketStore.ClientLib {
  /// <summary>
  /// CreateUrl(string, Commands) turns each command into a path; Download and Delete_ToDownload
  /// produce the same /packets/{id} URL, and only the HTTP method (GET or DELETE) tells them apart.
  /// </summary>
  public enum Commands { Download,
    ReQueue, Hold,
    Delete_ToDownload, Delete_Held, Delete_Queued,
    Delete_Rejection_Queued, Delete_Rejection_Held,

    RejectSilently_Queued,
    RejectNDR_Held, RejectNDR_Queued,
    RejectWithNote_Held, RejectWithNote_Queued
  }
  /// <summary>
  /// Selects the store folder a call targets; not every method takes all three: the reject and
  /// rejection-delete methods build URLs only for Queued and Held, and ListEmail throws for
  /// Download.
  /// </summary>
  public enum Folders
  {
    Download,
    Queued,
    Held
  }

  /// <summary>
  /// The member's name, not its number, is used: GetServiceID(Services.Mail) gives "Mail", so paths
  /// read /services/Mail/....
  /// </summary>
  public enum Services { ENOAD, Mail, RAFT, Sentinel }


  public class Client
  {
    /// <summary>
    /// One client instance serves every call of this object, token fetches included.
    /// </summary>
    private HttpClient _http;

    public string ServiceID { get; set; }
    public string DownloadPath { get; set; }
    public string PacketStoreAddress { get; set; }
    public string PacketStoreSecret { get; set; }
    /// <summary>
    /// The download folder is created here when it is a non-empty path that does not exist yet;
    /// PacketStoreSecret stays unset with this overload.
    /// </summary>
    public Client(Services service, string downloadsPath, string packetStoreAddress)
    {
      ServiceID = GetServiceID(service);
      DownloadPath = downloadsPath;
      PacketStoreAddress = packetStoreAddress;
      _http = new HttpClient();
      CheckBuildPath(DownloadPath);
    }
    public Client(Services service, string downloadsPath, string packetStoreAddress, string packetStoreSecret)
      : this(service, downloadsPath, packetStoreAddress)
    {
      PacketStoreSecret = packetStoreSecret;
    }
    /// <summary>
    /// Flow: build GET /packets/{id}, sign it, optionally ask for conversion, stream the body into
    /// a file, then optionally delete. It returns true on completion, and failures come out as
    /// exceptions; an HttpRequestException or IOException from any step, token fetch included, is
    /// rethrown as StoreIOException.
    /// </summary>
    public async Task<bool> Download(string packetId, string saveAs = "", bool delete = false, bool convertToEmail = false)
    {
      var request = CreateDownloadRequest(packetId);
      try
      {
        // Signing needs the final RequestUri, so the request is created first and then signed.
        await AddAuthHeaders(request);
        if (convertToEmail)
        {
          AddConversionHeaders(request);
        }
        // The response is streamed rather than buffered whole, so the body goes straight into the
        // file in SavePacket.
        var responseStream = await GetDownloadStream(request);
        SavePacket(responseStream, packetId, saveAs);
        if (delete)
        {
            // The delete runs only after the file has been written, and it targets the same
            // /packets/{id} resource with DELETE.
            var success = await Delete(packetId, Folders.Download);
          if (!success)
          {
            throw new StoreIOException($"Request could not be deleted, request rejected by the store");
          }
        }
      }
      catch(Exception ex) when(ex is HttpRequestException || ex is IOException)
      {
        throw new StoreIOException($"Request was rejected by the store", ex);
      }
      return true;
    }
    public async Task<bool> DownloadAsEmail(string packetId, string saveAs = "", bool delete = false)
    {
      var writtenOk = await Download(packetId, saveAs, delete, true);
      return writtenOk;
    }
    /// <summary>
    /// Folder maps to a DELETE URL: Download → /packets/{id}, Held → /held/{id}, Queued →
    /// /queued/{id}. Only 200 OK yields true, so a 404 or 401 returns false. Signing happens
    /// outside the try, so a token-fetch failure escapes without being wrapped.
    /// </summary>
    public async Task<bool> Delete(string packetId, Folders where = Folders.Download)
    {
      string url = "";
      switch (where)
      {
        case Folders.Download:
          url = CreateUrl(packetId, Commands.Delete_ToDownload);
          break;
        case Folders.Held:
          url = CreateUrl(packetId, Commands.Delete_Held);
          break;
        case Folders.Queued:
          url = CreateUrl(packetId, Commands.Delete_Queued);
          break;
        default:
          url = "";
          break;
      }
      HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Delete, url);
      await AddAuthHeaders(request);
      // The send starts here but is awaited inside the try, where an HttpRequestException from it
      // is caught and wrapped.
      var sendTask = _http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
      try
      {
        var response = await sendTask;
          if (response.StatusCode != HttpStatusCode.OK)
          {
            return false;
          }
          return true;
      }
      catch(HttpRequestException ex)
      {
        throw new StoreIOException($"Request was rejected by the store", ex);
      }
    }
    /// <summary>
    /// Deletes run one after another and stop at the first false; packets deleted before that stay
    /// deleted. An empty sequence returns true.
    /// </summary>
    public async Task<bool> Delete(IEnumerable<string> packetIds, Folders where = Folders.Download)
    {
      foreach(var packetId in packetIds)
      {
        var success = await Delete(packetId, where);
        if (!success)
        {
          return false;
        }
      }
      return true;
    }
    /// <summary>
    /// Removes an entry from the rejection lists: Queued → /reject/{id}, Held → /reject/held/{id};
    /// the status and error handling match Delete.
    /// </summary>
    public async Task<bool> DeleteRejection(string packetId, Folders where = Folders.Queued)
    {
      string url = "";
      switch (where)
      {
        case Folders.Queued :
          url = CreateUrl(packetId, Commands.Delete_Rejection_Queued);
          break;
        case Folders.Held :
          url = CreateUrl(packetId, Commands.Delete_Rejection_Held);
          break;
        default :
          url = "";
          break;
      }
      HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Delete, url);
      await AddAuthHeaders(request);
      var sendTask = _http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
      try
      {
        var response = await sendTask;
          if (response.StatusCode != HttpStatusCode.OK)
          {
            return false;
          }
          return true;
      }
      catch(HttpRequestException ex)
      {
        throw new StoreIOException($"Request was rejected by the store", ex);
      }
    }
    /// <summary>
    /// Sequential like the batch Delete: it stops at the first failure, and an empty sequence gives
    /// true.
    /// </summary>
    public async Task<bool> DeleteRejection(IEnumerable<string> packetIds, Folders where = Folders.Queued)
    {
      foreach (var packetId in packetIds)
      {
        var success = await DeleteRejection(packetId, where);
        if (!success)
        {
          return false;
        }
      }
      return true;
    }
    /// <summary>
    /// Discover any packet stores on the network
    /// </summary>
    public static IEnumerable<Entity> FindPacketStores()
    {
      // Port 50138, a five-second window and the PacketStore beacon type go to
      // Listener.DiscoverEntities, and its result is handed back unchanged.
      var beaconType = BeaconType.PacketStore;
      var port = 50138;
      var seconds = 5;
      IEnumerable<Entity> entities = Listener.DiscoverEntities(beaconType, port, seconds);
      return entities;
    }
    /// <summary>
    /// PUT /queued/{id}/hold with an empty body; true only on 200 OK.
    /// </summary>
    public async Task<bool> Hold(string packetId)
    {
      HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Put, CreateUrl(packetId, Commands.Hold));
      await AddAuthHeaders(request);
      var sendTask = _http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
      try
      {
        var response = await sendTask;
          if (response.StatusCode != HttpStatusCode.OK)
          {
            return false;
          }
          return true;
      }
      catch(HttpRequestException ex)
      {
        throw new StoreIOException($"Request was rejected by the store", ex);
      }
    }
    /// <summary>
    /// list packets especially to see if any need to be downloaded yet (Folders.Download)
    /// or if a packet is waiting to be held (Folders.Queued)
    /// or if any packets are on hold (Folders.Held)
    /// </summary>
    public async Task<IEnumerable<Packet>> List(Folders option = Folders.Download)
    {
      // GET on the folder URL from CreateUrl(Folders); the body is a JSON array of Packet.
      var url = CreateUrl(option);
      HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
      await AddAuthHeaders(request);
      var sendTask = _http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
      try
      {
        // A non-2xx status throws in EnsureSuccessStatusCode and goes to the catch. If the send
        // itself failed, reading Result throws instead, the task is not RanToCompletion, and the
        // result is StoreIOException.
        string responseString = await sendTask.Result.EnsureSuccessStatusCode().Content.ReadAsStringAsync();
        // A body that is not a valid Packet array also throws here and ends as StoreIOException
        // through the bare catch.
        var responses = JsonConvert.DeserializeObject<IEnumerable<Packet>>(responseString);
        return responses;
      }
      catch
      {
        // The status is read again here, when a response came, so that 401 becomes an authentication
        // error; every other failure becomes a store rejection.
        if (sendTask.Status == TaskStatus.RanToCompletion && sendTask.Result.StatusCode == HttpStatusCode.Unauthorized)
        {
          throw new StoreAuthenticationException("Authentication failed");
        }
        throw new StoreIOException($"Request was rejected by the store");
      }
    }
    /// <summary>
    /// Queued reads /log and Held reads /log/held. Download makes CreateUrlForMail throw
    /// ArgumentException before any request is sent; this happens outside the try, so it is not
    /// converted.
    /// </summary>
    public async Task<IEnumerable<MailItem>> ListEmail(Folders option = Folders.Queued)
    {
      HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, CreateUrlForMail(option));
      await AddAuthHeaders(request);
      var sendTask = _http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
      try
      {
        string responseString = await sendTask.Result.EnsureSuccessStatusCode().Content.ReadAsStringAsync();
        var responses = JsonConvert.DeserializeObject<IEnumerable<MailItem>>(responseString);
        return responses;
      }
      catch
      {
        if (sendTask.Status == TaskStatus.RanToCompletion && sendTask.Result.StatusCode == HttpStatusCode.Unauthorized)
        {
          throw new StoreAuthenticationException("Authentication failed");
        }
        throw new StoreIOException($"Request was rejected by the store");
      }
    }
    public async Task<IEnumerable<MailItem>> ListRejections(Folders option = Folders.Queued)
    {
      // Held reads /reject/held; any other folder, Download included, reads /reject.
      var url = option == Folders.Held ? $"{PacketStoreAddress}/services/{ServiceID}/reject/held" : $"{PacketStoreAddress}/services/{ServiceID}/reject";
      HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
      await AddAuthHeaders(request);
      var sendTask = _http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
      try
      {
        string responseString = await sendTask.Result.EnsureSuccessStatusCode().Content.ReadAsStringAsync();
        var responses = JsonConvert.DeserializeObject<IEnumerable<MailItem>>(responseString);
        return responses;
      }
      catch
      {
        if (sendTask.Status == TaskStatus.RanToCompletion && sendTask.Result.StatusCode == HttpStatusCode.Unauthorized)
        {
          throw new StoreAuthenticationException("Authentication failed");
        }
        throw new StoreIOException($"Request was rejected by the store");
      }
    }
    /// <summary>
    /// Push packetId from on hold (Folders.Held) back to the queue (Folders.Queued)
    /// </summary>
    public async Task<bool> ReQueue(string packetId)
    {
      // PUT /held/{id}/queue with an empty body; same status rule as Hold.
      HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Put, CreateUrl(packetId, Commands.ReQueue));
      await AddAuthHeaders(request);
      var sendTask = _http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
      try
      {
        var response = await sendTask;
          if (response.StatusCode != HttpStatusCode.OK)
          {
            return false;
          }
          return true;
      }
      catch(HttpRequestException ex)
      {
        throw new StoreIOException($"Request was rejected by the store", ex);
      }
    }
    /// <summary>
    /// PUT with no body to /reject/{id}/ndr or /reject/held/{id}/ndr; only 200 OK gives true.
    /// </summary>
    public async Task<bool> RejectWithNDR(string packetId, Folders where = Folders.Queued)
    {
      string url = "";
      switch (where)
      {
        case Folders.Queued :
          url = CreateUrl(packetId, Commands.RejectNDR_Queued);
          break;
        case Folders.Held :
          url = CreateUrl(packetId, Commands.RejectNDR_Held);
          break;
        default :
          url = "";
          break;
      }
      HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Put, url);
      await AddAuthHeaders(request);
      var sendTask = _http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
      try
      {
        var response = await sendTask;
          if (response.StatusCode != HttpStatusCode.OK)
          {
            return false;
          }
          return true;
      }
      catch(HttpRequestException ex)
      {
        throw new StoreIOException($"Request was rejected by the store", ex);
      }
    }
    public async Task<bool> RejectWithNote(string packetId, string note, Folders where = Folders.Queued)
    {
      string url = "";
      switch (where)
      {
        case Folders.Queued :
          url = CreateUrl(packetId, Commands.RejectWithNote_Queued);
          break;
        case Folders.Held :
          url = CreateUrl(packetId, Commands.RejectWithNote_Held);
          break;
        default :
          url = "";
          break;
      }
      HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Put, url);
      // The note travels as a UTF-8 text/html body. The signature covers only the token and the
      // URL, so the body is not part of it.
      request.Content = new StringContent(note, Encoding.UTF8, "text/html");
      await AddAuthHeaders(request);
      var sendTask = _http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
      try
      {
        var response = await sendTask;
          if (response.StatusCode != HttpStatusCode.OK)
          {
            return false;
          }
          return true;
      }
      catch(HttpRequestException ex)
      {
        throw new StoreIOException($"Request was rejected by the store", ex);
      }
    }
    /// <summary>
    /// Goes through Delete with the same folder, so Queued becomes DELETE /queued/{id} and Held
    /// becomes DELETE /held/{id}.
    /// </summary>
    public async Task<bool> RejectSilently(string packetId, Folders where = Folders.Queued)
    {
      return await Delete(packetId, where);
    }
    /// <summary>
    /// Test that a connection can be made to he packet store based on the running configuration
    /// </summary>
    public async Task TestConnection()
    {
      // Unauthenticated GET /ping. Only a transport failure raises StoreConnectionException; any
      // HTTP status that comes back, even an error, passes.
      string url = $"{PacketStoreAddress}/ping";
      try
      {
        await _http.GetAsync(url);
        return;
      }
      catch (HttpRequestException ex)
      {
        throw new StoreConnectionException($"Failed to connect to Packet Store", ex);
      }
    }
    /// <summary>
    /// Multipart POST to /packets whose file part is named fileToUpload and carries the file's own
    /// name. Success requires 201 Created; 401 raises StoreAuthenticationException and any other
    /// status raises StoreIOException. File read errors come back as IOException with a fixed
    /// message.
    /// </summary>
    public async Task<bool> Upload(string packetPath)
    {
      var form = new MultipartFormDataContent();
      HttpContent streamContent = new StringContent("fileToUpload");
      form.Add(streamContent, "fileToUpload");
      try
      {
        // The file is opened inside the try, so a missing or unreadable path, e.g.
        // FileNotFoundException (an IOException), goes to the IOException branch.
        streamContent = new StreamContent(File.OpenRead(packetPath));
        streamContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
        {
          Name = "fileToUpload",
          FileName = Path.GetFileName(packetPath)
        };
        var url = $"{PacketStoreAddress}/services/{ServiceID}/packets";
        form.Add(streamContent);
        // PostAsync builds the request message itself, so the MAC and nonce go on the form
        // content, signed against the same url string passed to PostAsync.
        await AddAuthHeaders(form, url);
        var response = await _http.PostAsync(url, form);
        if (response.StatusCode != HttpStatusCode.Created)
        {
          if (response.StatusCode == HttpStatusCode.Unauthorized)
          {
            throw new StoreAuthenticationException("Authentication failed");
          }
          throw new StoreIOException($"Request was rejected by the store");
        }
        return true;
      }
      catch (HttpRequestException ex)
      {
        throw new StoreIOException($"Request was rejected by the store", ex);
      }
      catch(IOException iex)
      {
        throw new IOException($"Packet data could not be read from file", iex);
      }
    }
    #region private methods
    /// <summary>
    /// Each call fetches a fresh token, so every signed request costs an extra GET /token. The MAC
    /// is computed from that token and the full request URI, and the token itself goes in
    /// X-MC-Nonce.
    /// </summary>
    private async Task AddAuthHeaders(HttpRequestMessage request)
    {
      var token = await GetToken();
      var signatureService = new SignatureService(PacketStoreSecret);
      request.Headers.Add("X-MC-MAC", signatureService.CreateSignature(token, request.RequestUri.ToString()));
      request.Headers.Add("X-MC-Nonce", token);
    }
    /// <summary>
    /// Same signing as above, but the headers go on content and the URL is passed in, for calls
    /// that never expose an HttpRequestMessage.
    /// </summary>
    private async Task AddAuthHeaders(HttpContent content, string url)
    {
      var token = await GetToken();
      var signatureService = new SignatureService(PacketStoreSecret);
      content.Headers.Add("X-MC-MAC", signatureService.CreateSignature(token, url));
      content.Headers.Add("X-MC-Nonce", token);
    }
    private void AddConversionHeaders(HttpRequestMessage request)
    {
      // Only Download calls this, and only when convertToEmail is true.
      request.Headers.Add("X-ConvertToEmail", "1");
    }
    /// <summary>
    /// An empty path skips creation, and files then land relative to the working directory through
    /// Path.Combine("", name). CreateDirectory also creates missing parent folders.
    /// </summary>
    private void CheckBuildPath(string path) {
      if (path != "")
      {
        if (!Directory.Exists(path))
        {
          Directory.CreateDirectory(path);
        }
      }
    }
    private HttpRequestMessage CreateDownloadRequest(string packetId)
    {
      return new HttpRequestMessage(HttpMethod.Get, CreateUrl(packetId, Commands.Download));
    }
    /// <summary>
    /// The packet id is placed into the path as given, without escaping. Example: Hold for id p1
    /// under ServiceID Mail gives {PacketStoreAddress}/services/Mail/queued/p1/hold.
    /// </summary>
    private string CreateUrl(string packetId, Commands option = Commands.Download)
    {
      switch (option) {
        case Commands.Delete_Held :
          return $"{PacketStoreAddress}/services/{ServiceID}/held/{packetId}";
        case Commands.Delete_Queued :
          return $"{PacketStoreAddress}/services/{ServiceID}/queued/{packetId}";
        case Commands.Delete_ToDownload:
          return $"{PacketStoreAddress}/services/{ServiceID}/packets/{packetId}";
        case Commands.Delete_Rejection_Queued :
          return $"{PacketStoreAddress}/services/{ServiceID}/reject/{packetId}";
        case Commands.Delete_Rejection_Held :
          return $"{PacketStoreAddress}/services/{ServiceID}/reject/held/{packetId}";
        case Commands.Download:
          return $"{PacketStoreAddress}/services/{ServiceID}/packets/{packetId}";
        case Commands.Hold :
          return $"{PacketStoreAddress}/services/{ServiceID}/queued/{packetId}/hold";
        case Commands.ReQueue :
          return $"{PacketStoreAddress}/services/{ServiceID}/held/{packetId}/queue";
        case Commands.RejectNDR_Queued :
          return $"{PacketStoreAddress}/services/{ServiceID}/reject/{packetId}/ndr";
        case Commands.RejectWithNote_Queued :
          return $"{PacketStoreAddress}/services/{ServiceID}/reject/{packetId}/note";
        case Commands.RejectNDR_Held :
          return $"{PacketStoreAddress}/services/{ServiceID}/reject/held/{packetId}/ndr";
        case Commands.RejectWithNote_Held :
          return $"{PacketStoreAddress}/services/{ServiceID}/reject/held/{packetId}/note";
        default :
          return ""; // precompiler
      }
    }
    /// <summary>
    /// Folder listing roots: Download → /packets, Held → /held, Queued → /queued.
    /// </summary>
    private string CreateUrl(Folders option = Folders.Download)
    {
      switch (option)
      {
        case Folders.Download:
          return $"{PacketStoreAddress}/services/{ServiceID}/packets";
        case Folders.Held:
          return $"{PacketStoreAddress}/services/{ServiceID}/held";
        case Folders.Queued:
          return $"{PacketStoreAddress}/services/{ServiceID}/queued";
        default : return ""; // precompiler
      }
    }
    /// <summary>
    /// Only Queued and Held have mail log URLs; any other folder throws ArgumentException.
    /// </summary>
    private string CreateUrlForMail(Folders option = Folders.Queued)
    {
      string url = "";
      if (option == Folders.Queued)
      {
        url = $"{PacketStoreAddress}/services/{ServiceID}/log";
      }
      else if (option == Folders.Held) {
        url = $"{PacketStoreAddress}/services/{ServiceID}/log/held";
      }
      else
      {
        throw new ArgumentException("Folder is not supported");
      }
      return url;
    }
    /// <summary>
    /// Unauthenticated GET /token, and the raw body string becomes the nonce. A non-200 status
    /// raises StoreIOException, while a transport failure leaves GetAsync as HttpRequestException.
    /// </summary>
    private async Task<string> GetToken()
    {
      string url = $"{PacketStoreAddress}/token";
      var sendTask = _http.GetAsync(url);
      var response = await sendTask;
      if (response.StatusCode == HttpStatusCode.OK)
      {
        string responseString = await response.Content.ReadAsStringAsync();
        return responseString;
      }
      else
      {
        throw new StoreIOException($"Request was rejected by the store");
      }
    }
    /// <summary>
    /// With no saveAs, the packet id becomes the file name and must pass IsInsideFolder, or
    /// StoreIOException is thrown before any file is created. File.Create replaces an existing file
    /// of the same name.
    /// </summary>
    private void SavePacket(Stream httpStream, string packetId, string saveAs)
    {
      if (saveAs == "")
      {
        saveAs = packetId;
        if (!IsInsideFolder(DownloadPath, packetId))
        {
          throw new StoreIOException($"Packet id is not a valid file name");
        }
      }
      var writeToPath = Path.Combine(DownloadPath, saveAs);
      using (var fileStream = File.Create(writeToPath))
      {
        using (var reader = new StreamReader(httpStream))
        {
          // The body is copied byte for byte, and Flush pushes it to disk before the streams are
          // disposed.
          httpStream.CopyTo(fileStream);
          fileStream.Flush();
        }
      }
    }
    /// <summary>
    /// The folder is resolved to a full path ending in a separator, so "downloads2/x" does not
    /// count as inside "downloads". Example: fileName "../x" resolves outside and gives false. An
    /// empty fileName resolves to the folder itself, the length test fails, and it also gives
    /// false. The comparison ignores case.
    /// </summary>
    private bool IsInsideFolder(string folder, string fileName)
    {
      var baseDir = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
      if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
      {
        baseDir += Path.DirectorySeparatorChar;
      }
      var target = Path.GetFullPath(Path.Combine(baseDir, fileName));
      return target.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase) && target.Length > baseDir.Length;
    }
    private async Task<Stream> GetDownloadStream(HttpRequestMessage request)
    {
      // A non-2xx download status throws HttpRequestException here, which Download rethrows as
      // StoreIOException.
      var httpResponseStream = await (await _http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead)).EnsureSuccessStatusCode().Content.ReadAsStreamAsync();
      return httpResponseStream;
    }
    private string GetServiceID(Services service)
    {
      // Returns the member name, e.g. "RAFT"; a value that is not a defined member yields null.
      return service.GetType().GetEnumName(service);
    }
    #endregion
  }
}
