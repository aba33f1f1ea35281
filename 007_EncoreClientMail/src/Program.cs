using EncoreClientLibrary.Classes;

namespace EncoreClientMail
{
  static class Program
  {
    /// <summary>
    /// The main entry point for the service
    /// </summary>
    static void Main(string[] slArgs)
    {
      EncoreClientServiceBase.SetupDebug(ref slArgs);
      EncoreClientMailAgent service = new EncoreClientMailAgent();
      EncoreClientServiceBase.ServiceStarter(slArgs, service);
    }
  }
}
